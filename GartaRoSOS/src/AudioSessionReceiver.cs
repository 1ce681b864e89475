using Android.App;
using Android.Content;
using Android.Media;
using AndroidBase;

namespace GartaRo
{
	[BroadcastReceiver(Enabled = true, Exported = false)]
	[IntentFilter(new string[] { AudioSessionNormalIntent })]
	public class AudioSessionReceiver : BroadcastReceiver
	{
		public const string AudioSessionNormalIntent = "AudioSessionNormal";
		public static AudioManager _systemAudioService;
		public override void OnReceive(Context context, Intent intent)
		{
			SetAudioServiceNormal(context);
		}

		public static AudioManager SystemAudioService
		{
			get
			{
				if (_systemAudioService is null)
				{
					_systemAudioService = (AudioManager)Android.App.Application.Context.GetSystemService(Context.AudioService);
				}

				return _systemAudioService;
			}
		}

		public static void SetAudioServiceNormal(Context context)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (context is null) return;
				TryCatchMethod.ActionTryCatch(() =>
				{
					MainController.Instance.SessionVoice.ResetAll();
				});

				var am = SystemAudioService;
				am.Mode = Mode.Normal;
				am.SpeakerphoneOn = false;
				if (am.BluetoothScoOn)
				{
					am.StopBluetoothSco();
					am.BluetoothScoOn = false;
				}

				am.MicrophoneMute = false;
			});
		}
	}
}
