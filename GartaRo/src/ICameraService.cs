/*
 * Defines the camera contract. CameraOpeningResult reports how an open attempt ended, CameraMode
 * picks video or photo capture, and ICameraService covers capture, preview, playback, flash and
 * focus. An implementation is first set up with InitCameraService, which takes a camera id, a
 * shared Java semaphore guarding open and close, and optional layouts and views. It returns the
 * service itself, so calls can be chained. Opening, recording, photo capture and mode switching
 * are asynchronous. Settable handlers supply background threads, and three Action callbacks let
 * the owner refresh its views and orientation.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.Util.Concurrent;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GartaRo
{
    /// <summary>
    /// Explicit values 0 to 2 keep the numbers fixed even if the members are reordered.
    /// </summary>
    public enum CameraOpeningResult
    {
        Opened = 0, 
        NotFound = 1, 
        Busy = 2 
    }

    public enum CameraMode
    {
        Video = 0, 
        Photo = 1 
    }

    public interface ICameraService
    {
        int DisplayRotation {get; }

        string GetFilePath {get; }

        string GetFilePrevPath {get; }

        bool IsSupportedFlash {get; }

        bool IsSupportedAutoFlash {get; }

        bool IsOpen {get; }

        bool IsRecording {get; }

        bool IsVideoPlayback {get; }
        bool IsPhotoView {get; }
        bool IsPhotoOnStart {get; }

        bool IsFrontCamera {get; }
        bool IsMediaPlayerPrepared {get; }
        bool IsBackgroundCamera { get; set; }
        Handler CameraBackgroundHandler { get; set; }
        Handler ImageBackgroundHandler { get; set; }

        Surface CameraSurface { get; set; }
        Surface PlayBackSurface { get; set; }

        Action NeedToUpdateViews { get; set; }
        Action NeedToUpdateOrientation { get; set; }
        Action NeedToUpdateTextureViews { get; set; }


        /// <summary>
        /// Every layout and view argument defaults to null, so a caller can pass only the UI pieces
        /// it has.
        /// </summary>
        ICameraService InitCameraService(Context context, string cameraId, Java.Util.Concurrent.Semaphore cameraOpenCloseLock, FrameLayout cameraContainer = null, FrameLayout cameraContainerHelper = null, FrameLayout cameraLayout = null, TextureView cameraView = null, FrameLayout playBackLayout = null, TextureView playBackView = null, FrameLayout photoLayout = null, TouchImageView photoView = null);

        bool IsVideoPlaybackOnStart();
        Task<CameraOpeningResult> OpenCameraAsync();
        Task CloseCameraAsync();
        Task StartRecordingVideoAsync(CancellationTokenSource token);
        Task StopRecordingVideoAsync();
        void StopRecordingVideoOnDispose();
        Task TakePhotoAsync();
        void ClosePhoto();
        void SavePreview ();
        void SetFlashStatus(FlashStatus flashStatus, bool isDisposing = false);
        FlashStatus GetFlashStatus();
        void SetFocusStatus(FocusStatus focusStatus);
        FocusStatus GetFocusStatus();
        bool IsSupportedFocusStatus(FocusStatus focusStatus);
        Task<bool> SetCameraModeAsync(CameraMode cameraMode);
        CameraMode GetCameraMode ();

        void PreInitPlaybackVideo();
        Task InitPlaybackVideoAsync();
        void StartPlayback();
        void StopPlayback();
        void ClosePlaybackVideo();
        void DisposePlaybackVideo();
    }
}
