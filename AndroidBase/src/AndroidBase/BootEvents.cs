/*
 * Forwards system reboot and shutdown broadcasts to the static BootAction callback with the action
 * string, and logs any exception's stack trace through EventManager at Error level.
 */
using System;
using Android.App;
using Android.Content;
using MelriLix;

namespace AndroidBase
{
    [Android.Content.BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new string[] { Intent.ActionReboot, Intent.ActionShutdown }, Categories = new string[] { Intent.CategoryDefault })]
    public class BootEvents : BroadcastReceiver
    {
        // Receives the raw action string, so subscribers tell reboot from shutdown by comparing it
        // with Intent.ActionReboot or Intent.ActionShutdown.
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
            catch (Exception e)
            {
                // Only the stack trace is logged, not the exception message.
                var message = $"{e.StackTrace}";
                EventManager.AddLog?.Invoke(message, LogsState.Error);
            }
        }
    }
}
