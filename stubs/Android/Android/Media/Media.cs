// Stand-in for the Android platform (Mono.Android): android.media playback and recording. There is no sound
// hardware: a started player plays nothing and completes after its source's length (unless it loops; a WAV
// header's or MP3 frames' length, at once for a source of no known length); a sound pool loads and
// "plays" its sounds; the microphone (AudioRecord) hears silence at the real pace; the recorder records it from
// start to stop into the file it was given (AAC in MPEG-4 or 3GPP, with the codec and muxer of Codec.cs);
// ringtones play nothing.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Media
{
    public enum MediaError
    {
        Unknown = 1,
        ServerDied = 100,
    }

    public enum MediaInfo
    {
        Unknown = 1,
    }

    public class MediaPlayer : Java.Lang.Object
    {
        public interface IOnCompletionListener : IJavaObject
        {
            void OnCompletion(MediaPlayer mp);
        }

        public interface IOnErrorListener : IJavaObject
        {
            bool OnError(MediaPlayer mp, [GeneratedEnum] MediaError what, int extra);
        }

        public interface IOnPreparedListener : IJavaObject
        {
            void OnPrepared(MediaPlayer mp);
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(bool handled, MediaError what, int extra) { Handled = handled; What = what; Extra = extra; }
            public bool Handled { get; set; }
            public MediaError What { get; }
            public int Extra { get; }
        }

        IOnCompletionListener _completion;
        IOnErrorListener _error;
        IOnPreparedListener _prepared;
        object _run;

        public event EventHandler Completion;

        public event EventHandler Prepared;

        public event EventHandler<ErrorEventArgs> Error;

        public bool IsPlaying { get; private set; }

        public bool Looping { get; set; }

        public int Duration => (int)_length;

        public int CurrentPosition => 0;

        public int AudioSessionId { get; set; } = 1;

        public PlaybackParams PlaybackParams { get; set; } = new PlaybackParams();

        string _source;
        long _length, _position, _started;
        float _speed = 1;

        /// <summary>The position (ms) reached: where it was started, paused or sought, and while it plays the time since at its speed.</summary>
        long Position => IsPlaying ? Math.Min(_length, _position + (long)((System.Environment.TickCount64 - _started) * _speed)) : _position;

        /// <summary>The length (ms) of the WAV or MP3 (MPEG audio layer III) data of the file from offset on: the WAV header's
        /// data size at its byte rate, or the sum of the MP3 frames (after an ID3v2 tag); 0 for no file or other data.</summary>
        internal static long LengthOf(string path, long offset = 0, long length = -1)
        {
            if (path == null || !File.Exists(path))
                return 0;
            var b = File.ReadAllBytes(path);
            int i = (int)Math.Min(offset, b.Length), end = length < 0 ? b.Length : (int)Math.Min(b.Length, i + length);
            bool Is(int at, string id) => at + id.Length <= end && System.Text.Encoding.ASCII.GetString(b, at, id.Length) == id;
            if (Is(i, "RIFF") && Is(i + 8, "WAVE"))
            {
                long byteRate = 0;
                for (i += 12; i + 8 <= end; i += 8 + (int)(BitConverter.ToUInt32(b, i + 4) + 1 & ~1u))
                    if (Is(i, "fmt ") && i + 20 <= end)
                        byteRate = BitConverter.ToUInt32(b, i + 16);
                    else if (Is(i, "data") && byteRate > 0)
                        return Math.Min(BitConverter.ToUInt32(b, i + 4), end - i - 8) * 1000L / byteRate;
                return 0;
            }
            if (Is(i, "ID3") && i + 10 <= end)
                i += 10 + (b[i + 6] << 21 | b[i + 7] << 14 | b[i + 8] << 7 | b[i + 9]);
            double ms = 0;
            for (int frame; i + 4 <= end && b[i] == 0xFF && (b[i + 1] & 0xE0) == 0xE0; i += frame)
            {
                int version = b[i + 1] >> 3 & 3, layer = b[i + 1] >> 1 & 3, bitrate = b[i + 2] >> 4, rate = b[i + 2] >> 2 & 3;
                // version 3 is MPEG 1, 2 MPEG 2, 0 MPEG 2.5; layer 1 is layer III.
                if (version == 1 || layer != 1 || bitrate == 0 || bitrate == 15 || rate == 3)
                    break;
                int hz = new[] { 44100, 48000, 32000 }[rate] >> (version == 3 ? 0 : version == 2 ? 1 : 2), samples = version == 3 ? 1152 : 576;
                int kbps = (version == 3 ? new[] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 } : new[] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 })[bitrate];
                frame = samples / 8 * kbps * 1000 / hz + (b[i + 2] >> 1 & 1);
                ms += samples * 1000.0 / hz;
            }
            return (long)ms;
        }

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { _source = AndroidHost.Layouts.NameOf("Raw", resid) };

        public static MediaPlayer Create(Context context, Android.Net.Uri uri) => new MediaPlayer { _source = uri?.ToString() };

        public void SetOnCompletionListener(IOnCompletionListener listener) => _completion = listener;

        public void SetOnErrorListener(IOnErrorListener listener) => _error = listener;

        public void SetOnPreparedListener(IOnPreparedListener listener) => _prepared = listener;

        public void SetDataSource(string path) => _length = LengthOf(_source = path);

        public void SetSurface(Android.Views.Surface surface) { }

        /// <summary>A file: URI or a plain path is the file; a content: URI has no provider here (no length).</summary>
        public void SetDataSource(Context context, Android.Net.Uri uri)
        {
            _source = uri?.ToString();
            _length = LengthOf(uri?.Scheme == "content" ? null : uri?.Path);
        }

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => _length = LengthOf(fd?.Path, offset, length);

        public void SetDataSource(Java.IO.FileDescriptor fd) => _length = LengthOf(fd?.Path);

        public void SetDataSource(Android.Content.Res.AssetFileDescriptor afd) => _length = LengthOf(afd?.FileDescriptor.Path, afd?.StartOffset ?? 0, afd?.Length ?? -1);

        public void SetAudioStreamType([GeneratedEnum] Stream streamtype) { }

        public void SetAudioAttributes(AudioAttributes attributes) { }

        public void SetVolume(float leftVolume, float rightVolume) { }

        public void SetWakeMode(Context context, WakeLockFlags mode) { }

        public void Prepare() { }

        /// <summary>Prepared at once: the listener hears it on the main thread.</summary>
        public void PrepareAsync() => Looper.MainLooper.Enqueue(() =>
        {
            _prepared?.OnPrepared(this);
            Prepared?.Invoke(this, EventArgs.Empty);
        }, 0, null);

        /// <summary>Plays nothing (prints one line as it starts): a player that does not loop completes (on the main thread) when
        /// the rest of its source from its position has played at its speed; a completed one starts again from the beginning.</summary>
        public void Start()
        {
            if (!IsPlaying)
                AndroidHost.Device.Show("sound: " + (_source ?? "media") + (Looping ? " (looping)" : ""));
            _position = Position;
            _started = System.Environment.TickCount64;
            _speed = PlaybackParams.Speed;
            IsPlaying = true;
            var token = _run = new object();
            if (Looping)
                return;
            Looper.MainLooper.Enqueue(() =>
            {
                if (_run != token)
                    return;
                IsPlaying = false;
                _position = 0;
                _completion?.OnCompletion(this);
                Completion?.Invoke(this, EventArgs.Empty);
            }, (long)((_length - _position) / _speed), token);
        }

        public void Pause()
        {
            _position = Position;
            IsPlaying = false;
            _run = null;
        }

        public void Stop()
        {
            IsPlaying = false;
            _run = null;
            _position = 0;
        }

        /// <summary>Moves the position; a player that plays goes on from there, heard again (one more line).</summary>
        public void SeekTo(int msec)
        {
            bool playing = IsPlaying;
            Pause();
            _position = msec;
            if (playing)
                Start();
        }

        public void Reset() => Stop();

        public void Release() => Stop();
    }

    public class SoundPool : Java.Lang.Object
    {
        public interface IOnLoadCompleteListener : IJavaObject
        {
            void OnLoadComplete(SoundPool soundPool, int sampleId, int status);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder SetMaxStreams(int maxStreams) => this;
            public Builder SetAudioAttributes(AudioAttributes attributes) => this;
            public SoundPool Build() => new SoundPool(20, Stream.Music, 0);
        }

        IOnLoadCompleteListener _listener;
        int _nextSound, _nextStream;
        readonly System.Collections.Generic.Dictionary<int, string> _names = new System.Collections.Generic.Dictionary<int, string>();

        public SoundPool(int maxStreams, [GeneratedEnum] Stream streamType, int srcQuality) { }

        public void SetOnLoadCompleteListener(IOnLoadCompleteListener listener) => _listener = listener;

        /// <summary>The sound is "loaded" at once: the listener hears it on the main thread.</summary>
        public int Load(string path, int priority) => Loaded(path);

        public int Load(Context context, int resId, int priority) => Loaded(AndroidHost.Layouts.NameOf("Raw", resId));

        public int Load(Android.Content.Res.AssetFileDescriptor afd, int priority) => Loaded();

        public System.Threading.Tasks.Task<int> LoadAsync(Java.IO.FileDescriptor fd, long offset, long length, int priority) => System.Threading.Tasks.Task.FromResult(Loaded());

        int Loaded(string name = null)
        {
            int id = ++_nextSound;
            _names[id] = name;
            Looper.MainLooper.Enqueue(() => _listener?.OnLoadComplete(this, id, 0), 0, null);
            return id;
        }

        /// <summary>Plays nothing; a loaded sound prints one line.</summary>
        public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (!_names.TryGetValue(soundID, out var name))
                return 0;
            AndroidHost.Device.Show("sound: " + (name ?? "sound " + soundID) + (loop != 0 ? " (looping)" : ""));
            return ++_nextStream;
        }

        public void Stop(int streamID) { }

        public void Pause(int streamID) { }

        public void SetVolume(int streamID, float leftVolume, float rightVolume) { }

        public bool Unload(int soundID) => true;

        public void AutoPause() { }

        public void AutoResume() { }

        public void Release() { }
    }

    public enum AudioSource
    {
        Default = 0,
        Mic = 1,
        VoiceUplink = 2,
        VoiceDownlink = 3,
        VoiceCall = 4,
        Camcorder = 5,
        VoiceRecognition = 6,
        VoiceCommunication = 7,
        Unprocessed = 9,
    }

    public enum ChannelIn
    {
        Default = 1,
        Mono = 16,
        Stereo = 12,
    }

    public enum ChannelOut
    {
        Default = 1,
        Mono = 4,
        Stereo = 12,
    }

    public enum Encoding
    {
        Default = 1,
        Pcm16bit = 2,
        Pcm8bit = 3,
        PcmFloat = 4,
    }

    public enum RecordState
    {
        Stopped = 1,
        Recording = 3,
    }

    public enum State
    {
        Uninitialized = 0,
        Initialized = 1,
    }

    /// <summary>The microphone: it hears silence, delivered at the real pace of the recording format.</summary>
    public class AudioRecord : Java.Lang.Object
    {
        readonly int _sampleRate, _channels, _bytesPerSample;

        public AudioRecord([GeneratedEnum] AudioSource audioSource, int sampleRateInHz, [GeneratedEnum] ChannelIn channelConfig, [GeneratedEnum] Encoding audioFormat, int bufferSizeInBytes)
        {
            _sampleRate = sampleRateInHz;
            _channels = channelConfig == ChannelIn.Stereo ? 2 : 1;
            _bytesPerSample = audioFormat == Encoding.Pcm8bit ? 1 : audioFormat == Encoding.PcmFloat ? 4 : 2;
            SampleRate = sampleRateInHz;
        }

        public static int GetMinBufferSize(int sampleRateInHz, [GeneratedEnum] ChannelIn channelConfig, [GeneratedEnum] Encoding audioFormat) =>
            Math.Max(256, sampleRateInHz / 25 * (channelConfig == ChannelIn.Stereo ? 2 : 1) * (audioFormat == Encoding.Pcm8bit ? 1 : 2));

        public State State => State.Initialized;

        public RecordState RecordingState { get; private set; } = RecordState.Stopped;

        public int SampleRate { get; }

        public int AudioSessionId => 1;

        public void StartRecording() => RecordingState = RecordState.Recording;

        public void Stop() => RecordingState = RecordState.Stopped;

        public void Release() => RecordingState = RecordState.Stopped;

        int Wait(int bytes)
        {
            if (RecordingState != RecordState.Recording)
                return -3;
            int perSecond = Math.Max(1, _sampleRate * _channels * _bytesPerSample);
            System.Threading.Thread.Sleep((int)(1000L * bytes / perSecond));
            return bytes;
        }

        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            int n = Wait(sizeInBytes);
            if (n > 0)
                Array.Clear(audioData, offsetInBytes, sizeInBytes);
            return n;
        }

        public int Read(short[] audioData, int offsetInShorts, int sizeInShorts)
        {
            int n = Wait(sizeInShorts * 2);
            if (n <= 0)
                return n;
            Array.Clear(audioData, offsetInShorts, sizeInShorts);
            return sizeInShorts;
        }
    }

    public enum AudioEncoder
    {
        Default = 0,
        AmrNb = 1,
        AmrWb = 2,
        Aac = 3,
        HeAac = 4,
        AacEld = 5,
        Vorbis = 6,
        Opus = 7,
    }

    public enum OutputFormat
    {
        Default = 0,
        ThreeGpp = 1,
        Mpeg4 = 2,
        AmrNb = 3,
        AmrWb = 4,
        AacAdts = 6,
        Webm = 9,
        Ogg = 11,
    }

    public enum VideoEncoder
    {
        Default = 0,
        H263 = 1,
        H264 = 2,
        Mpeg4Sp = 3,
        Vp8 = 4,
        Hevc = 5,
    }

    public enum VideoSource
    {
        Default = 0,
        Camera = 1,
        Surface = 2,
    }

    public enum MediaRecorderInfo
    {
        Unknown = 1,
        MaxDurationReached = 800,
        MaxFilesizeReached = 801,
    }

    /// <summary>The recorder: from Start to Stop it records the microphone (AudioRecord) through the AAC encoder into
    /// the output file (MediaMuxer), at the rate and channels asked for. The device records AAC into an MPEG-4 or
    /// 3GPP file: Prepare fails with another output format or audio encoder.</summary>
    public class MediaRecorder : Java.Lang.Object
    {
        public interface IOnInfoListener : IJavaObject
        {
            void OnInfo(MediaRecorder mr, [GeneratedEnum] MediaRecorderInfo what, int extra);
        }

        string _path;
        AudioSource _source;
        OutputFormat _format;
        AudioEncoder _encoder;
        int _rate = 8000, _channels = 1;
        AudioRecord _mic;
        MediaMuxer _muxer;
        System.Threading.Tasks.Task _run;

        public MediaRecorder() { }

        public MediaRecorder(Context context) { }

        public void SetAudioSource([GeneratedEnum] AudioSource audioSource) => _source = audioSource;
        public void SetVideoSource([GeneratedEnum] VideoSource videoSource) { }
        public void SetOutputFormat([GeneratedEnum] OutputFormat outputFormat) => _format = outputFormat;
        public void SetAudioEncoder([GeneratedEnum] AudioEncoder audioEncoder) => _encoder = audioEncoder;
        public void SetVideoEncoder([GeneratedEnum] VideoEncoder videoEncoder) { }
        public void SetAudioSamplingRate(int samplingRate) => _rate = samplingRate;
        public void SetAudioEncodingBitRate(int bitRate) { }
        public void SetAudioChannels(int numChannels) => _channels = numChannels;
        public void SetVideoEncodingBitRate(int bitRate) { }
        public void SetVideoFrameRate(int rate) { }
        public void SetVideoSize(int width, int height) { }
        public void SetOrientationHint(int degrees) { }
        public void SetMaxDuration(int maxDurationMs) { }
        public void SetOutputFile(string path) => _path = path;
        public void SetOutputFile(Java.IO.File file) => _path = file?.AbsolutePath;
        public void SetOnInfoListener(IOnInfoListener listener) { }
        public Android.Views.Surface Surface => new Android.Views.Surface();

        public void Prepare()
        {
            if (_format != OutputFormat.Mpeg4 && _format != OutputFormat.ThreeGpp || _encoder != AudioEncoder.Aac)
                throw new Java.IO.IOException("prepare failed: no " + _encoder + " encoder for " + _format);
        }

        public void Start()
        {
            var codec = MediaCodec.CreateEncoderByType(MediaFormat.MimetypeAudioAac);
            codec.Configure(MediaFormat.CreateAudioFormat(MediaFormat.MimetypeAudioAac, _rate, _channels), null, null, MediaCodecConfigFlags.Encode);
            codec.Start();
            var muxer = _muxer = new MediaMuxer(_path, _format == OutputFormat.ThreeGpp ? MuxerOutputType.ThreeGpp : MuxerOutputType.Mpeg4);
            int track = muxer.AddTrack(codec.OutputFormat);
            muxer.Start();
            var mic = _mic = new AudioRecord(_source, _rate, _channels == 2 ? ChannelIn.Stereo : ChannelIn.Mono, Encoding.Pcm16bit, 2048 * _channels);
            mic.StartRecording();
            int bytesPerSecond = 2 * _channels * _rate;
            _run = System.Threading.Tasks.Task.Run(() =>
            {
                var pcm = new byte[2048 * _channels];
                var info = new MediaCodec.BufferInfo();
                long read = 0;
                for (int n; (n = mic.Read(pcm, 0, pcm.Length)) > 0; read += n)
                {
                    int i = codec.DequeueInputBuffer(-1);
                    codec.GetInputBuffer(i).Clear().Put(pcm, 0, n);
                    codec.QueueInputBuffer(i, 0, n, read * 1000000 / bytesPerSecond, MediaCodecBufferFlags.None);
                    for (int o; (o = codec.DequeueOutputBuffer(info, 0)) != (int)MediaCodecInfoState.TryAgainLater;)
                        if (o >= 0)
                        {
                            muxer.WriteSampleData(track, codec.GetOutputBuffer(o), info);
                            codec.ReleaseOutputBuffer(o, false);
                        }
                }
                codec.Release();
            });
        }

        public void Stop()
        {
            if (_run == null)
                return;
            _mic.Stop();
            _run.Wait();
            _run = null;
            _muxer.Stop();
            _muxer.Release();
        }

        public void Reset()
        {
            Stop();
            _path = null;
        }

        public void Release() => Reset();
        public int MaxAmplitude => 0;
    }

    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
        All = 7,
    }

    public static class RingtoneManager
    {
        public const string ExtraRingtonePickedUri = "android.intent.extra.ringtone.PICKED_URI";
        public const string ExtraRingtoneType = "android.intent.extra.ringtone.TYPE";
        public const string ExtraRingtoneTitle = "android.intent.extra.ringtone.TITLE";
        public const string ExtraRingtoneExistingUri = "android.intent.extra.ringtone.EXISTING_URI";
        public const string ActionRingtonePicker = "android.intent.action.RINGTONE_PICKER";

        public static Android.Net.Uri GetDefaultUri([GeneratedEnum] RingtoneType type) =>
            Android.Net.Uri.Parse(type == RingtoneType.Alarm ? "content://settings/system/alarm_alert" : type == RingtoneType.Notification ? "content://settings/system/notification_sound" : "content://settings/system/ringtone");

        public static Ringtone GetRingtone(Context context, Android.Net.Uri ringtoneUri) => new Ringtone(ringtoneUri);
    }

    /// <summary>A ringtone: plays nothing, remembers whether it was started.</summary>
    public class Ringtone : Java.Lang.Object
    {
        internal Ringtone(Android.Net.Uri uri) { Uri = uri; }
        internal Android.Net.Uri Uri { get; }
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }
        public float Volume { get; set; } = 1;
        public AudioAttributes AudioAttributes { get; set; }
        public Stream StreamType { get; set; }
        public string GetTitle(Context context) => Uri?.LastPathSegment;
        public void Play()
        {
            AndroidHost.Device.Show("sound: ringtone " + Uri);
            IsPlaying = true;
        }
        public void Stop() => IsPlaying = false;
    }

    public sealed class PlaybackParams : Java.Lang.Object
    {
        public float Speed { get; private set; } = 1;
        public float Pitch { get; private set; } = 1;
        public PlaybackParams SetSpeed(float speed) { Speed = speed; return this; }
        public PlaybackParams SetPitch(float pitch) { Pitch = pitch; return this; }
    }

    /// <summary>No video decoder here: a video gives no thumbnail (null), as for a file that cannot be read.</summary>
    public static class ThumbnailUtils
    {
        public static Android.Graphics.Bitmap CreateVideoThumbnail(string filePath, [GeneratedEnum] Android.Provider.ThumbnailKind kind) => null;

        public static System.Threading.Tasks.Task<Android.Graphics.Bitmap> CreateVideoThumbnailAsync(string filePath, [GeneratedEnum] Android.Provider.ThumbnailKind kind) => System.Threading.Tasks.Task.FromResult<Android.Graphics.Bitmap>(null);
    }

    public enum MetadataKey
    {
        Duration = 9,
        Mimetype = 12,
        VideoWidth = 18,
        VideoHeight = 19,
        VideoRotation = 24,
    }

    /// <summary>Reads a file's length: Duration is the ms of its WAV or MP3 data, as the media player reads it (null for
    /// other data); other keys are unknown (null). A file provider's content://AUTHORITY/files/PATH is that file.</summary>
    public class MediaMetadataRetriever : Java.Lang.Object
    {
        string _path;
        public void SetDataSource(string path) => _path = path;
        public void SetDataSource(Context context, Android.Net.Uri uri) => _path = uri?.Scheme == "content" && uri.Path.StartsWith("/files/") ? uri.Path.Substring(6) : uri?.Path;
        public string ExtractMetadata([GeneratedEnum] MetadataKey keyCode) => keyCode == MetadataKey.Duration && MediaPlayer.LengthOf(_path) is long ms && ms > 0 ? ms.ToString() : null;
        public Android.Graphics.Bitmap GetFrameAtTime(long timeUs) => null;
        public Android.Graphics.Bitmap FrameAtTime => null;
        public void Release() { }
    }

    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener : IJavaObject
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        /// <summary>Nothing indexes media here; the listener hears each path as scanned, with no content URI.</summary>
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            if (callback == null || paths == null)
                return;
            foreach (var p in paths)
                callback.OnScanCompleted(p, null);
        }
    }
}

namespace Android.Media.Audiofx
{
    public class AudioEffect : Java.Lang.Object
    {
        public bool Enabled { get; set; }
        public int SetEnabled(bool enabled)
        {
            Enabled = enabled;
            return 0;
        }
        public void Release() { }
    }

    /// <summary>The device has no noise suppressor, echo canceler or gain control.</summary>
    public class NoiseSuppressor : AudioEffect
    {
        public static bool IsAvailable => false;
        public static NoiseSuppressor Create(int audioSession) => null;
    }

    public class AcousticEchoCanceler : AudioEffect
    {
        public static bool IsAvailable => false;
        public static AcousticEchoCanceler Create(int audioSession) => null;
    }

    public class AutomaticGainControl : AudioEffect
    {
        public static bool IsAvailable => false;
        public static AutomaticGainControl Create(int audioSession) => null;
    }
}
