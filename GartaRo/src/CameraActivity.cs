/*
 * Runs a portrait camera screen where the user takes a photo or records a video, reviews it, and
 * then sends it or retries. OnCreate wires the buttons and gestures to handlers. OnStart creates
 * or reuses a CamerasManager and configures it, and OnStop disposes it again. The manager reports
 * changes through four callbacks, and each one moves onto the UI thread to refresh control
 * visibility, the record timer, the texture views' alpha, or the rotation of the controls. The
 * _lock flag keeps a second button action from starting while one is being awaited, and UITaskRun
 * uses _isUITaskRun to queue init and dispose requests that arrive through the callbacks.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Media;
using Android.Content.PM;

namespace GartaRo
{
    /// <summary>
    /// The screen is locked to portrait, so turning the device does not recreate the activity.
    /// UpdateOrientationAsync instead rotates individual controls using the manager's
    /// DisplayRotation. SingleTask keeps one instance per task.
    /// </summary>
    [Activity(Icon = "@drawable/ico_android", AllowTaskReparenting = true, Exported = false, Theme = "@style/MyThemeStart", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    public class CameraActivity : Activity
    {
        #region Parameters

        /// <summary>
        /// Set while UITaskRun runs a queued function and for its 200 ms tail. Other UITaskRun
        /// calls wait on it or return early while it is set.
        /// </summary>
        private volatile bool _isUITaskRun = false;
        /// <summary>
        /// OnCreate resets it to false and SendMedia sets it to true. OnDestroy reads it to decide
        /// whether to delete the captured file. It is static, so its value outlives any one
        /// activity instance.
        /// </summary>
        public static bool SendMediaClick;
        /// <summary>
        /// Guards the button handlers against a second tap. It is set before the manager call and
        /// cleared in a finally block, so a throwing operation cannot leave the buttons blocked.
        /// </summary>
        private bool _lock;
        /// <summary>
        /// Null until the first InitCamerasAsync creates it. After that it is kept across
        /// stop/start cycles, because DisposeCamerasAsync never clears it.
        /// </summary>
        private CamerasManager _camerasManager = null;

        /// <summary>
        /// UpdateViews picks one of these three flash icons from FlashStatus. The on and auto icons
        /// are used only when the manager reports flash support.
        /// </summary>
        private int FlashSwitchOnImgRes => Resource.Drawable.ic_flash_on_large_off;
        private int FlashSwitchOffImgRes => Resource.Drawable.ic_offflash_large_off;
        private int FlashSwitchAutoImgRes => Resource.Drawable.ic_flash_auto_large_off;
        /// <summary>
        /// The shutter icon depends on the current mode. With no manager, GetCameraMode() yields
        /// null, which is not Video, so the white icon is chosen.
        /// </summary>
        private int RecordCircleImgRes => _camerasManager?.GetCameraMode() == CameraMode.Video ? Resource.Drawable.ic_shutter_large_normal : Resource.Drawable.ic_shutter_large_normal_white;

        // коллбек обновления временных таймеров для записи видео
        private void OnNeedToUpdateTimers() => RunOnUiThread(UpdateTimers);
        // коллбек обновления видимости элементов
        private void OnNeedToUpdateViews() => RunOnUiThread(UpdateViews);
        // коллбек обновления ориентации приложения (и камер)
        private void OnNeedToUpdateOrientation() => RunOnUiThread(UpdateOrientationAsync);
        // коллбек обновления видимости TextureView
        private void OnNeedToUpdateTextureViews() => RunOnUiThread(UpdateTextureViews);

        // коллбек запроса на деактивацию камеры (помимо записи, просмотра видео и захвата фото могут быть другие сценарии, где нужно выключить камеры)
        // потеря фокуса, переход в другую вкладку, закрытие приложения
        private void OnNeedToDisposeCameras() => RunOnUiThread(async () => await UITaskRun(DisposeCamerasAsync, true));
        // коллбек запроса на активацию камеры (помимо записи, просмотра видео и захвата фото могут быть другие сценарии, где нужно включить камеры)
        // получение фокуса, переход на вкладку
        private void OnNeedToInitCameras() => RunOnUiThread(async () => await UITaskRun(InitCamerasAsync, true));

        /// <summary>
        /// Only tests that a manager object exists. Whether a camera is actually open is the
        /// separate IsCameraOpened flag read in UpdateViews.
        /// </summary>
        private bool IsCamerasInited => _camerasManager != null;
        #endregion

        #region MainButtons

        /// <summary>
        /// Записать видео
        /// </summary>
        private async void RecordClick()
        {
            // The method is async void, so nothing awaits it. Any exception from the manager ends
            // in the catch below and is logged by stack trace only.
            try
            {
                // Record is ignored until the manager exists and while another button action still
                // holds _lock.
                if (IsCamerasInited & !_lock)
                {
                    _lock = true;
                    // If SwitchRecordAsync throws, the finally block releases _lock first, and the
                    // outer catch then logs the error.
                    try { await _camerasManager?.SwitchRecordAsync(false); }
                    finally { _lock = false; }
                }
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }

        /// <summary>
        /// Просмотр записанного видео
        /// </summary>
        private void SwitсhPlaybackClick()
        {
            // Playback toggling is synchronous, so _lock is held only for the duration of the
            // call.
            try
            {
                // Same guard as the other buttons: no manager, or an action already in progress,
                // means the tap does nothing.
                if (IsCamerasInited && !_lock)
                {
                    _lock = true;
                    try { _camerasManager?.SwitсhPlayback(); }
                    finally { _lock = false; }
                }
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }

        /// <summary>
        /// Смена ттыловой/селфи камеры
        /// </summary>
        private async void SwapCameraClick()
        {
            // Reached from the swap button and from left or right swipes. Both paths share _lock,
            // so a swipe during a swap is dropped.
            try
            {
                // The check on _lock also drops a swap requested while a mode change or recording
                // toggle is still awaited.
                if (IsCamerasInited && !_lock)
                {
                    _lock = true;
                    try { await _camerasManager?.SwapCameraAsync(); }
                    finally { _lock = false; }
                }
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }
        /// <summary>
        /// Переключение режима камеры - фоторежим/видеорежим
        /// </summary>
        private async void SetCameraMode(CameraMode mode)
        {
            // Called by the two mode labels and by vertical swipes with the target mode. The
            // manager decides what changes when that mode is already active.
            try
            {
                if (IsCamerasInited && !_lock)
                {
                    _lock = true;
                    // _lock is released in finally, so a failed mode switch still lets later taps
                    // through.
                    try { await _camerasManager?.SetCamerasModeAsync(mode); }
                    finally { _lock = false; }
                }
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }
        #endregion

        #region switchMethods

        /// <summary>
        /// Переключить вспышку
        /// </summary>
        private void FlashClick() => TryCatchMethod.ActionTryCatch(() => { if (IsCamerasInited && !_lock) { _lock = true; try { _camerasManager?.SwitchFlash(); } finally { _lock = false; } } });

        /// <summary>
        /// Отправить медиа файл
        /// </summary>
        private void SendMedia() => TryCatchMethod.ActionTryCatch(() =>
        {
            // Sending works only once a manager exists. Without one, the tap is ignored and the
            // activity stays open.
            if (IsCamerasInited)
            {
                // Must be set before Finish, because OnDestroy reads this static flag to skip
                // RemoveFile for a file that was sent.
                SendMediaClick = true;
                // The manager's flash is toggled once before the media is handed over.
                _camerasManager?.SwitchFlash();
                _camerasManager?.SendMedia();
                // Finishing leads to OnStop and OnDestroy. Those dispose the cameras and, with the
                // flag now set, leave the file in place.
                Finish();
            }
        });


        /// <summary>
        /// Удалить медиа файл и перезапустить камеру
        /// </summary>
        private void RepeatClick() => TryCatchMethod.ActionTryCatch(() => { if (IsCamerasInited) _camerasManager?.CancelMedia(); });
        #endregion

        #region accessories

        /// <summary>
        /// Признак просмотра снимка
        /// </summary>
        public bool PhotoPreview => IsCamerasInited ? _camerasManager?.IsPhotoView ?? false : false;

        /// <summary>
        /// Признак просмотра видео
        /// </summary>
        public bool VideoPreview => IsCamerasInited ? _camerasManager?.IsVideoPlayback ?? false : false;


        /// <summary>
        /// обработка тача
        /// </summary>
        /// <param name="swipe"></param>
        public void ActionSwipe(SwipeDirection swipe) => TryCatchMethod.ActionTryCatch(() =>
                                                     {
                                                         // Swipes are ignored while a photo or video is under
                                                         // review, so gestures over a preview do not change
                                                         // camera or mode.
                                                         if (IsCamerasInited && !PhotoPreview && !VideoPreview)
                                                         {
                                                             // The mode is read once before the switch. With a
                                                             // null manager this would be false, but the guard
                                                             // above already excludes that case.
                                                             Boolean isVideoMode = _camerasManager?.GetCameraMode() == CameraMode.Video;
                                                             switch (swipe)
                                                             {
                                                                 // Left and right both swap between the rear and
                                                                 // selfie cameras, so the swipe direction does not
                                                                 // matter.
                                                                 case SwipeDirection.Left: SwapCameraClick(); break;
                                                                 case SwipeDirection.Right: SwapCameraClick(); break;
                                                                 // Up switches to video only from photo mode, and
                                                                 // Down switches back only from video mode. For
                                                                 // example, a second Up swipe while already in video
                                                                 // does nothing.
                                                                 case SwipeDirection.Up: if (!isVideoMode) SetCameraMode(CameraMode.Video); break;
                                                                 case SwipeDirection.Down: if (isVideoMode) SetCameraMode(CameraMode.Photo); break;
                                                                 default: break;
                                                             }
                                                         }
                                                     });
        #endregion

        #region Lifecycle

        /// <summary>
        /// Each tap handler is attached once per activity creation. The view properties they use
        /// look the view up again on every access.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState) => TryCatchMethod.ActionTryCatch(() =>
                                                                   {
                                                                       base.OnCreate(savedInstanceState);
                                                                       SetContentView(Resource.Layout.activity_camera);

                                                                       // Marks the activity as active for CameraAgent. The
                                                                       // static SendMediaClick is cleared because it may
                                                                       // still hold true from a previous instance.
                                                                       CameraAgent.ActivityState = ActivityState.On;
                                                                       SendMediaClick = false;

                                                                       // The photo view's gesture setup receives this
                                                                       // activity.
                                                                       PhotoView.InitGesture(this);

                                                                       // Record, playback, swap and flash buttons route
                                                                       // into the handlers above, all of which honour
                                                                       // _lock.
                                                                       RecordButton.Click += (e, o) => RecordClick();
                                                                       PlaybackButton.Click += (e, o) => SwitсhPlaybackClick();
                                                                       SwapCameraButton.Click += (e, o) => SwapCameraClick();
                                                                       FlashSwitchButton.Click += (e, o) => FlashClick();
                                                                       // The two mode labels call SetCameraMode directly
                                                                       // with a fixed target. The send and retry labels map
                                                                       // to SendMedia and RepeatClick.
                                                                       VideoModeText.Click += (e, o) => SetCameraMode(CameraMode.Video);
                                                                       PhotoModeText.Click += (e, o) => SetCameraMode(CameraMode.Photo);
                                                                       SendMediaText.Click += (e, o) => SendMedia();
                                                                       AgainMediaText.Click += (e, o) => RepeatClick();

                                                                       // Every layout pass of the button bar re-runs the
                                                                       // orientation layout. That is also where
                                                                       // CameraContainerInput becomes visible again after
                                                                       // UpdateViews hid it for review.
                                                                       CameraButtonLayout.LayoutChange += (o, e) => { UpdateOrientationAsync(); };
                                                                   });


        /// <summary>
        /// Paints both the status bar and the navigation bar black. UpdateTheme calls it on every
        /// view refresh.
        /// </summary>
        private void SetStatusBarColor() => TryCatchMethod.ActionTryCatch(() =>
                                            {
                                                Color colorStatus = Color.Black;
                                                TryCatchMethod.ActionTryCatch(() =>
                                                {
                                                    // Window.SetStatusBarColor exists only from API 21
                                                    // (Lollipop), hence the version check.
                                                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                                                    {
                                                        Window.SetStatusBarColor(colorStatus);
                                                    }
                                                });
                                                // The navigation bar is coloured through the public
                                                // helper, which has its own Lollipop check.
                                                SetNavigationBarColor(colorStatus);
                                            });
        public void SetNavigationBarColor(Color color) => TryCatchMethod.ActionTryCatch(() =>
                                                       {
                                                           // Window.SetNavigationBarColor was also added in API
                                                           // 21, so older devices keep their default colour.
                                                           if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                                                           {
                                                               Window.SetNavigationBarColor(color);
                                                           }
                                                       });

        /// <summary>
        /// Runs on every return to the foreground, including the first one after OnCreate.
        /// </summary>
        protected override void OnStart() => TryCatchMethod.ActionTryCatch(() =>
                                             {
                                                 base.OnStart();
                                                 CameraAgent.ActivityState = ActivityState.On;
                                                 // Started without awaiting, so OnStart returns while
                                                 // the manager configures. Any exception stays inside
                                                 // the discarded Task.
                                                 InitCamerasAsync();
                                             });

        /// <summary>
        /// Disposal is also fire-and-forget. The state becomes Collapsed as soon as disposal
        /// starts, not when it finishes.
        /// </summary>
        protected override void OnStop() => TryCatchMethod.ActionTryCatch(() =>
                                            {
                                                base.OnStop();
                                                DisposeCamerasAsync();
                                                CameraAgent.ActivityState = ActivityState.Collapsed;
                                            });

        /// <summary>
        /// остановить запись при закрытии приложения
        /// </summary>
        private async void StopRec()
        {
            // An active recording is stopped first. Only after that await completes is the dispose
            // request posted.
            if (_camerasManager != null && _camerasManager.IsRecording)
            {
                try
                {
                    await _camerasManager.StopRecordAsync();
                }
                catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
            }

            // Goes through UITaskRun as a main task, so it waits for any init or dispose already
            // in progress instead of overlapping it.
            OnNeedToDisposeCameras();
            CameraAgent.ActivityState = ActivityState.Collapsed;
        }

        #endregion

        #region callbacks
        /// <summary>
        /// инициализация камер
        /// </summary>
        private async Task InitCamerasAsync()
        {
            // Polls every 200 ms while CameraAgent reports a recording, for at most about five
            // seconds. If the recording never ends, the loop gives up after roughly 25 delays,
            // logs a timeout, and continues with init anyway.
            DateTime startTime = DateTime.Now;
            while (CameraAgent.IsRecording)
            {
                await Task.Delay(200);

                if (DateTime.Now - startTime > TimeSpan.FromSeconds(5))
                {
                    EventManager.AddLog?.Invoke("TimeOut=InitCamerasAsync", LogsState.Information);
                    break;
                }
            }

            TryCatchMethod.ActionTryCatch(() =>
            {
                // The manager is built once with the container, layout and texture views. Later
                // starts reuse it and only configure it again.
                if (_camerasManager == null)
                    _camerasManager = new CamerasManager(this, CameraContainer, CameraContainerHelper, CameraLayout, CameraView, PlayBackLayout, PlayBackView, PhotoLayout, PhotoView);
            });
            // Configuration returns the manager to use from now on, and it replaces the field. All
            // later calls depend on this being non-null.
            _camerasManager = await _camerasManager.ConfigureCamerasManagerAsync();

            TryCatchMethod.ActionTryCatch(() =>
            {
                // The callbacks are assigned, not added, so repeated inits replace the earlier
                // delegates instead of stacking them.
                _camerasManager.NeedToUpdateViews = new Action(OnNeedToUpdateViews);
                _camerasManager.NeedToUpdateTimer = new Action(OnNeedToUpdateTimers);
                _camerasManager.NeedToUpdateTextureViews = new Action(OnNeedToUpdateTextureViews);
                _camerasManager.NeedToUpdateOrientation = new Action(OnNeedToUpdateOrientation);
            });

            // Forces one visibility refresh and one orientation layout right after configuration,
            // without waiting for the manager to report a change.
            OnNeedToUpdateViews();
            OnNeedToUpdateOrientation();
        }

        /// <summary>
        /// деинстиализировать камеры
        /// </summary>
        private async Task DisposeCamerasAsync()
        {
            // Only disposes the manager and keeps the reference. IsCamerasInited therefore stays
            // true afterwards, and the next InitCamerasAsync reconfigures the same object.
            await _camerasManager?.DisposeAsync();
        }

        /// <summary>
        /// Starts the CameraAgent service. On Android O and later it uses StartForegroundService
        /// only when IsServiceRunning reports false; otherwise it uses a plain StartService.
        /// </summary>
        private void StartAgent(Intent intent = null) => TryCatchMethod.ActionTryCatch(() =>
                                     {
                                         // With no intent supplied, a default one targeting
                                         // CameraAgent is built.
                                         if (intent == null)
                                             intent = new Intent(this, typeof(CameraAgent));

                                         if (Build.VERSION.SdkInt >= BuildVersionCodes.O && !IsServiceRunning())
                                             StartForegroundService(intent);
                                         else
                                             StartService(intent);
                                     });

        /// <summary>
        /// Returns true when the system reports any running service at all, not one particular
        /// service. It returns false when the ActivityManager or the list is null.
        /// </summary>
        private bool IsServiceRunning()
        {
            bool running = false;

            TryCatchMethod.ActionTryCatch(() =>
            {
                ActivityManager manager = GetSystemService(ActivityService) as ActivityManager;
                // int.MaxValue is passed as the maximum number of entries, so the whole list is
                // requested.
                IList<ActivityManager.RunningServiceInfo> serviceList = manager?.GetRunningServices(int.MaxValue);
                running = serviceList != null ? serviceList.Count > 0 : false;
            });

            return running;
        }

        /// <summary>
        /// Shows the time left rather than the time elapsed. MAX_DURATION_VIDEO is in milliseconds,
        /// so it is divided by 1000 and the recorded seconds are subtracted. For instance, a limit
        /// of 30000 with 12 seconds recorded shows "00:18".
        /// </summary>
        private void UpdateTimers() => TryCatchMethod.ActionTryCatch(() =>
                                       {
                                           Int32 seconds = _camerasManager?.TimeOfRecord ?? 0;
                                           // The timer dot follows TickOfRecord, which toggles it
                                           // between visible and invisible on each update. With no
                                           // manager it defaults to visible.
                                           RecordTimerCircleImage.Visibility = _camerasManager?.TickOfRecord ?? true
                                                                               ? ViewStates.Visible : ViewStates.Invisible;
                                           RecordTimerText.Text = "00:" + String.Format("{0:d2}", (CamerasManager.MAX_DURATION_VIDEO / 1000) - seconds);
                                       });

        /// <summary>
        /// обновление видимости элементов управления
        /// </summary>
        private void UpdateViews()
        {
            // Localized labels and bar colours are refreshed before the visibility pass.
            UpdateTheme();
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog?.Invoke("UpdateViews", LogsState.Information);
                // Every state flag is read once with a null-safe default. Without a manager,
                // everything is false and the screen shows photo mode.
                Boolean isCameraOpened = _camerasManager?.IsCameraOpened ?? false;
                // Swapping is offered only when a second camera exists and a camera is actually
                // open.
                Boolean isCanSwap = (_camerasManager?.IsCanSwap ?? false) & isCameraOpened;
                Boolean isRecording = _camerasManager?.IsRecording ?? false;
                Boolean isVideoPlayback = _camerasManager?.IsVideoPlayback ?? false;
                Boolean isSupportedFlash = _camerasManager?.IsSupportedFlash ?? false;
                FlashStatus flashStatus = _camerasManager?.GetFlashStatus() ?? FlashStatus.Off;
                Boolean isVideoOnStart = _camerasManager?.IsVideoPlaybackOnStart ?? false;
                Boolean isPhotoView = _camerasManager?.IsPhotoView ?? false;
                Boolean isPhotoOnStart = _camerasManager?.IsPhotoOnStart ?? false;
                // A null manager gives null here, which compares unequal to Video, so photo mode
                // is assumed.
                Boolean isVideoMode = _camerasManager?.GetCameraMode() == CameraMode.Video;

                EventManager.AddLog?.Invoke($"UpdateViews isCameraOpened=" + isCameraOpened +
                    " isCanSwap=" + isCanSwap +
                    " isRecording=" + isRecording +
                    " isVideoPlayback=" + isVideoPlayback +
                    " isSupportedFlash=" + isSupportedFlash +
                    " flashStatus=" + flashStatus +
                    " isPhotoView=" + isPhotoView +
                    " isPhotoOnStart=" + isPhotoOnStart +
                    " isVideoMode=" + isVideoMode, LogsState.Information);

                // переключатели отбора файла
                VideoModeText.SetTextColor(isVideoMode ? Color.Black : Color.White);
                // The selected mode label gets black text on the checked background, and the other
                // label gets white text on the unchecked one.
                PhotoModeText.SetTextColor(!isVideoMode ? Color.Black : Color.White);

                VideoModeText.SetBackgroundResource(isVideoMode ? Resource.Drawable.button_mode_checked : Resource.Drawable.button_mode_unchecked);
                PhotoModeText.SetBackgroundResource(!isVideoMode ? Resource.Drawable.button_mode_checked : Resource.Drawable.button_mode_unchecked);

                // видимость панелей выбора, подтверждения и переключателя камер
                Boolean isSendMediaLayout = isVideoPlayback | isPhotoView | isVideoOnStart;

                // The mode tabs hide while a capture is under review (video playback, photo view,
                // or video shown on start) and while recording.
                VideoModeLayout.Visibility = isSendMediaLayout | isRecording ? ViewStates.Invisible : ViewStates.Visible;
                PhotoModeLayout.Visibility = isSendMediaLayout | isRecording ? ViewStates.Invisible : ViewStates.Visible;

                // Send and retry appear together, only while a capture is under review.
                SendMediaLayout.Visibility = isSendMediaLayout ? ViewStates.Visible : ViewStates.Invisible;
                AgainMediaLayout.Visibility = isSendMediaLayout ? ViewStates.Visible : ViewStates.Invisible;

                // The countdown is visible only during a recording that is not under review.
                RecordTimerContainer.Visibility = !isSendMediaLayout & isRecording & !isVideoPlayback
                                                  ? ViewStates.Visible : ViewStates.Invisible;

                // When recording starts, the shutter circle shrinks over 100 ms. The animation is
                // not awaited, and the circle is hidden a few lines below.
                if (isRecording && RecordCircleImage.Visibility == ViewStates.Visible)
                    AnimatedDisappearanceAsync(RecordCircleImage, 100);

                // The shutter circle shows only when nothing is recording or under review and an
                // open camera exists. For example, a manager with its camera closed gives false.
                Boolean isShowButton = isVideoPlayback | isRecording | isPhotoView
                               ? false
                               : IsCamerasInited && isCameraOpened ? true : false;
                RecordCircleImage.Visibility = isShowButton ? ViewStates.Visible : ViewStates.Invisible;

                // In photo-on-start state, a visible shutter pulses once to half size and back.
                if (isPhotoOnStart && isShowButton)
                    AnimatedPulseAsync(RecordCircleImage, 100, 100);

                // While recording, the stop square grows in. Its visibility follows isRecording on
                // the next line.
                if (isRecording && !isShowButton)
                    AnimatedAppearanceAsync(RecordRectangleImage, 100);

                RecordRectangleImage.Visibility = isRecording ? ViewStates.Visible : ViewStates.Invisible;

                // Unavailable flash and swap controls are dimmed to 20% opacity rather than
                // hidden.
                FlashSwitchImage.Alpha = isSupportedFlash ? 1.0f : 0.2f;
                SwapCameraImage.Alpha = isCanSwap ? 1.0f : 0.2f;

                // The round shutter frame is dimmed during review and whenever there is no manager
                // or no open camera.
                RecordRoundImage.Alpha = (isVideoPlayback | isPhotoView) || !IsCamerasInited || isCameraOpened == false ? 0.2f : 1.0f;

                // кнопки действий
                RecordButton.Visibility = !IsCamerasInited ? ViewStates.Invisible : ViewStates.Visible;
                // The playback button and its icon appear during video playback or when a video is
                // shown on start.
                PlaybackButton.Visibility = isVideoPlayback | isVideoOnStart ? ViewStates.Visible : ViewStates.Invisible;
                PlaybackImage.Visibility = isVideoPlayback | isVideoOnStart ? ViewStates.Visible : ViewStates.Invisible;

                // This compares two booleans, so the block runs only when the bar's current
                // visibility disagrees with the target. A visible bar is hidden when review
                // starts, and a hidden bar is shown when it ends.
                if (CameraButtonLayout.Visibility == ViewStates.Visible == isSendMediaLayout)
                {
                    var layoutPlaybackImageParams = (LinearLayout.LayoutParams)CameraButtonLayout.LayoutParameters;
                    // A weight of 0 gives the button bar no share of the parent LinearLayout
                    // during review, and 7 restores it afterwards.
                    layoutPlaybackImageParams.Weight = isSendMediaLayout ? 0 : 7;
                    CameraButtonLayout.LayoutParameters = layoutPlaybackImageParams;

                    // The camera input container is hidden only when entering review.
                    // UpdateOrientationAsync makes it visible again.
                    if (isSendMediaLayout) CameraContainerInput.Visibility = ViewStates.Invisible;
                    CameraButtonLayout.Visibility = isSendMediaLayout ? ViewStates.Invisible : ViewStates.Visible;
                }

                // During playback or photo view the helper container is centred; otherwise it sits
                // at the top.
                var layoutPlaybackImageParams1 = (FrameLayout.LayoutParams)CameraContainerHelper.LayoutParameters;
                layoutPlaybackImageParams1.Gravity = isVideoPlayback | isPhotoView ? GravityFlags.Center : GravityFlags.Top;


                // The on and auto icons appear only when the flash is supported. Any other
                // combination shows the off icon.
                FlashSwitchImage.SetImageResource(flashStatus == FlashStatus.On & isSupportedFlash ? FlashSwitchOnImgRes :
                                                 flashStatus == FlashStatus.Auto & isSupportedFlash ? FlashSwitchAutoImgRes : FlashSwitchOffImgRes);
                // The playback icon is the review-video image when a video is shown on start, and
                // the gallery image otherwise.
                PlaybackImage.SetImageResource(isVideoOnStart ? Resource.Drawable.ic_play_review_video : Resource.Drawable.ic_playrecord_gallery);
                RecordCircleImage.SetImageResource(RecordCircleImgRes);

                // The timer text and dot are refreshed at the end of every visibility pass.
                UpdateTimers();
            });
        }

        private void UpdateTheme() => TryCatchMethod.ActionTryCatch(() =>
                                      {
                                          // The send label reads "send" or "attach file" depending
                                          // on the static FastSend setting, in the current
                                          // language and upper case.
                                          SendMediaText.Text = CamerasManager.FastSend
                                                               ? Localize.CurrentLanguage.Text_Send.ToUpper()
                                                               : Localize.CurrentLanguage.AttachFile.ToUpper();

                                          AgainMediaText.Text = Localize.CurrentLanguage.Retry.ToUpper();

                                          VideoModeText.Text = Localize.CurrentLanguage.ChooseVideo.ToUpper();
                                          PhotoModeText.Text = Localize.CurrentLanguage.ChoosePhoto.ToUpper();

                                          // Bar colours are set again on every refresh, not only
                                          // at creation.
                                          SetStatusBarColor();
                                      });

        /// <summary>
        /// The three stacked texture views are switched by alpha rather than visibility.
        /// </summary>
        private void UpdateTextureViews() => TryCatchMethod.ActionTryCatch(() =>
                                             {
                                                 Boolean isCameraOpened = _camerasManager?.IsCameraOpened ?? false;

                                                 // With no open camera this returns early and leaves
                                                 // all three alphas unchanged.
                                                 if (!isCameraOpened) return;

                                                 Boolean isVideoPlayback = _camerasManager?.IsVideoPlayback ?? false;
                                                 Boolean isPhotoView = _camerasManager?.IsPhotoView ?? false;

                                                 // During any review the camera preview is fully
                                                 // transparent. Each preview view is opaque only in
                                                 // its own state.
                                                 CameraView.Alpha = isVideoPlayback | isPhotoView ? 0f : 1f;
                                                 PlayBackView.Alpha = isVideoPlayback ? 1f : 0f;
                                                 PhotoView.Alpha = isPhotoView ? 1f : 0f;
                                             });

        /// <summary>
        /// Lays out the rotated overlay and turns the icons to match DisplayRotation, while the
        /// window itself stays portrait.
        /// </summary>
        private void UpdateOrientationAsync() => TryCatchMethod.ActionTryCatch(() =>
                                                 {
                                                     // The size is read before the container is made
                                                     // visible. Until the first layout gives a positive
                                                     // size, the method stops after that.
                                                     Int32 cameraWidth = CameraContainerInput.Width;
                                                     Int32 cameraHeight = CameraContainerInput.Height;
                                                     CameraContainerInput.Visibility = ViewStates.Visible;

                                                     if (cameraWidth <= 0 || cameraHeight <= 0) return;

                                                     // Degrees from the manager, or 0 with none. The code
                                                     // below compares it with 0, 90, 180 and 270 and may
                                                     // replace it with an equivalent angle, so the spin
                                                     // takes a short path. For example, controls at 0
                                                     // with a new rotation of 270 turn to +90 instead of
                                                     // -270. Controls at -270 with a new rotation of 0 go
                                                     // on to -360.
                                                     float rotation = (int)(_camerasManager?.DisplayRotation ?? 0);

                                                     //-- если кнопки смены режимов повернулись (стартовый поворот)
                                                     // вернуть их в нормализованное положение, чтобы ориментация окна совпала
                                                     if ((Math.Abs(SwapCameraImage.Rotation) == 360)
                                                        || (Math.Abs(FlashSwitchImage.Rotation) == 360)
                                                        || (Math.Abs(PlayBackLayout.Rotation) == 360)
                                                        || (Math.Abs(PhotoLayout.Rotation) == 360)
                                                        || Math.Abs(SendModeRecordLayout.Rotation) == 360)
                                                     {
                                                         // An angle of ±360 from the previous call is folded
                                                         // back to 0. Without this, the next comparison
                                                         // against the last rotation would pick a long spin.
                                                         SwapCameraImage.Rotation = 0;
                                                         FlashSwitchImage.Rotation = 0;
                                                         PlayBackLayout.Rotation = 0;
                                                         PhotoLayout.Rotation = 0;
                                                         SendModeRecordLayout.Rotation = 0;
                                                     }

                                                     // с какой ориентации поворачивать
                                                     float lastRotation = -(int)SwapCameraImage.Rotation;

                                                     // поворот с крайней точки, чтобы анимация проигрывалась в нужном направлении (а не наоборот)
                                                     if (lastRotation == 0 && rotation == 270)
                                                         rotation = -90;
                                                     else if (lastRotation == 270 && rotation == 0)
                                                         rotation = 360;
                                                     else if (lastRotation < 0)
                                                         if (rotation == 90)
                                                             rotation = -270;
                                                         else if (rotation == 180)
                                                             rotation = -180;
                                                         else if (rotation == 270)
                                                             rotation = -90;
                                                         else if (rotation == 0 && lastRotation >= -180)
                                                             rotation = -0;
                                                         else if (rotation == 0 && lastRotation < -180)
                                                             rotation = -360;

                                                     // анимировать поворот кнопок, если выбрана другая ориентация
                                                     if (SendModeRecordLayout.Rotation != -rotation)
                                                     {
                                                         // Only these four controls animate, over 200 ms.
                                                         // SendModeRecordLayout jumps straight to the new
                                                         // angle, and its current rotation decides whether
                                                         // any animation is needed.
                                                         SwapCameraImage.Animate().Rotation(-rotation).SetDuration(200).Start();
                                                         FlashSwitchImage.Animate().Rotation(-rotation).SetDuration(200).Start();
                                                         PlayBackLayout.Animate().Rotation(-rotation).SetDuration(200).Start();
                                                         PhotoLayout.Animate().Rotation(-rotation).SetDuration(200).Start();
                                                     }

                                                     // повернуть окно для просмотра/записи видео
                                                     SendModeRecordLayout.Rotation = -rotation;

                                                     // повернуть контейнер с кнопками для записи видео
                                                     var layoutParams = SendModeButtonLayout.LayoutParameters;
                                                     // The button strip inside the rotated overlay is
                                                     // sized to its content.
                                                     layoutParams.Height = ViewGroup.LayoutParams.WrapContent;
                                                     layoutParams.Width = ViewGroup.LayoutParams.WrapContent;

                                                     // сместить окно для просмотра/записи видео, если повернуто на 90 градусов
                                                     var layoutParams1 = SendModeRecordLayout.LayoutParameters;
                                                     // The current translations are only starting values;
                                                     // both branches below overwrite them.
                                                     var translationX = SendModeRecordLayout.TranslationX;
                                                     var translationY = SendModeRecordLayout.TranslationY;

                                                     // On a quarter turn, width and height are swapped
                                                     // and the overlay is shifted by half their
                                                     // difference. Rotation pivots on the centre, so this
                                                     // keeps the result centred. A 1080×1920 container
                                                     // becomes 1920 wide and 1080 tall, with translationX
                                                     // -420 and translationY 420.
                                                     if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
                                                     {
                                                         if (cameraWidth < cameraHeight)
                                                         {
                                                             layoutParams1.Height = cameraWidth;
                                                             layoutParams1.Width = cameraHeight;
                                                             translationX = (cameraWidth - cameraHeight) / 2;
                                                             translationY = (cameraHeight - cameraWidth) / 2;
                                                         }
                                                         else
                                                         {
                                                             // Same swap for a container wider than it is tall,
                                                             // with the signs of the offsets reversed.
                                                             layoutParams1.Height = cameraHeight;
                                                             layoutParams1.Width = cameraWidth;
                                                             translationX = (cameraHeight - cameraWidth) / 2;
                                                             translationY = (cameraWidth - cameraHeight) / 2;
                                                         }

                                                     }
                                                     else
                                                     {
                                                         // Upright or upside down needs no shift. The overlay
                                                         // takes the longer side as height and the shorter
                                                         // side as width, a portrait shape.
                                                         translationX = 0f;
                                                         translationY = 0f;
                                                         layoutParams1.Height = cameraWidth > cameraHeight ? cameraWidth : cameraHeight;
                                                         layoutParams1.Width = cameraWidth > cameraHeight ? cameraHeight : cameraWidth;
                                                     }

                                                     // The new size is applied and a fresh layout pass is
                                                     // requested.
                                                     SendModeRecordLayout.LayoutParameters = layoutParams1;
                                                     SendModeRecordLayout.Invalidate();
                                                     SendModeRecordLayout.RequestLayout();

                                                     // Buttons stay pinned to the bottom centre of the
                                                     // rotated overlay.
                                                     SendModeButtonLayout.SetGravity(GravityFlags.Bottom | GravityFlags.CenterHorizontal);
                                                     SendModeButtonLayout.LayoutParameters = layoutParams;
                                                     SendModeButtonLayout.Invalidate();
                                                     SendModeButtonLayout.RequestLayout();

                                                     // Translations are applied after the size change, so
                                                     // the centring offsets match the new dimensions.
                                                     SendModeRecordLayout.TranslationX = translationX;
                                                     SendModeRecordLayout.TranslationY = translationY;

                                                     // Any zoom in the photo preview is reset after each
                                                     // orientation change.
                                                     ReturnScalePhotoView();
                                                 });

        /// <summary>
        /// Resets the photo preview's scale. It does nothing when the view is not found.
        /// </summary>
        protected void ReturnScalePhotoView() => TryCatchMethod.ActionTryCatch(() =>
                                                 {
                                                     PhotoView?.ReturnScale();
                                                 });
        #endregion

        #region animation 

        /// <summary>
        /// Grows the view from nothing to full size around its centre. The returned Task finishes
        /// after the duration, but UpdateViews does not await it.
        /// </summary>
        private async Task AnimatedAppearanceAsync(View view, int duration)
        {
            try
            {
                // Pivot values of 0.5 relative to the view itself put the scale origin at the
                // view's centre.
                var animation = new ScaleAnimation(0, 1, 0, 1, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f) { Duration = duration };

                view.StartAnimation(animation);
                await Task.Delay(duration);
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }


        /// <summary>
        /// The reverse of the appearance animation: it shrinks to nothing around the centre over
        /// the given time.
        /// </summary>
        private async Task AnimatedDisappearanceAsync(View view, int duration)
        {
            try
            {
                var animation = new ScaleAnimation(1, 0, 1, 0, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f) { Duration = duration };

                view?.StartAnimation(animation);
                await Task.Delay(duration);
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }


        /// <summary>
        /// Shrinks to half size and then grows back, one step after the other. With 100 and 100 the
        /// pulse lasts about 200 ms.
        /// </summary>
        private async Task AnimatedPulseAsync(View view, int durationOff, int durationOn)
        {
            try
            {
                // Each step starts after the previous delay, so the second animation replaces the
                // first once it has run.
                var animationOff = new ScaleAnimation(1F, 0.5F, 1F, 0.5F, Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F) { Duration = durationOff };
                var animationOn = new ScaleAnimation(0.5F, 1F, 0.5F, 1F, Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F) { Duration = durationOn };

                view?.StartAnimation(animationOff);
                await Task.Delay(durationOff);
                view?.StartAnimation(animationOn);
                await Task.Delay(durationOn);
            }
            catch (Exception e) { EventManager.AddLog?.Invoke(e.StackTrace, LogsState.Error); }
        }

        #endregion

        /// <summary>
        /// Runs one init or dispose function at a time for the callback path. Each caller in this
        /// file passes isMainTask true, so requests queue instead of being dropped.
        /// </summary>
        private async Task UITaskRun(Func<Task> func = null, bool isMainTask = false)
        {
            // A missing function is a no-op and leaves the busy flag untouched.
            if (func == null) return;

            // Non-main requests are dropped while busy. Main requests poll every 10 ms until the
            // flag clears.
            if (_isUITaskRun && !isMainTask) return;
            while (_isUITaskRun) await Task.Delay(10);

            _isUITaskRun = true;
            // The function runs on the thread pool through Task.Run. Init and dispose requested by
            // callbacks therefore leave the UI thread, unlike the direct calls in OnStart and
            // OnStop.
            await Task.Run(func);
            // A 200 ms pause before clearing the flag spaces back-to-back init and dispose
            // requests.
            await Task.Delay(200);
            _isUITaskRun = false;
        }
        /// <summary>
        /// Runs after OnStop has already started disposing the cameras.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Tells CameraAgent that the activity is gone, as opposed to Collapsed after OnStop.
            CameraAgent.ActivityState = ActivityState.Off;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A capture that was not sent is deleted when the screen closes. Sent media is
                // kept because SendMedia set the flag.
                if (!SendMediaClick)
                    _camerasManager?.RemoveFile();
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Removes the task from recents and sets the shared session voice's PlayerState to
                // false.
                FinishAndRemoveTask();
                MainController.Instance.SessionVoice.PlayerState = false;
            });

        }

        #region FindViewById

        /// <summary>
        /// Each view property calls FindViewById on every access, so repeated reads in UpdateViews
        /// search the tree again each time. The ids come from activity_camera, set in OnCreate.
        /// </summary>
        private ImageButton SwapCameraButton => FindViewById<ImageButton>(Resource.Id.ibSwapCamera);
        private ImageButton FlashSwitchButton => FindViewById<ImageButton>(Resource.Id.ibFlashSwitch);
        private ImageButton PlaybackButton => FindViewById<ImageButton>(Resource.Id.ibPlayback);
        private Button RecordButton => FindViewById<Button>(Resource.Id.bRecord);

        private ImageView SwapCameraImage => FindViewById<ImageView>(Resource.Id.ivSwapCamera);
        private ImageView FlashSwitchImage => FindViewById<ImageView>(Resource.Id.ivFlashSwitch);
        private ImageView PlaybackImage => FindViewById<ImageView>(Resource.Id.ivPlayback);
        private ImageView RecordCircleImage => FindViewById<ImageView>(Resource.Id.ivRecordCircle);
        private ImageView RecordRectangleImage => FindViewById<ImageView>(Resource.Id.ivRecordRectangle);
        private ImageView RecordRoundImage => FindViewById<ImageView>(Resource.Id.ivRecordRound);


        /// <summary>
        /// This overlay is the frame that UpdateOrientationAsync rotates, resizes and shifts.
        /// </summary>
        private FrameLayout SendModeRecordLayout => FindViewById<FrameLayout>(Resource.Id.flCameraRotation);
        /// <summary>
        /// Its size drives the overlay layout. It is hidden for review and shown again on
        /// orientation updates.
        /// </summary>
        private FrameLayout CameraContainerInput => FindViewById<FrameLayout>(Resource.Id.flCameraContainerInput);

        /// <summary>
        /// Button strip inside the rotated overlay; its size is reset to wrap content on each
        /// orientation pass.
        /// </summary>
        private LinearLayout SendModeButtonLayout => FindViewById<LinearLayout>(Resource.Id.flCameraRotationButtons);
        private FrameLayout SendMediaLayout => FindViewById<FrameLayout>(Resource.Id.flSend);
        private FrameLayout AgainMediaLayout => FindViewById<FrameLayout>(Resource.Id.flAgain);
        private FrameLayout VideoModeLayout => FindViewById<FrameLayout>(Resource.Id.flVideoMode);
        private FrameLayout PhotoModeLayout => FindViewById<FrameLayout>(Resource.Id.flPhotoMode);

        private TextView SendMediaText => FindViewById<TextView>(Resource.Id.tvRecordSend);
        private TextView AgainMediaText => FindViewById<TextView>(Resource.Id.tvRecordAgain);
        private TextView VideoModeText => FindViewById<TextView>(Resource.Id.tvVideoMode);
        private TextView PhotoModeText => FindViewById<TextView>(Resource.Id.tvPhotoMode);

        /// <summary>
        /// Blinking dot and countdown text for recording, refreshed by UpdateTimers.
        /// </summary>
        private ImageView RecordTimerCircleImage => FindViewById<ImageView>(Resource.Id.ivRecordTimer);
        private LinearLayout RecordTimerContainer => FindViewById<LinearLayout>(Resource.Id.llRecordTimerContainer);
        private TextView RecordTimerText => FindViewById<TextView>(Resource.Id.tvRecordTimer);


        /// <summary>
        /// The helper container's gravity switches between centre and top depending on review
        /// state. These containers and views are also handed to CamerasManager.
        /// </summary>
        private FrameLayout CameraContainerHelper => FindViewById<FrameLayout>(Resource.Id.flCameraContainerHelper);
        private FrameLayout CameraContainer => FindViewById<FrameLayout>(Resource.Id.flCameraContainer);
        private FrameLayout CameraLayout => FindViewById<FrameLayout>(Resource.Id.flCamera);
        /// <summary>
        /// Three texture views, for live camera, playback and photo, are stacked, and
        /// UpdateTextureViews shows one by alpha.
        /// </summary>
        private TextureView CameraView => FindViewById<TextureView>(Resource.Id.tvCamera);

        private FrameLayout PlayBackLayout => FindViewById<FrameLayout>(Resource.Id.flPlayback);
        private TextureView PlayBackView => FindViewById<TextureView>(Resource.Id.tvPlayback);

        private FrameLayout PhotoLayout => FindViewById<FrameLayout>(Resource.Id.flPhoto);

        /// <summary>
        /// The button bar's LayoutChange event re-runs the orientation layout, and UpdateViews
        /// collapses the bar during review.
        /// </summary>
        private LinearLayout CameraButtonLayout => FindViewById<LinearLayout>(Resource.Id.llCameraButtons);
        /// <summary>
        /// A TouchImageView that receives gesture setup in OnCreate and has its zoom reset after
        /// each orientation change.
        /// </summary>
        private TouchImageView PhotoView => FindViewById<TouchImageView>(Resource.Id.tivPhoto);

        #endregion
    }
}
