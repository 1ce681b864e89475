using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Runs the cameras of CameraActivity: the open camera (one ICameraService per camera), photo
    /// or video mode, flash, recording with its time limit, review of the photo or video taken,
    /// and handing the result to the chat.
    /// </summary>
    public class CamerasManager
    {
        /// <summary>
        /// Chat the media goes to and whether it is sent at once; set before the camera screen
        /// opens.
        /// </summary>
        public static MessageKeyType ChatInfo;
        public static bool FastSend;
        public static int SAMPLE_RATE_AUDIO = 44100;
        public static int FRAMES_PER_BUFFER = 30;
        /// <summary>
        /// Longest video in ms; recording stops by itself when it is reached.
        /// </summary>
        public static int MAX_DURATION_VIDEO = 30000;

        public Action NeedToUpdateViews;
        public Action NeedToUpdateTimer;
        public Action NeedToUpdateTextureViews;
        public Action NeedToUpdateOrientation;

        private readonly Activity _activity;
        private readonly FrameLayout _cameraContainer;
        private readonly FrameLayout _cameraContainerHelper;
        private readonly FrameLayout _cameraLayout;
        private readonly TextureView _cameraView;
        private readonly FrameLayout _playBackLayout;
        private readonly TextureView _playBackView;
        private readonly FrameLayout _photoLayout;
        private readonly TouchImageView _photoView;
        private readonly Java.Util.Concurrent.Semaphore _cameraOpenCloseLock = new Java.Util.Concurrent.Semaphore(1);

        private string[] _cameraIds = new string[0];
        private int _cameraIndex;
        private ICameraService _camera;
        private CameraMode _cameraMode = CameraMode.Photo;
        private FlashStatus _flashStatus = FlashStatus.Off;
        private CancellationTokenSource _recordToken;
        private System.Timers.Timer _recordTimer;

        public int TimeOfRecord { get; private set; }
        /// <summary>
        /// Flips every second of a recording, so the red dot blinks.
        /// </summary>
        public bool TickOfRecord { get; private set; } = true;

        public CamerasManager(Activity activity, FrameLayout cameraContainer, FrameLayout cameraContainerHelper, FrameLayout cameraLayout, TextureView cameraView, FrameLayout playBackLayout, TextureView playBackView, FrameLayout photoLayout, TouchImageView photoView)
        {
            _activity = activity;
            _cameraContainer = cameraContainer;
            _cameraContainerHelper = cameraContainerHelper;
            _cameraLayout = cameraLayout;
            _cameraView = cameraView;
            _playBackLayout = playBackLayout;
            _playBackView = playBackView;
            _photoLayout = photoLayout;
            _photoView = photoView;
        }

        public bool IsCameraOpened => _camera?.IsOpen ?? false;
        public bool IsCanSwap => _cameraIds.Length > 1;
        public bool IsRecording => _camera?.IsRecording ?? false;
        public bool IsVideoPlayback => _camera?.IsVideoPlayback ?? false;
        public bool IsVideoPlaybackOnStart => _camera?.IsVideoPlaybackOnStart() ?? false;
        public bool IsPhotoView => _camera?.IsPhotoView ?? false;
        public bool IsPhotoOnStart => _camera?.IsPhotoOnStart ?? false;
        public bool IsSupportedFlash => _camera?.IsSupportedFlash ?? false;
        public int DisplayRotation => _camera?.DisplayRotation ?? 0;

        public CameraMode GetCameraMode() => _cameraMode;
        public FlashStatus GetFlashStatus() => _flashStatus;

        /// <summary>
        /// Finds the cameras of the device and opens the current one in the current mode.
        /// </summary>
        public async Task<CamerasManager> ConfigureCamerasManagerAsync()
        {
            try
            {
                var manager = (Android.Hardware.Camera2.CameraManager)_activity.GetSystemService(Context.CameraService);
                _cameraIds = manager?.GetCameraIdList() ?? new string[0];
                if (_cameraIndex >= _cameraIds.Length) _cameraIndex = 0;
                await OpenCameraAsync();
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
            return this;
        }

        /// <summary>
        /// The camera itself is an ICameraService, one for each camera id.
        /// </summary>
        private ICameraService CreateCameraService(string cameraId)
        {
            return new CameraService();
        }

        private async Task OpenCameraAsync()
        {
            if (_cameraIds.Length == 0) return;
            _camera = CreateCameraService(_cameraIds[_cameraIndex])?.InitCameraService(_activity, _cameraIds[_cameraIndex], _cameraOpenCloseLock,
                _cameraContainer, _cameraContainerHelper, _cameraLayout, _cameraView, _playBackLayout, _playBackView, _photoLayout, _photoView);
            if (_camera == null) return;
            _camera.NeedToUpdateViews = () => NeedToUpdateViews?.Invoke();
            _camera.NeedToUpdateOrientation = () => NeedToUpdateOrientation?.Invoke();
            _camera.NeedToUpdateTextureViews = () => NeedToUpdateTextureViews?.Invoke();
            await _camera.OpenCameraAsync();
            await _camera.SetCameraModeAsync(_cameraMode);
            _camera.SetFlashStatus(_flashStatus);
            NeedToUpdateViews?.Invoke();
        }

        public async Task DisposeAsync()
        {
            try
            {
                if (_camera == null) return;
                if (IsRecording) _camera.StopRecordingVideoOnDispose();
                StopTimer();
                _camera.SetFlashStatus(FlashStatus.Off, true);
                _camera.DisposePlaybackVideo();
                await _camera.CloseCameraAsync();
                _camera = null;
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }

        public async Task SwapCameraAsync()
        {
            if (!IsCanSwap || IsRecording) return;
            await DisposeAsync();
            _cameraIndex = (_cameraIndex + 1) % _cameraIds.Length;
            await OpenCameraAsync();
        }

        public async Task SetCamerasModeAsync(CameraMode mode)
        {
            if (IsRecording) return;
            _cameraMode = mode;
            if (_camera != null) await _camera.SetCameraModeAsync(mode);
            NeedToUpdateViews?.Invoke();
        }

        /// <summary>
        /// The shutter: in photo mode it takes a photo; in video mode it starts or stops a
        /// recording. With isDisposing a running recording is only stopped.
        /// </summary>
        public async Task SwitchRecordAsync(bool isDisposing)
        {
            if (_camera == null) return;
            if (IsRecording)
            {
                await StopRecordAsync();
            }
            else if (!isDisposing)
            {
                if (_cameraMode == CameraMode.Photo)
                {
                    await _camera.TakePhotoAsync();
                }
                else
                {
                    _recordToken = new CancellationTokenSource();
                    await _camera.StartRecordingVideoAsync(_recordToken);
                    CameraAgent.IsRecording = true;
                    StartTimer();
                }
            }
            NeedToUpdateViews?.Invoke();
        }

        public async Task StopRecordAsync()
        {
            StopTimer();
            if (_camera != null && IsRecording) await _camera.StopRecordingVideoAsync();
            CameraAgent.IsRecording = false;
            NeedToUpdateViews?.Invoke();
        }

        private void StartTimer()
        {
            StopTimer();
            TimeOfRecord = 0;
            TickOfRecord = true;
            _recordTimer = new System.Timers.Timer(1000) { AutoReset = true };
            _recordTimer.Elapsed += async (s, e) =>
            {
                TimeOfRecord++;
                TickOfRecord = !TickOfRecord;
                NeedToUpdateTimer?.Invoke();
                if (TimeOfRecord * 1000 >= MAX_DURATION_VIDEO)
                    await StopRecordAsync();
            };
            _recordTimer.Start();
            NeedToUpdateTimer?.Invoke();
        }

        private void StopTimer()
        {
            _recordTimer?.Stop();
            _recordTimer = null;
        }

        /// <summary>
        /// Off, on, then auto where the camera supports it, then off again.
        /// </summary>
        public void SwitchFlash()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!IsSupportedFlash) return;
                switch (_flashStatus)
                {
                    case FlashStatus.Off: _flashStatus = FlashStatus.On; break;
                    case FlashStatus.On: _flashStatus = _camera.IsSupportedAutoFlash ? FlashStatus.Auto : FlashStatus.Off; break;
                    default: _flashStatus = FlashStatus.Off; break;
                }
                _camera.SetFlashStatus(_flashStatus);
                NeedToUpdateViews?.Invoke();
            });
        }

        /// <summary>
        /// Plays the recorded video, or stops it while it plays.
        /// </summary>
        public void SwitсhPlayback()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_camera == null) return;
                if (IsVideoPlayback) _camera.StopPlayback();
                else _camera.StartPlayback();
                NeedToUpdateViews?.Invoke();
            });
        }

        /// <summary>
        /// Gives the photo or video to the chat: as a draft attachment, or sent at once with
        /// FastSend.
        /// </summary>
        public void SendMedia()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var path = _camera?.GetFilePath;
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
                _camera.SavePreview();
                var file = new OpenFileResultType()
                {
                    PathFile = path,
                    Size = AndroidFileManager.GetRealSizeFromPath(path),
                    Fast = FastSend
                };
                if (ChatInfo != null) MainController.Instance.OpenMessage(ChatInfo);
                // The chat's controller is made on first use: made here, it hears the file and adds
                // it when its screen appears.
                var messageBox = MainController.Instance.MessageBox;
                EventManager.RecorderEvent?.Invoke(file);
            });
        }

        /// <summary>
        /// Drops the photo or video taken and goes back to the live camera.
        /// </summary>
        public void CancelMedia()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_camera == null) return;
                _camera.ClosePlaybackVideo();
                _camera.ClosePhoto();
                RemoveFile();
                NeedToUpdateViews?.Invoke();
            });
        }

        public void RemoveFile()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                DataValues.DeleteFile(_camera?.GetFilePath);
                DataValues.DeleteFile(_camera?.GetFilePrevPath);
            });
        }
    }
}
