using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidBase;
using Java.Lang;
using Java.Util;

namespace GartaRo
{
	public class CheckServiceReceiver : BroadcastReceiver
	{
		public const string CheckServiceString = "com.trbonet.trbosos.CheckServiceString";
		const int _request = 1123;

		public static Intent CheckServiceIntent = new Intent(CheckServiceString);

		private void Check(Context context)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (TRBOSOSService.Instance is null)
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
				if (context is null) return;
				CancelCheck(context);
				if (intent.Action == CheckServiceString)
				{
					Check(context);
				}
			});
		}

		public void CancelCheck(Context context)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (context is null) return;
				var am = (AlarmManager)context.GetSystemService(Context.AlarmService);
				am.Cancel(GetPending(context));
			});
		}

		static PendingIntent GetPending(Context context)
		{
			PendingIntent pendingIntent = null;
			TryCatchMethod.ActionTryCatch(() =>
			{
				pendingIntent = Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntent.GetBroadcast(context, _request, CheckServiceIntent, PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent) : PendingIntent.GetBroadcast(context, _request, CheckServiceIntent, PendingIntentFlags.CancelCurrent);
			});

			return pendingIntent;
		}

		private void CheckService(Context context)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (context is null) return;
				CancelCheck(context);
				AlarmManager am = (AlarmManager)context.GetSystemService(Context.AlarmService);
				long currenttimechecknowifstatuschanges = Calendar.GetInstance(Java.Util.TimeZone.Default).TimeInMillis;
				currenttimechecknowifstatuschanges += (long)2 * 60 * 1000;

				if (am != null)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
					{
						am.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, currenttimechecknowifstatuschanges, GetPending(context));
					}
					else
					{
						am.Set(AlarmType.RtcWakeup, currenttimechecknowifstatuschanges, GetPending(context));
					}
#pragma warning restore CS0618 // Type or member is obsolete
				}
			});
		}
	}
}
