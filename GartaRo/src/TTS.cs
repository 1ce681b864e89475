using Android.Locations;
using Android.OS;
using System.Threading;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using AndroidBase;

namespace GartaRo
{
    public class TTS
    {
        CancellationTokenSource cts;
        DateTime _lastSpeak;
        /// <summary>
        /// Speaks only when the voice-as-text setting is on, and drops a repeat of the same text
        /// within five seconds; for example, the same text at 10:00:00 and again at 10:00:04 is
        /// spoken once.
        /// </summary>
        public async Task SpeakNowDefaultSettings(string text)
        {
            try
            {
                if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.VOICE_TRANSLATE_AS_TEXT) == true)
                {
                    var now = AppData.DataTimeNow;

                    if (_lastText == text)
                    {
                        if ((now - _lastSpeak).TotalSeconds < 5)
                        {
                            return;
                        }
                    }

                    // The timestamp and text are recorded before speaking, so a repeat is
                    // suppressed even if speech is cancelled or fails.
                    _lastSpeak = now;
                    _lastText = text;

                    // During an active talk state the voice loudspeaker is switched off before
                    // speech starts.
                    if (MainController.Instance.SessionVoice.TalkState != null)
                    {
                        MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.VOICE, false);
                    }
                    // Any speech still playing is cancelled so the new text replaces it rather
                    // than queuing behind it.
                    CancelSpeech();

                    cts = new CancellationTokenSource();

                    var settings = new SpeechOptions()
                    {
                        Volume = 1f,
                        Pitch = 1f,
                    };
                    await TextToSpeech.SpeakAsync(text, settings, cts.Token);
                }
            }
            catch
            {

            }
        }
        private string _lastText = string.Empty;
        public void CancelSpeech()
        {
            try
            {
                // Returns when no token exists yet or it was already cancelled, so Cancel is never
                // called twice on the same source.
                if (cts?.IsCancellationRequested ?? true)
                    return;

                cts.Cancel();
            }
            catch
            {

            }
        }
    }
}
