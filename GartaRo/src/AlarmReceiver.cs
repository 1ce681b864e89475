/*
 * Receives broadcasts about exact-alarm permission changes and next-alarm-clock changes, and reads
 * the intent's action inside TryCatchMethod.ActionTryCatch. Every branch of the switch, the
 * default included, only breaks.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace GartaRo
{
    /// <summary>
    /// Registered for AlarmManager.ActionScheduleExactAlarmPermissionStateChanged and ActionNextAlarmClockChanged; it is exported, so other
    /// apps can send it these intents.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, Label = "Service Alarm")]
    [IntentFilter(new[]
    {
        Android.App.AlarmManager.ActionScheduleExactAlarmPermissionStateChanged,
        Android.App.AlarmManager.ActionNextAlarmClockChanged,
    })]
    public class AlarmReceiver : BroadcastReceiver
    {
        string TAG = "AlarmReceiver";
        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var action = intent.Action;
                switch (action)
                {
                    // The first label is the full action string of the permission-change intent;
                    // the second matches only an action set to that bare name. The
                    // next-alarm-clock action falls to the default branch.
                    case "android.app.action.SCHEDULE_EXACT_ALARM_PERMISSION_STATE_CHANGED":
                    case "ACTION_SCHEDULE_EXACT_ALARM_PERMISSION_STATE_CHANGED":
                        break;
                    default:
                        break;

                }
            });




        }
    }
}
