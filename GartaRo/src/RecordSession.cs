/*
 * Records voice audio to AAC files named by timestamp through one shared static MediaRecorder.
 * RecordAudio creates or reuses the recorder and starts it; StopRecord stops, releases and clears
 * it, so the next recording builds a new instance.
 */
using Android.Media;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GartaRo
{
    public class RecordSession
    {
        protected static MediaRecorder _recorder;
        public static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Seconds since Epoch, fraction included, rendered with the current culture and used as
        /// the file name.
        /// </summary>
        public static string GetTimeStamp
        {
            get
            {
                var res = (AppData.DataTimeNow - Epoch).TotalSeconds.ToString();
                return res;
            }
        }
        public static string RecordAudio(RecordDirect recordDirect)
        {
            string filePath = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                string f = GetTimeStamp;
                filePath = AndroidBase.AndroidFileManager.GetFilePath(f, ".aac", OpenFileType.Voice, true, true);
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // An existing file with this name is deleted so the new recording replaces it.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    if (_recorder == null)
                    {
                        _recorder = new MediaRecorder();
                    }
                    // Reset returns a reused recorder to idle; MediaRecorder needs source, then
                    // format, then encoder and output file, and Prepare before Start.
                    _recorder.Reset();
                    _recorder.SetAudioSource(AudioSource.VoiceRecognition);
                    _recorder.SetOutputFormat(OutputFormat.Mpeg4);
                    _recorder.SetAudioEncoder(AudioEncoder.Aac);
                    _recorder.SetAudioSamplingRate(16000);
                    _recorder.SetOutputFile(filePath);
                    _recorder.Prepare();
                    _recorder.Start();
                });
            });
            return filePath;
        }
        public static void StopRecord()
        {
            TryCatchMethod.ActionTryCatch(() =>
           {
               if (_recorder == null)
               {
                   return;
               }
               _recorder.Stop();
               _recorder.Release();
               _recorder = null;
           });
        }
    }
}
