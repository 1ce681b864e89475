// Stand-in for the Android platform (Mono.Android): android.media codecs (MediaCodec, MediaFormat, MediaMuxer,
// codec lists) and ImageReader (fed by the camera, Android.Hardware.Camera2). The device has the two encoders every
// device has (H.264 and AAC) and no decoders; creating another codec fails with an IOException, as on a device
// without that codec. The H.264 encoder codes each camera frame drawn on its input surface as a plain mid-grey
// picture (all the camera here sees): a key frame at each i-frame interval, frames between that repeat it. The AAC
// encoder puts out a frame for each 1024 samples queued, coded as silence (all the microphone here hears). The
// muxer writes the samples it is given into an MPEG-4 file (ftyp, mdat, then moov with their sizes and durations).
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
        public void SetByteBuffer(string name, Java.Nio.ByteBuffer bytes) => _values[name] = bytes;
        public Java.Nio.ByteBuffer GetByteBuffer(string name) => _values.TryGetValue(name, out var v) ? v as Java.Nio.ByteBuffer : null;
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

        MediaFormat _output;
        Callback _callback;
        readonly Java.Nio.ByteBuffer _input = Java.Nio.ByteBuffer.Allocate(65536);
        readonly Dictionary<int, (byte[] Data, BufferInfo Info)> _outputs = new Dictionary<int, (byte[], BufferInfo)>();
        readonly Queue<int> _ready = new Queue<int>();
        int _next, _width, _height, _rate, _channels, _frames, _frameNum, _idr;
        long _gopUs, _idrUs, _pcmBytes, _samples, _firstUs = -1;
        bool _running, _formatSent;

        /// <summary>The format of what the encoder puts out, with its codec-specific data (csd-0, csd-1) from Configure on.</summary>
        public MediaFormat OutputFormat => _output ?? new MediaFormat();

        public MediaFormat InputFormat => new MediaFormat();

        public string Name => "";

        public void Configure(MediaFormat format, Android.Views.Surface surface, Android.Media.MediaCrypto crypto, [GeneratedEnum] MediaCodecConfigFlags flags)
        {
            string mime = format.GetString(MediaFormat.KeyMime);
            if (mime == MediaFormat.MimetypeVideoAvc)
            {
                _width = format.GetInteger(MediaFormat.KeyWidth);
                _height = format.GetInteger(MediaFormat.KeyHeight);
                _gopUs = (format.ContainsKey(MediaFormat.KeyIFrameInterval) ? format.GetInteger(MediaFormat.KeyIFrameInterval) : 1) * 1000000L;
                _output = MediaFormat.CreateVideoFormat(mime, _width, _height);
                _output.SetByteBuffer("csd-0", Java.Nio.ByteBuffer.Wrap(H264.Sps(_width, _height)));
                _output.SetByteBuffer("csd-1", Java.Nio.ByteBuffer.Wrap(H264.Pps()));
            }
            else
            {
                _rate = format.GetInteger(MediaFormat.KeySampleRate);
                _channels = format.GetInteger(MediaFormat.KeyChannelCount);
                _output = MediaFormat.CreateAudioFormat(mime, _rate, _channels);
                // AudioSpecificConfig: AAC LC, the rate's index, the channels.
                int index = System.Array.IndexOf(new[] { 96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000, 7350 }, _rate);
                _output.SetByteBuffer("csd-0", Java.Nio.ByteBuffer.Wrap(new[] { (byte)(2 << 3 | index >> 1), (byte)((index & 1) << 7 | _channels << 3) }));
            }
        }

        public void SetCallback(Callback cb) => _callback = cb;

        public void SetCallback(Callback cb, Handler handler) => _callback = cb;

        /// <summary>The surface the camera draws on: each frame that reaches it is encoded (<see cref="Frame"/>).</summary>
        public Android.Views.Surface CreateInputSurface()
        {
            var reader = ImageReader.NewInstance(_width, _height, ImageFormatType.PrivateFormat, 1);
            reader.Encoder = this;
            return reader.Surface;
        }

        public void Start()
        {
            lock (this)
                _running = true;
        }

        public void Stop()
        {
            lock (this)
            {
                _running = false;
                _outputs.Clear();
                _ready.Clear();
            }
        }

        public void Release() => Stop();

        public void Flush() { }

        public void SignalEndOfInputStream() { }

        /// <summary>One input buffer: it is free again as soon as it is queued.</summary>
        public int DequeueInputBuffer(long timeoutUs) => 0;

        /// <summary>The output format comes first, then each encoded buffer in turn (TryAgainLater when none waits).</summary>
        public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
        {
            lock (this)
            {
                if (!_formatSent)
                {
                    _formatSent = true;
                    return (int)MediaCodecInfoState.OutputFormatChanged;
                }
                if (_ready.Count == 0)
                    return (int)MediaCodecInfoState.TryAgainLater;
                int index = _ready.Dequeue();
                var o = _outputs[index].Info;
                info.Set(o.Offset, o.Size, o.PresentationTimeUs, o.Flags);
                return index;
            }
        }

        public Java.Nio.ByteBuffer GetInputBuffer(int index) => _input;

        public Java.Nio.ByteBuffer GetOutputBuffer(int index)
        {
            lock (this)
                return _outputs.TryGetValue(index, out var o) ? Java.Nio.ByteBuffer.Wrap(o.Data) : null;
        }

        /// <summary>PCM (16-bit, the configured channels): each 1024 samples give an AAC frame of silence.</summary>
        public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, [GeneratedEnum] MediaCodecBufferFlags flags)
        {
            lock (this)
            {
                if (_firstUs < 0)
                    _firstUs = presentationTimeUs;
                _pcmBytes += size;
                for (; _pcmBytes >= 2048 * _channels; _pcmBytes -= 2048 * _channels, _samples += 1024)
                    Output(_channels == 1 ? new byte[] { 0x00, 0xC8, 0x00, 0x80, 0x23, 0x80 } : new byte[] { 0x21, 0x00, 0x49, 0x90, 0x02, 0x19, 0x00, 0x23, 0x80 }, _firstUs + _samples * 1000000 / _rate, MediaCodecBufferFlags.None);
                if ((flags & MediaCodecBufferFlags.EndOfStream) != 0)
                    Output(new byte[0], presentationTimeUs, MediaCodecBufferFlags.EndOfStream);
            }
        }

        /// <summary>A camera frame on the input surface: a key frame at each i-frame interval, else a frame that repeats the one before.</summary>
        internal void Frame(long timestamp)
        {
            lock (this)
            {
                if (!_running)
                    return;
                long us = timestamp * 1000000 / System.Diagnostics.Stopwatch.Frequency;
                bool key = _frames++ == 0 || us - _idrUs >= _gopUs;
                if (key)
                {
                    _idrUs = us;
                    _frameNum = 0;
                }
                Output(key ? H264.Idr(_width, _height, _idr++) : H264.Repeat(_width, _height, ++_frameNum), us, key ? MediaCodecBufferFlags.KeyFrame : MediaCodecBufferFlags.None);
            }
        }

        // An encoded buffer: the callback hears of it (the output format first), or DequeueOutputBuffer hands it out.
        void Output(byte[] data, long us, MediaCodecBufferFlags flags)
        {
            int index = _next++;
            var info = new BufferInfo();
            info.Set(0, data.Length, us, flags);
            _outputs[index] = (data, info);
            if (_callback == null)
            {
                _ready.Enqueue(index);
                return;
            }
            if (!_formatSent)
            {
                _formatSent = true;
                _callback.OnOutputFormatChanged(this, _output);
            }
            _callback.OnOutputBufferAvailable(this, index, info);
        }

        public void ReleaseOutputBuffer(int index, bool render)
        {
            lock (this)
                _outputs.Remove(index);
        }

        public void SetParameters(Bundle @params) { }

        /// <summary>H.264 (Baseline) NAL units with start codes: a flat mid-grey picture is every macroblock in
        /// Intra 16x16 DC prediction with no residual; a repeat is a P slice that skips every macroblock.</summary>
        static class H264
        {
            sealed class Bits
            {
                readonly List<byte> _b = new List<byte>();
                int _n;

                public void U(int bits, long v)
                {
                    for (int i = bits - 1; i >= 0; i--)
                    {
                        if (_n == 0)
                            _b.Add(0);
                        if (((v >> i) & 1) != 0)
                            _b[_b.Count - 1] |= (byte)(0x80 >> _n);
                        _n = (_n + 1) & 7;
                    }
                }

                public void Ue(long v)
                {
                    int len = 64 - System.Numerics.BitOperations.LeadingZeroCount((ulong)(v + 1));
                    U(len - 1, 0);
                    U(len, v + 1);
                }

                public void Se(long v) => Ue(v <= 0 ? -2 * v : 2 * v - 1);

                // Start code, NAL header, the RBSP with its stop bit and emulation prevention bytes.
                public byte[] Nal(int header)
                {
                    U(1, 1);
                    if (_n != 0)
                        U(8 - _n, 0);
                    var o = new List<byte> { 0, 0, 0, 1, (byte)header };
                    int zeros = 0;
                    foreach (var b in _b)
                    {
                        if (zeros >= 2 && b <= 3)
                        {
                            o.Add(3);
                            zeros = 0;
                        }
                        o.Add(b);
                        zeros = b == 0 ? zeros + 1 : 0;
                    }
                    return o.ToArray();
                }
            }

            static int Mbs(int pixels) => (pixels + 15) / 16;

            public static byte[] Sps(int width, int height)
            {
                var b = new Bits();
                b.U(8, 66); // Baseline
                b.U(8, 0xC0); // constrained
                b.U(8, 40); // level 4
                b.Ue(0); // seq_parameter_set_id
                b.Ue(0); // log2_max_frame_num - 4
                b.Ue(2); // pic order = decoding order
                b.Ue(1); // one reference frame
                b.U(1, 0);
                b.Ue(Mbs(width) - 1);
                b.Ue(Mbs(height) - 1);
                b.U(1, 1); // frames only
                b.U(1, 1); // direct 8x8 inference
                bool crop = width % 16 != 0 || height % 16 != 0;
                b.U(1, crop ? 1 : 0);
                if (crop)
                {
                    b.Ue(0);
                    b.Ue((Mbs(width) * 16 - width) / 2);
                    b.Ue(0);
                    b.Ue((Mbs(height) * 16 - height) / 2);
                }
                b.U(1, 0); // no VUI
                return b.Nal(0x67);
            }

            public static byte[] Pps()
            {
                var b = new Bits();
                b.Ue(0);
                b.Ue(0);
                b.U(2, 0); // CAVLC, no field order
                b.Ue(0); // one slice group
                b.Ue(0);
                b.Ue(0);
                b.U(3, 0); // no weighted prediction
                b.Se(0); // QP 26
                b.Se(0);
                b.Se(0);
                b.U(3, 0); // deblocking as default, no constrained intra, no redundant pictures
                return b.Nal(0x68);
            }

            public static byte[] Idr(int width, int height, int id)
            {
                var b = new Bits();
                b.Ue(0); // first macroblock
                b.Ue(7); // I slice
                b.Ue(0);
                b.U(4, 0); // frame_num
                b.Ue(id & 0xFFFF);
                b.U(2, 0); // dec_ref_pic_marking
                b.Se(0);
                // I_16x16_2_0_0 (ue 3), chroma DC (ue 0), mb_qp_delta 0, the luma DC block with no coefficient.
                for (int i = Mbs(width) * Mbs(height); i > 0; i--)
                    b.U(8, 0x27);
                return b.Nal(0x65);
            }

            public static byte[] Repeat(int width, int height, int frameNum)
            {
                var b = new Bits();
                b.Ue(0);
                b.Ue(5); // P slice
                b.Ue(0);
                b.U(4, frameNum & 15);
                b.U(3, 0); // no override of references, no list modification, sliding window
                b.Se(0);
                b.Ue(Mbs(width) * Mbs(height)); // every macroblock skipped
                return b.Nal(0x41);
            }
        }
    }

    public sealed class MediaCrypto : Java.Lang.Object
    {
    }

    /// <summary>A muxer: from Start it writes the samples it is given into the file's mdat (H.264 with start codes as
    /// length-prefixed NAL units); Stop adds the moov that names each sample's place, size and duration.</summary>
    public sealed class MediaMuxer : Java.Lang.Object
    {
        sealed class Track
        {
            public MediaFormat Format;
            public readonly List<(long Offset, int Size, long Us, bool Sync)> Samples = new List<(long, int, long, bool)>();
        }

        readonly System.IO.FileStream _file;
        readonly MuxerOutputType _type;
        readonly List<Track> _tracks = new List<Track>();
        int _degrees;
        long _mdat = -1;
        bool _stopped;

        public MediaMuxer(string path, [GeneratedEnum] MuxerOutputType format)
        {
            _file = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
            _type = format;
        }

        public int AddTrack(MediaFormat format)
        {
            if (_mdat >= 0)
                throw new Java.Lang.IllegalStateException("Muxer is not initialized.");
            _tracks.Add(new Track { Format = format });
            return _tracks.Count - 1;
        }

        public void SetOrientationHint(int degrees) => _degrees = degrees;

        public void Start()
        {
            lock (_tracks)
            {
                _file.Write(Box("ftyp", Ascii(_type == MuxerOutputType.ThreeGpp ? "3gp4" : "isom"), Be(4, 0x200), Ascii(_type == MuxerOutputType.ThreeGpp ? "isom3gp4" : "isomiso2avc1mp41")));
                _mdat = _file.Position;
                _file.Write(Box("mdat"));
            }
        }

        public void Stop()
        {
            lock (_tracks)
            {
                if (_mdat < 0 || _stopped)
                    throw new Java.Lang.IllegalStateException("Can't stop due to wrong state.");
                _stopped = true;
                long end = _file.Position;
                _file.Position = _mdat;
                _file.Write(Be(4, end - _mdat));
                _file.Position = end;
                _file.Write(Moov());
                _file.Flush();
            }
        }

        public void Release() => _file.Dispose();

        public void WriteSampleData(int trackIndex, Java.Nio.ByteBuffer byteBuf, MediaCodec.BufferInfo bufferInfo)
        {
            lock (_tracks)
            {
                if (_mdat < 0 || _stopped)
                    throw new Java.Lang.IllegalStateException("Can't write, muxer is not started");
                if (bufferInfo.Size == 0)
                    return;
                var track = _tracks[trackIndex];
                var data = new byte[bufferInfo.Size];
                System.Array.Copy(byteBuf.ToArray(), bufferInfo.Offset, data, 0, data.Length);
                var nals = Nals(data);
                if (track.Format.GetString(MediaFormat.KeyMime) == MediaFormat.MimetypeVideoAvc && nals.Count > 0)
                    data = Combine(nals.ConvertAll(n => Combine(Be(4, n.Length), n)).ToArray());
                track.Samples.Add((_file.Position, data.Length, bufferInfo.PresentationTimeUs, (bufferInfo.Flags & MediaCodecBufferFlags.SyncFrame) != 0));
                _file.Write(data);
            }
        }

        // The NAL units between start codes (none if the data has no start code).
        static List<byte[]> Nals(byte[] data)
        {
            var nals = new List<byte[]>();
            int start = -1;
            for (int i = 0; i <= data.Length; i++)
            {
                bool code = i + 2 < data.Length && data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1;
                if (!code && i < data.Length)
                    continue;
                if (start >= 0)
                {
                    int end = i;
                    while (end > start && data[end - 1] == 0)
                        end--;
                    nals.Add(data[start..end]);
                }
                start = i + 3;
                i += 2;
            }
            return nals;
        }

        static byte[] Combine(params byte[][] parts)
        {
            var all = new List<byte>();
            foreach (var p in parts)
                all.AddRange(p);
            return all.ToArray();
        }

        static byte[] Be(int bytes, params long[] values)
        {
            var b = new byte[bytes * values.Length];
            for (int i = 0; i < b.Length; i++)
                b[i] = (byte)(values[i / bytes] >> (8 * (bytes - 1 - i % bytes)));
            return b;
        }

        static byte[] Ascii(string s) => System.Text.Encoding.ASCII.GetBytes(s);

        static byte[] Box(string type, params byte[][] parts) => Combine([Be(4, 8 + System.Linq.Enumerable.Sum(parts, p => p.Length)), Ascii(type), .. parts]);

        static byte[] Full(string type, int flags, params byte[][] parts) => Box(type, [Be(4, flags), .. parts]);

        // An MPEG-4 descriptor (tag, one-byte size, body).
        static byte[] Descriptor(int tag, params byte[][] parts)
        {
            var body = Combine(parts);
            return Combine(new[] { (byte)tag, (byte)body.Length }, body);
        }

        byte[] Moov()
        {
            var traks = new List<byte[]>();
            long movieMs = 0;
            for (int i = 0; i < _tracks.Count; i++)
            {
                var f = _tracks[i].Format;
                var s = _tracks[i].Samples;
                bool video = f.GetString(MediaFormat.KeyMime).StartsWith("video/");
                int scale = video ? 90000 : f.GetInteger(MediaFormat.KeySampleRate);
                // Each sample lasts until the next one starts; the last as long as the one before.
                var ticks = s.ConvertAll(x => (x.Us - s[0].Us) * scale / 1000000);
                var durations = new List<long>();
                for (int k = 0; k < s.Count; k++)
                    durations.Add(k + 1 < s.Count ? ticks[k + 1] - ticks[k] : k > 0 ? durations[k - 1] : 0);
                long duration = System.Linq.Enumerable.Sum(durations), ms = duration * 1000 / scale;
                movieMs = System.Math.Max(movieMs, ms);
                var stts = new List<long>();
                foreach (var d in durations)
                    if (stts.Count > 0 && stts[stts.Count - 1] == d)
                        stts[stts.Count - 2]++;
                    else
                        stts.AddRange(new[] { 1L, d });
                var sync = new List<long>();
                for (int k = 0; k < s.Count; k++)
                    if (s[k].Sync)
                        sync.Add(k + 1);
                byte[] entry;
                if (video)
                {
                    var nals = Nals(f.GetByteBuffer("csd-0").ToArray());
                    nals.AddRange(Nals(f.GetByteBuffer("csd-1").ToArray()));
                    var sps = nals.Find(n => (n[0] & 0x1F) == 7);
                    var pps = nals.Find(n => (n[0] & 0x1F) == 8);
                    var avcC = Box("avcC", new byte[] { 1, sps[1], sps[2], sps[3], 0xFF, 0xE1 }, Be(2, sps.Length), sps, new byte[] { 1 }, Be(2, pps.Length), pps);
                    entry = Box("avc1", new byte[6], Be(2, 1), new byte[16], Be(2, f.GetInteger(MediaFormat.KeyWidth), f.GetInteger(MediaFormat.KeyHeight)),
                        Be(4, 0x480000, 0x480000, 0), Be(2, 1), new byte[32], Be(2, 0x18, 0xFFFF), avcC);
                }
                else
                {
                    var asc = f.GetByteBuffer("csd-0").ToArray();
                    var esds = Full("esds", 0, Descriptor(3, Be(2, 0), new byte[] { 0 },
                        Descriptor(4, new byte[] { 0x40, 0x15 }, Be(3, 0), Be(4, 0, 0), Descriptor(5, asc)), Descriptor(6, new byte[] { 2 })));
                    entry = Box("mp4a", new byte[6], Be(2, 1), new byte[8], Be(2, f.GetInteger(MediaFormat.KeyChannelCount), 16, 0, 0), Be(4, (long)scale << 16), esds);
                }
                var stbl = new List<byte[]>
                {
                    Full("stsd", 0, Be(4, 1), entry),
                    Full("stts", 0, Be(4, stts.Count / 2), Be(4, stts.ToArray())),
                    Full("stsc", 0, Be(4, 1, 1, 1, 1)),
                    Full("stsz", 0, Be(4, 0, s.Count), Be(4, s.ConvertAll(x => (long)x.Size).ToArray())),
                    Full("stco", 0, Be(4, s.Count), Be(4, s.ConvertAll(x => x.Offset).ToArray())),
                };
                if (video)
                    stbl.Insert(2, Full("stss", 0, Be(4, sync.Count), Be(4, sync.ToArray())));
                // The orientation hint as the track's matrix (rotation in 16.16, w in 2.30).
                long one = 0x10000, cos = _degrees == 0 ? one : _degrees == 180 ? -one : 0, sin = _degrees == 90 ? one : _degrees == 270 ? -one : 0;
                traks.Add(Box("trak",
                    Full("tkhd", 3, Be(4, 0, 0, i + 1, 0, ms, 0, 0), Be(2, 0, 0, video ? 0 : 0x100, 0), Be(4, cos, sin, 0, -sin, cos, 0, 0, 0, 0x40000000),
                        Be(4, video ? (long)f.GetInteger(MediaFormat.KeyWidth) << 16 : 0, video ? (long)f.GetInteger(MediaFormat.KeyHeight) << 16 : 0)),
                    Box("mdia",
                        Full("mdhd", 0, Be(4, 0, 0, scale, duration), Be(2, 0x55C4, 0)),
                        Full("hdlr", 0, Be(4, 0), Ascii(video ? "vide" : "soun"), new byte[12], Ascii(video ? "VideoHandle\0" : "SoundHandle\0")),
                        Box("minf",
                            video ? Full("vmhd", 1, new byte[8]) : Full("smhd", 0, new byte[4]),
                            Box("dinf", Full("dref", 0, Be(4, 1), Full("url ", 1))),
                            Box("stbl", stbl.ToArray())))));
            }
            return Box("moov", [Full("mvhd", 0, Be(4, 0, 0, 1000, movieMs, 0x10000), Be(2, 0x100, 0), new byte[8],
                Be(4, 0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000), new byte[24], Be(4, _tracks.Count + 1)), .. traks]);
        }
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

        /// <summary>The encoder whose input surface this reader's surface is: it takes each frame (Android's encoder surface
        /// is such a consumer of frames).</summary>
        internal MediaCodec Encoder;

        /// <summary>A camera frame for this reader.</summary>
        internal void Frame(long timestamp)
        {
            if (Encoder != null)
            {
                Encoder.Frame(timestamp);
                return;
            }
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
