using System;
using Android.Content;
using Android.App;
using Android.OS;
using Java.Util;
using Java.Lang;

namespace GartaRo
{
    public class DontDisturbReceiver : BroadcastReceiver
    {
        public DontDisturbReceiver()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var action = intent.Action;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    if (action.Equals(NotificationManager.ActionInterruptionFilterChanged))
                    {
                        var notifyManager =
     (NotificationManager)context.GetSystemService(Android.Content.Context.NotificationService);
                        MainController.Instance.SetDND(notifyManager.CurrentInterruptionFilter);
                    }
                }
            });
        }
    }
}
