/*
 * Static helpers that tear the app down and relaunch it through AlarmManager, plus a separate
 * notification helper. ReconnectFull cancels any pending restart, saves the log, resets audio,
 * unregisters SIP and the service, and stops the service. It then optionally schedules
 * LoadingActivity after a delay in seconds and finishes the main activity. The alarm's
 * PendingIntent always comes from GetPending with request code _request, so CancelRestart matches
 * whatever Test and ReconnectFull schedule.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.Content;
using Java.Lang;
using System;
using System.Globalization;


namespace GartaRo
{
    public class RestartApp
    {
        /// <summary>
        /// Restart delay passed by the receivers: ReconnectFull multiplies it by 1000, giving 10
        /// seconds, while StopServiceReceiver.RestartAppAfter reads it as minutes, giving 10
        /// minutes.
        /// </summary>
        public const int TimeRestertApp = 10;
        /// <summary>
        /// Request code of the LoadingActivity PendingIntent; it differs from StopServiceReceiver's
        /// 1124, so the two alarms never replace or cancel each other.
        /// </summary>
        const int _request = 1122;
        /// <summary>
        /// Key of the boolean extra set to true on the LoadingActivity intent that GetPending
        /// builds.
        /// </summary>
        public const string RestartAppStr = "RestartApp";
        /// <summary>
        /// Posts text as a high-importance notification on channel "9101", silent at channel level
        /// and public on the lock screen. Tapping it broadcasts to NotificationReceiver, and a
        /// full-screen intent wrapping an empty Intent is attached. The fixed tag "Remote
        /// Notification" with id 1 makes each call replace the previous notification instead of
        /// stacking.
        /// </summary>
        public static void ShowPush(Context context, string text)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var importance = NotificationImportance.High;
                var notiChannelId = 9101.ToString();
                var name = " Alarm";
                NotificationChannel channel = new NotificationChannel(notiChannelId, name, importance);

                channel.SetSound(null, null);

                var uriAlarm = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

                var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                channel.LockscreenVisibility = NotificationVisibility.Public;
                notificationManager.CreateNotificationChannel(channel);
                Notification.Builder notifyBuilder = new Notification.Builder(context, notiChannelId);

                int colorText = ContextCompat.GetColor(context, (Resource.Color.colorReasNK));
                notifyBuilder.SetColor(colorText);

                Notification.InboxStyle inboxStyle = new Notification.InboxStyle();
                inboxStyle.AddLine(text);


                // when is the shown timestamp: a parse failure falls back to now, and a parsed
                // time later than now is clamped to now, so the time shown is never in the future.
                long when = 0;
                long now = JavaSystem.CurrentTimeMillis();
                try
                {
                    when = (long)TimeZoneInfo.ConvertTimeToUtc(DateTime.ParseExact("TESTSER", "yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture)).Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
                }
                catch (System.Exception ex)
                {
                    when = now;
                    System.Diagnostics.Debug.WriteLine(ex);
                }

                if (when > now)
                {
                    when = now;
                }
                Intent intentSend = new Intent(context, typeof(NotificationReceiver));

                // From Android 12 (API 31) a PendingIntent must state its mutability, hence
                // Immutable on S and later. Both intents use request code 1, but one targets an
                // activity and the other a broadcast, so they stay distinct.
                PendingIntent intentLocal = Build.VERSION.SdkInt >= BuildVersionCodes.S
                    ? PendingIntent.GetActivity(context, 1, new Intent(), PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent)
                    : PendingIntent.GetActivity(context, 1, new Intent(), PendingIntentFlags.UpdateCurrent);

                PendingIntent pendingIntent = Build.VERSION.SdkInt >= BuildVersionCodes.S
                    ? PendingIntent.GetBroadcast(context, 1, intentSend, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent)
                    : PendingIntent.GetBroadcast(context, 1, intentSend, PendingIntentFlags.UpdateCurrent);

                notifyBuilder.SetContentTitle("tetle").SetContentText(text).SetContentIntent(pendingIntent)
                    .SetSmallIcon(Resource.Drawable.noti_logo).SetWhen(when)
                    .SetShowWhen(true).SetAutoCancel(true).SetStyle(inboxStyle)
                    .SetOnlyAlertOnce(true).SetFullScreenIntent(intentLocal, true);

                Notification noti = notifyBuilder.Build();
                noti.Vibrate = null;
                notificationManager.Notify("Remote Notification", 1, noti);
            });
        }

        /// <summary>
        /// Returns early for a null context. It builds the same PendingIntent used for scheduling,
        /// so AlarmManager.Cancel matches a restart alarm set by Test or ReconnectFull.
        /// </summary>
        public static void CancelRestart(Context context)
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

        /// <summary>
        /// Intent that relaunches LoadingActivity in a new task, clearing activities above it, with
        /// RestartAppStr set. CancelCurrent drops any earlier PendingIntent with the same request
        /// code and intent before creating this one. The result stays null if building it did not
        /// complete.
        /// </summary>
        private static PendingIntent GetPending(Context context)
        {
            PendingIntent pending = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent intListen = new Intent(context, typeof(LoadingActivity));
                intListen.PutExtra(RestartAppStr, true);
                intListen.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                pending = Build.VERSION.SdkInt >= BuildVersionCodes.S ?
                        PendingIntent.GetActivity(context, _request, intListen, PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent) :
                         PendingIntent.GetActivity(context, _request, intListen, PendingIntentFlags.CancelCurrent);

            });
            return pending;
        }

        /// <summary>
        /// Schedules the same LoadingActivity relaunch as ReconnectFull, time seconds from now,
        /// without tearing anything down. For example, time 10 adds 10 * 1000 = 10000 ms to the
        /// current wall-clock time.
        /// </summary>
        public static void Test(int time, Context context)
        {
            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            if (alarmManager != null)
            {
                Java.Util.Calendar cal = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
                long currentTime = cal.TimeInMillis;

                currentTime += time * 1000;

                var pending = RestartApp.GetPending(context);
                // On API 23+ the exact, allow-while-idle call lets the alarm fire during Doze;
                // RtcWakeup wakes the device at that wall-clock time in both branches.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, currentTime, pending);
                }
                else
                {
                    alarmManager.Set(AlarmType.RtcWakeup, currentTime, pending);
                }
            }
        }

        /// <summary>
        /// Full teardown, then an optional restart. The existing restart alarm is cancelled first,
        /// so at most the one set below remains. Each shutdown step runs in its own ActionTryCatch
        /// call, in order: save log, reset audio, unregister SIP, unregister and stop the service,
        /// stop the service instance. With time &gt; 0, LoadingActivity is scheduled time seconds
        /// ahead (10 gives now + 10000 ms); time 0 or less only tears down. The main activity is
        /// finished last.
        /// </summary>
        public static void ReconnectFull(int time, Context context)
        {
            if (context == null)
            {
                return;
            }

            CancelRestart(context);

            TryCatchMethod.ActionTryCatch(() =>
            MainController.Instance.SaveLog());

            TryCatchMethod.ActionTryCatch(() =>
            AudioSessionReceiver.SetAudioServiceNormal(context));

            TryCatchMethod.ActionTryCatch(() =>
            TRBOSOSService.Instance?.Sip.UnregisterSIP());

            TryCatchMethod.ActionTryCatch(() =>
            MainController.Instance.UnregisterService());

            TryCatchMethod.ActionTryCatch(() =>
            MainController.Instance.ServiceConnect.StopServiceTRBO(null));

            TryCatchMethod.ActionTryCatch(() =>
            TRBOSOSService.Instance?.StopSelf());

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (time > 0)
                {
                    AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
                    if (alarmManager != null)
                    {
                        Java.Util.Calendar cal = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
                        long currentTime = cal.TimeInMillis;

                        currentTime += time * 1000;

                        var pending = RestartApp.GetPending(context);
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                        {
                            alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, currentTime, pending);
                        }
                        else
                        {
                            alarmManager.Set(AlarmType.RtcWakeup, currentTime, pending);
                        }
                    }
                }
            });
            TryCatchMethod.ActionTryCatch(() =>
            NavigationUi.Instance?.AppActivityMain?.Finish());
        }
    }
}
