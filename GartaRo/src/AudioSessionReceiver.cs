using Android.App;
using Android.Content;
using Android.Media;

namespace GartaRo
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { AudioSessionNormalIntent })]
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
                if (_systemAudioService == null)
                    _systemAudioService = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
                return _systemAudioService;
            }
        }

        private void BleAction()
        {
        }

        public static void SetAudioServiceNormal(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (context == null) return;
                TryCatchMethod.ActionTryCatch(() =>
                {
                    MainController.Instance.SessionVoice.ResetAll();
                });

                var audioService = SystemAudioService;
                audioService.Mode = Mode.Normal;
                audioService.SpeakerphoneOn = false;

                if (audioService.BluetoothScoOn)
                {
                    audioService.StopBluetoothSco();
                    audioService.BluetoothScoOn = false;
                }
                audioService.MicrophoneMute = false;
            });
        }
    }
}
