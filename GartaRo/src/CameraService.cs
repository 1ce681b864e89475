using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// One camera of CameraActivity on the Camera2 API: opens the device, keeps a capture session with
    /// the preview (when its TextureView has a surface) and, in photo mode, a JPEG ImageReader; takes
    /// the photo into a file and shows it, records video through VideoMediaCodec's encoder surface and
    /// plays it back, and applies flash and focus to every request.
    /// </summary>
    public class CameraService : ICameraService
    {
        private Context _context;
        private string _cameraId;
        private Java.Util.Concurrent.Semaphore _cameraOpenCloseLock;
        private TextureView _cameraView;
        private TextureView _playBackView;
        private TouchImageView _photoView;

        private CameraManager _manager;
        private CameraCharacteristics _characteristics;
        private CameraDevice _cameraDevice;
        private CameraCaptureSession _captureSession;
        private CaptureRequest.Builder _previewBuilder;
        private ImageReader _imageReader;
        private VideoMediaCodec _videoMediaCodec;
        private MediaPlayer _mediaPlayer;
        private TaskCompletionSource<bool> _photoSaved;

        private CameraSize _photoSize = new CameraSize(1280, 720);
        private CameraSize _videoSize = new CameraSize(1280, 720);
        private int _sensorOrientation;
        private float _minimumFocusDistance;
        private string _filePath;
        private string _filePrevPath;
        private CameraMode _cameraMode = CameraMode.Photo;
        private FlashStatus _flashStatus = FlashStatus.Off;
        private FocusStatus? _focusStatus;

        private bool _isSupportedFlash;
        private bool _isFrontCamera;
        private bool _isRecording;
        private bool _isVideoPlayback;
        private bool _isVideoOnStart;
        private bool _isPhotoView;
        private bool _isPhotoOnStart;
        private bool _isMediaPlayerPrepared;
        private bool _playOnPrepared;

        #region ICameraService properties

        /// <summary>
        /// The display's rotation in degrees (0, 90, 180 or 270).
        /// </summary>
        public int DisplayRotation
        {
            get
            {
                var rotation = (_context as Activity)?.WindowManager?.DefaultDisplay?.Rotation ?? SurfaceOrientation.Rotation0;
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation90: return 90;
                    case SurfaceOrientation.Rotation180: return 180;
                    case SurfaceOrientation.Rotation270: return 270;
                    default: return 0;
                }
            }
        }

        public string GetFilePath => _filePath;
        public string GetFilePrevPath => _filePrevPath;
        public bool IsSupportedFlash => _isSupportedFlash;
        /// <summary>
        /// A camera with a flash unit always has the auto-flash exposure mode.
        /// </summary>
        public bool IsSupportedAutoFlash => _isSupportedFlash;
        public bool IsOpen => _cameraDevice != null;
        public bool IsRecording => _isRecording;
        public bool IsVideoPlayback => _isVideoPlayback;
        public bool IsPhotoView => _isPhotoView;
        /// <summary>
        /// True while a photo is being taken, before it is shown.
        /// </summary>
        public bool IsPhotoOnStart => _isPhotoOnStart;
        public bool IsFrontCamera => _isFrontCamera;
        public bool IsMediaPlayerPrepared => _isMediaPlayerPrepared;
        public bool IsBackgroundCamera { get; set; }
        public Handler CameraBackgroundHandler { get; set; }
        public Handler ImageBackgroundHandler { get; set; }
        /// <summary>
        /// The preview's surface, from the camera TextureView once it is available.
        /// </summary>
        public Surface CameraSurface { get; set; }
        public Surface PlayBackSurface { get; set; }
        public Action NeedToUpdateViews { get; set; }
        public Action NeedToUpdateOrientation { get; set; }
        public Action NeedToUpdateTextureViews { get; set; }

        /// <summary>
        /// A recorded video that waits to be played or sent.
        /// </summary>
        public bool IsVideoPlaybackOnStart() => _isVideoOnStart;

        #endregion

        #region Init

        public ICameraService InitCameraService(Context context, string cameraId, Java.Util.Concurrent.Semaphore cameraOpenCloseLock, FrameLayout cameraContainer = null, FrameLayout cameraContainerHelper = null, FrameLayout cameraLayout = null, TextureView cameraView = null, FrameLayout playBackLayout = null, TextureView playBackView = null, FrameLayout photoLayout = null, TouchImageView photoView = null)
        {
            _context = context;
            _cameraId = cameraId;
            _cameraOpenCloseLock = cameraOpenCloseLock;
            _cameraView = cameraView;
            _playBackView = playBackView;
            _photoView = photoView;

            if (CameraBackgroundHandler == null) CameraBackgroundHandler = new Handler(Looper.MainLooper);
            if (ImageBackgroundHandler == null) ImageBackgroundHandler = CameraBackgroundHandler;

            TryCatchMethod.ActionTryCatch(() =>
            {
                _manager = (CameraManager)context.GetSystemService(Context.CameraService);
                _characteristics = _manager.GetCameraCharacteristics(cameraId);

                var facing = _characteristics.Get(CameraCharacteristics.LensFacing);
                _isFrontCamera = facing != null && (int)facing == (int)LensFacing.Front;
                var flash = _characteristics.Get(CameraCharacteristics.FlashInfoAvailable);
                _isSupportedFlash = flash != null && (bool)flash;
                var orientation = _characteristics.Get(CameraCharacteristics.SensorOrientation);
                _sensorOrientation = orientation != null ? (int)orientation : 0;
                var focus = _characteristics.Get(CameraCharacteristics.LensInfoMinimumFocusDistance);
                _minimumFocusDistance = focus != null ? (float)focus : 0f;

                // The photo takes the largest JPEG size; the video the largest that is not above
                // 1280 x 720, which the encoder's 800 kbit/s is set for.
                var map = (StreamConfigurationMap)_characteristics.Get(CameraCharacteristics.ScalerStreamConfigurationMap);
                var sizes = map?.GetOutputSizes((int)ImageFormatType.Jpeg);
                if (sizes != null && sizes.Length > 0)
                {
                    Android.Util.Size photo = null, video = null;
                    foreach (var size in sizes)
                    {
                        if (photo == null || size.Width * size.Height > photo.Width * photo.Height) photo = size;
                        if (size.Width <= 1280 && size.Height <= 720 && (video == null || size.Width * size.Height > video.Width * video.Height)) video = size;
                    }
                    _photoSize = new CameraSize(photo.Width, photo.Height);
                    if (video != null) _videoSize = new CameraSize(video.Width, video.Height);
                }
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // The surfaces come when the views have them; a session made before the preview's
                // surface is there is made again with it.
                if (_cameraView != null)
                {
                    if (_cameraView.IsAvailable) CameraSurface = new Surface(_cameraView.SurfaceTexture);
                    else _cameraView.SurfaceTextureListener = new SurfaceTextureListener
                    {
                        Available = (texture) =>
                        {
                            CameraSurface = new Surface(texture);
                            if (_cameraDevice != null && !_isRecording) StartPreviewAsync();
                        }
                    };
                }
                if (_playBackView != null)
                {
                    if (_playBackView.IsAvailable) PlayBackSurface = new Surface(_playBackView.SurfaceTexture);
                    else _playBackView.SurfaceTextureListener = new SurfaceTextureListener
                    {
                        Available = (texture) =>
                        {
                            PlayBackSurface = new Surface(texture);
                            _mediaPlayer?.SetSurface(PlayBackSurface);
                        }
                    };
                }
            });
            return this;
        }

        #endregion

        #region Open and close

        public async Task<CameraOpeningResult> OpenCameraAsync()
        {
            if (_manager == null || _characteristics == null) return CameraOpeningResult.NotFound;
            if (_cameraDevice != null) return CameraOpeningResult.Opened;

            // The lock keeps an open and a close of the cameras from running over each other.
            if (!_cameraOpenCloseLock.TryAcquire(2500, Java.Util.Concurrent.TimeUnit.Milliseconds))
                return CameraOpeningResult.Busy;

            var opened = new TaskCompletionSource<CameraOpeningResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            var callback = new CameraStateCallback
            {
                Opened = (camera) =>
                {
                    _cameraDevice = camera;
                    _cameraOpenCloseLock.Release();
                    opened.TrySetResult(CameraOpeningResult.Opened);
                },
                Disconnected = (camera) =>
                {
                    _cameraOpenCloseLock.Release();
                    camera.Close();
                    _cameraDevice = null;
                    opened.TrySetResult(CameraOpeningResult.Busy);
                    NeedToUpdateViews?.Invoke();
                },
                Error = (camera, error) =>
                {
                    _cameraOpenCloseLock.Release();
                    camera.Close();
                    _cameraDevice = null;
                    opened.TrySetResult(error == CameraError.CameraInUse || error == CameraError.MaxCamerasInUse ? CameraOpeningResult.Busy : CameraOpeningResult.NotFound);
                    NeedToUpdateViews?.Invoke();
                },
            };
            try
            {
                _manager.OpenCamera(_cameraId, callback, CameraBackgroundHandler);
            }
            catch (Exception e)
            {
                _cameraOpenCloseLock.Release();
                EventManager.AddLog?.Invoke("OpenCamera " + e.Message, LogsState.Error);
                return CameraOpeningResult.NotFound;
            }

            var result = await Task.WhenAny(opened.Task, Task.Delay(5000)) == opened.Task ? opened.Task.Result : CameraOpeningResult.Busy;
            EventManager.AddLog?.Invoke("OpenCamera " + _cameraId + " " + result, LogsState.Info);
            NeedToUpdateViews?.Invoke();
            NeedToUpdateOrientation?.Invoke();
            return result;
        }

        public async Task CloseCameraAsync()
        {
            if (_isRecording) await StopRecordingVideoAsync();
            bool locked = false;
            try
            {
                locked = _cameraOpenCloseLock.TryAcquire(2500, Java.Util.Concurrent.TimeUnit.Milliseconds);
                CloseSession();
                _cameraDevice?.Close();
                _cameraDevice = null;
                _imageReader?.Close();
                _imageReader = null;
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
            finally
            {
                if (locked) _cameraOpenCloseLock.Release();
            }
        }

        private void CloseSession()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _captureSession?.Close();
            });
            _captureSession = null;
            _previewBuilder = null;
        }

        #endregion

        #region Session

        /// <summary>
        /// Makes the session the mode needs: the preview with the JPEG reader for photos, the preview
        /// alone for video until a recording starts. Returns false when no session was made.
        /// </summary>
        private async Task<bool> StartPreviewAsync()
        {
            if (_cameraDevice == null) return false;
            var outputs = new List<Surface>();
            if (CameraSurface != null) outputs.Add(CameraSurface);
            if (_cameraMode == CameraMode.Photo)
            {
                if (_imageReader == null)
                {
                    _imageReader = ImageReader.NewInstance(_photoSize.Width, _photoSize.Height, ImageFormatType.Jpeg, 2);
                    _imageReader.SetOnImageAvailableListener(new ImageAvailableListener { ImageAvailabled = OnImageAvailable }, ImageBackgroundHandler);
                }
                outputs.Add(_imageReader.Surface);
            }
            if (outputs.Count == 0) return false;

            var session = await CreateSessionAsync(outputs);
            if (session == null) return false;
            _previewBuilder = null;
            if (CameraSurface != null)
            {
                _previewBuilder = _cameraDevice.CreateCaptureRequest(CameraTemplate.Preview);
                _previewBuilder.AddTarget(CameraSurface);
                UpdateRepeatingRequest();
            }
            return true;
        }

        private async Task<CameraCaptureSession> CreateSessionAsync(IList<Surface> outputs)
        {
            CloseSession();
            var configured = new TaskCompletionSource<CameraCaptureSession>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                _cameraDevice.CreateCaptureSession(outputs, new CaptureStateSessionCallback
                {
                    Configured = (session) => configured.TrySetResult(session),
                    Failed = (session) => configured.TrySetResult(null),
                }, CameraBackgroundHandler);
            }
            catch (Exception e)
            {
                EventManager.AddLog?.Invoke("CreateCaptureSession " + e.Message, LogsState.Error);
                return null;
            }
            var result = await Task.WhenAny(configured.Task, Task.Delay(5000)) == configured.Task ? configured.Task.Result : null;
            _captureSession = result;
            return result;
        }

        /// <summary>
        /// Sends the preview (or recording) request again with the current flash and focus.
        /// </summary>
        private void UpdateRepeatingRequest()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_captureSession == null || _previewBuilder == null) return;
                ApplyFlash(_previewBuilder);
                ApplyFocus(_previewBuilder);
                _captureSession.SetRepeatingRequest(_previewBuilder.Build(), null, CameraBackgroundHandler);
            });
        }

        private void ApplyFlash(CaptureRequest.Builder builder)
        {
            if (!_isSupportedFlash) return;
            switch (_flashStatus)
            {
                case FlashStatus.On:
                    // A video lights the scene all the time; a photo flashes when it is taken.
                    if (_cameraMode == CameraMode.Video)
                    {
                        builder.Set(CaptureRequest.ControlAeMode, (int)ControlAEMode.On);
                        builder.Set(CaptureRequest.FlashMode, (int)FlashMode.Torch);
                    }
                    else
                    {
                        builder.Set(CaptureRequest.ControlAeMode, (int)ControlAEMode.OnAlwaysFlash);
                        builder.Set(CaptureRequest.FlashMode, (int)FlashMode.Off);
                    }
                    break;
                case FlashStatus.Auto:
                    builder.Set(CaptureRequest.ControlAeMode, (int)ControlAEMode.OnAutoFlash);
                    builder.Set(CaptureRequest.FlashMode, (int)FlashMode.Off);
                    break;
                default:
                    builder.Set(CaptureRequest.ControlAeMode, (int)ControlAEMode.On);
                    builder.Set(CaptureRequest.FlashMode, (int)FlashMode.Off);
                    break;
            }
        }

        private void ApplyFocus(CaptureRequest.Builder builder)
        {
            // Without a chosen focus the mode's own continuous focus is used.
            var focus = _focusStatus ?? (_cameraMode == CameraMode.Video ? FocusStatus.AutoVideo : FocusStatus.AutoPhoto);
            if (!IsSupportedFocusStatus(focus)) return;
            builder.Set(CaptureRequest.ControlAfMode, (int)ToAfMode(focus));
        }

        private static ControlAFMode ToAfMode(FocusStatus focusStatus)
        {
            switch (focusStatus)
            {
                case FocusStatus.AutoVideo: return ControlAFMode.ContinuousVideo;
                case FocusStatus.AutoPhoto: return ControlAFMode.ContinuousPicture;
                case FocusStatus.Macro: return ControlAFMode.Macro;
                case FocusStatus.Edof: return ControlAFMode.Edof;
                default: return ControlAFMode.Auto;
            }
        }

        #endregion

        #region Mode, flash, focus

        public async Task<bool> SetCameraModeAsync(CameraMode cameraMode)
        {
            if (_isRecording) return false;
            _cameraMode = cameraMode;
            if (_cameraDevice == null) return false;
            return await StartPreviewAsync();
        }

        public CameraMode GetCameraMode() => _cameraMode;

        public void SetFlashStatus(FlashStatus flashStatus, bool isDisposing = false)
        {
            _flashStatus = flashStatus;
            // While disposing the torch of a recording is put out before the camera closes.
            UpdateRepeatingRequest();
        }

        public FlashStatus GetFlashStatus() => _flashStatus;

        public void SetFocusStatus(FocusStatus focusStatus)
        {
            if (!IsSupportedFocusStatus(focusStatus)) return;
            _focusStatus = focusStatus;
            UpdateRepeatingRequest();
        }

        public FocusStatus GetFocusStatus() => _focusStatus ?? (_cameraMode == CameraMode.Video ? FocusStatus.AutoVideo : FocusStatus.AutoPhoto);

        /// <summary>
        /// A fixed-focus lens (minimum focus distance 0) has no auto-focus modes.
        /// </summary>
        public bool IsSupportedFocusStatus(FocusStatus focusStatus) => _minimumFocusDistance > 0;

        #endregion

        #region Photo

        public async Task TakePhotoAsync()
        {
            if (_cameraDevice == null || _captureSession == null || _imageReader == null || _isPhotoOnStart || _isPhotoView) return;
            _isPhotoOnStart = true;
            NeedToUpdateViews?.Invoke();

            _filePath = AndroidFileManager.GetFileUri(OpenFileType.Image).Path;
            _photoSaved = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                var builder = _cameraDevice.CreateCaptureRequest(CameraTemplate.StillCapture);
                builder.AddTarget(_imageReader.Surface);
                ApplyFlash(builder);
                ApplyFocus(builder);
                builder.Set(CaptureRequest.JpegOrientation, JpegOrientation());
                _captureSession.Capture(builder.Build(), null, CameraBackgroundHandler);
            }
            catch (Exception e)
            {
                EventManager.AddLog?.Invoke("TakePhoto " + e.Message, LogsState.Error);
                _photoSaved.TrySetResult(false);
            }

            bool saved = await Task.WhenAny(_photoSaved.Task, Task.Delay(5000)) == _photoSaved.Task && _photoSaved.Task.Result;
            _isPhotoOnStart = false;
            if (saved)
            {
                var bitmap = await BitmapFactory.DecodeFileAsync(_filePath);
                new Handler(Looper.MainLooper).Post(() => TryCatchMethod.ActionTryCatch(() => _photoView?.SetImageBitmap(bitmap)));
                _isPhotoView = true;
                // The preview stops while the photo is looked at.
                TryCatchMethod.ActionTryCatch(() => _captureSession?.StopRepeating());
            }
            EventManager.AddLog?.Invoke("TakePhoto saved=" + saved + " " + _filePath, LogsState.Info);
            NeedToUpdateViews?.Invoke();
            NeedToUpdateTextureViews?.Invoke();
        }

        /// <summary>
        /// Writes the JPEG the reader got into the photo's file.
        /// </summary>
        private void OnImageAvailable(ImageReader reader)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var image = reader.AcquireLatestImage();
                if (image == null) return;
                try
                {
                    if (_photoSaved == null || _photoSaved.Task.IsCompleted || string.IsNullOrEmpty(_filePath)) return;
                    var buffer = image.GetPlanes()[0].Buffer;
                    var bytes = new byte[buffer.Remaining()];
                    buffer.Get(bytes);
                    File.WriteAllBytes(_filePath, bytes);
                    _photoSaved.TrySetResult(bytes.Length > 0);
                }
                finally
                {
                    image.Close();
                }
            });
        }

        /// <summary>
        /// The JPEG's rotation so that the photo stands as the device is held.
        /// </summary>
        private int JpegOrientation()
        {
            int degrees = DisplayRotation;
            return _isFrontCamera ? (_sensorOrientation + degrees) % 360 : (_sensorOrientation - degrees + 360) % 360;
        }

        public void ClosePhoto()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_isPhotoView) return;
                _isPhotoView = false;
                _photoView?.SetImageBitmap(null);
                UpdateRepeatingRequest();
                NeedToUpdateTextureViews?.Invoke();
            });
        }

        /// <summary>
        /// Saves a small JPEG of the photo or of the video's first frame beside the media file.
        /// </summary>
        public void SavePreview()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (string.IsNullOrEmpty(_filePath) || !File.Exists(_filePath)) return;
                var bitmap = _cameraMode == CameraMode.Video || _filePath.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase)
                    ? ThumbnailUtils.CreateVideoThumbnail(_filePath, Android.Provider.ThumbnailKind.MiniKind)
                    : BitmapFactory.DecodeFile(_filePath);
                if (bitmap == null) return;
                _filePrevPath = AndroidFileManager.GetFilePath(System.IO.Path.GetFileNameWithoutExtension(_filePath), ".jpeg", OpenFileType.Preview, false, false);
                using (var stream = File.Create(_filePrevPath))
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, stream);
            });
        }

        #endregion

        #region Video

        public async Task StartRecordingVideoAsync(CancellationTokenSource token)
        {
            if (_cameraDevice == null || _isRecording) return;
            try
            {
                _filePath = AndroidFileManager.GetFileUri(OpenFileType.Video).Path;
                _videoMediaCodec = new VideoMediaCodec(_filePath, _videoSize, IsBackgroundCamera, false);
                var encoderSurface = _videoMediaCodec.GetEncoderSurface();
                if (encoderSurface == null)
                {
                    // No H.264 encoder on this device: nothing is recorded.
                    EventManager.AddLog?.Invoke("StartRecordingVideo: no encoder surface", LogsState.Error);
                    _videoMediaCodec.Dispose();
                    _videoMediaCodec = null;
                    return;
                }

                var outputs = new List<Surface>();
                if (CameraSurface != null) outputs.Add(CameraSurface);
                outputs.Add(encoderSurface);
                var session = await CreateSessionAsync(outputs);
                if (session == null || (token?.IsCancellationRequested ?? false))
                {
                    await _videoMediaCodec.StopRecordCodecAsync();
                    _videoMediaCodec.Dispose();
                    _videoMediaCodec = null;
                    await StartPreviewAsync();
                    return;
                }

                _previewBuilder = _cameraDevice.CreateCaptureRequest(CameraTemplate.Record);
                foreach (var surface in outputs) _previewBuilder.AddTarget(surface);
                _isRecording = true;
                UpdateRepeatingRequest();
                _videoMediaCodec.StartRecordCodec(JpegOrientation());
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
            NeedToUpdateViews?.Invoke();
        }

        public async Task StopRecordingVideoAsync()
        {
            if (!_isRecording) return;
            try
            {
                TryCatchMethod.ActionTryCatch(() => _captureSession?.StopRepeating());
                if (_videoMediaCodec != null)
                {
                    await _videoMediaCodec.StopRecordCodecAsync();
                    _videoMediaCodec.Dispose();
                    _videoMediaCodec = null;
                }
                _isRecording = false;
                // The recorded video waits to be played or sent; the camera goes back to its preview.
                _isVideoOnStart = File.Exists(_filePath);
                await StartPreviewAsync();
                if (_isVideoOnStart)
                {
                    PreInitPlaybackVideo();
                    await InitPlaybackVideoAsync();
                }
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
            _isRecording = false;
            NeedToUpdateViews?.Invoke();
            NeedToUpdateTextureViews?.Invoke();
        }

        public void StopRecordingVideoOnDispose()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_isRecording) return;
                TryCatchMethod.ActionTryCatch(() => _captureSession?.StopRepeating());
                var codec = _videoMediaCodec;
                _videoMediaCodec = null;
                // The codec's stop runs off this thread, so waiting for it here cannot block it.
                if (codec != null) Task.Run(async () => { await codec.StopRecordCodecAsync(); codec.Dispose(); }).Wait(TimeSpan.FromSeconds(6));
                _isRecording = false;
            });
        }

        #endregion

        #region Playback

        public void PreInitPlaybackVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_mediaPlayer != null) return;
                _mediaPlayer = new MediaPlayer();
                _mediaPlayer.Prepared += (s, e) =>
                {
                    _isMediaPlayerPrepared = true;
                    if (_playOnPrepared) StartPlayback();
                };
                _mediaPlayer.Completion += (s, e) =>
                {
                    _isVideoPlayback = false;
                    _isVideoOnStart = true;
                    NeedToUpdateViews?.Invoke();
                    NeedToUpdateTextureViews?.Invoke();
                };
            });
        }

        public async Task InitPlaybackVideoAsync()
        {
            if (_mediaPlayer == null || _isMediaPlayerPrepared || string.IsNullOrEmpty(_filePath) || !File.Exists(_filePath)) return;
            var prepared = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler onPrepared = (s, e) => prepared.TrySetResult(true);
            try
            {
                _mediaPlayer.Prepared += onPrepared;
                _mediaPlayer.SetDataSource(_filePath);
                if (PlayBackSurface != null) _mediaPlayer.SetSurface(PlayBackSurface);
                _mediaPlayer.PrepareAsync();
                await Task.WhenAny(prepared.Task, Task.Delay(5000));
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
            finally
            {
                _mediaPlayer.Prepared -= onPrepared;
            }
        }

        public void StartPlayback()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_isVideoOnStart && !_isVideoPlayback) return;
                if (!_isMediaPlayerPrepared)
                {
                    // Plays as soon as the player is ready.
                    _playOnPrepared = true;
                    PreInitPlaybackVideo();
                    InitPlaybackVideoAsync();
                    return;
                }
                _playOnPrepared = false;
                _mediaPlayer.Start();
                _isVideoPlayback = true;
                _isVideoOnStart = false;
                NeedToUpdateViews?.Invoke();
                NeedToUpdateTextureViews?.Invoke();
            });
        }

        public void StopPlayback()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _playOnPrepared = false;
                if (!_isVideoPlayback) return;
                _mediaPlayer?.Pause();
                _mediaPlayer?.SeekTo(0);
                _isVideoPlayback = false;
                _isVideoOnStart = true;
                NeedToUpdateViews?.Invoke();
                NeedToUpdateTextureViews?.Invoke();
            });
        }

        /// <summary>
        /// Drops the recorded video from the screen; the player is kept for the next one.
        /// </summary>
        public void ClosePlaybackVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _playOnPrepared = false;
                if (_mediaPlayer != null && _isMediaPlayerPrepared)
                {
                    if (_isVideoPlayback) _mediaPlayer.Stop();
                    _mediaPlayer.Reset();
                }
                _isMediaPlayerPrepared = false;
                _isVideoPlayback = false;
                _isVideoOnStart = false;
                NeedToUpdateTextureViews?.Invoke();
            });
        }

        public void DisposePlaybackVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClosePlaybackVideo();
                _mediaPlayer?.Release();
                _mediaPlayer = null;
            });
        }

        #endregion

        /// <summary>
        /// Tells when a TextureView's surface can be drawn on.
        /// </summary>
        private class SurfaceTextureListener : Java.Lang.Object, TextureView.ISurfaceTextureListener
        {
            public Action<SurfaceTexture> Available;

            public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height) => Available?.Invoke(surface);
            public bool OnSurfaceTextureDestroyed(SurfaceTexture surface) => true;
            public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height) { }
            public void OnSurfaceTextureUpdated(SurfaceTexture surface) { }
        }
    }
}
