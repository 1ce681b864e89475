/*
 * Records H.264 video and AAC audio into one MP4 file through a media muxer. The caller draws
 * frames onto an encoder input surface, and the video encoder hands its output to asynchronous
 * callbacks. Audio arrives as PCM chunks from a recorder callback; each chunk is queued into the
 * audio encoder and drained on the same call. Both paths share the muxer and a set of flags. The
 * muxer starts only after recording has begun and both track formats are known, and that start is
 * guarded by a lock. The expected call order is: construct, GetEncoderSurface, StartRecordCodec,
 * then StopRecordCodecAsync; Dispose releases whatever is still held.
 */
using Android.Media;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static Android.Media.ImageReader;

namespace GartaRo
{
    /// <summary>
    /// Owns the video encoder, audio encoder, muxer and audio recorder for one output file. In
    /// photo mode it stops after configuring the video encoder, so no audio is ever set up.
    /// </summary>
    public class VideoMediaCodec : IDisposable
    {
        /// <summary>
        /// Surface-input H.264 encoder. After the cascade of configuration attempts in the
        /// constructor it holds the last encoder created.
        /// </summary>
        private MediaCodec _videoCodec;
        /// <summary>
        /// Video output format. Once OnVideoOutputFormatChanged runs it holds the format the muxer
        /// track must use.
        /// </summary>
        private MediaFormat _videoFormat;
        private MediaCodec _audioCodec;
        private MediaFormat _audioFormat;
        /// <summary>
        /// Created before any encoder exists. It is started once by TryStartMuxer and finalized in
        /// StopRecordCodecAsync.
        /// </summary>
        private MediaMuxer _mediaMuxer;
        private Android.Views.Surface _encoderSurface;
        private AudioRecorderManager _audioRecorderManager;
        private CameraSize _videoSize;
        private string _outputFile;
        private int _rotation;

        /// <summary>
        /// Read without the lock by both encoder paths to decide whether to write. It is cleared
        /// again by StopEncodeAudioAsync before the muxer is stopped.
        /// </summary>
        private bool _isMuxerStarted = false;
        /// <summary>
        /// Set when the video encoder reports its real output format. It is one of the conditions
        /// TryStartMuxer waits for.
        /// </summary>
        private bool _videoFormatChanged = false;
        /// <summary>
        /// Serializes adding the video track and starting the muxer. The video callback thread and
        /// the audio thread can both reach TryStartMuxer.
        /// </summary>
        private readonly object _muxerLock = new object();
        /// <summary>
        /// Together with _isStopVideo this forms a stop handshake. StopEncodeVideoAsync sets the
        /// first flag, the next video output buffer sets the second, and the wait ends.
        /// </summary>
        private bool _isTryStopVideo = false;
        private bool _isStopVideo = false;
        private bool _isBackgroundCamera;

        // Audio
        public const byte SAMPLE_RATE_INDEX = 4;
        /// <summary>
        /// Used as the channel count of the audio format and in the ADTS channel field.
        /// </summary>
        public const int CHANNELS = 2;
        public const string CODEC = MediaFormat.MimetypeAudioAac;

        /// <summary>
        /// Timestamp of the last audio sample written. Output with an equal or earlier time is not
        /// written.
        /// </summary>
        private long _lastAudioTimestampUs = 0;
        /// <summary>
        /// Set by StartRecordCodec and cleared when audio stops. While it is false, TryStartMuxer
        /// refuses to start and EncodeAudio does not drain.
        /// </summary>
        private bool _recordStart = false;

        /// <summary>
        /// Timeout in microseconds for DequeueOutputBuffer: 10,000 µs is 10 ms.
        /// </summary>
        protected static int TIMEOUT_USEC = 10000;

        /// <summary>
        /// Scans every codec on the device and keeps the encoders that list a video type equal to
        /// mimeType, ignoring case. When codecName is given, the codec's name must also match.
        /// Results keep device list order. An empty list means no match.
        /// </summary>
        List<MediaCodecInfo> SelectVideoCodec(string mimeType, string codecName = "")
        {
            var mediaCodecInfoList = new List<MediaCodecInfo>();
            for (int i = 0; i < MediaCodecList.CodecCount; i++)
            {
                var codecInfo = MediaCodecList.GetCodecInfoAt(i);
                if (!codecInfo.IsEncoder)
                {
                    continue;
                }
                string[] types = codecInfo.GetSupportedTypes();
                for (int j = 0; j < types.Length; j++)
                {
                    // This check is a cheap prefilter; the exact MIME comparison on the next line
                    // decides the match.
                    if (types[j].Contains("video/", StringComparison.OrdinalIgnoreCase))
                    {
                        if (types[j].Equals(mimeType, StringComparison.OrdinalIgnoreCase) && (string.IsNullOrEmpty(codecName) || codecName.Equals(codecInfo.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            EventManager.AddLog?.Invoke("supportedType:" + codecInfo.Name + ", MIME=" + types[j], LogsState.Info);
                            mediaCodecInfoList.Add(codecInfo);
                        }
                    }
                }
            }
            return mediaCodecInfoList;
        }

        /// <summary>
        /// Returns the first encoder that supports mimeType, or null if none does. Along the way it
        /// logs every audio type of every encoder.
        /// </summary>
        private MediaCodecInfo SelectAudioCodec(string mimeType)
        {
            // Select the audio coding method
            MediaCodecInfo mediaCodecInfo = null;
            int numCodecs = MediaCodecList.CodecCount;
            for (int i = 0; i < numCodecs; i++)
            {
                MediaCodecInfo codecInfo = MediaCodecList.GetCodecInfoAt(i);
                if (!codecInfo.IsEncoder)
                {
                    continue;
                }
                string[] types = codecInfo.GetSupportedTypes();
                for (int j = 0; j < types.Length; j++)
                {
                    if (types[j].Contains("audio/", StringComparison.OrdinalIgnoreCase))
                    {
                        EventManager.AddLog?.Invoke("supportedType:" + codecInfo.Name + ", MIME=" + types[j], LogsState.Info);
                        if (types[j].Equals(mimeType, StringComparison.OrdinalIgnoreCase))
                        {
                            // The break only leaves the inner loop. This null check is what keeps
                            // a later encoder from replacing the first match.
                            if (mediaCodecInfo == null)
                            {
                                mediaCodecInfo = codecInfo;
                                break;
                            }
                        }
                    }
                }
            }
            return mediaCodecInfo;
        }

        /// <summary>
        /// Logs the colour formats the codec offers for AVC, whatever the codec's own type is. Each
        /// cast has its own try so that one bad value does not stop the rest of the list.
        /// </summary>
        private void GetSupportTypes(MediaCodecInfo mediaCodec)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MediaCodecInfo.CodecCapabilities capabilities = mediaCodec.GetCapabilitiesForType(MediaFormat.MimetypeVideoAvc);
                var colorTypes = capabilities.ColorFormats;
                string supporCollors = string.Empty;
                foreach (var colorFormat in colorTypes)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        MediaCodecCapabilities modelCodecCapabilities = (MediaCodecCapabilities)colorFormat;
                        supporCollors += "Support Color Types=" + modelCodecCapabilities.ToString() + "  ";
                    });
                }
                EventManager.AddLog?.Invoke(supporCollors, LogsState.Info);
            });
        }

        int _audioTrackIndex = -1;
        int _videoTrackIndex = -1;
        protected bool PhotoMode = false;

        /// <summary>
        /// Sets up the muxer, the video encoder and, unless photo is true, the audio encoder and
        /// recorder. On several early-return paths the fields stay null, and GetEncoderSurface then
        /// returns null.
        /// </summary>
        public VideoMediaCodec(string outputFile, CameraSize videoSize, bool isBackgroungCamera, bool photo)
        {
            EventManager.AddLog?.Invoke("VideoMediaCodec start", LogsState.Info);
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Removes any previous file at the path so the muxer writes a fresh container.
                Java.IO.File file = new Java.IO.File(outputFile);
                if (file.Exists()) file.Delete();
            });
            PhotoMode = photo;
            _videoSize = videoSize;
            _outputFile = outputFile;
            _isBackgroundCamera = isBackgroungCamera;

            string mimeType = MediaFormat.MimetypeVideoAvc;
            EventManager.AddLog?.Invoke("PhotoMode=" + PhotoMode .ToString() + " _videoSize h=" + _videoSize.Height.ToString() + " _videoSize w=" + _videoSize.Width.ToString(), LogsState.Info);
            List<MediaCodecInfo> mediaCodecInfoList = SelectVideoCodec(mimeType);
            // With no AVC encoder, only the other video types are scanned, which logs any matches.
            // The method then returns without a muxer or encoder.
            if (mediaCodecInfoList.Count == 0)
            {
                EventManager.AddLog?.Invoke("Unable to find an appropriate codec for " + mimeType, LogsState.Info);

                List<string> l = new List<string>();
                l.Add(MediaFormat.MimetypeVideoMpeg2);
                l.Add(MediaFormat.MimetypeVideoMpeg4);
                l.Add(MediaFormat.MimetypeVideoH263);
                l.Add(MediaFormat.MimetypeVideoAv1);
                l.Add(MediaFormat.MimetypeVideoHevc);
                l.Add(MediaFormat.MimetypeVideoVp8);
                var types = l;
                foreach (var type in types)
                {
                    mediaCodecInfoList = SelectVideoCodec(type);
                }
                return;
            }
            // The muxer is created before the encoder so that its file is open by the time output
            // starts arriving.
            _mediaMuxer = new MediaMuxer(_outputFile, MuxerOutputType.Mpeg4);
            EventManager.AddLog?.Invoke("create mediaMuxer Mpeg4=" + (_mediaMuxer != null).ToString(), LogsState.Info);

            // Configuration is tried with formats 1, 5, 6, 7, 2, 3 and then 4. Each retry releases
            // the previous encoder and starts from a fresh one. If every attempt throws, the last
            // exception is swallowed and the code carries on with that encoder.
            try
            {
                _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___2");
                MediaFormat videoFormat = CreateVideoFormat1(mimeType);
                _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);
            }
            catch (Exception)
            {
                try
                {
                    _videoCodec?.Release();
                    _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___5");
                    MediaFormat videoFormat = CreateVideoFormat5(mimeType);
                    _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);
                }
                catch
                {
                    try
                    {
                        _videoCodec?.Release();
                        _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___6");
                        MediaFormat videoFormat = CreateVideoFormat6(mimeType);
                        _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);

                    }
                    catch
                    {
                        try
                        {
                            _videoCodec?.Release();
                            _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___7");
                            MediaFormat videoFormat = CreateVideoFormat7(mimeType);
                            _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);

                        }
                        catch
                        {

                             try
                {
                    _videoCodec?.Release();
                    _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___2");
                    MediaFormat videoFormat = CreateVideoFormat2(mimeType);
                    _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);
                }
                catch (Exception)
                {
                    try
                    {
                        _videoCodec?.Release();
                        _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___3");
                        MediaFormat videoFormat = CreateVideoFormat3(mimeType);
                        _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            _videoCodec?.Release();
                            _videoCodec = CreateVideoEncoder(mimeType, string.Empty, "CreateVideoEncoder 1___4");
                            MediaFormat videoFormat = CreateVideoFormat4(mimeType);
                            _videoCodec.Configure(videoFormat, null, null, MediaCodecConfigFlags.Encode);
                        }
                        catch (Exception)
                        {

                        }
                    }
                             }
                        }

                    }                  
                }
            }

            EventManager.AddLog?.Invoke("set videoCodec completed", LogsState.Info);
            // Switches the encoder to callback mode. From here on, video output and format changes
            // arrive only through these two handlers and are never dequeued by hand.
            _videoCodec.SetCallback(new EncoderCallback
            {
                OutputBufferAvailable = OnVideoOutputBufferAvailable,
                OutputFormatChanged = OnVideoOutputFormatChanged
            });

            // In photo mode the input surface is not created and the encoder is not started here.
            // The audio fields stay null, so StopEncodeAudioAsync returns at once.
            if (photo) return;
            var encoding = Android.Media.Encoding.Pcm16bit;
            MediaCodecInfo mediaCodecInfo = SelectAudioCodec(CODEC);
            if (mediaCodecInfo == null)
            {
                EventManager.AddLog?.Invoke("Unable to find an appropriate codec for " + MediaFormat.MimetypeAudioAac, LogsState.Info);
                return;

            }
            // Index 0 selects the LC profile, so the HE rate filter in the loop below never skips
            // a rate.
            int[] AAC_PROFILES = new int[] { (int)MediaCodecProfileType.Aacobjectlc, (int)MediaCodecProfileType.Aacobjecthe, (int)MediaCodecProfileType.Aacobjecteld };
            int aacProfile = AAC_PROFILES[0];

            var rates = new int[] { };
            int bufferSize = 0;
            var SAMPLE_RATES = new int[] { };
            int bitRate = 0;
            string outputFileName;
            string mime = MediaFormat.MimetypeAudioAac;
            outputFileName = MediaFormat.MimetypeAudioAac;
            // The first rate whose minimum record buffer size is not negative wins. For example,
            // if 16000 Hz is supported it is chosen and the loop breaks. If every rate fails, the
            // shared rate keeps its earlier value and bufferSize keeps the last error code.
            SAMPLE_RATES = new int[] { 16000, 8000, 11025, 16000, 22050, 44100, 48000 };
            rates = new int[] { 48000 };
            
            int totalBitRate = 0;
            // The bit rate is taken from rates[0]: 48000 bits per second.
            bitRate = rates[0];

            for (int i = 0; i < SAMPLE_RATES.Length; i++)
            {
                var sampleRate = SAMPLE_RATES[i];

                if (aacProfile == (int)MediaCodecProfileType.Aacobjecthe && sampleRate < 22050)
                {
                    continue;
                }

                bufferSize = AudioRecord.GetMinBufferSize(sampleRate, ChannelIn.Mono, Android.Media.Encoding.Pcm16bit);

                if (bufferSize < 0)
                {
                    continue;
                }
                // Stored in a shared static so the audio format below and CreateAdtsHeader use the
                // same rate.
                CamerasManager.SAMPLE_RATE_AUDIO = sampleRate;
                EventManager.AddLog?.Invoke("SAMPLE_RATE_AUDIO=" + sampleRate.ToString(), LogsState.Info);
                break;
            }

            EventManager.AddLog?.Invoke("audioFormat start" , LogsState.Info);

            MediaFormat audioFormat = MediaFormat.CreateAudioFormat(CODEC, CamerasManager.SAMPLE_RATE_AUDIO, CHANNELS);
            EventManager.AddLog?.Invoke("audioFormat created=" + (audioFormat != null).ToString(), LogsState.Info);
            bool useAutomaticGainControl = true;
            audioFormat.SetInteger("aac-profile", aacProfile);
            audioFormat.SetInteger(MediaFormat.KeyBitRate, bitRate);
            audioFormat.SetInteger(MediaFormat.KeyChannelCount, CHANNELS);
            EventManager.AddLog?.Invoke("audioFormat completed", LogsState.Info);
            // The encoder is created by MIME type. The codec info found above is only used as a
            // check that one exists.
            if (_audioCodec == null) _audioCodec = MediaCodec.CreateEncoderByType(CODEC);            
            EventManager.AddLog?.Invoke("CodecInfo name=" + _audioCodec.CodecInfo.Name, LogsState.Info);

            // The input surface has to be requested after Configure and before Start, as
            // MediaCodec requires for surface input.
            _encoderSurface = _videoCodec.CreateInputSurface();
            _videoCodec.Start();
            _audioCodec.Configure(audioFormat, null, null, MediaCodecConfigFlags.Encode);
            _audioCodec.Start();

            // These formats are read right after Start. A non-null _audioFormat is what
            // StartRecordCodec checks. The audio track itself uses the format reported later in
            // EncodeAudio.
            _audioFormat = _audioCodec.OutputFormat;
            _videoFormat = _videoCodec.OutputFormat;
            _audioRecorderManager = new AudioRecorderManager
            {
                AudioDataAvailable = OnAudioDataAvailable // Receive PCM data from AudioRecordManager
            };
            // bufferSize comes from the sample-rate probe above.
            _audioRecorderManager.InitAudioRecorder(encoding, bufferSize);
        }

        /// <summary>
        /// Creates an encoder by type when codecName is empty, otherwise by exact name. It logs its
        /// name and colour formats.
        /// </summary>
        private MediaCodec CreateVideoEncoder(string videoMimeType, string codecName = "", string debugInfo = "")
        {
            MediaCodec videoCodec;
            if (string.IsNullOrEmpty(codecName)) videoCodec = MediaCodec.CreateEncoderByType(videoMimeType);
            else videoCodec = MediaCodec.CreateByCodecName(codecName);
            var logText = string.Empty;
            if (videoCodec != null) logText = videoCodec.CodecInfo.Name;
            EventManager.AddLog?.Invoke(debugInfo + " " + videoMimeType.ToString() + " =" + (videoCodec != null).ToString() + " CodecInfo=" + logText, LogsState.Info);
            GetSupportTypes(videoCodec.CodecInfo);

            return videoCodec;
        }

        /// <summary>
        /// First attempt and the fullest format: surface input, 800,000 bit/s, frame rate from
        /// CamerasManager, a key frame every second, main profile, level 4 on API 23 and above, and
        /// constant bit rate.
        /// </summary>
        private MediaFormat CreateVideoFormat1(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface);
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate,  CamerasManager.FRAMES_PER_BUFFER);
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1);
            videoFormat.SetInteger(MediaFormat.KeyProfile, (int)MediaCodecProfileType.Avcprofilemain);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                videoFormat.SetInteger(MediaFormat.KeyLevel, (int)MediaCodecProfileLevel.Avclevel4);
            videoFormat.SetInteger(MediaFormat.KeyBitrateMode, (int)BitrateMode.Cbr);
            return videoFormat;
        }        

        /// <summary>
        /// Like the first format, but with variable bit rate and complexity 2.
        /// </summary>
        private MediaFormat CreateVideoFormat2(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat 2=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface); //ColorFormatSurface
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate, CamerasManager.FRAMES_PER_BUFFER);            
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1); //I-Frame interval
            videoFormat.SetInteger(MediaFormat.KeyProfile, (int)MediaCodecProfileType.Avcprofilemain);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                videoFormat.SetInteger(MediaFormat.KeyLevel, (int)MediaCodecProfileLevel.Avclevel4);
            videoFormat.SetInteger(MediaFormat.KeyBitrateMode, (int)BitrateMode.Vbr);
            videoFormat.SetInteger(MediaFormat.KeyComplexity, 2);

            return videoFormat;
        }

        /// <summary>
        /// Main profile and level only, with no bit-rate mode or complexity key.
        /// </summary>
        private MediaFormat CreateVideoFormat3(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat 3=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface);
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate, CamerasManager.FRAMES_PER_BUFFER);
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1);
            videoFormat.SetInteger(MediaFormat.KeyProfile, (int)MediaCodecProfileType.Avcprofilemain);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                videoFormat.SetInteger(MediaFormat.KeyLevel, (int)MediaCodecProfileLevel.Avclevel4);

            return videoFormat;
        }


        /// <summary>
        /// Last attempt and the smallest format: only size, colour format, bit rate, frame rate and
        /// key-frame interval.
        /// </summary>
        private MediaFormat CreateVideoFormat4(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat 4=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface); //ColorFormatSurface
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate, CamerasManager.FRAMES_PER_BUFFER);
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1); //I-Frame interval

            return videoFormat;
        }
        /// <summary>
        /// Main profile with constant bit rate and no level key.
        /// </summary>
        private MediaFormat CreateVideoFormat5(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface);
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate, CamerasManager.FRAMES_PER_BUFFER);
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1);
            videoFormat.SetInteger(MediaFormat.KeyProfile, (int)MediaCodecProfileType.Avcprofilemain);
            videoFormat.SetInteger(MediaFormat.KeyBitrateMode, (int)BitrateMode.Cbr);

            return videoFormat;
        }

        /// <summary>
        /// Level 4 on API 23 and above with constant bit rate, but no profile key.
        /// </summary>
        private MediaFormat CreateVideoFormat6(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface);
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate, CamerasManager.FRAMES_PER_BUFFER);
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                videoFormat.SetInteger(MediaFormat.KeyLevel, (int)MediaCodecProfileLevel.Avclevel4);
            videoFormat.SetInteger(MediaFormat.KeyBitrateMode, (int)BitrateMode.Cbr);

            return videoFormat;
        }


        /// <summary>
        /// Constant bit rate with neither profile nor level.
        /// </summary>
        private MediaFormat CreateVideoFormat7(string videoMimeType)
        {
            MediaFormat videoFormat = MediaFormat.CreateVideoFormat(videoMimeType, _videoSize.Width, _videoSize.Height);
            EventManager.AddLog?.Invoke("Created videoFormat=" + (videoFormat != null).ToString(), LogsState.Info);

            videoFormat.SetInteger(MediaFormat.KeyColorFormat, (int)MediaCodecCapabilities.Formatsurface);
            videoFormat.SetInteger(MediaFormat.KeyBitRate, 1000 * 800);
            videoFormat.SetInteger(MediaFormat.KeyFrameRate, CamerasManager.FRAMES_PER_BUFFER);
            videoFormat.SetInteger(MediaFormat.KeyIFrameInterval, 1);
            videoFormat.SetInteger(MediaFormat.KeyBitrateMode, (int)BitrateMode.Cbr);

            return videoFormat;
        }

        /// <summary>
        /// Null in photo mode, on the constructor's early returns, and after StopRecordCodecAsync.
        /// </summary>
        public Android.Views.Surface GetEncoderSurface()
        {
            return _encoderSurface;
        }

        /// <summary>
        /// Each step is wrapped separately so that a failure in one does not skip the ones after
        /// it.
        /// </summary>
        public void StartRecordCodec(int rotation)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog?.Invoke("StartRecordCodec", LogsState.Info);
                _rotation = rotation;
                // The orientation hint has to be set before the muxer starts, and the muxer cannot
                // have started yet at this point.
                TryCatchMethod.ActionTryCatch(() => { _mediaMuxer.SetOrientationHint(_rotation); });
                // If the video format has already arrived, the video track is added now under the
                // lock, so TryStartMuxer will not add it a second time.
                TryCatchMethod.ActionTryCatch(() => { lock (_muxerLock) { if (_videoFormatChanged && _videoTrackIndex < 0) _videoTrackIndex = _mediaMuxer.AddTrack(_videoFormat); } });
                TryCatchMethod.ActionTryCatch(() => {
                    if (_audioFormat != null)
                    {
                        EventManager.AddLog?.Invoke("StartRecordCodecDequeueInputBuffer", LogsState.Info);
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            MediaCodec.BufferInfo mediaCodecBufferInfo = new MediaCodec.BufferInfo();
                            var indexBufer = _audioCodec.DequeueInputBuffer(0L);
                        });
                    }
                    firstPresentationTimeUs = 0L;
                    presentationTimeUs = 0L;
                    // From here TryStartMuxer may proceed once the audio track exists.
                    _recordStart = true;
                    // Starting the recorder begins the OnAudioDataAvailable calls that feed the
                    // audio encoder.
                    _audioRecorderManager?.StartRecordAudio();
                });
            });
        }

        /// <summary>
        /// Audio is stopped first. That clears _isMuxerStarted, so neither encoder writes again.
        /// The code then waits for video, and only after that stops and releases each object in its
        /// own try. Each field is set to null so a later Dispose finds nothing left to release.
        /// </summary>
        public async Task StopRecordCodecAsync()
        {
            EventManager.AddLog?.Invoke("StopRecordCodecAsync", LogsState.Info);
            await StopEncodeAudioAsync();
            await StopEncodeVideoAsync();
            try 
            { 
                _audioCodec?.Stop(); _audioCodec?.Release();
            }
            catch { }
            _audioCodec = null;

            try {
                _videoCodec?.Stop(); _videoCodec?.Release();
            }
            catch { }
            _videoCodec = null;

            try
            {
                // Stopping the muxer writes out the MP4 structure; the file is complete only after
                // this call.
                _mediaMuxer?.Stop(); _mediaMuxer?.Release();
            }
            catch { }
            _mediaMuxer = null;

            try
            {
                _encoderSurface?.Release();
            }
            catch { }
            _encoderSurface = null; _audioFormat = null;
        }

        long presentationTimeUs = 0;
        private void OnAudioOutputBufferAvailable(MediaCodec codec, int index, MediaCodec.BufferInfo info)
        {
        }
        long firstPresentationTimeUs = 0;
        /// <summary>
        /// Called on the encoder's callback thread for each encoded video buffer.
        /// </summary>
        private void OnVideoOutputBufferAvailable(MediaCodec codec, int index, MediaCodec.BufferInfo info)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Java.Nio.ByteBuffer encodedData = codec.GetOutputBuffer(index);

                // The encoder's timestamp is replaced with the monotonic clock at arrival. Audio
                // input uses the same clock, so the two tracks share a time base.
                info.PresentationTimeUs = GetCurrentTimeStamp();

                // During a stop this buffer is marked as end of stream.
                if (_isTryStopVideo) info.Flags = MediaCodecBufferFlags.EndOfStream;

                // Frames that arrive before the muxer has started are released
                // without being written, so early video is dropped.
                if (_isMuxerStarted && !_isStopVideo) _mediaMuxer?.WriteSampleData(_videoTrackIndex, encodedData, info);

                // The first buffer seen after a stop request marks video as stopped. Later buffers
                // are not written, and StopEncodeVideoAsync stops waiting.
                if (_isTryStopVideo) _isStopVideo = true;
                // Released without rendering, because the data goes to the muxer rather than to a
                // display.
                codec.ReleaseOutputBuffer(index, false);

            });
        }

        /// <summary>
        /// Reports the encoder's real output format, which must be used for the muxer track.
        /// </summary>
        public void OnVideoOutputFormatChanged(MediaCodec codec, MediaFormat format)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // After the muxer has started, AddTrack is not accepted, as the audio-side comment
                // notes.
                if (_isMuxerStarted)
                    _videoTrackIndex = _mediaMuxer.AddTrack(format);
                else
                {
                    _videoFormat = format;
                    _videoFormatChanged = true;
                    TryStartMuxer();
                }
            });
        }

        /// <summary>
        /// Starts the muxer at most once. It needs four things: recording has begun, the video
        /// format is known, the audio track has been added, and the muxer is not yet started.
        /// Example: if the audio format arrives first, the audio track is added and this returns
        /// because no video format is known. When the video format arrives, the video track is
        /// added and the muxer starts.
        /// </summary>
        private void TryStartMuxer()
        {
            lock (_muxerLock)
            {
                if (_isMuxerStarted || !_recordStart || !_videoFormatChanged || _audioTrackIndex < 0) return;
                if (_videoTrackIndex < 0) _videoTrackIndex = _mediaMuxer.AddTrack(_videoFormat);
                _mediaMuxer.Start();
                _isMuxerStarted = true;
            }
        }

        /// <summary>
        /// Called by the recorder with a PCM chunk. When run is false, the chunk is queued as end
        /// of stream.
        /// </summary>
        public void OnAudioDataAvailable(byte[] buf, int len, bool run)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_recordStart && _audioCodec == null) return;
                // A timeout of -1 waits without limit for a free input buffer, blocking the
                // recorder's thread until one is available.
                int inputBufferIndex = (int)_audioCodec?.DequeueInputBuffer(-1);          
                if (inputBufferIndex < 0) return;
                var inputBuffer = _audioCodec?.GetInputBuffer(inputBufferIndex);
                // Clear resets the position, Put copies the whole array, and Limit trims the
                // readable range to len. QueueInputBuffer below also passes len as the size.
                inputBuffer.Clear();
                inputBuffer.Put(buf);
                inputBuffer.Limit(len);                

                // Stamped at queue time in microseconds, on the same clock as the video buffers.
                presentationTimeUs = GetCurrentTimeStamp();
                _audioCodec.QueueInputBuffer(inputBufferIndex, 0, len, presentationTimeUs, run == true ? 0 : MediaCodecBufferFlags.EndOfStream);

                // Output is drained right away on this thread; nothing else dequeues audio output.
                EncodeAudio(presentationTimeUs);

                if (run == false)
                {
                    EventManager.AddLog?.Invoke("OnAudioDataAvailable EndOfStream" + _isMuxerStarted.ToString(), LogsState.Info);
                }
            });
        }


        /// <summary>
        ///     Dequeue the encoded data that is ready from the output queue
        /// </summary>
        private bool EncodeAudio(long time)
        {
            // Ends true only when the muxer is running and the output has been drained.
            // OnAudioDataAvailable does not use the returned value.
            bool run = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_recordStart)
                {
                    run = false;
                }
                else
                {
                    MediaCodec.BufferInfo info = new MediaCodec.BufferInfo();
                    // Waits up to 10 ms for encoded output.
                    int index = _audioCodec.DequeueOutputBuffer(info, TIMEOUT_USEC);
                    if(index == (int)MediaCodecInfoState.TryAgainLater)
                    {
                        run = false;
                    }
                    else
                    {
                        // A format change returns a negative index, so neither loop below runs on
                        // this call. The first encoded data is picked up on a later call.
                        if (index == (int)MediaCodecInfoState.OutputFormatChanged)
                        {
                            // Format changes, add MediaMuxer will only execute once
                            // API level 18 and above, get codec-specific data csd-0 and csd-1
                            if (!_isMuxerStarted)
                            {
                                // The audio track is added before the muxer starts, which
                                // satisfies the audio-track condition in TryStartMuxer.
                                _audioFormat = _audioCodec.OutputFormat;// Add the encoder format(new-format)
                                // The muxer is started once both the audio format and the final
                                // video format are known; any track added after that point is
                                // rejected.
                                _audioTrackIndex = _mediaMuxer.AddTrack(_audioFormat);
                                TryStartMuxer();
                            }
                            else
                            {
                                // Later format changes only refresh the field; no second track is
                                // added.
                                _audioFormat = _audioCodec.OutputFormat; // Add the encoder format(new-format)
                            }
                        }
                        // Until the muxer starts, every ready audio buffer is released unwritten,
                        // so early audio is dropped as well.
                        if (!_isMuxerStarted)
                        {
                            run = false;// The muxer has not been started yet
                            while (index >= 0)
                            {
                                _audioCodec.ReleaseOutputBuffer(index, false);
                                index = _audioCodec.DequeueOutputBuffer(info, 0);
                            }
                        }
                        else
                        {
                            // Return value >= 0: Valid index value
                            if (_audioTrackIndex < 0) return;
                            // Drains everything that is ready, using a zero timeout after the
                            // first dequeue.
                            while (index >= 0)
                            {
                                Java.Nio.ByteBuffer buffer = _audioCodec.GetOutputBuffer(index);
                                // Position and limit select just the valid bytes, from info.Offset
                                // to info.Offset plus info.Size.
                                buffer.Position(info.Offset);
                                // Each buffer keeps the timestamp the encoder derived from the
                                // times its input was queued.
                                time = info.PresentationTimeUs;
                                buffer.Limit(info.Offset + info.Size);
                                // The muxer needs strictly increasing timestamps per track;
                                // buffers with an equal or earlier time are released unwritten.
                                // Example: two outputs both at time 5000 µs give one written
                                // sample and one dropped.
                                if (_lastAudioTimestampUs < time)
                                {
                                    _mediaMuxer.WriteSampleData(_audioTrackIndex, buffer, info);
                                    _lastAudioTimestampUs = time;
                                }

                                // The buffer is returned whether or not it was written.
                                _audioCodec.ReleaseOutputBuffer(index, false); 
                                index = _audioCodec.DequeueOutputBuffer(info, 0);
                            }
                            run = true;
                        }
                    }
                }
            });
            return run;
        }

        /// <summary>
        /// Returns at once when there is no recorder or audio encoder, as in photo mode.
        /// </summary>
        private async Task StopEncodeAudioAsync()
        {
            if (_audioRecorderManager == null || _audioCodec == null) return;
            // The recorder is awaited before the flags are cleared, so chunks still in flight
            // reach the encoder first.
            await _audioRecorderManager?.StopRecordAudioAsync();
               
            // Clearing these flags stops all further muxer writes from both encoder paths before
            // StopRecordCodecAsync stops the muxer.
            _isMuxerStarted = false;
            _recordStart = false;
        }

        /// <summary>
        /// Requests a video stop and waits for the video callback to confirm it.
        /// </summary>
        private async Task StopEncodeVideoAsync()
        {
            _isTryStopVideo = true;
            // For the background camera the stop is requested but not awaited.
            if (_isBackgroundCamera) return;
            if(PhotoMode) _isStopVideo = true;
            var timeStart = DateTime.Now;
            // Polls every 50 ms for at most 5 seconds, which is about 100 checks. On timeout it
            // logs and returns with the stop unconfirmed.
            while (!_isStopVideo)
            {
                await Task.Delay(50);
                if ((DateTime.Now - timeStart) > TimeSpan.FromSeconds(5))
                {
                    EventManager.AddLog?.Invoke("TimeOut=StopEncodeVideoAsync", LogsState.Info);
                    return;
                }
            }
        }

        /// <summary>
        /// Converts the monotonic clock from nanoseconds to microseconds. For example,
        /// 5,000,000,000 ns becomes 5,000,000 µs.
        /// </summary>
        private long GetCurrentTimeStamp()
        {
            return Java.Lang.JavaSystem.NanoTime() / 1000;
        }

        /// <summary>
        /// Releases all held objects inside a single try, so a throw from one release skips the
        /// releases after it.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _audioCodec?.Release();
                _videoCodec?.Release();
                _mediaMuxer?.Release();
                _encoderSurface?.Release();
                _audioRecorderManager?.Dispose();
            }
            catch { }
        }

        
        /// <summary>
        /// Builds a 7-byte ADTS header for one AAC frame holding length bytes of payload. The frame
        /// length includes the header, hence the added 7.
        /// </summary>
        private byte[] CreateAdtsHeader(int length)
        {
            var frameLength = length + 7;
            var adtsHeader = new byte[7];

            // The value switched on is the sample rate in Hz, which the switch turns into the
            // 4-bit ADTS frequency index.
            int sampleRateIndex = CamerasManager.SAMPLE_RATE_AUDIO;

            adtsHeader[0] = (byte)0xFF; // Sync Word
            adtsHeader[1] = (byte)0xF1; // MPEG-4, Layer (0), No CRC
            // 0x40 puts 01 in the top two profile bits, which is AAC LC under ADTS.
            adtsHeader[2] = 0x40; // Profile
            // The index goes into bits 5 to 2. For example, 44100 gives index 4, shifted to 0x10,
            // so the byte becomes 0x50. A rate not listed leaves the index at 0.
            switch (sampleRateIndex)
            {
                case 96000:
                    adtsHeader[2] |= 0 << 2;
                    break;
                case 88200:
                    adtsHeader[2] |= 1 << 2;
                    break;
                case 64000:
                    adtsHeader[2] |= 2 << 2;
                    break;
                case 48000:
                    adtsHeader[2] |= 3 << 2;
                    break;
                case 44100:
                    adtsHeader[2] |= 4 << 2;
                    break;
                case 32000:
                    adtsHeader[2] |= 5 << 2;
                    break;
                case 24000:
                    adtsHeader[2] |= 6 << 2;
                    break;
                case 22050:
                    adtsHeader[2] |= 7 << 2;
                    break;
                case 16000:
                    adtsHeader[2] |= 8 << 2;
                    break;
                case 12000:
                    adtsHeader[2] |= 9 << 2;
                    break;
                case 11025:
                    adtsHeader[2] |= 10 << 2;
                    break;
                case 8000:
                    adtsHeader[2] |= 11 << 2;
                    break;
            }

            // The private bit and the high channel bit are both left at zero.
            adtsHeader[2] |= (0 << 1) | 0;

            // The top two bits carry the low channel bits (2 here), and the bottom two carry bits
            // 12 to 11 of the 13-bit frame length. Example: length 100 gives frameLength 107, so
            // this byte is 0x80.
            adtsHeader[3] = (byte)((CHANNELS & 3) << 6 | ((frameLength >> 11) & 0x03));
            // Frame-length bits 10 to 3. For a frameLength of 107 this is 13, or 0x0D.
            adtsHeader[4] = (byte)((frameLength >> 3) & 0xFF);
            // The low 3 length bits go into the top of this byte and are followed by five 1s. For
            // a frameLength of 107 this is 0x7F.
            adtsHeader[5] = (byte)(((frameLength & 0x07) << 5) | 0x1f);
            // Six more 1s complete the 11-bit buffer-fullness value 0x7FF. The final two 0 bits
            // mean the frame holds one raw data block.
            adtsHeader[6] = unchecked((byte)0xFC);

            return adtsHeader;
        }
    }
}
