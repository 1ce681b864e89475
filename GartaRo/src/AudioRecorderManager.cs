/*
 * Captures stereo audio from the first usable Android audio source and hands raw byte chunks to a
 * subscriber from a background task. InitAudioRecorder must run first: it tries the sources in
 * turn, keeps the first AudioRecord that reaches the Initialized state, and turns on noise
 * suppression where the device offers it. StartRecordAudio starts a read loop that runs while
 * _isStarted is set. StopRecordAudioAsync clears that flag, then polls until the loop has released
 * the recorder, for up to about five seconds. The loop releases the recorder, not the stop method.
 */
using System;
using System.Threading.Tasks;
using Android.Media;
using Android.Media.Audiofx;

namespace GartaRo
{
    public class AudioRecorderManager : IDisposable
    {
        private const int ERROR_INVALID_OPERATION = -3;
        /// <summary>
        /// Sources are tried in this order, and the first one that initializes is kept.
        /// </summary>
        private static AudioSource[] AUDIO_SOURCES = new[] { AudioSource.Mic, AudioSource.Default, AudioSource.Camcorder, AudioSource.VoiceCommunication, AudioSource.VoiceRecognition };

        private AudioRecord _audioRecord;
        private int _audioRecordBufferSize;
        private bool _isStarted;

        /// <summary>
        /// Arguments are the buffer, the count of valid bytes, and a flag that is true while
        /// recording goes on and false for the last chunk after a stop. The loop allocates the
        /// array once and passes it on every call, so a subscriber must copy any bytes it keeps.
        /// </summary>
        public Action<Byte[], int, bool> AudioDataAvailable;
        /// <summary>
        /// Also true before InitAudioRecorder has run, and when no source could be initialized.
        /// </summary>
        public bool IsReleased => _audioRecord == null;
        public void InitAudioRecorder(Android.Media.Encoding encode, int buffer_size)
        {
            _audioRecordBufferSize = buffer_size;
            for (int i = 0; i < AUDIO_SOURCES.Length; i++)
            {
                try
                {
                    // The internal buffer is ten times the read size, so a buffer_size of 4096
                    // gives 40960 bytes. Whether the constructor throws or the state is not
                    // Initialized, the field is nulled and the next source is tried.
                    _audioRecord = new AudioRecord(AUDIO_SOURCES[i], CamerasManager.SAMPLE_RATE_AUDIO,ChannelIn.Stereo, encode, buffer_size * 10);
                    if (_audioRecord.State != State.Initialized) _audioRecord = null;
                }
                catch { _audioRecord = null; }
                if (_audioRecord != null)
                {
                    if (NoiseSuppressor.IsAvailable)
                    {
                        var noiseSuppressor = NoiseSuppressor.Create(_audioRecord.AudioSessionId);
                        if (noiseSuppressor != null) noiseSuppressor.SetEnabled(true);
                    }

                    EventManager.AddLog?.Invoke("InitAudioRecorder. Bufer size=" + buffer_size + "  AUDIO_SOURCES=" + AUDIO_SOURCES[i], LogsState.Error);

                    // The loop stops at the first working source. If none works, _audioRecord
                    // stays null.
                    break;
                }
            }
       }
        public void StartRecordAudio()
        {
            // This guard stops a second read loop from starting on the same recorder.
            if (_isStarted) return;
            _isStarted = true;
            Task.Run(StartRecord);            
        }
        public async Task StopRecordAudioAsync()
        {
            if (!_isStarted) return;
            _isStarted = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                _audioRecord?.Stop();
            });
            var startTime = DateTime.Now;
            // Polls every 10 ms for StartRecord to null the field. After 5 seconds it logs and
            // returns without waiting any longer.
            while (!IsReleased)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(10));
                if (DateTime.Now - startTime > TimeSpan.FromSeconds(5)) { EventManager.AddLog?.Invoke("TimeOut=StopRecordAudioAsync", LogsState.Error); break; }
            }
        }
        /// <summary>
        /// Runs on the thread pool, and any exception is swallowed. In that case the field is not
        /// nulled, so StopRecordAudioAsync waits until its timeout.
        /// </summary>
        private void StartRecord()
        {
            try
            {
                int readBytes = 0;
                _audioRecord.StartRecording();
                var buffer = new byte[_audioRecordBufferSize];
                while (_isStarted)
                {
                    // Read returns a byte count or a negative error code. Negative results are
                    // added to readBytes but are never delivered.
                    int ret = _audioRecord.Read(buffer, 0, _audioRecordBufferSize);                    
                    readBytes += ret;
                    if (ret > 0)
                    {
                        AudioDataAvailable?.Invoke(buffer, ret, true);
                    }
                }
                // After the flag drops, one more read drains what is left. The final callback goes
                // out with the flag false, and with a count of 0 if nothing was read, so
                // subscribers see an end marker unless this Read throws.
                try
                {
                    var ret = _audioRecord.Read(buffer, 0, _audioRecordBufferSize);
                    readBytes += ret;
                    if (ret > 0)
                        AudioDataAvailable?.Invoke(buffer, ret, false);
                    else
                        AudioDataAvailable?.Invoke(buffer, 0, false);
                }
                catch { }                
                _audioRecord?.Stop();                
                // This frees the native recorder and clears the field.
                _audioRecord?.Release();
                // StopRecordAudioAsync waits on this null through IsReleased.
                _audioRecord = null;
            }
            catch { }
        }
        /// <summary>
        /// While recording, Dispose only clears the flag and stops the recorder, and the loop does
        /// the release. When idle, Dispose releases the recorder directly.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_isStarted)
                {
                    _isStarted = false;
                    _audioRecord?.Stop();
                }
                else
                {
                    _audioRecord?.Release(); _audioRecord = null;
                }
            }
            catch { }
        }
    }
}
