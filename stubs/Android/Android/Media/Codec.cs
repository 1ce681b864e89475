// Stand-in for the Android platform (Mono.Android): android.media codecs (MediaCodec, MediaFormat, MediaMuxer,
// codec lists) and ImageReader (fed by the camera, Android.Hardware.Camera2). The device has the two encoders every
// device has (H.264 and AAC) and no decoders; creating another codec fails with an IOException, as on a device
// without that codec. An encoder takes its configuration and gives an input surface, but no frame is drawn on it
// and it offers no input buffer, so it puts out nothing.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Media
{
    [Flags]
    public enum MediaCodecBufferFlags
    {
        None = 0,
        KeyFrame = 1,
        SyncFrame = 1,
        CodecConfig = 2,
        EndOfStream = 4,
        PartialFrame = 8,
    }

    [Flags]
    public enum MediaCodecConfigFlags
    {
        None = 0,
        Encode = 1,
    }

    public enum MediaCodecInfoState
    {
        TryAgainLater = -1,
        OutputFormatChanged = -2,
        OutputBuffersChanged = -3,
    }

    public enum MediaCodecCapabilities
    {
        Formatyuv420planar = 19,
        Formatyuv420semiplanar = 21,
        Formatyuv420flexible = 2135033992,
        Formatsurface = 2130708361,
    }

    public enum MediaCodecProfileType
    {
        Avcprofilebaseline = 1,
        Avcprofilemain = 2,
        Avcprofilehigh = 8,
        Aacobjectlc = 2,
        Aacobjecthe = 5,
        Aacobjecteld = 39,
    }

    public enum BitrateMode
    {
        Cq = 0,
        Vbr = 1,
        Cbr = 2,
    }

    public enum MediaCodecProfileLevel
    {
        Avclevel31 = 512,
        Avclevel4 = 2048,
        Avclevel41 = 4096,
    }

    public enum MuxerOutputType
    {
        Mpeg4 = 0,
        Webm = 1,
        ThreeGpp = 2,
    }

    public sealed class MediaFormat : Java.Lang.Object
    {
        public const string KeyBitRate = "bitrate";
        public const string KeyBitrateMode = "bitrate-mode";
        public const string KeyChannelCount = "channel-count";
        public const string KeyColorFormat = "color-format";
        public const string KeyComplexity = "complexity";
        public const string KeyFrameRate = "frame-rate";
        public const string KeyIFrameInterval = "i-frame-interval";
        public const string KeyLevel = "level";
        public const string KeyProfile = "profile";
        public const string KeySampleRate = "sample-rate";
        public const string KeyMime = "mime";
        public const string KeyWidth = "width";
        public const string KeyHeight = "height";
        public const string KeyMaxInputSize = "max-input-size";
        public const string KeyAacProfile = "aac-profile";
        public const string KeyRotation = "rotation-degrees";
        public const string MimetypeAudioAac = "audio/mp4a-latm";
        public const string MimetypeVideoAv1 = "video/av01";
        public const string MimetypeVideoAvc = "video/avc";
        public const string MimetypeVideoH263 = "video/3gpp";
        public const string MimetypeVideoHevc = "video/hevc";
        public const string MimetypeVideoMpeg2 = "video/mpeg2";
        public const string MimetypeVideoMpeg4 = "video/mp4v-es";
        public const string MimetypeVideoVp8 = "video/x-vnd.on2.vp8";
        public const string MimetypeVideoVp9 = "video/x-vnd.on2.vp9";

        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static MediaFormat CreateVideoFormat(string mime, int width, int height)
        {
            var f = new MediaFormat();
            f.SetString(KeyMime, mime);
            f.SetInteger(KeyWidth, width);
            f.SetInteger(KeyHeight, height);
            return f;
        }

        public static MediaFormat CreateAudioFormat(string mime, int sampleRate, int channelCount)
        {
            var f = new MediaFormat();
            f.SetString(KeyMime, mime);
            f.SetInteger(KeySampleRate, sampleRate);
            f.SetInteger(KeyChannelCount, channelCount);
            return f;
        }

        public void SetInteger(string name, int value) => _values[name] = value;
        public void SetLong(string name, long value) => _values[name] = value;
        public void SetFloat(string name, float value) => _values[name] = value;
        public void SetString(string name, string value) => _values[name] = value;
        public int GetInteger(string name) => _values.TryGetValue(name, out var v) && v is int i ? i : throw new Java.Lang.NullPointerException(name);
        public string GetString(string name) => _values.TryGetValue(name, out var v) ? v as string : null;
        public bool ContainsKey(string name) => _values.ContainsKey(name);
        public override string ToString() => "{" + string.Join(", ", System.Linq.Enumerable.Select(_values, kv => kv.Key + "=" + kv.Value)) + "}";
    }

    public sealed class MediaCodecInfo : Java.Lang.Object
    {
        readonly string _type;

        internal MediaCodecInfo(string name, string type) { Name = name; _type = type; }

        public string Name { get; }

        public bool IsEncoder => true;

        public string[] GetSupportedTypes() => new[] { _type };

        public CodecCapabilities GetCapabilitiesForType(string type) => type == _type ? new CodecCapabilities(type.StartsWith("video/") ? new[] { (int)MediaCodecCapabilities.Formatsurface } : new int[0]) : throw new Java.Lang.IllegalArgumentException("unsupported type");

        public sealed class CodecCapabilities : Java.Lang.Object
        {
            internal CodecCapabilities(int[] colorFormats) { ColorFormats = colorFormats; }
            public int[] ColorFormats { get; }
        }

        public sealed class EncoderCapabilities : Java.Lang.Object
        {
            public const int BitrateModeCq = 0;
            public const int BitrateModeVbr = 1;
            public const int BitrateModeCbr = 2;
        }
    }

    public enum MediaCodecListKind
    {
        RegularCodecs = 0,
        AllCodecs = 1,
    }

    public sealed class MediaCodecList : Java.Lang.Object
    {
        public MediaCodecList(MediaCodecListKind kind) { }

        /// <summary>The encoders every device has: H.264 video and AAC audio.</summary>
        internal static readonly MediaCodecInfo[] Encoders = { new MediaCodecInfo("c2.android.avc.encoder", MediaFormat.MimetypeVideoAvc), new MediaCodecInfo("c2.android.aac.encoder", MediaFormat.MimetypeAudioAac) };

        public static int CodecCount => Encoders.Length;

        public static MediaCodecInfo GetCodecInfoAt(int index) => index >= 0 && index < Encoders.Length ? Encoders[index] : throw new Java.Lang.IllegalArgumentException("index " + index);

        public MediaCodecInfo[] GetCodecInfos() => (MediaCodecInfo[])Encoders.Clone();
    }

    public sealed class MediaCodec : Java.Lang.Object
    {
        public sealed class BufferInfo : Java.Lang.Object
        {
            public int Offset;
            public int Size;
            public long PresentationTimeUs;
            public MediaCodecBufferFlags Flags;

            public void Set(int newOffset, int newSize, long newTimeUs, MediaCodecBufferFlags newFlags)
            {
                Offset = newOffset; Size = newSize; PresentationTimeUs = newTimeUs; Flags = newFlags;
            }
        }

        public sealed class CodecException : Java.Lang.IllegalStateException
        {
            public CodecException(string message) : base(message) { }
            public bool IsRecoverable => false;
            public bool IsTransient => false;
            public string DiagnosticInfo => Message;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public abstract void OnError(MediaCodec codec, CodecException e);
            public abstract void OnInputBufferAvailable(MediaCodec codec, int index);
            public abstract void OnOutputBufferAvailable(MediaCodec codec, int index, BufferInfo info);
            public abstract void OnOutputFormatChanged(MediaCodec codec, MediaFormat format);
        }

        MediaCodec(MediaCodecInfo info) { CodecInfo = info; }

        static MediaCodec None(string what) => throw new Java.IO.IOException("No codec for " + what);

        public static MediaCodec CreateEncoderByType(string type) => System.Array.Find(MediaCodecList.Encoders, e => e.GetSupportedTypes()[0] == type) is MediaCodecInfo info ? new MediaCodec(info) : None(type);

        public static MediaCodec CreateDecoderByType(string type) => None(type);

        public static MediaCodec CreateByCodecName(string name) => System.Array.Find(MediaCodecList.Encoders, e => e.Name == name) is MediaCodecInfo info ? new MediaCodec(info) : None(name);

        public MediaCodecInfo CodecInfo { get; }

        public MediaFormat OutputFormat => new MediaFormat();

        public MediaFormat InputFormat => new MediaFormat();

        public string Name => "";

        public void Configure(MediaFormat format, Android.Views.Surface surface, Android.Media.MediaCrypto crypto, [GeneratedEnum] MediaCodecConfigFlags flags) { }

        public void SetCallback(Callback cb) { }

        public void SetCallback(Callback cb, Handler handler) { }

        public Android.Views.Surface CreateInputSurface() => new Android.Views.Surface();

        public void Start() { }

        public void Stop() { }

        public void Release() { }

        public void Flush() { }

        public void SignalEndOfInputStream() { }

        public int DequeueInputBuffer(long timeoutUs) => -1;

        public int DequeueOutputBuffer(BufferInfo info, long timeoutUs) => -1;

        public Java.Nio.ByteBuffer GetInputBuffer(int index) => null;

        public Java.Nio.ByteBuffer GetOutputBuffer(int index) => null;

        public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, [GeneratedEnum] MediaCodecBufferFlags flags) { }

        public void ReleaseOutputBuffer(int index, bool render) { }

        public void SetParameters(Bundle @params) { }
    }

    public sealed class MediaCrypto : Java.Lang.Object
    {
    }

    /// <summary>A muxer: it writes the file it was given, empty (no samples come from the codecs here).</summary>
    public sealed class MediaMuxer : Java.Lang.Object
    {
        readonly string _path;
        int _tracks;

        public MediaMuxer(string path, [GeneratedEnum] MuxerOutputType format)
        {
            _path = path;
            System.IO.File.WriteAllBytes(path, new byte[0]);
        }

        public int AddTrack(MediaFormat format) => _tracks++;

        public void SetOrientationHint(int degrees) { }

        public void Start() { }

        public void Stop() { }

        public void Release() { }

        public void WriteSampleData(int trackIndex, Java.Nio.ByteBuffer byteBuf, MediaCodec.BufferInfo bufferInfo) { }
    }

    public enum ImageFormatType
    {
        Unknown = 0,
        Rgb565 = 4,
        Nv21 = 17,
        Yuy2 = 20,
        Jpeg = 256,
        Yuv420888 = 35,
        PrivateFormat = 34,
    }

    /// <summary>Camera frames: a camera capture (Android.Hardware.Camera2) that targets the reader's surface adds a
    /// plain mid-grey image of the reader's size and format (JPEG bytes, or the planes of a YUV frame); at most
    /// maxImages are held, a frame past that is dropped. The listener hears of each on its handler's thread.</summary>
    public class ImageReader : Java.Lang.Object
    {
        public interface IOnImageAvailableListener : IJavaObject
        {
            void OnImageAvailable(ImageReader reader);
        }

        readonly System.Collections.Generic.List<Image> _images = new System.Collections.Generic.List<Image>();
        readonly int _maxImages;
        IOnImageAvailableListener _listener;
        Handler _handler;
        int _open;
        bool _closed;

        ImageReader(int width, int height, ImageFormatType format, int maxImages)
        {
            Width = width;
            Height = height;
            ImageFormat = format;
            _maxImages = maxImages;
            Surface = new Android.Views.Surface { Reader = this };
        }

        public static ImageReader NewInstance(int width, int height, [GeneratedEnum] ImageFormatType format, int maxImages) => new ImageReader(width, height, format, maxImages);

        public int Width { get; }

        public int Height { get; }

        public ImageFormatType ImageFormat { get; }

        public int MaxImages => _maxImages;

        public Android.Views.Surface Surface { get; }

        public void SetOnImageAvailableListener(IOnImageAvailableListener listener, Handler handler)
        {
            _listener = listener;
            _handler = handler;
        }

        /// <summary>The newest waiting image (older ones are closed), or null.</summary>
        public Image AcquireLatestImage()
        {
            lock (_images)
            {
                if (_images.Count == 0)
                    return null;
                var latest = _images[_images.Count - 1];
                _images.RemoveAt(_images.Count - 1);
                foreach (var older in _images.ToArray())
                    older.Close();
                _images.Clear();
                return latest;
            }
        }

        /// <summary>The oldest waiting image, or null.</summary>
        public Image AcquireNextImage()
        {
            lock (_images)
            {
                if (_images.Count == 0)
                    return null;
                var next = _images[0];
                _images.RemoveAt(0);
                return next;
            }
        }

        public void Close()
        {
            _closed = true;
            lock (_images)
                _images.Clear();
        }

        internal void Released()
        {
            lock (_images)
                _open--;
        }

        /// <summary>A camera frame for this reader.</summary>
        internal void Frame(long timestamp)
        {
            lock (_images)
            {
                if (_closed || _open >= _maxImages)
                    return;
                _open++;
                _images.Add(new HostImage(this, timestamp));
            }
            var listener = _listener;
            if (listener == null)
                return;
            if (_handler != null)
                _handler.Post(() => listener.OnImageAvailable(this));
            else
                Looper.MainLooper.Enqueue(() => listener.OnImageAvailable(this), 0, null);
        }

        sealed class HostImage : Image
        {
            readonly ImageReader _reader;
            bool _closed;

            public HostImage(ImageReader reader, long timestamp)
            {
                _reader = reader;
                Timestamp = timestamp;
                int w = reader.Width, h = reader.Height;
                _planes = reader.ImageFormat == ImageFormatType.Jpeg
                    ? new[] { new Plane(AndroidHost.Frames.Jpeg(w, h), 0, 0) }
                    : new[] { new Plane(AndroidHost.Frames.Grey(w * h), w, 1), new Plane(AndroidHost.Frames.Grey(w * h / 2 - 1), w, 2), new Plane(AndroidHost.Frames.Grey(w * h / 2 - 1), w, 2) };
            }

            readonly Plane[] _planes;

            public override int Width => _reader.Width;
            public override int Height => _reader.Height;
            public override ImageFormatType Format => _reader.ImageFormat;
            public override long Timestamp { get; }
            public override Plane[] GetPlanes() => _planes;

            public override void Close()
            {
                if (_closed)
                    return;
                _closed = true;
                _reader.Released();
            }
        }
    }

    public abstract class Image : Java.Lang.Object
    {
        public abstract int Width { get; }
        public abstract int Height { get; }
        public virtual ImageFormatType Format => ImageFormatType.Unknown;
        public virtual long Timestamp => 0;
        public virtual Plane[] GetPlanes() => new Plane[0];
        public abstract void Close();

        public class Plane : Java.Lang.Object
        {
            readonly byte[] _data;
            internal Plane(byte[] data, int rowStride, int pixelStride) { _data = data; RowStride = rowStride; PixelStride = pixelStride; }
            public Java.Nio.ByteBuffer Buffer => Java.Nio.ByteBuffer.Wrap(_data);
            public int RowStride { get; }
            public int PixelStride { get; }
        }
    }
}
