/*
 * Receiver for two restart actions. RestartAppString tears down through RestartApp.ReconnectFull
 * and exits. RestartByTimeString restarts the same way only while the app is in the background and
 * PTT is not open; otherwise it pushes itself back with RestartAppAfter. RestartAppAfter schedules
 * RestartTimeIntent through AlarmManager, so the deferred case keeps rescheduling until a restart
 * is allowed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Java.Lang;
using Java.Util;
using System;


namespace GartaRo
{
    public class StopServiceReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Shared static intents; GetPending wraps RestartTimeIntent, so its action
        /// RestartByTimeString is what the scheduled alarm broadcasts.
        /// </summary>
        public static Intent RestartAppIntent = new Intent(RestartAppString);
        public static Intent RestartTimeIntent = new Intent(RestartByTimeString);
        public const string RestartByTimeString = "com.trbonet.trbosos.RestartByTimeString";
        public const string RestartAppString = "com.trbonet.trbosos.RestartAppIntent";
        /// <summary>
        /// Request code for the RestartTimeIntent alarm; it differs from RestartApp's 1122.
        /// </summary>
        const int _request = 1124;

        public override void OnReceive(Context context, Intent intent)
        {
            if (context == null)
            {
                return;
            }
            // Any pending restart-by-time alarm is cancelled first, whatever the action, so each
            // branch starts with no timed alarm scheduled.
            Cancel(context);

            try
            {
                switch (intent.Action)
                {
                    case RestartAppString:
                        {
                            RestartApp.ReconnectFull(RestartApp.TimeRestertApp, context);
                            // Exits with code 2 here, versus 0 for the timed restart; the
                            // LoadingActivity relaunch scheduled by ReconnectFull fires after the
                            // process ends.
                            JavaSystem.Exit(2);
                            break;
                        }
                    case RestartByTimeString:
                        {
                            try
                            {
                                // The restart is deferred while the app is in the foreground or
                                // PTT is open, and rescheduled TimeRestertApp minutes ahead (10
                                // minutes). If reading AppData throws, the empty catch lets
                                // execution fall through to the restart below.
                                if (!AppData.AppInBackground || AppData.PTTData.PttOpened)
                                {
                                    RestartAppAfter(RestartApp.TimeRestertApp, context);
                                    return;
                                }
                            }
                            catch { }
                            RestartApp.ReconnectFull(RestartApp.TimeRestertApp, context);
                            JavaSystem.Exit(0);
                            break;
                        }
                }
            }
            catch { }
        }

        /// <summary>
        /// Cancels the alarm that matches GetPending; a null context does nothing.
        /// </summary>
        public static void Cancel(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (context == null)
                {
                    return;
                }

                AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
                alarmManager.Cancel(GetPending(context));
            });
        }

        private static PendingIntent GetPending(Context context)
        {
            PendingIntent pending = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                pending = Build.VERSION.SdkInt >= BuildVersionCodes.S ?
                    PendingIntent.GetBroadcast(context, _request, RestartTimeIntent, PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent) :
                    PendingIntent.GetBroadcast(context, _request, RestartTimeIntent, PendingIntentFlags.CancelCurrent);
            });
            return pending;
        }

        /// <summary>
        /// Replaces any earlier alarm with one set min minutes ahead: for example, min 10 adds
        /// (int)(10 * 60 * 1000) = 600000 ms to now. The alarm is exact and allowed while idle on
        /// API 23+, with RtcWakeup in both branches. Exceptions are swallowed; if scheduling fails
        /// after Cancel, no alarm remains.
        /// </summary>
        public static void RestartAppAfter(float min, Context context)
        {
            try
            {
                if (context == null)
                {
                    return;
                }

                Cancel(context);
                AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
                if (alarmManager != null)
                {
                    Calendar cal = Calendar.GetInstance(Java.Util.TimeZone.Default);
                    long currentTime = cal.TimeInMillis;

                    currentTime += (int)(min * 60 * 1000);
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, currentTime, GetPending(context));
                    }
                    else
                    {
                        alarmManager.Set(AlarmType.RtcWakeup, currentTime, GetPending(context));
                    }
                }
            }
            catch
            {
            }
        }
    }
}
