using System;
using Android.Content;
using Android.App;
using Android.OS;
using Java.Lang;
using Java.Util;

namespace GartaRo
{
    public class StopServiceReceiver : BroadcastReceiver
    {
        public const string RestartByTimeString = "com.trbonet.android.RestartByTimeString";
        public const string RestartAppString = "com.trbonet.android.RestartAppIntent";

        public static Intent RestartAppIntent = new Intent(RestartAppString);
        public static Intent RestartTimeIntent = new Intent(RestartByTimeString);

        private const int _request = 1124;

        public override void OnReceive(Context context, Intent intent)
        {
            if (context == null) return;
            Cancel(context);

            try
            {
                switch (intent.Action)
                {
                    case RestartAppString:
                        {
                            RestartApp.ReconnectFull(10, context);
                            JavaSystem.Exit(2);
                        }
                        break;
                    case RestartByTimeString:
                        try
                        {
                            if (!AppData.AppInBackground || AppData.PTTData.PttOpened)
                            {
                                RestartAppAfter(10f, context);
                                return;
                            }

                        }
                        catch { }
                        RestartApp.ReconnectFull(10, context);
                        try { }
                        finally { JavaSystem.Exit(0); }
                        break;
                }
            }
            catch { }
        }

        public static void Cancel(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (context == null) return;
                AlarmManager alarm = (AlarmManager)context.GetSystemService(Context.AlarmService);
                alarm.Cancel(GetPending(context));
            });
        }

        private static PendingIntent GetPending(Context context)
        {
            PendingIntent pendingIntent = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
                    pendingIntent = PendingIntent.GetBroadcast(context, _request, RestartTimeIntent, PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent);
                else
                    pendingIntent = PendingIntent.GetBroadcast(context, _request, RestartTimeIntent, PendingIntentFlags.CancelCurrent);
            });
            return pendingIntent;
        }

        public static void RestartAppAfter(float min, Context context)
        {
            try
            {
                if (context == null) return;
                Cancel(context);
                var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

                if (alarmManager != null)
                {

                    Calendar time = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);

                    long timeOffset = time.TimeInMillis;
                    timeOffset += (int)(min * 60 * 1000);

                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                        alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, timeOffset, GetPending(context));
                    else
                        alarmManager.Set(AlarmType.RtcWakeup, timeOffset, GetPending(context));
                }
            }
            catch { }
        }
    }
}
