using System;
using Android.Content;
using Android.App;

namespace GartaRo
{
    [BroadcastReceiver(Enabled = true, Exported = false, Permission = "android.permission.RECEIVE_BOOT_COMPLETED")]
    [IntentFilter(new[] { Intent.ActionBootCompleted, "com.android.action.START_PTT", "android.intent.action.QUICKBOOT_POWERON", "com.trbonet.android.StartAppIntent" }, Categories = new[] { Intent.CategoryDefault })]
    public class AutoBoot : BroadcastReceiver
    {
        private ISharedPreferences _playerPrefs;

        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (intent.Action)
                {
                    case Intent.ActionBootCompleted:
                        {
                            var loadingIntent = LoadingActivity.GetLoadingIntent(context);
                            loadingIntent.AddFlags(ActivityFlags.NewTask);

                            if (AutoStart)
                            {
                                context.StartActivity(loadingIntent);
                            }
                        }
                        break;
                    case "com.android.action.START_PTT":

                        var loadingIntentConnect = LoadingActivity.GetLoadingIntent(context);
                        loadingIntentConnect.AddFlags(ActivityFlags.NewTask);

                        if (TRBOnetMobileService.Instance == null)
                            context.StartActivity(loadingIntentConnect);

                        break;
                }
            });
        }

        public bool AutoStart
        {
            get
            {
                try
                {
                    return (GetPlayerPrefs.GetInt("AutoStartKey", -1) == 1);
                }
                catch
                {
                }
                return false;
            }
        }

        public ISharedPreferences GetPlayerPrefs
        {
            get
            {
                if (this._playerPrefs == null)
                {
                    _playerPrefs =
                        Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
                }

                return _playerPrefs;
            }
        }
    }
}
