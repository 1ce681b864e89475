using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;

namespace GartaRo
{
	[BroadcastReceiver(Enabled = true, Exported = false, Permission = "android.permission.RECEIVE_BOOT_COMPLETED")]
	[IntentFilter(new[] { global::Android.Content.Intent.ActionBootCompleted, "android.intent.action.QUICKBOOT_POWERON" }, Categories = new[] { Intent.CategoryDefault })]
	public class AutoBoot : BroadcastReceiver
	{
		private ISharedPreferences _playerPrefs;
		public override void OnReceive(Context context, Intent intent)
		{
			if (!AutoConnect)
			{
				return;
			}

			try
			{
				if (intent.Action.Equals(global::Android.Content.Intent.ActionBootCompleted))
				{
					var i = new Intent(context, typeof(LoadingActivity));
					i.AddFlags(ActivityFlags.NewTask);
					context.StartActivity(i);
				}
			}
			catch { }
		}

		public bool AutoConnect
		{
			get
			{
				try
				{
					return GetPlayerPrefs.GetInt("AutoConnectKey", -1) == 1;
				}
				catch
				{
					return false;
				}
			}
		}

		public ISharedPreferences GetPlayerPrefs
		{
			get
			{
				if (_playerPrefs is null)
				{
					_playerPrefs = Application.Context.GetSharedPreferences("MyApp", global::Android.Content.FileCreationMode.Private);
				}
				return _playerPrefs;
			}
		}
	}
}
