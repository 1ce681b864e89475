/*
 * Speaks text aloud with Xamarin.Essentials TextToSpeech, but only when the SpeakTTS setting is
 * on. A repeat of the same text within 5 seconds is dropped. When a talk state exists, the
 * loudspeaker is switched off first. The cts field is shared with CancelSpeech, so starting new
 * speech stops whatever is still playing.
 */
using AndroidBase;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using TextToSpeech = Xamarin.Essentials.TextToSpeech;

namespace GartaRo
{
    public class TTS
    {
        
        CancellationTokenSource? cts;
        private DateTime _lastSpeak;
        private string _lastText = string.Empty;

        public async Task SpeakNowDefaultSettings(string text)
        {

            try
            {
                var speak = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.SpeakTTS);

                if (!speak)
                    return;

                DateTime now = AppData.DataTimeNow;
               
                // The repeat check is measured from the last time this text was actually spoken.
                // For example, "A" at 0 s is spoken, "A" at 3 s is dropped, and "A" at 6 s is
                // spoken again, because dropped calls don't move _lastSpeak.
                if(_lastText == text)
                {
                    var diff = now - _lastSpeak;
                    if(diff.TotalSeconds < 5)
                        return;
                }

                _lastSpeak = now;
                _lastText = text;

            
                    
                var talk = MainController.Instance.SessionVoice.TalkState;
                if(talk != null)
                {
                    MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.Speaker, false);
                }

                // The previous utterance is cancelled before a new token source replaces it;
                // otherwise its token could no longer be reached.
                CancelSpeech();
                cts = new CancellationTokenSource();
                
                var op = new SpeechOptions
                {
                    Volume = 1,
                    Pitch = 1,
                };

                // Any exception from settings, voice session or speech is swallowed, so callers
                // never see a failure.
                await TextToSpeech.SpeakAsync(text, op, cts.Token);
            }
            catch
            {

            }
        }
        
        public void CancelSpeech()
        {
            try
            {
                // A null cts (nothing spoken yet) or one already cancelled returns at once, so
                // repeated calls are harmless.
                if (cts?.IsCancellationRequested ?? true)
                    return;

                cts.Cancel();
            }
            catch{ }
        }
    }
}
