/*
 * Broadcast receiver that checks for the interruption-filter (Do Not Disturb) change action on
 * Android 6.0 and later; any exception during handling is caught and discarded.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace GartaRo
{
    public class DontDisturbReceiver : BroadcastReceiver
    {

      
        public DontDisturbReceiver()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                String action = intent.Action;
                // The API-level test comes first because ActionInterruptionFilterChanged exists
                // from API 23; on those versions a null Action throws here and lands in the empty
                // catch.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M && action.Equals(NotificationManager.ActionInterruptionFilterChanged))
                {
                    NotificationManager manager = (NotificationManager) context.GetSystemService(Context.NotificationService);
                }
            }
            catch
            {
            }
        }
    }
}
