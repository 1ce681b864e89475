/*
 * A broadcast receiver, registered through its attributes for the reboot and shutdown actions,
 * passes the received action string to the static BootAction delegate when one is set. Other
 * actions are ignored, and an exception thrown by the handler is logged as its stack trace through
 * MainController.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace GartaRo
{
    [BroadcastReceiverAttribute(Enabled = true), IntentFilter(new[] { "android.intent.action.REBOOT", "android.intent.action.ACTION_SHUTDOWN" }, Categories = new[] { "android.intent.category.DEFAULT" })]
    public class BootEvents : BroadcastReceiver
    {
        public const string BootState = "android.intent.action.PHONE_STATE";
        // Static, so it receives events from any instance the system creates; while it is null,
        // events are dropped.
        public static Action<string> BootAction;

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            try
            {
                if (!string.IsNullOrEmpty(action))
                {
                    switch (action)
                    {
                        case Intent.ActionReboot:
                            BootAction?.Invoke(action);
                            break;
                        case Intent.ActionShutdown:
                            BootAction?.Invoke(action);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                var message = ex.StackTrace;
                MainController.Instance.AddLog(message);
            }
        }
    }
}
