using System;
using AndroidBase;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Intent = Android.Content.Intent;

namespace GartaRo
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { "com.android.action.START_PTT",
        "com.android.action.KEYCODE_BACK",
        "android.intent.action.PACKAGES_SUSPENDED",
        "android.intent.action.PACKAGES_UNSUSPENDED"})]
    public class StartPTT : BroadcastReceiver
    {
        private ISharedPreferences _playerPrefs;

        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (intent.Action)
                {
                    case "com.android.action.START_PTT":
                        if (TeloDisplay.Instance == null)
                        {
                            this.SetAutoConnect = true;
                            var loadingIntent = LoadingActivity.GetLoadingIntent(context);
                            loadingIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                            context.StartActivity(loadingIntent);
                        }
                        else
                        {
                            TeloDisplay.Instance?.Register(false);
                        }
                        return;
                    case "com.android.action.KEYCODE_BACK":
                        TeloDisplay.Instance?.UnRegister(context);
                        return;
                    case "android.intent.action.PACKAGES_SUSPENDED":
                        TeloDisplay.Instance?.UnRegister(context);
                        return;
                    case "android.intent.action.PACKAGES_UNSUSPENDED":
                        TeloDisplay.Instance?.UnRegister(context);
                        return;
                }
            });
        }

        public bool SetAutoConnect
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var editor = GetPlayerPrefs.Edit();
                    editor.PutInt("AutoConnectKey", value ? 1 : 0);
                    editor.Commit();
                    DataValues.Instance.AutoConnect = value;
                });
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
