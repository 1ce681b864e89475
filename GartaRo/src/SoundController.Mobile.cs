using Android.Content.Res;
using Android.Media;
using AndroidBase;
using System;
using System.IO;
using Stream = Android.Media.Stream;

namespace GartaRo
{
    /// <summary>
    /// The mobile app's part of the shared SoundController: alarm and ringtone calls of its
    /// windows, the waiting player of the media session, stream volume and recording fix-up.
    /// </summary>
    public partial class SoundController
    {
        MediaPlayer _playerWaite;

        public bool PlayerState => MainController.Instance.SessionVoice.PlayerState;

        public void AlarmPlay()
        {
            PlayAlarm();
        }

        /// <summary>
        /// Both warnings use the fail-detect alarm: its sound, vibration and torch follow the
        /// FailDetect settings.
        /// </summary>
        public void PlayAlarmFailDetect(AlarmSound sound)
        {
            PlayAlarmFailDetect();
        }

        public void StopRingtoneAlert()
        {
            StopCallAlert();
        }

        /// <summary>
        /// A silent looping player keeps the media session the playing one, so the headset's
        /// buttons are routed to it.
        /// </summary>
        public void PlayWaite()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopWaite();
                _playerWaite = new MediaPlayer();
                AssetFileDescriptor afd = NavigationUi.Instance.CurrentContext.Assets.OpenFd("Sounds/" + End);
                _playerWaite.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                _playerWaite.SetAudioAttributes(AtTalk);
                _playerWaite.SetVolume(0f, 0f);
                _playerWaite.Looping = true;
                _playerWaite.Prepare();
                _playerWaite.Start();
            });
        }

        public void StopWaite()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_playerWaite != null)
                {
                    _playerWaite.Stop();
                    _playerWaite.Release();
                }
                _playerWaite = null;
            });
        }

        /// <summary>
        /// Without a volume the stream goes one step down. With one (0..AppData.VolumeSeekBar, the
        /// group's volume) the stream is set to the same share of its maximum.
        /// </summary>
        public void VolumeMinus(Stream stream, int volume = -1)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var am = AudioSessionReceiver.SystemAudioService;
                int value = volume < 0 ? am.GetStreamVolume(stream) - 1 : (int)Math.Round(am.GetStreamMaxVolume(stream) * volume / (double)AppData.VolumeSeekBar);
                am.SetStreamVolume(stream, Math.Max(value, 0), VolumeNotificationFlags.ShowUi);
            });
        }

        public void VolumePlus(Stream stream)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var am = AudioSessionReceiver.SystemAudioService;
                am.SetStreamVolume(stream, Math.Min(am.GetStreamVolume(stream) + 1, am.GetStreamMaxVolume(stream)), VolumeNotificationFlags.ShowUi);
            });
        }

        /// <summary>
        /// Starts or pauses a clip as the 3-argument call does; a clip that starts is moved to
        /// position (ms) and a known duration (ms) is kept for the progress. 0 leaves either as is.
        /// </summary>
        public void StartPausePlayer(string filepath, string from, string fileName, int position, int duration)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StartPausePlayer(filepath, from, fileName);
                if (position > 0 && _audioSound != null)
                    _audioSound.SeekTo(position);
                if (duration > 0)
                    _duration = duration;
            });
        }

        /// <summary>
        /// A stopped recording can keep the sizes of its canonical 44-byte RIFF/WAVE header unset;
        /// the RIFF size (offset 4) and the data size (offset 40) are written from the file length.
        /// Other formats are left alone.
        /// </summary>
        public void RewriteWav(string path)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!File.Exists(path) || !path.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                    return;
                using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.ReadWrite))
                {
                    if (fs.Length <= 44)
                        return;
                    fs.Seek(4, SeekOrigin.Begin);
                    fs.Write(BitConverter.GetBytes((int)(fs.Length - 8)), 0, 4);
                    fs.Seek(40, SeekOrigin.Begin);
                    fs.Write(BitConverter.GetBytes((int)(fs.Length - 44)), 0, 4);
                }
            });
        }
    }
}
