using System;
using Android.Content;
using Android.App;
using Android.OS;
using Java.Lang;
using Java.Util;

namespace GartaRo
{
    public class CheckServiceReceiver : BroadcastReceiver
    {
        public const string CheckServiceString = "com.trbonet.android.CheckServiceString";

        public static Intent CheckServiceIntent = new Intent(CheckServiceString);

        private const int _request = 1123;

        private void Check(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (TRBOnetMobileService.Instance == null)
                {
                    RestartApp.ReconnectFull(10, context);
                    JavaSystem.Exit(2);
                }
                else
                {
                    CheckService(context);
                }
            });
        }

        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (context == null) return;
                CancelCheck(context);

                switch (intent.Action)
                {
                    case CheckServiceString:
                        Check(context);
                        return;
                }
            });
        }

        public void CancelCheck(Context context)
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
                    pendingIntent = PendingIntent.GetBroadcast(context, _request, CheckServiceIntent, PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent);
                else
                    pendingIntent = PendingIntent.GetBroadcast(context, _request, CheckServiceIntent, PendingIntentFlags.CancelCurrent);
            });
            return pendingIntent;
        }

        private void CheckService(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (context == null) return;
                CancelCheck(context);

                var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

                Java.Util.Calendar cur_cal2 = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
                long cur_cal1 = cur_cal2.TimeInMillis;
                cur_cal1 += 2 * 60000;

                if (alarmManager != null)
                {
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                    {
                        alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, cur_cal1, GetPending(context));
                    }
                    else
                    {
                        alarmManager.Set(AlarmType.RtcWakeup, cur_cal1, GetPending(context));
                    }
                }
            });
        }
    }
}
