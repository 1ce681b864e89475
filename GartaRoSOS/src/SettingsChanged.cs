/*
 * On a time zone or locale change broadcast, runs RestartApp.ReconnectFull with the 10-second
 * restart delay and then exits the process; other actions are ignored.
 */
using Android.Content;
using AndroidBase;
using Java.Lang;

namespace GartaRo
{
    public class SettingsChanged : BroadcastReceiver
    {

        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                string action = intent.Action;
                if (action == Intent.ActionTimezoneChanged)
                {
                    RestartApp.ReconnectFull(RestartApp.TimeRestertApp, context);
                    // The exit comes after ReconnectFull has scheduled the alarm, and AlarmManager
                    // still fires that relaunch after the process ends.
                    JavaSystem.Exit(0);
                }
                else if (action == Intent.ActionLocaleChanged)
                {
                    RestartApp.ReconnectFull(RestartApp.TimeRestertApp, context);
                    JavaSystem.Exit(0);
                }
            });
        }
    }
}
