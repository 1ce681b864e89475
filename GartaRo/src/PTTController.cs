/*
 * Drives the Android push-to-talk screen for a PTTControllerBase. Touch handlers on PTTActivity
 * views feed ButtonDown, ButtonUp and ButtonCancel, and the state the base settles on comes back
 * through SetButton, SetIcons and the property setters, which pick images and visibility. The same
 * controller shows the current radio source as a single Google Maps marker, attaches PortSIP video
 * renderers for video calls, records them to MP4 and copies the result into the device's Movies
 * collection. ViewDidLoad wires the view handlers, ViewWillAppear registers the accelerometer and
 * rebinds the menu, bar and volume callbacks, and ViewDidDisappear undoes those steps and tears
 * down video and the marker. Shared state lives in AppData.PTTData (session id, mode, button
 * state), in ParseInfo.ListInviteInfo keyed by session id, and in _initVideoSession, which is
 * positive while a video session is drawn.
 */
using System;
using System.Collections.Generic;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidBase;
using Com.Portsip;
using Java.IO;
using Org.Webrtc;
using PortSIP;

namespace GartaRo
{
    public class PTTController : PTTControllerBase
    {
        /// <summary>
        /// Each dialog field holds the dialog last shown by its Show method. The matching Hide
        /// method hides it and resets the field to null, so a new request first removes the
        /// previous dialog instead of stacking a second one.
        /// </summary>
        private Android.App.Dialog _callAlertDialog;
        private Android.App.Dialog _openMessageDialog;
        private Android.App.Dialog _setModeDialog;
        /// <summary>
        /// Zoom level passed to the camera by NavigateUser. ViewWillAppear resets it to 14, and
        /// CameraChangeEvent replaces it with the map's own zoom once the map is ready, so
        /// recentering keeps the zoom the user last chose.
        /// </summary>
        private float _zoomCamera = 14;
        /// <summary>
        /// The only marker this controller places. AddMarker updates it in place while its
        /// UniqueKey matches the current source's key, and otherwise removes it and creates a new
        /// one; ClearMarker sets it back to null.
        /// </summary>
        private MarkerInfo _userMarker;
        /// <summary>
        /// Alpha shown on a video control while a finger is down on it; each touch handler restores
        /// 1 on Up or Cancel.
        /// </summary>
        protected const float AlphaClick = 0.6f;
        /// <summary>
        /// Created anew on every ViewWillAppear and unregistered in ViewDidDisappear; its rotation
        /// callback feeds the DisplayRotation setter.
        /// </summary>
        protected SensorEventListener _accelerometerEventListener;
        /// <summary>
        /// Rotation in degrees after the DisplayRotation setter has adjusted the sensor value for
        /// the activity orientation; for sensor values 0, 90, 180 and 270 the stored value is again
        /// one of those four.
        /// </summary>
        protected int _displayRotation = 0;
        /// <summary>
        /// Full path of the recording in progress. An empty string means nothing is being recorded,
        /// and StopRecordVideo then skips stopRecord and the gallery copy.
        /// </summary>
        protected string _pathRec = string.Empty;
        /// <summary>
        /// Name prefix of the image set last loaded by InitImage. It is static, so it outlives a
        /// controller instance; ViewDidDisappear empties it so the next InitImage loads the
        /// resource ids again.
        /// </summary>
        private static string _path = string.Empty;

        /// <summary>
        /// Hit test for the release point of a touch on the PTT button. GetHitRect gives the
        /// button's bounds in its parent's coordinates, and the result starts as true, so it stays
        /// true if the lambda does not reach the Contains call.
        /// </summary>
        public bool TouchInView(int X, int Y)
        {
            bool result = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                Android.Graphics.Rect r = new Android.Graphics.Rect();
                PTTActivity.PttButtonElement.GetHitRect(r);
                int xLeftPosition = r.Left;
                int xRightPosition = r.Right;
                int yTopPosition = r.Top;
                int yBottomPosition = r.Bottom;
                int Height = PTTActivity.Instance.PTTHeight;
                // Android's Rect.Contains counts the left and top edges but not the right and
                // bottom ones: for a rect with left 10, top 20, right 110, bottom 120, the point
                // 110,50 is outside and 10,20 is inside.
                result = r.Contains(X, Y);
            });
            return result;
        }

        public override void ClosseSession(bool forcibly = false)
        {
            // The duplex or video call's row is closed while the session id is still the call's;
            // the base sets it to -1 before PTTState, whose cancel the open row would ignore.
            AddRecentDuplexCall(AppData.GetPttMKT, CallsEventType.cancell, AppData.PTTData.DuplexCall, (AppData.PTTData.CurrentMode == CallMode.videoCall));
            base.ClosseSession(forcibly);

            // Runs after base.ClosseSession, so the camera goes back to the front one and the
            // load-disable flag set in ViewWillAppear is lifted only once the session is closed.
            TryCatchMethod.ActionTryCatch(() =>
            {
               MainController.Instance.SetCameraToFace();
               MainController.Instance.SessionVoice.SetloadDisable(false);
            });
        }
    
        /// <summary>
        /// The button is made focusable first because RequestFocus does nothing on a view that
        /// cannot take focus.
        /// </summary>
        protected override void GetFocus()
        {
            PTTActivity.PttButtonElement.Focusable = true;
            PTTActivity.PttButtonElement.RequestFocus();
            base.GetFocus();
        }
        protected override void CancelDND()
        {
            // DND cancellation is handed to MainController.
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.CancelDND();
            });
        }

        /// <summary>
        /// Acts only with the button enabled and no live session: a simulated press and release
        /// starts a transmission or call through the same path as a tap.
        /// </summary>
        protected override void ButtonAccept()
        {
            if (PttButtonState)
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    ButtonDown();
                    ButtonUp();
                }
        }

        /// <summary>
        /// The PTT mode is read from the app settings on each access, so a settings change takes
        /// effect without rebinding anything.
        /// </summary>
        protected override PTTModeType GetPTTMode => MainController.Instance.Settings.GetSetPTTMode;

        /// <summary>
        /// During a live duplex call the button shows end-call, so a press and release hang up; in
        /// every other case the close key behaves as back.
        /// </summary>
        protected override void ButtonClose()
        {
            if (AppData.PTTData.PTTSessionId != -1 && AppData.PTTData.CurrentMode == CallMode.DuplexCall)
            {
                ButtonDown();
                ButtonUp();
            }
            else
                ButtonBackClick();
        }

        /// <summary>
        /// Attaches the view handlers. They are added with +=, so a second call would run each of
        /// them twice per event. _isInitVideo is set only after all are wired, and
        /// CheckDisplayVideo does nothing until then.
        /// </summary>
        public override void ViewDidLoad()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ViewDidLoad();
                // While the button is disabled, any touch event goes straight to ButtonUp instead
                // of the switch below.
                PTTActivity.PttButtonElement.Touch += (sender, e) =>
                {
                    if (PttButtonState)
                    {
                        float Y = 0;
                        float X = 0;
                        // In landscape the axes are swapped: Y comes from the event's X and X from
                        // the raw Y. Y is relative to the button while X is a raw screen
                        // coordinate, and both are passed to TouchInView.
                        if (AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Portrait
                            || AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReversePortrait)
                        {
                            Y = e.Event.GetY();
                            X = e.Event.RawX;
                        }
                        else
                        {
                            Y = e.Event.GetX();
                            X = e.Event.RawY;
                        }
                        // Down starts the press; Up inside the button commits it and Up outside
                        // cancels it; Cancel, HoverExit and Outside also cancel. Move is ignored,
                        // so sliding off the button has no effect until the finger lifts.
                        switch (e.Event.Action)
                        {
                            case Android.Views.MotionEventActions.Down:
                                ButtonDown();
                                break;
                            case Android.Views.MotionEventActions.Up:
                                if (TouchInView((int)X, (int)Y))
                                {
                                    ButtonUp();
                                }
                                else
                                {
                                    ButtonCancel();
                                }
                                break;
                            case Android.Views.MotionEventActions.Cancel:
                                ButtonCancel();
                                break;
                            case Android.Views.MotionEventActions.HoverExit:
                                ButtonCancel();
                                break;
                            case Android.Views.MotionEventActions.Outside:
                                ButtonCancel();
                                break;
                            case Android.Views.MotionEventActions.Move:
                                break;
                        }
                    }
                    else
                        ButtonUp();
                };
                // Any tap on the PTT layout restarts the auto-close countdown.
                PTTActivity.PTTLayout.Click += (sender, e) =>
                {
                    StartTimerAutoClosePTT();
                };
                // The two side buttons and the queue label go through LeftButton and RightButton
                // from the base; the queue label shares RightButton with the call-alert icon.
                PTTActivity.OpenMessageButtonIco.Click += (sender, e) => LeftButton();
                PTTActivity.CallAlertButtonIco.Click += (sender, e) => RightButton();
                // SetVolumeValue runs when dragging starts and again when it stops; progress
                // changes in between are not handled here.
                PTTActivity.VolumeSliderElement.StartTrackingTouch += SetVolumeValue;
                PTTActivity.VolumeSliderElement.StopTrackingTouch += SetVolumeValue;
                PTTActivity.LabelQueuedElement.Click += (sender, e) => RightButton();

                // Видео
                PTTActivity.ViewLocalVideo.Click += (sender, e) => ChangeLocalRemoteClick();
                // Tapping the remote video or the video area toggles the control buttons, while
                // tapping the local preview swaps the local and remote views.
                PTTActivity.ViewRemoteVideo.Click += (sender, e) => ShowHideButtons();
                PTTActivity.VideoLayout.Click += (sender, e) => ShowHideButtons();
                // With a live session the gesture is allowed only while that session sends video,
                // read from ListInviteInfo, whose indexer throws when the session has no entry.
                // Without a session (id -1) it is always allowed.
                PTTActivity.ChangeCamera.Touch += (sender, e) =>
                {
                    bool val = true;
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                        val = sourseConnect.SendVideo;
                    }
                    if (!val)
                        return;
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            SetChangeAlpha(AlphaClick);
                            break;
                        case Android.Views.MotionEventActions.Up:
                            // CameraClick receives the current session id, which is -1 when there
                            // is none.
                            CameraClick(AppData.PTTData.PTTSessionId);
                            SetChangeAlpha();
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            SetChangeAlpha();
                            break;
                    }
                };
                // On release SetCamSize(true) asks for the next stream quality step; the other
                // branches only dim and restore the button.
                PTTActivity.SizeVideoStream.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            PTTActivity.SizeVideoStream.Alpha = AlphaClick;
                            break;
                        case Android.Views.MotionEventActions.Up:

                            SetCamSize(true);
                            PTTActivity.SizeVideoStream.Alpha = 1;
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            PTTActivity.SizeVideoStream.Alpha = 1;
                            break;
                    }
                };
                // Dimming goes through SetCameraAlpha, which also decides whether the button stays
                // enabled, so Up and Cancel restore through it instead of writing Alpha directly.
                PTTActivity.MuteCamera.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            SetCameraAlpha(AlphaClick);
                            break;
                        case Android.Views.MotionEventActions.Up:
                            SetCamera();
                            SetCameraAlpha();
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            SetCameraAlpha();
                            break;
                    }
                };
                PTTActivity.MuteMic.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            PTTActivity.MuteMic.Alpha = AlphaClick;
                            break;
                        case Android.Views.MotionEventActions.Up:

                            SetMic();
                            PTTActivity.MuteMic.Alpha = 1;
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            PTTActivity.MuteMic.Alpha = 1;
                            break;
                    }
                };
                PTTActivity.DiscardCall.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            PTTActivity.DiscardCall.Alpha = AlphaClick;
                            break;
                        case Android.Views.MotionEventActions.Up:
                            DiscardButton();
                            PTTActivity.DiscardCall.Alpha = 1;
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            PTTActivity.DiscardCall.Alpha = 1;
                            break;
                    }
                };
                PTTActivity.ChangeVoice.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            PTTActivity.ChangeVoice.Alpha = AlphaClick;
                            break;
                        case Android.Views.MotionEventActions.Up:
                            // With a wired headset or an enabled, connected Bluetooth headset (see
                            // Headset) the speaker toggle does nothing, though the button's alpha
                            // is still restored.
                            if (!Headset)
                                SetSpeaker();
                            PTTActivity.ChangeVoice.Alpha = 1;
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            PTTActivity.ChangeVoice.Alpha = 1;
                            break;
                    }
                };
                PTTActivity.ChangeSize.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            PTTActivity.ChangeSize.Alpha = AlphaClick;
                            break;
                        case Android.Views.MotionEventActions.Up:

                            ChangeSize();
                            PTTActivity.ChangeSize.Alpha = 1;

                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            PTTActivity.ChangeSize.Alpha = 1;
                            break;
                    }
                };
                // Release toggles recording through StartStopRecord from the base.
                PTTActivity.RecordCam.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case Android.Views.MotionEventActions.Down:
                            PTTActivity.RecordCam.Alpha = AlphaClick;
                            break;
                        case Android.Views.MotionEventActions.Up:
                            StartStopRecord();
                            PTTActivity.RecordCam.Alpha = 1;
                            break;
                        case Android.Views.MotionEventActions.Cancel:
                            PTTActivity.RecordCam.Alpha = 1;
                            break;
                        default:
                            break;
                    }
                };
                // Marks the view as wired; CheckDisplayVideo checks this flag, and
                // ViewDidDisappear clears it after tearing down video.
                _isInitVideo = true;

            });
        }

        public override void ShowToast(string text, string userName) 
        {
            // Toasts go through NotificationController with the text and the user name unchanged.
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.ShowToast(text, userName);
            });
        }

        /// <summary>
        /// Callback for the activity's volume click: the slider value is applied to the live
        /// session only while the button state is Listener, so volume clicks change nothing here in
        /// any other state.
        /// </summary>
        private void VolumeClick()
        {
            if (AppData.PTTData.PTTSessionId != -1 && AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener)
            {
                SetChannelOutputVolumeScaling(AppData.PTTData.PTTSessionId, VolumeValue);
            }
        }

        protected override void HideDTMF()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The DTMF pad is closed or opened only when its activity instance exists; closing
                // uses the variant that raises no event.
                if (DtmfActivity.Instance != null)
                    DtmfActivity.Instance.CloseWithoutEvent();
            });
        }

        protected override void ShowDTMF()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (DtmfActivity.Instance != null)
                    DtmfActivity.Instance.OpenDTMF();
            });
        }

        /// <summary>
        /// Null when there is no sensor manager or the device has no accelerometer; ViewWillAppear
        /// registers the listener only when this is non-null.
        /// </summary>
        protected Android.Hardware.Sensor AccelerometerSensor
        {
            get
            {
                return SensorsManager?.GetDefaultSensor(Android.Hardware.SensorType.Accelerometer);
            }
        }


        protected Android.Hardware.SensorManager SensorsManager
        {
            get
            {
                // Looked up from the current context on each access; the as-cast yields null when
                // the service is not a SensorManager.
                return NavigationUi.Instance.CurrentContext.GetSystemService(Android.Content.Context.SensorService) as Android.Hardware.SensorManager;
            }
        }

        /// <summary>
        /// Per-show setup in this order: register the accelerometer, reset zoom, run the base, then
        /// rebind menu and bar callbacks, the base hooks, permissions, the volume key and audio.
        /// Each Bar*Click and the menu event is set to null before += so only this screen's handler
        /// remains.
        /// </summary>
        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _accelerometerEventListener = new SensorEventListener()
                {
                    Context = NavigationUi.Instance.CurrentContext,
                    OnDisplayRotation = (rotation) => DisplayRotation = rotation
                };
                // With no accelerometer no rotation updates arrive, and DisplayRotation keeps its
                // last value.
                if (AccelerometerSensor != null)
                    SensorsManager?.RegisterListener(_accelerometerEventListener, AccelerometerSensor, Android.Hardware.SensorDelay.Ui);

                _zoomCamera = 14;
                base.ViewWillAppear();
                NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent = null;
                NavigationUi.Instance.AppActivityMain.MenuButtonClickEvent += MenuBackClick;

                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click += () => SetMode(CallMode.PrivateCall);

                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click += () => SetMode(CallMode.DuplexCall);

                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click += () => SetMode(CallMode.videoCall);

                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco1Click += DTMFClick;

                // Hooks the base calls for the hardware PTT key, location permission, mic
                // permission and volume changes; ViewDidDisappear sets all four back to null.
                PTTHardButtonEvent = HardPTTClick;
                LocationPermissionAction = MyLocationEnabled;
                MicPermisionAction = MicPermision;
                VolumeChanged = VolumeClick;

                MyLocationEnabled(true);
                // The mic permission result is cached in MicStateValue, which MakeCallPTT checks
                // before placing a call.
                MainControllersBase.MicStateValue = NavigationUi.Instance.GetAudioPermission();
                
                if (MainControllersBase.MicStateValue)
                {
                    // Location permission is requested only after the microphone is granted, and
                    // only for a radio source outside video mode; when the mic is granted later,
                    // MicPermision makes the same request.
                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio && AppData.PttExtentionSourse.CurrentMode != CallMode.videoCall)
                    {
                        NavigationUi.Instance.GetLocationPermission();
                    }
                }
                // Removing before adding keeps exactly one subscription even when the screen
                // appears several times.
                NavigationUi.Instance.AppActivityMain.VolumeClick -= VolumeClick;
                NavigationUi.Instance.AppActivityMain.VolumeClick += VolumeClick;
                EventManager.PTTBOXOpened?.Invoke(true);
                PTTActivity.Instance?.SetPlayerVisible(false);

                MainController.Instance.SessionVoice?.StartSCO();
                // SetloadDisable(true) here is undone by SetloadDisable(false) in ClosseSession.
                MainController.Instance.SessionVoice.SetloadDisable(true);
                MainController.Instance.SessionVoice.Focus();
                
                // PTTSound stays true while the screen is visible; ViewWillDisappear,
                // ViewDidDisappear and OnPause clear it, and OnResume sets it again.
                AppData.PTTSound = true;
            });
        }

        /// <summary>
        /// The sound flag and the opened flag are cleared before the base runs its own disappear
        /// step.
        /// </summary>
        public override void ViewWillDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.PTTSound = false;
                AppData.PTTData.PttOpened = false;
            });
            base.ViewWillDisappear();
        }

        /// <summary>
        /// Tear-down in order: sensor listener, image prefix, player visibility, a GoBack when the
        /// PTT window is still current, then events and hooks. When _closedPttWindow is true at the
        /// end, the video teardown and marker clearing are skipped.
        /// </summary>
        public override void ViewDidDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.PTTSound = false;
                if (_accelerometerEventListener != null)
                    SensorsManager?.UnregisterListener(_accelerometerEventListener);

                base.ViewDidDisappear();
                _path = string.Empty;
                PTTActivity.Instance?.SetPlayerVisible(true);
                // _closedPttWindow is cleared before GoBack, so the check at the end sees whatever
                // value GoBack and the later calls leave behind.
                if (AppActivity.CurrentWindow == "PTTActivity")
                {
                    _closedPttWindow = false;
                    GoBack();
                }
                UnscribeEvent();
                PTTHardButtonEvent = null;
                LocationPermissionAction = null;
                MicPermisionAction = null;
                VolumeChanged = null;

                // Detaching the volume handler has its own ActionTryCatch, separate from the steps
                // around it.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    NavigationUi.Instance.AppActivityMain.VolumeClick -= VolumeClick;
                });
                ActivateGroup();
                EventManager.PTTBOXOpened?.Invoke(false);

                if (_closedPttWindow)
                    return;
                // Passing -1 never matches the attach branch of CheckDisplayVideo, which needs a
                // positive id, so it detaches and releases any renderer before _isInitVideo is
                // cleared.
                CheckDisplayVideo(-1);
                _isInitVideo = false;
                ClearMarker();
            });
        }

        protected void MenuBackClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The missed-PTT source is cleared before the activity goes back with true;
                // OpenMenuWindow uses the same call with false.
                _missedPTTSource = null;
                NavigationUi.Instance.AppActivityMain.BackClick(true);
            });
        }

        /// <summary>
        /// Posts the action to the application's synchronization context, the Android main thread,
        /// and returns at once; the action runs later, and a null action does nothing.
        /// </summary>
        public override void OnMainThread(Action action)
        {
            (Android.App.Application.SynchronizationContext).Post(_ =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    action?.Invoke();
                });
            }, null);
        }


        public override void HangUp(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The hang-up is handed to MainController for the given session id.
                MainController.Instance.HangUp(sessionId);
            });
        }

        /// <summary>
        /// Permission result callback: stores the new mic state and, when the button shows mic-off
        /// or no session is open, reruns PTTState so the button image follows the permission.
        /// </summary>
        protected void MicPermision(bool value) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainControllersBase.MicStateValue = value;
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.MicrofoneOff || AppData.PTTData.PTTSessionId == -1)
                {
                    TalkDebug("MicPermision!!! 1");
                    PTTState();
                }
                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio && AppData.PttExtentionSourse.CurrentMode != CallMode.videoCall)
                {
                    NavigationUi.Instance.GetLocationPermission();
                }
            });
        }

        public override void MyLocationEnabled(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The my-location layer is switched on only once the map object exists.
                if (PTTActivity.Instance.Map != null)
                    PTTActivity.Instance.Map.MyLocationEnabled = true;
            });
        }


        /// <summary>
        /// The setting is in seconds and the base gets milliseconds: a setting of 30 becomes 30000.
        /// </summary>
        protected override int IntervalAutoClose { get => (int)MainController.Instance.Settings.GetSetAutoClosePTT * 1000; }
        protected override AutoClosePTTModeType ModeAutoClose => MainController.Instance.Settings.GetSetAutoClosePTTMode;

        /// <summary>
        /// Places or updates the map marker for the current source from a position string, and does
        /// nothing before the map is ready. After either path the marker is anchored and its info
        /// window shown.
        /// </summary>
        public void AddMarker(string mapInfo, string userName, string sipId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_mapReady)
                    return;
                IcoInfoType ico = MapFragment.GetIcoInfo(sipId, TypeSwich.Extension);
                // LocationConvertor parses the position string into latitude and longitude, which
                // are cast to double for the map's LatLng.
                LocationConvertor.TypeGps gps = LocationConvertor.GetGPS(mapInfo);
                Android.Gms.Maps.Model.LatLng latLng = new Android.Gms.Maps.Model.LatLng((double)gps.Latitude, (double)gps.Longitude);
                // Same source as the existing marker: only fields that differ are written, so the
                // marker object is kept and unchanged values cause no map update.
                if (_userMarker != null && _userMarker.UniqueKey == AppData.PttExtentionSourse.UniqueKey)
                {
                    if (_userMarker.UserName != userName)
                    {
                        _userMarker.CurrentMarker.Title = userName;
                        _userMarker.UserName = userName;
                    }
                    if (_userMarker.UniqueKey != sipId)
                    {
                        _userMarker.CurrentMarker.Snippet = sipId;
                        _userMarker.UniqueKey = sipId;
                    }
                    // The icon bitmap is rebuilt only when its color or image path changed, sized
                    // by the navigation UI's map icon height.
                    if (_userMarker.IcoInfo.ColorIco != ico.ColorIco || _userMarker.IcoInfo.PathIco != ico.PathIco)
                    {
                        _userMarker.CurrentMarker.SetIcon(DataImages.GetMarkerIcon(ico.PathIco, ResType.Normal, ico.ColorIco, NavigationUi.Instance.HeightIcoMap, TypeSwich.Extension));
                        _userMarker.IcoInfo = ico;
                    }
                    if (_userMarker.MapInfo != mapInfo)
                    {
                        _userMarker.CurrentMarker.Position = latLng;
                        _userMarker.MapInfo = mapInfo;
                    }
                }
                else
                {
                    // The old marker is removed first, so the map never shows two markers from
                    // this controller.
                    ClearMarker();
                    Android.Gms.Maps.Model.MarkerOptions mark = MapFragment.GetMarker(userName, sipId, ico, latLng, TypeSwich.Extension);
                    Android.Gms.Maps.Model.Marker marker = PTTActivity.Instance?.Map?.AddMarker(mark);
                    _userMarker = new MarkerInfo()
                    { CurrentMarker = marker,
                        UserName = userName,
                        IcoInfo = ico, 
                        UniqueKey = AppData.PttExtentionSourse.UniqueKey };
                }
                // Anchor 0.5,0 puts the horizontal center of the icon's top edge on the position;
                // the info window is anchored at the same point and then opened.
                _userMarker.CurrentMarker.SetInfoWindowAnchor(0.5f, 0f);
                _userMarker.CurrentMarker.SetAnchor(0.5f, 0f);
                _userMarker.CurrentMarker.ShowInfoWindow();
            });
        }


        /// <summary>
        /// Removes the marker from the map and forgets it; with no marker the map is left alone and
        /// the field stays null.
        /// </summary>
        public override void ClearMarker()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _userMarker?.CurrentMarker.Remove();
                _userMarker = null;
            });
        }


        /// <summary>
        /// Loads the main icon and, for a group source, tints it; nothing changes in simplified
        /// mode.
        /// </summary>
        public override void IcoMainGetColoredImage(string imagePathMain, string colorIco) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SimplifiedMode)
                {
                    PTTActivity.IcoMainElement.SetImageResource(DataImages.GetIcoId(imagePathMain));
                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group && !AppData.SimplifiedMode)
                    {
                        // Colors arrive as six hex digits without a hash; prefixing "#ff" makes an
                        // opaque ARGB value, so "00a0e0" becomes #ff00a0e0. ParseColor throws on a
                        // string of any other form.
                        Android.Graphics.Color color = Android.Graphics.Color.ParseColor("#ff" + colorIco);
                        DataImages.SetTintColor(PTTActivity.IcoMainElement, color);
                    }
                }
            });
        }

        public override void UserIcoGetColoredImage(string color)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The color is parsed before the simplified-mode check, so an invalid color fails
                // even when the icon would not be touched.
                Android.Graphics.Color color1 = Android.Graphics.Color.ParseColor("#ff" + color);
                if (!AppData.SimplifiedMode)
                {
                    // The plain white icon is set first and then tinted, so the color alone
                    // decides how the user icon looks.
                    PTTActivity.UserIcoElement.SetImageResource(DataImages.GetIcoId("white"));
                    DataImages.SetTintColor(PTTActivity.UserIcoElement, color1);
                }
            });
        }

        public override void IcoMainFromPath(string imagePathMain) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SimplifiedMode)
                {
                    PTTActivity.IcoMainElement.SetImageResource(DataImages.GetIcoId(imagePathMain));
                }
            });
        }

        public override void ErrorState(string reason, int code)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Two lines are allowed on the sender label before the base writes the error text
                // into it.
                PTTActivity.SenderLabelElement.SetLines(2);
                base.ErrorState(reason, code);
            });
        }

        /// <summary>
        /// Colors the status bar, top image and navigation bar with the source color. While a video
        /// session is drawn, or when the color is empty, both bars go black instead;
        /// CheckDisplayVideo calls this with an empty string to get the black bars.
        /// </summary>
        public override void SetWindowColor(string color) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if(_initVideoSession > 0 || string.IsNullOrEmpty(color))
                {
                    PTTActivity.Instance?.SetColorBar(Android.Graphics.Color.Black);
                    PTTActivity.Instance?.SetNavigationBarColor(Android.Graphics.Color.Black);
                }
                else
                {
                    Android.Graphics.Color color1 = Android.Graphics.Color.ParseColor("#ff" + color);
                    NavigationUi.Instance.AppActivityMain.LabelNavigate.Gravity = Android.Views.GravityFlags.CenterVertical;
                    PTTActivity.Instance?.SetColorBar(color1);
                    PTTActivity.TopImageElement.SetBackgroundColor(color1);
                    // SetIcons refreshes the side icons, whose night or day variants follow the
                    // current mode.
                    SetIcons();
                    Android.Graphics.Color col = MainController.Instance.NightMode ? ColorInfo.NightGrey : ColorInfo.WhiteGrey;
                    PTTActivity.Instance?.SetNavigationBarColor(color1);
                }
            });
        }

        /// <summary>
        /// The base builds the queue text, which is written to the label; callers of this override
        /// receive an empty string.
        /// </summary>
        protected override string SetTextQueued(int number) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.LabelQueuedElement.Text = base.SetTextQueued(number);
            });
            return string.Empty;
        }

        /// <summary>
        /// Chooses the side button icons. In a live duplex call with invite info the message button
        /// becomes the speaker indicator, the alert button the mute indicator, and the queue label
        /// is hidden; otherwise they show message and call-alert icons and the queue label is
        /// visible.
        /// </summary>
        protected override void SetIcons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetIcons();
                bool night = MainController.Instance.NightMode;
                if (AppData.PTTData.PTTSessionId != -1 && AppData.PTTData.CurrentMode == CallMode.DuplexCall && ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                {
                    _duplexMode = true;
                    SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                    // The speaker icon is shown when the session's speaker flag is set or the
                    // device has no earpiece.
                    if (sourseConnect.Speaker || !MainController.Instance.SessionVoice.HasEarpiece)
                    {
                        OpenMessageState = true;
                        PTTActivity.OpenMessageButtonIco.SetImageResource(Resource.Drawable.ptt_button_phone_select);
                    }
                    else
                    {
                        PTTActivity.OpenMessageButtonIco.SetImageResource(night ? Resource.Drawable.pttnight_button_phone_select_normal : Resource.Drawable.ptt_button_phone_normal);
                    }
                    if (sourseConnect.Mute)
                    {
                        PTTActivity.CallAlertButtonIco.SetImageResource(Resource.Drawable.ptt_button_alert_no_call_alert);
                    }
                    else
                    {
                        PTTActivity.CallAlertButtonIco.SetImageResource(night ? Resource.Drawable.pttnight_button_alert_call_alert : Resource.Drawable.ptt_button_alert_normal);
                    }
                    PTTActivity.LabelQueuedElement.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    _duplexMode = false;
                    PTTActivity.LabelQueuedElement.Visibility = Android.Views.ViewStates.Visible;
                    PTTActivity.OpenMessageButtonIco.SetImageResource(night ? Resource.Drawable.pttnight_button_message_normal : Resource.Drawable.ptt_button_message_normal);
                    bool thisQueue = AppData.ThisQueueUser(AppData.GetPttMKT); 
                    // A user standing in this source's queue gets the green RTT icon in both day
                    // and night mode; otherwise night mode picks the night alert icon.
                    PTTActivity.CallAlertButtonIco.SetImageResource(thisQueue ? Resource.Drawable.ptt_rtt_green : night ? Resource.Drawable.pttnight_button_alert_normal : Resource.Drawable.ptt_button_alert_normal);
                }
                // By De Morgan this is (duplex mode and a live session) or a pending message for
                // the current source. This final assignment decides the button's visibility
                // whatever was set above; PTT mode with no message gives false and hides the
                // button.
                OpenMessageState = !(AppData.PTTData.CurrentMode != CallMode.DuplexCall 
                    || AppData.PTTData.PTTSessionId == -1) || AppData.HasMessage(AppData.GetPttMKT);
                // Refreshes the queue label from the shared queued count and RTT request id.
                SetQueued(AppData.QueuedNumber, AppData.RttRequestId);
            });
        }

        /// <summary>
        /// Turns the proximity wake lock on or off; the property has no getter.
        /// </summary>
        public override bool SetProximity
        {
            set
            {
                if (value)
                    MainController.Instance.Proximity.EnableProximityWakeLock();
                else
                    MainController.Instance.Proximity.DisableProximityWakeLock();
            }
        }

        /// <summary>
        /// Lets the base settle the button state, then maps it to an image: a pressed variant while
        /// buttonDownClicked is set, a single image for disabled, mic-off and error states, and the
        /// disabled image for any other state. The ids are zero until InitImage has run. In
        /// simplified mode the image is left alone, but SetIcons still runs.
        /// </summary>
        public override PTTStateButton SetButton()
        {
            int Id = 0;
            PTTStateButton result = base.SetButton();
            switch (result)
            {
                case PTTStateButton.Ptt:
                    Id = buttonDownClicked ? _imagePttSelected : _imagePtt;
                    break;
                case PTTStateButton.Listener:
                    // A locked listener shows the lock image whether pressed or not.
                    if (AppData.PTTData.LockedPTT)
                        Id = buttonDownClicked ? _imagePttListenerLock : _imagePttListenerLock;
                    else
                        Id = buttonDownClicked ? _imagePttListenerSelected : _imagePttListener;
                    break;
                case PTTStateButton.DuplexCall:
                    Id = buttonDownClicked ? _imageDuplexCallSelected : _imageDuplexCall;
                    break;
                case PTTStateButton.VideoCall:
                    Id = buttonDownClicked ? _imageVideoCallSelected : _imageVideoCall;
                    break;
                case PTTStateButton.RTT:
                    Id = buttonDownClicked ? _imageRTTSelected : _imageRTT;
                    break;
                case PTTStateButton.PttDisabled:
                    Id = _imagePttDisabled;
                    break;
                case PTTStateButton.DuplexCallDisabled:
                    Id = _imageDuplexCallDisabled;
                    break;
                case PTTStateButton.VideoCallDisabled:
                    Id = _imageVideoCallDisabled;
                    break;
                case PTTStateButton.RTTDisabled:
                    Id = _imageRTTDisabled;
                    break;
                case PTTStateButton.DuplexEndCall:
                    Id = buttonDownClicked ? _imageDuplexEndCallSelected : _imageDuplexEndCall;
                    break;
                case PTTStateButton.MicOff:
                    Id = _imageMicOff;
                    break;
                case PTTStateButton.Error:
                    Id = _imageError;
                    break;
                default:
                    Id = _imagePttDisabled;
                    break;
            }

            if (!AppData.SimplifiedMode)
            {
                PTTActivity.PttButtonElement.SetImageResource(Id);
            }
            SetIcons();
            return result;
        }

        protected override void SetBarIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.Instance?.SetBarIco();
            });
        }

        /// <summary>
        /// Refreshes the main button through SetButton first, then sets the ring behind it from the
        /// value; an unlisted value leaves the ring unchanged.
        /// </summary>
        public override SelectImageType SetButtonSelect
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    SetButton();
                    if (!AppData.SimplifiedMode)
                    {
                        switch (value)
                        {
                            case SelectImageType.Bg:
                                PTTActivity.ButtonSelectElement.SetImageResource(_imageBg);
                                break;
                            case SelectImageType.Blue:
                                PTTActivity.ButtonSelectElement.SetImageResource(_imageBlue);
                                break;
                            case SelectImageType.Green:
                                PTTActivity.ButtonSelectElement.SetImageResource(_imageGreen);
                                break;
                            case SelectImageType.Select:
                                PTTActivity.ButtonSelectElement.SetImageResource(_imageSelect);
                                break;
                            case SelectImageType.Yellow:
                                PTTActivity.ButtonSelectElement.SetImageResource(_imageYellow);
                                break;
                            default:
                                break;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Copies type, key and name of the current source into AppData.MapSource before the base
        /// initializes, then binds the confirm key to back and replaces any map-ready handler with
        /// this controller's own.
        /// </summary>
        public override void InitEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.MapSource = new SourseConnect()
                {
                    CurrentType = AppData.PttExtentionSourse.CurrentType,
                    UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                    Name = AppData.PttExtentionSourse.Name
                };
                base.InitEvent();
                KeycodeSureAction = ButtonBackClick;
                PTTActivity.Instance.MapReadyAction = null;
                PTTActivity.Instance.MapReadyAction += MapReadyAction;
            });
        }

        /// <summary>
        /// A map touch restarts auto-close and restarts the navigation timer by stopping it before
        /// starting it again, so its countdown begins anew.
        /// </summary>
        public void MapClickEvent(Android.Views.MotionEvent e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StartTimerAutoClosePTT();
                StopTimerNavigation();
                StartTimerNavigation();
            });
        }

        /// <summary>
        /// Camera moves copy the map's zoom into _zoomCamera, which NavigateUser reuses, and
        /// restart the navigation timer.
        /// </summary>
        private void CameraChangeEvent(object sender, Android.Gms.Maps.GoogleMap.CameraChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(StartTimerNavigation);
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Before the map is ready the zoom is not read.
                if (!_mapReady)
                    return;
                _zoomCamera = PTTActivity.Instance.Map.CameraPosition.Zoom;
                StopTimerNavigation();
                StartTimerNavigation();
            });
        }


        /// <summary>
        /// Animates the camera to the marker's position at the stored zoom; with no marker nothing
        /// moves.
        /// </summary>
        public override void NavigateUser(bool autoZoom)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_userMarker != null)
                {
                    PTTActivity.Instance.Map.AnimateCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngZoom(_userMarker.CurrentMarker.Position, _zoomCamera));
                }
            });
        }

        /// <summary>
        /// Map-ready sequence: forget any old marker, mark the map ready, draw the source, then
        /// center on it. The second block removes the camera handler before adding it, so repeated
        /// ready callbacks leave one subscription.
        /// </summary>
        private void MapReadyAction()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClearMarker();
                _mapReady = true;
                MapDraw();
                NavigateUser(true);
            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.Instance.Map.CameraChange -= CameraChangeEvent;
                PTTActivity.Instance.Map.CameraChange += CameraChangeEvent;
            });
        }

        /// <summary>
        /// Base unsubscription first, then the confirm-key hook is cleared and a handler is removed
        /// from the activity's map-ready event when the activity still exists.
        /// </summary>
        public override void UnscribeEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.UnscribeEvent();
                KeycodeSureAction = null;
                if (PTTActivity.Instance != null)
                    PTTActivity.Instance.MapReadyAction -= MapDraw;
            });
        }

        public override void TalkDebug(string s)
        {
            // Debug output is prefixed with dashes so it stands out in the console.
            System.Console.WriteLine("---------------" + s);
        }

        /// <summary>
        /// Shows the map only for a radio source found in RadioList, with the Map service enabled,
        /// outside simplified mode, and with a stored position and a map object; the return keeps
        /// MapVisible true. Every other case hides the map layout.
        /// </summary>
        public override void MapDraw()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_mapReady)
                    return;
                if (!AppData.SimplifiedMode && AppData.CurrentRegisterService.Map && AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio 
                    && AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                {
                    RadioType radioType = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey];
                    if (!string.IsNullOrEmpty(radioType.MapInfo) && PTTActivity.Instance.Map != null)
                    {
                        MapVisible = true;
                        AddMarker(radioType.MapInfo, radioType.UserName, radioType.SipId.ToString());
                        MyLocationEnabled(true);
                        return;
                    }
                }
                MapVisible = false;
            });
        }


        public override void HideCallAlertDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Hide keeps the dialog object, so the field is set to null and the next Show
                // creates a fresh one; the other two Hide methods work the same way.
                _callAlertDialog?.Hide();
                _callAlertDialog = null;
            });
        }

        public override void HideOpenMessageDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _openMessageDialog?.Hide();
                _openMessageDialog = null;
            });
        }

        public override void HideSetModeDialog()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _setModeDialog?.Hide();
                _setModeDialog = null;
            });
        }

        /// <summary>
        /// Replaces any shown call-alert dialog with a confirmation whose positive action sends the
        /// RTT request; the text comes from AppData.TextRTT for the current source.
        /// </summary>
        public override void CallAlerWindowShow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.CallAlerWindowShow();
                HideCallAlertDialog();
                _callAlertDialog = MainController.Instance.ShowDialogOkNo(AppData.TextRTT(AppData.GetPttMKT), () => SendRTT(), Localize.CurrentLanguage.AlarmMessage_AreYouSure);
            });
        }

        /// <summary>
        /// The mode is captured in the lambda, so confirming applies the mode that was asked for
        /// when the dialog opened.
        /// </summary>
        public override void SetModeAlert(CallMode callMode) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {               
                HideSetModeDialog();
                _setModeDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.AlarmMessage_AreYouSure, () => SetModeClick(callMode), Localize.CurrentLanguage.AlarmMessage_OpenMessage);
            });
        }

        /// <summary>
        /// Same pattern as the call-alert dialog: the previous one is hidden, and the positive
        /// action runs OpenMessageClick.
        /// </summary>
        public override void OpenMessageAlert()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                HideOpenMessageDialog();
                _openMessageDialog = MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.AlarmMessage_AreYouSure, OpenMessageClick, Localize.CurrentLanguage.AlarmMessage_OpenMessage);
            });
        }

        /// <summary>
        /// The base builds the message key and MainController sends the call alert with it; this
        /// override returns null to its callers.
        /// </summary>
        protected override MessageKeyType SendRTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SendCallAlert(base.SendRTT());
            });
            return null;
        }

        /// <summary>
        /// Registers the session with the group controller and then marks its invite as connected,
        /// in that order.
        /// </summary>
        public override void AddGroupToGropControll(long sessionId, MessageKeyType userKey, bool speakerState = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Group.AddGroup(sessionId, userKey, speakerState);
                MainController.Instance.Group.InviteConnected(sessionId);
            });
        }

        /// <summary>
        /// Only with an internet connection: the group is rejected, its IndexUpdate counter is
        /// raised when it is in GroupList, and listeners of AddGroupActionList receive its key in a
        /// one-item list.
        /// </summary>
        public override void RejectGroup(MessageKeyType messageKeyType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.InternetConnection)
                {
                    MainController.Instance.Group.RejectGroup(messageKeyType, false);
                    if (AppData.GroupList.ContainsKey(messageKeyType.UniqueKey))
                    {
                        AppData.GroupList[messageKeyType.UniqueKey].IndexUpdate++;
                    }
                    EventManager.AddGroupActionList?.Invoke(new List<string>() { messageKeyType.UniqueKey });
                }
            });
        }

        public override void RemoveAutoConnect(string uniqueKey)
        {
          TryCatchMethod.ActionTryCatch(() =>
          {
              MainController.Instance.Group.RemoveAutoConnect(uniqueKey);
          });
        }

        /// <summary>
        /// Places a call to the callee in the current mode after three guards: IPv6 on API level
        /// below 23 fails with a dialog, missing camera permission defers the call, and missing
        /// microphone permission shows a settings dialog. On success the session's invite info is
        /// created and set up for the mode.
        /// </summary>
        public override void MakeCallPTT(string callee)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.MakeCallPTT(callee);
                if (AppData.IpInfo != null && AppData.IpInfo.MyIpType == IpType.Ipv6 && (int)Android.OS.Build.VERSION.SdkInt < 23)
                {
                    // The session id is reset to -1 so the rest of the controller sees no session.
                    AppData.PTTData.PTTSessionId = -1;
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_MakeCallFailureIPV6ApiNo23);
                    return;
                }

                // The camera permission is checked for every mode here, voice calls included.
                if (!NavigationUi.Instance.GetCameraPermission())
                {
                    VoiceCallCancel();
                    // A one-shot callback: it clears itself first, then retries the whole call on
                    // grant or offers the app settings page on refusal.
                    EventManager.CamPermision = (state) =>
                    {
                        EventManager.CamPermision = null;
                        if (state)
                            MakeCallPTT(callee);
                        else
                        {
                            string sCancel = Localize.CurrentLanguage.Cancel.ToUpper();
                            string sSettings = Localize.CurrentLanguage.Settings.ToUpper();
                            MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.TurnOnCamInSettings, NavigationUi.Instance.ShowApplicationDetailsSettings, Localize.CurrentLanguage.CamOff, sSettings, sCancel);
                            return;
                        }
                    };
                    return;
                }


                // Without the microphone no call is placed; the dialog's positive action opens the
                // app's settings page.
                if (!MainControllersBase.MicStateValue)
                {
                    string sCancel = Localize.CurrentLanguage.Cancel.ToUpper();
                    string sSettings = Localize.CurrentLanguage.Settings.ToUpper();
                    MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.TurnOnMicrophoneInSettings, NavigationUi.Instance.ShowApplicationDetailsSettings, Localize.CurrentLanguage.MicOff, sSettings, sCancel);
                    return;
                }


                if (AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                {
                    // Duplex calls start on the earpiece.
                    MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.Earpiece, false);
                }
                // Call returns the new session id; a negative value means the call failed, which
                // is checked below.
                AppData.PTTData.PTTSessionId = MainController.Instance.Call(callee, true, true, AppData.PTTData.CurrentMode);
                SetButton();
                CreateSession();
                // Duplex and video use the slider volume at once; other modes start with the
                // session muted, without a timer.
                if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                    SetVolumeSession(AppData.PTTData.PTTSessionId, VolumeValue, false);
                else
                    MainController.Instance.SessionVoice.MuteDynamicTimer(AppData.PTTData.PTTSessionId, false);
                System.Console.WriteLine("MakeCallPTT!!!");
                // On failure a dialog is shown and the MakeCallPTT flag is cleared.
                if (AppData.PTTData.PTTSessionId < 0)
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_MakeCallFailure);
                    AppData.MakeCallPTT = false;
                }
                else
                {
                    // A new session gets a default entry with the speaker off, so later lookups by
                    // session id find one.
                    if (!ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                    {
                        ParseInfo.ListInviteInfo.Add(AppData.PTTData.PTTSessionId, new SourseConnect() { Speaker = false });
                    }
                }
                SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                sourseConnect.CurrentMode = AppData.PTTData.CurrentMode;
                // Per-mode defaults: duplex on the earpiece, video on the speaker, both unmuted
                // and not ringing. Other modes keep the entry as it is.
                switch (AppData.PTTData.CurrentMode)
                {
                    case CallMode.DuplexCall:
                        sourseConnect.Ringing = false;
                        sourseConnect.Speaker = false;
                        sourseConnect.Mute = false;
                        break;
                    case CallMode.videoCall:
                        sourseConnect.Ringing = false;
                        sourseConnect.Speaker = true;
                        sourseConnect.Mute = false;
                        break;
                }
            });
        }


        /// <summary>
        /// When the base accepts the entry, the call's start (none) is logged under the duplex event
        /// type (outgoing or incoming), which opens its row. A call ended while still waiting for
        /// the answer is logged as Responding (calling). The method returns true whether or not
        /// anything was added.
        /// </summary>
        protected override bool AddRecentDuplexCall(MessageKeyType item, CallsEventType callsType, CallsEventType duplexCall, bool video)
        {
            //базовый вызов
            if (base.AddRecentDuplexCall(item, callsType, duplexCall, video))
            {
                if(callsType == CallsEventType.none)
                {
                    callsType = duplexCall;
                }
                if(callsType == CallsEventType.cancell && duplexCall == CallsEventType.Responding)
                {
                    callsType = duplexCall;
                }
                // The current session id goes with the row, and the video flag picks the video or
                // duplex category.
                MainController.Instance.RecentCalls.AddVoice(item, callsType, AppData.PTTData.PTTSessionId, video ? RecentCallsEnum.video : RecentCallsEnum.duplex);
            }
            return true;
        }

        /// <summary>
        /// Logs only calls outside duplex and video mode; those two modes are logged through
        /// AddRecentDuplexCall.
        /// </summary>
        protected override void AddRecentCall(MessageKeyType item, CallsEventType callsType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.CurrentMode != CallMode.DuplexCall
                && AppData.PTTData.CurrentMode != CallMode.videoCall)
                {
                    MainController.Instance.RecentCalls.AddVoice(item, callsType, AppData.PTTData.PTTSessionId);
                }
            });
        }

        protected override void StopRecord()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Ends the current source's PTT entry in the recent calls list.
                MainController.Instance.RecentCalls.StopPTT(AppData.GetPttMKT);
            });
        }

        protected override void AddRecentUser(MessageKeyType source, MessageKeyType speaker, CallMode callMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Only private calls record who spoke.
                if (callMode == CallMode.PrivateCall)
                {
                    MainController.Instance.RecentCalls.AddVoiceSpeaker(source, speaker, callMode);
                }
            });
        }

        /// <summary>
        /// In video and duplex mode the argument is replaced by the slider value. Zero mutes
        /// through MuteDynamicTimer with the given timer flag, and any other value sets the volume.
        /// Example: in PTT mode 0 mutes; in duplex mode an argument of 0 with VolumeValue 60 sets
        /// 60.
        /// </summary>
        public override void SetVolumeSession(long session, int volumeValue, bool withTimer)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                {
                    volumeValue = VolumeValue;
                }
                if (volumeValue == 0)
                {
                    System.Console.WriteLine("SetVolumeSession!!! =0 withTimer" + withTimer.ToString());
                    MainController.Instance.SessionVoice.MuteDynamicTimer(session, withTimer);
                }
                else
                {
                    MainController.Instance.SessionVoice.DynamicVolume(session, volumeValue);
                }
            });
        }

        protected override void UnMuteOutgoingSession()
        {
            // In duplex and video mode the base unmute is skipped.
            if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                return;
            base.UnMuteOutgoingSession();
        }

        protected override void ConsoleWr(string str)
        {
            System.Console.WriteLine(str);
        }

        /// <summary>
        /// PTTTalk is true while this device transmits, false while it listens (ListenerState) and
        /// null when idle (PTTState). After the base runs, the talk timer starts and the audio
        /// player is paused or resumed.
        /// </summary>
        public override void TalkState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                System.Console.WriteLine("TalkState");
                base.TalkState();
                MainController.Instance.SessionVoice.PTTTalk = true;
                TalkTimer();
                MainController.Instance.SoundControl.PauseStartPlayerAudio();
            });
        }


        protected override void ListenerState(MessageKeyType userName, bool voiceState = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // PTTTalk is set before the base runs, so the base already sees the listening
                // state.
                MainController.Instance.SessionVoice.PTTTalk = false;
                base.ListenerState(userName, voiceState);
                MainController.Instance.SoundControl.PauseStartPlayerAudio();
            });
        }

        protected override void PTTState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Null marks idle before the base resets the screen.
                MainController.Instance.SessionVoice.PTTTalk = null;
                base.PTTState();
                System.Console.WriteLine("PTTState");
            });
        }
        protected override bool NightMode => MainController.Instance.NightMode;

        public override string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorBar, ref string colorIco, bool PTT = false)
        {
            // In simplified mode no icon is looked up and the color references are left as they
            // were; the other two icon lookups below follow the same rule.
            if (AppData.SimplifiedMode)
            {
                return string.Empty;
            }
            return DataImageBase.GetIco(uniqueKey, typeIco, ref colorBar, ref colorIco, PTT,MainController.Instance.NightMode);
        }

        public override string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
        {
            if (AppData.SimplifiedMode)
            {
                return string.Empty;
            }
            // This overload verifies the icon through the Android image helper instead of the
            // shared base helper.
            return AndroidBase.DataImages.GetIcoVerify(uniqueKey, typeIco, ref colorIco, PTT);
        }

        public override string GetIcoState(string uniqueKey, TypeSwich typeUser)
        {
            if (AppData.SimplifiedMode)
            {
                return string.Empty;
            }
            return DataImageBase.GetIcoState(uniqueKey, typeUser, MainController.Instance.NightMode);
        }

        /// <summary>
        /// Returns -1 after logging the stack trace when the lookup throws; the key passed to the
        /// group controller is the current source's.
        /// </summary>
        public override long GetCallSettings(string uniqueKey) 
        {
            try
            {
                return MainController.Instance.Group.GetCallSettings(AppData.PttExtentionSourse.UniqueKey);
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                return -1;
            }
        }

        /// <summary>
        /// Returns null after logging the stack trace when the lookup throws.
        /// </summary>
        public override MessageKeyType GetPTTonInfo(string uniqueKey) 
        {
            try
            {
                return MainController.Instance.Group.GetPTTonInfo(uniqueKey);
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                return null;
            }
        }

        public override string GetIcoStateColor(string uniqueKey, TypeSwich typeUser, ref StateIco icoState)
        {
            return DataImageBase.GetIcoStateColor(AppData.PttExtentionSourse.UniqueKey, typeUser, ref icoState, MainController.Instance.NightMode);
        }

        public override void ResetExtensionHeader()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.ResetExtension();
            });
        }

        public override void CreateInviteExtension(MessageKeyType userInfo, CallMode mode) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The invite is created with an empty extra text.
                MainController.Instance.CreateInviteExtension(userInfo, "", mode);
            });
        }

        public override void HangUpCallBySessionId(long sessionId) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.HangUpCallBySessionId(sessionId);
            });
        }

        public override void CloseMenu(bool animation) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.AppActivityMain.CloseMenu();
            });
        }

        public override void OpenMenuWindow()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Goes back with false, which MenuBackClick passes as true.
                NavigationUi.Instance.AppActivityMain.BackClick(false);
            });
        }

        public override void ShowCallNotification(string userName, bool privateCall)
        {
            NotificationController.Instance.ShowCallNotification(AppData.PttExtentionSourse.Name, privateCall);
        }

        public override void HideCallNotification()
        {
            NotificationController.Instance.HideCallNotification();
        }

        public override void DisconnectTaskGroup()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Group.DisconnectTaskGroup();
            });
        }

        public override void DisconnectAnother(long sessionId) 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Group.DisconnectAnother(sessionId);
            });
        }

        /// <summary>
        /// This call has no ActionTryCatch wrapper, so an exception reaches the caller; the result
        /// is MainController's unchanged.
        /// </summary>
        public override long SendMessage(long id, string mimeType, string subMimeType, string message)
        {
            return MainController.Instance.SendMessage(id, mimeType, subMimeType, message);
        }

        public override void OpenMessageWindow()
        {
            TryCatchMethod.ActionTryCatch(() => NavigationUi.Instance.OpenMessageWindow());
        }

        /// <summary>
        /// True only when the configuration reports a QWERTY keyboard and KeyboardHidden is Yes.
        /// </summary>
        public override bool ComponentHasInputDevice => (NavigationUi.Instance.CurrentConfiguration.KeyboardHidden == Android.Content.Res.KeyboardHidden.Yes) && (NavigationUi.Instance.CurrentConfiguration.Keyboard == Android.Content.Res.KeyboardType.Qwerty);
        
        public override void PTTHardButton(bool down, PTTModeType PTTMode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                HardPTTClick(down, PTTMode);
            });
        }

        /// <summary>
        /// Adds a SIP header to the session's messages with the method filter "ALL"; an exception
        /// is logged and reported as -1.
        /// </summary>
        public override long AddExtensionHeader(long sessionId, string headerName, string headerValue)
        {
            try
            {
                return TRBOnetMobileService.Instance.Sip.PortSIPSDK.addSipMessageHeader(sessionId, "ALL", 1, headerName, headerValue);
            }
            catch (Exception ex)
            {
                string str = ex.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Error);
                return -1;
            }
        }

        /// <summary>
        /// Same arguments as AddExtensionHeader, but modifies an existing header; an exception is
        /// logged and reported as -1.
        /// </summary>
        public override long ModifyExtensionHeader(long sessionId, string headerName, string headerValue)
        {
            try
            {
                return TRBOnetMobileService.Instance.Sip.PortSIPSDK.modifySipMessageHeader(sessionId, "ALL", 1, headerName, headerValue);
            }
            catch (Exception ex)
            {
                string str = ex.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Error);
                return -1;
            }
        }

        /// <summary>
        /// After the base updates its flag, audio is routed to the loudspeaker and the button hide
        /// timer is restarted with false.
        /// </summary>
        protected override void SetSpeaker(bool newVal = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetSpeaker(newVal);
                
                MainController.Instance.SessionVoice.SetLoudspeakerStatus(AudioDeviceType.Speaker);

                StartTimerHideButton(false);
            });
        }

        public override void SetChannelOutputVolumeScaling(long sessionId, int scaling)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The scaling is applied to AppData.PTTData.PTTSessionId.
                MainController.Instance.SessionVoice.DynamicVolume(AppData.PTTData.PTTSessionId, scaling);
            });
        }

        public override void ShowAlert(string reason)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.ShowDialogOk(reason));            
        }

        /// <summary>
        /// Visibility and enabled state move together; Invisible keeps the button's layout space,
        /// so the views around it do not shift.
        /// </summary>
        public override bool CallAlertState
        {
            set 
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    PTTActivity.CallAlertButtonElement.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
                    PTTActivity.CallAlertButtonElement.Enabled = value;
                });
            }
        }

        /// <summary>
        /// Reads the PTT button's enabled state; if that throws, the stack trace is logged and
        /// false returned, which the touch handler treats as disabled.
        /// </summary>
        public override bool PttButtonState
        {
            get 
            {
                try
                {
                    return PTTActivity.PttButtonElement.Enabled;
                }
                catch (Exception ex)
                {
                    string str = ex.StackTrace;
                    EventManager.AddLog?.Invoke(str, LogsState.Error);
                    return false;
                }
            }
            set
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.PttButtonElement.Enabled = value);
            }
        }

        public override bool OpenMessageState
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    PTTActivity.OpenMessageButtonElement.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
                    PTTActivity.OpenMessageButtonElement.Enabled = value;
                });
            }
        }

        /// <summary>
        /// Invisible rather than Gone keeps the map's space in the layout.
        /// </summary>
        public bool MapVisible
        {
            set 
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.MapLayout.Visibility = value ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible);
            }
        }

        public override float UserIcoAlpha
        {
            set 
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.UserIcoElement.Alpha = value);
            }
        }

        public override string MinText
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.MinLabelElement.Text = value);
            }
        }
        public override string MaxText
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.MaxLabelElement.Text = value);
            }
        }
        public override string VolumeText
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.VolumeLabelElement.Text = value);
            }
        }
        public override string UserNameText
        {
            set 
            {
                TryCatchMethod.ActionTryCatch(() => NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = value);
            }
        }
        /// <summary>
        /// Both center-label getters return an empty string when the read throws.
        /// </summary>
        public override string UserIdCenterText
        {
            get 
            {
                try
                {
                    return PTTActivity.UserIdCenterLabelElement.Text;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set 
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.UserIdCenterLabelElement.Text = value);
            }
        }
        public override string UserNameCenterText
        {
            get
            {
                try
                {
                    return PTTActivity.UserNameCenterLabelElement.Text;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.UserNameCenterLabelElement.Text = value);
            }
        }
        protected override void ErrorMessage(string message, bool dialog = false)
        {
            // A true dialog flag shows a modal OK dialog; otherwise the message becomes an error
            // notification.
            if (dialog)
                MainController.Instance.ShowDialogOk(message);
            else
                NotificationController.Instance.ShowErrorNotification(message);
        }
        public override string SenderText
        {
            set 
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.SenderLabelElement.Text = value);
            }
        }

        public override string LabelIcoText
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() => PTTActivity.LabelIcoElement.Text = value);
            }
        }
       
        /// <summary>
        /// Converts VolumeValue into slider progress between 0 and the slider's Max, truncated to
        /// int, so 63.8 becomes 63.
        /// </summary>
        public override void GetVolumeValue()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var slider = PTTActivity.VolumeSliderElement;
                float newValue = MainController.Instance.SoundControl.GetVolumeSlider(VolumeValue, 0, slider.Max);
                PTTActivity.VolumeSliderElement.Progress = (int)newValue;
            });
        }

        /// <summary>
        /// Inverse of GetVolumeValue: slider progress to session volume. Without an activity the
        /// current VolumeValue is returned; an exception gives -1.
        /// </summary>
        public override int GetVolumeSession(object senderSlider)
        {
            try
            {
                if (PTTActivity.Instance == null)
                    return VolumeValue;
                var slider = PTTActivity.VolumeSliderElement;
                return MainController.Instance.SoundControl.GetVolumeSession(slider.Progress, 0, slider.Max);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// All five tone methods return without sound in duplex and video mode.
        /// </summary>
        public override void PlayOutgoingTransmissionTone()
        {
            if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                return;
            TryCatchMethod.ActionTryCatch(MainController.Instance.SoundControl.PlayCancelTalk);
        }

        public override void PlayEnd()
        {
            if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                return;
            TryCatchMethod.ActionTryCatch(MainController.Instance.SoundControl.PlayEnd);
        }

        public override void PlayErorr()
        {
            if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                return;
            TryCatchMethod.ActionTryCatch(MainController.Instance.SoundControl.PlayErrorPTT);
        }

        public override void PlayTalk()
        {
            if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                return;
            TryCatchMethod.ActionTryCatch(MainController.Instance.SoundControl.PlayTalk);
        }

        public override void PlayIncomingTalk()
        {
            if (AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                return;
            TryCatchMethod.ActionTryCatch(MainController.Instance.SoundControl.PlayIncomingTalk);
        }


        /// <summary>
        /// Drawable resource ids for the current day or night set, loaded by InitImage and read by
        /// SetButton; each is 0 until InitImage runs.
        /// </summary>
        private int _imagePtt;
        
        private int _imageMicOff;
        private int _imageDuplexCallDisabled;
        private int _imageVideoCallDisabled;
        private int _imagePttDisabled;

        private int _imagePttSelected;
        private int _imagePttListenerSelected;
        private int _imagePttListener;
        private int _imagePttListenerLock;
        private int _imageRTT;
        private int _imageRTTSelected;
        private int _imageRTTDisabled;
        private int _imageDuplexCall;
        private int _imageDuplexCallSelected;
        private int _imageVideoCall;
        private int _imageVideoCallSelected;
        private int _imageDuplexEndCallSelected;
        private int _imageDuplexEndCall;
        private int _imageError;


        //selected
        private int _imageBlue;
        /// <summary>
        /// Rings drawn behind the PTT button by SetButtonSelect.
        /// </summary>
        private int _imageBg;
        private int _imageSelect;
        private int _imageGreen;
        private int _imageYellow;

        /// <summary>
        /// Loads the drawable ids for day or night: in night mode "button_ptt.png" is looked up as
        /// "pttnight_button_ptt.png". Returns early in simplified mode or when that set is already
        /// loaded, so a switch between night and day reloads every id at once.
        /// </summary>
        public override void InitImage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SimplifiedMode)
                    return;
                string path = MainController.Instance.NightMode ? "pttnight_" : "ptt_";
                if (_path == path) return;
                _path = path;
            
                int Height = PTTActivity.Instance.PTTHeight;


                _imageDuplexCallDisabled = DataImages.GetIcoId(path + "button_phone.png");
                _imageDuplexCall = DataImages.GetIcoId(path + "button_phonecall.png");
                _imageDuplexCallSelected = DataImages.GetIcoId(path + "buttonselected_phonecall.png");

                _imageVideoCallDisabled = DataImages.GetIcoId(path + "button_video.png");
                _imageVideoCall = DataImages.GetIcoId(path + "button_video_green.png");
                _imageVideoCallSelected = DataImages.GetIcoId(path + "buttonselected_video_green.png");

                _imageDuplexEndCall = DataImages.GetIcoId(path + "button_endcall.png");
                _imageDuplexEndCallSelected = DataImages.GetIcoId(path + "buttonselected_endcall.png");

                _imageRTT = DataImages.GetIcoId(path + "button_rtt_green.png");
                _imageRTTSelected = DataImages.GetIcoId(path + "buttonselected_rtt_green.png");
                _imageRTTDisabled = DataImages.GetIcoId(path + "button_rtt.png");

                _imagePtt = DataImages.GetIcoId(path + "button_ptt_green.png");
                _imagePttSelected = DataImages.GetIcoId(path + "buttonselected_ptt_green.png");
                _imagePttDisabled = DataImages.GetIcoId(path + "button_ptt.png");
                _imageMicOff = DataImages.GetIcoId(path + "button_ptt_red.png");

                _imageError = DataImages.GetIcoId(path + "button_error.png");


                _imagePttListener = DataImages.GetIcoId(path + "button_speaker.png");
                _imagePttListenerLock = DataImages.GetIcoId(path + "button_speaker_lock.png");
                _imagePttListenerSelected = DataImages.GetIcoId(path + "buttonselected_speaker.png");



                _imageBlue = DataImages.GetIcoId(path + "buttonbg_blue.png");
                _imageBg = DataImages.GetIcoId(path + "buttonbg.png");
                _imageSelect = DataImages.GetIcoId(path + "buttonbg_red.png");
                _imageGreen = DataImages.GetIcoId(path + "buttonbg_green.png");
                _imageYellow = DataImages.GetIcoId(path + "buttonbg_yellow.png");
            });
        }

        /// <summary>
        /// Applies the scaling type chosen by the base to both renderers, so remote and local video
        /// scale alike.
        /// </summary>
        public override void CheckDisplayScaling()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.CheckDisplayScaling();
                switch (_scalingTypeVideo)
                {
                    case ScalingVideoType.Fill:
                        PTTActivity.ViewRemoteVideo.SetScalingType(Com.Portsip.PortSIPVideoRenderer.ScalingType.ScaleAspectFill);
                        PTTActivity.ViewLocalVideo.SetScalingType(Com.Portsip.PortSIPVideoRenderer.ScalingType.ScaleAspectFill);
                        break;
                    case ScalingVideoType.Fit:
                        PTTActivity.ViewRemoteVideo.SetScalingType(Com.Portsip.PortSIPVideoRenderer.ScalingType.ScaleAspectFit);
                        PTTActivity.ViewLocalVideo.SetScalingType(Com.Portsip.PortSIPVideoRenderer.ScalingType.ScaleAspectFit);
                        break;
                    case ScalingVideoType.Balanced:
                        PTTActivity.ViewRemoteVideo.SetScalingType(Com.Portsip.PortSIPVideoRenderer.ScalingType.ScaleAspectBalanced);
                        PTTActivity.ViewLocalVideo.SetScalingType(Com.Portsip.PortSIPVideoRenderer.ScalingType.ScaleAspectBalanced);
                        break;
                }
            });
        }

        /// <summary>
        /// Adjusts a sensor rotation for the activity orientation. Landscape first adds 90 (270
        /// wraps to 0). ReversePortrait then subtracts 180 from 0 and 180 (-180 becomes 180), while
        /// every other orientation swaps 90 and 270. Examples: Portrait 90 gives 270; Landscape 0
        /// gives 90, then 270; ReversePortrait 0 gives 180.
        /// </summary>
        public int DisplayRotation
        {
            get
            {
                return _displayRotation;
            }
            set
            {
                if (AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Landscape)
                {
                    if (value == 270)
                        value = 0;
                    else
                        value += 90;
                }

                if (AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReversePortrait)
                {
                    if (value != 90 && value != 270)
                    {
                        value -= 180;
                    }
                    if (value == -180)
                        value = 180;
                }
                else
                {
                    if (value == 90)
                        value = 270;
                    else if (value == 270)
                        value = 90;
                }

                // Only a real change hides video briefly, stores the value and reorients; the
                // value is stored before SetOrientation because that method reads it back.
                if (_displayRotation != value)
                {
                    TimerRotate();
                    _displayRotation = value;
                    SetOrientation();
                }
            }
        }
 
        /// <summary>
        /// During a video session the rotation is sent to the SDK, with 90 and 270 swapped when the
        /// camera is not front-facing. Then every video button turns to the new angle over 200 ms,
        /// and both renderers are rotated.
        /// </summary>
        private void SetOrientation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_initVideoSession > 0)
                {
                    int displayRotation = DisplayRotation;
                    if (!Mirror)
                    {
                        if (displayRotation == 90)
                            displayRotation = 270;
                        else if (displayRotation == 270)
                            displayRotation = 90;
                    }
                    var videoResult = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoOrientation(displayRotation);
                }
                // When any button rests at 360 or -360, all of them are set to 0, which looks the
                // same, so each animation starts from a value within one turn.
                if (Math.Abs(PTTActivity.MuteCamera.Rotation) == 360
                    || Math.Abs(PTTActivity.DiscardCall.Rotation) == 360
                    || Math.Abs(PTTActivity.MuteMic.Rotation) == 360
                    || Math.Abs(PTTActivity.ChangeVoice.Rotation) == 360
                    || Math.Abs(PTTActivity.ChangeCamera.Rotation) == 360
                    || Math.Abs(PTTActivity.ChangeSize.Rotation) == 360
                    || Math.Abs(PTTActivity.RecordCam.Rotation) == 360
                    || Math.Abs(PTTActivity.SizeVideoStream.Rotation) == 360)
                {
                    PTTActivity.MuteCamera.Rotation = 0;
                    PTTActivity.DiscardCall.Rotation = 0;
                    PTTActivity.MuteMic.Rotation = 0;
                    PTTActivity.ChangeVoice.Rotation = 0;
                    PTTActivity.ChangeCamera.Rotation = 0;
                    PTTActivity.ChangeSize.Rotation = 0;
                    PTTActivity.SizeVideoStream.Rotation = 0;
                    PTTActivity.RecordCam.Rotation = 0;
                }
                PTTActivity.MuteCamera.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.DiscardCall.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.MuteMic.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.ChangeVoice.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.ChangeCamera.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.ChangeSize.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.RecordCam.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();
                PTTActivity.SizeVideoStream.Animate().Rotation((float)DisplayRotation).SetDuration(200).Start();

                PTTActivity.ViewLocalVideo.SetVideoRotation(DisplayRotation);
                PTTActivity.ViewRemoteVideo.SetVideoRotation(DisplayRotation);
            });
        }

        /// <summary>
        /// Hide and show pass each other's method to MyAnimationListener and keep their last frame,
        /// giving the record icon a fade loop; ClearAnimation sets both listeners to null to end
        /// it.
        /// </summary>
        protected void AnimatiomRecHideStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.RecIcoState.ClearAnimation();
                AnimHide.SetAnimationListener(new MyAnimationListener(AnimatiomRecShowStart));
                AnimHide.FillAfter = true;
                PTTActivity.RecIcoState.StartAnimation(AnimHide);
            });
        }


        protected void AnimatiomRecShowStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.RecIcoState.ClearAnimation();
                AnimShow.SetAnimationListener(new MyAnimationListener(AnimatiomRecHideStart));
                AnimShow.FillAfter = true;
                PTTActivity.RecIcoState.StartAnimation(AnimShow);
            });
        }

        /// <summary>
        /// Each of the three steps has its own ActionTryCatch and they run in order: listeners
        /// dropped, running animation cancelled, view cleared.
        /// </summary>
        private void ClearAnimation()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AnimHide.SetAnimationListener(null);
                AnimShow.SetAnimationListener(null);

            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.RecIcoState.Animation?.Cancel();

            });
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.RecIcoState.ClearAnimation();
            });
        }

        /// <summary>
        /// Loaded once from the current context on first use and reused for every fade cycle;
        /// AnimShow below works the same way.
        /// </summary>
        private Android.Views.Animations.Animation _animHide;
        private Android.Views.Animations.Animation AnimHide
        {
            get
            {
                if (_animHide == null)
                    _animHide = Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.abc_fade_out);
                return _animHide;
            }
        }
        private Android.Views.Animations.Animation _animShow;
        private Android.Views.Animations.Animation AnimShow
        {
            get
            {
                if (_animShow == null)
                {
                    _animShow = Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.abc_fade_in);
                }
                return _animShow;
            }
        }


        /// <summary>
        /// Hides both video views while the renderers rotate, then a new one-shot 400 ms timer
        /// restores them. Elapsed fires on a thread-pool thread, so the alpha reset goes through
        /// OnMainThread.
        /// </summary>
        protected System.Timers.Timer _timerRotate;
        public void TimerRotate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.ViewLocalVideo.Alpha = 0;
                PTTActivity.ViewRemoteVideo.Alpha = 0;
                _timerRotate = new System.Timers.Timer() { Interval = 400, AutoReset = false };
                _timerRotate.Elapsed += (sender, e) => OnMainThread(() =>
                {
                    PTTActivity.ViewLocalVideo.Alpha = 1;
                    PTTActivity.ViewRemoteVideo.Alpha = 1;
                });
                _timerRotate.Start();
            });
        }

        public override void OnResume()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Audio focus and the sound flag are restored before the base resume runs.
                MainController.Instance.SessionVoice.Focus();
                AppData.PTTSound = true;
                base.OnResume();
            });
        }


        public override void OnPause()
        {
            AppData.PTTSound = false;
            base.OnPause();
        }


        /// <summary>
        /// Attaches or detaches video rendering. Nothing beyond releasing windows happens unless
        /// the service allows private video, and only after ViewDidLoad has set _isInitVideo. A
        /// positive session in video mode attaches the views; any other call detaches whatever
        /// _initVideoSession held and releases the windows.
        /// </summary>
        public override void CheckDisplayVideo(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentRegisterService.PrivateVideoCall)
                {
                    bool val = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.KeepScreen);
                    if (_isInitVideo)
                    {
                        // Sending is assumed when the session has no invite info.
                        bool send = true;
                        if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                        {
                            send = ParseInfo.ListInviteInfo[sessionId].SendVideo;
                        }
                        if (sessionId > 0 && AppData.PTTData.CurrentMode == CallMode.videoCall)
                        {
                            // The idle timer is switched only when the KeepScreen setting is off;
                            // the detach branch switches it back under the same condition.
                            if(!val)
                                MainController.Instance.Settings.IdleTimerDisabled = true;
                            // The same session again, as after a camera switch through
                            // CameraClick: both views are detached and released first, then
                            // attached again below. A new session instead gets its stored quality,
                            // Fit scaling and the hide-button timer.
                            if (_initVideoSession == sessionId)
                            {
                                var videoResult1 = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setRemoteVideoWindow(sessionId, null);
                                var videoResult2 = TRBOnetMobileService.Instance.Sip.PortSIPSDK.displayLocalVideo(false, false, null);
                                _initVideoSession = -1;
                                ReleaseRenderWindows();
                            }
                            else
                            {
                                
                                MainController.Instance.Settings.SetVideoSize(GetStreamVideoValue(AppData.GetPttMKT));

                                _scalingTypeVideo = ScalingVideoType.Fit;
                                SetCamSize();
                                StartTimerHideButton();


                            }
                           
                            HideNavPanel();
                            InitRenderWindows();
                            // Stored before SetOrientation, which sends the rotation to the SDK
                            // only while this is positive.
                            _initVideoSession = sessionId;
                            CheckDisplayScaling();
                            PTTActivity.ViewLocalVideo.SetBackgroundColor(Android.Graphics.Color.Black);
                            SetOrientation();
                            // _mainLocal swaps the two surfaces: when set, remote video goes to
                            // the local view and the preview to the remote view.
                            var videoResult = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setRemoteVideoWindow(sessionId, _mainLocal ? PTTActivity.ViewLocalVideo : PTTActivity.ViewRemoteVideo);
                            PTTActivity.ViewLocalVideo.SetZOrderOnTop(true);
                            if (send)
                            {
                                var videoResult1 = TRBOnetMobileService.Instance.Sip.PortSIPSDK.displayLocalVideo(true, Mirror, _mainLocal ? PTTActivity.ViewRemoteVideo : PTTActivity.ViewLocalVideo);
                                //активация аппаратного уменьшения как минимум в случае с Samsung A52 позволяет включить локальный экран сразу
                                PTTActivity.ViewLocalVideo.SetEnableHardwareScaler(true);
                                // The preview shows only while _duplexTimer exists; without
                                // sending video it stays invisible.
                                if (_duplexTimer != null)
                                    PTTActivity.ViewLocalVideo.Visibility = Android.Views.ViewStates.Visible;
                                else
                                    PTTActivity.ViewLocalVideo.Visibility = Android.Views.ViewStates.Invisible;
                            }
                            else
                            {
                                PTTActivity.ViewLocalVideo.Visibility = Android.Views.ViewStates.Invisible;
                            }
                            PTTActivity.SizeVideoStream.Visibility = _mainLocal ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
                            var result = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setVideoCropAndScale(false);
                            // An empty color while _initVideoSession is positive paints both bars
                            // black.
                            SetWindowColor(string.Empty);
                        }
                        else
                        {
                            if (!val)
                                MainController.Instance.Settings.IdleTimerDisabled = false;
                            // Detaches using _initVideoSession, the session that was drawn, rather
                            // than the argument.
                            var videoResult = TRBOnetMobileService.Instance.Sip.PortSIPSDK.setRemoteVideoWindow(_initVideoSession, null);
                            var videoResult3 = TRBOnetMobileService.Instance.Sip.PortSIPSDK.displayLocalVideo(false, false, null);

                            // When a drawn session is left in duplex mode the user gets a toast
                            // that video is not supported, and the bar colors are updated.
                            if (_initVideoSession > 0)
                            {
                                if (AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                                    ShowErrorUser();
                                _initVideoSession = -1;
                                UpdateColor();
                            }
                            // In duplex mode video sending is disabled for the given session.
                            if (AppData.PTTData.CurrentMode == CallMode.DuplexCall)
                                TRBOnetMobileService.Instance.Sip.DisableSendVideo(sessionId);
                            ReleaseRenderWindows();
                        }
                    }
                }
                else
                {
                    ReleaseRenderWindows();
                }
            });
        }

        /// <summary>
        /// Mirror is true for the front camera; SetOrientation and displayLocalVideo both read it.
        /// </summary>
        protected bool Mirror => MainController.Instance.IsFrontCamera(MainController.Instance.DeviceId);

        /// <summary>
        /// Returns when MainController refuses the click. The base runs before the throttle: clicks
        /// at 0 ms and 600 ms both reach base.CameraClick, but only the first refreshes icons and
        /// video; a click at 1000 ms or later refreshes again.
        /// </summary>
        protected override void CameraClick(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!MainController.Instance.CameraClick(sessionId))
                    return;
                base.CameraClick(sessionId);
                if ((AppData.DataTimeNow - _lastClickChangeCam).TotalMilliseconds < 1000)
                    return;
                _lastClickChangeCam = AppData.DataTimeNow;
                SetIcons();
                CheckDisplayVideo(sessionId);
            });
        }

        protected void ShowErrorUser()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ShowToast(string.Empty, Localize.CurrentLanguage.VideoDontSupportUser);
            });
        }

        /// <summary>
        /// When the session does not send video the switch-camera button is dimmed to 0.5 and
        /// disabled whatever alpha is asked for; the indexer throws when the session has no invite
        /// info.
        /// </summary>
        private void SetChangeAlpha(float alpha = 1)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool val = true;
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                    val = sourseConnect.SendVideo;
                }
                PTTActivity.ChangeCamera.Alpha = val ? alpha : 0.5F;
                PTTActivity.ChangeCamera.Enabled = val;
            });
        }

        /// <summary>
        /// The camera toggle is enabled only when a session exists and _duplexTimer is running; in
        /// every other case it is dimmed to 0.5 and disabled.
        /// </summary>
        private void SetCameraAlpha(float alpha = 1)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                bool val = true;
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                    val = _duplexTimer == null;
                }
                PTTActivity.MuteCamera.Alpha = !val ? alpha: 0.5F;
                PTTActivity.MuteCamera.Enabled = !val;
            });
        }

        /// <summary>
        /// Shows the video area and both surfaces and resets every control to full alpha, with the
        /// two camera buttons going through their own rules, before the base runs.
        /// </summary>
        protected override void InitRenderWindows() 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.VideoLayout.Visibility = Android.Views.ViewStates.Visible;
                if (PTTActivity.ViewLocalVideo != null)
                    PTTActivity.ViewLocalVideo.Visibility = Android.Views.ViewStates.Visible;
                if (PTTActivity.ViewRemoteVideo != null)
                    PTTActivity.ViewRemoteVideo.Visibility = Android.Views.ViewStates.Visible;
                SetChangeAlpha(1);
                SetCameraAlpha(1);
                PTTActivity.ChangeSize.Alpha = 1;
                PTTActivity.MuteMic.Alpha = 1;
                PTTActivity.DiscardCall.Alpha = 1;
                PTTActivity.ChangeVoice.Alpha = 1;
                PTTActivity.SizeVideoStream.Alpha = 1;
                PTTActivity.RecordCam.Alpha = 1;
                base.InitRenderWindows();
            });
        }

        /// <summary>
        /// Hides the video area and both surfaces and brings the navigation bar back before the
        /// base runs.
        /// </summary>
        protected override void ReleaseRenderWindows() 
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTActivity.VideoLayout.Visibility = Android.Views.ViewStates.Gone;
                ShowNavPanel();
                if (PTTActivity.ViewLocalVideo != null)
                    PTTActivity.ViewLocalVideo.Visibility = Android.Views.ViewStates.Gone;

                if (PTTActivity.ViewRemoteVideo != null)
                    PTTActivity.ViewRemoteVideo.Visibility = Android.Views.ViewStates.Gone;
                base.ReleaseRenderWindows();
            });
        }

        /// <summary>
        /// After the base, video sending stops for the session and any recording is stopped.
        /// </summary>
        protected override void MuteCam(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.MuteCam(sessionId);
                TRBOnetMobileService.Instance.Sip.DisableSendVideo(sessionId);
                StopRecordVideo();
            });
        }

        public override StreamVideoQualityType GetStreamVideoValue(MessageKeyType mkt)
        {
            return MainController.Instance.GetStreamVideoValue(mkt);
        }

        public override void SetStreamVideoValue(MessageKeyType mkt, StreamVideoQualityType value)
        {
            MainController.Instance.SetStreamVideoValue(mkt, value);
        }

        /// <summary>
        /// MainController stores the new size for the current source first, then the base updates
        /// its state, and the settings video size follows the stored value.
        /// </summary>
        protected override void SetCamSize(bool changeIndex = false)
        {
            MainController.Instance.SetCamSize(AppData.GetPttMKT, ActualStreamVideo, changeIndex);
            base.SetCamSize(changeIndex);

            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.Settings.SetVideoSize(GetStreamVideoValue(AppData.GetPttMKT));
            });
        }

        protected override StreamVideoQualityType GetSettingsCamSize => MainController.Instance.Settings.GetSetStreamVideoQuality;

        /// <summary>
        /// After the base, video sending resumes for the session.
        /// </summary>
        protected override void UnMuteCam(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.UnMuteCam(sessionId);
                TRBOnetMobileService.Instance.Sip.SendVideo(sessionId);
            });
        }

        /// <summary>
        /// The outgoing-session update runs through MainThread.Work after the base has changed the
        /// mute state; MuteMic below does the same.
        /// </summary>
        protected override void UnMuteMic()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.UnMuteMic();
                MainThread.Work(() =>
                {
                    MainController.Instance.SessionVoice.MuteOutgoingSession(AppData.PTTData.PTTSessionId);
                });
            });
        }

        protected override void MuteMic()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.MuteMic();
                MainThread.Work(() =>
                {
                    MainController.Instance.SessionVoice.MuteOutgoingSession(AppData.PTTData.PTTSessionId);
                });
            });
        }

        /// <summary>
        /// Refreshes every video control icon from the session's invite info and does nothing
        /// without a positive session that has an entry. Quality, sending, mute, speaker, scaling
        /// and recording state each pick an image.
        /// </summary>
        protected override void SetVideoIco()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId > 0 && ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                {
                    SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                    bool send = sourseConnect.SendVideo;
                    PTTActivity.ChangeCameraIco.SetImageResource(Resource.Drawable.ptt_button_switchcamera);
                    SetChangeAlpha();
                    // HD, LD and SD map to their own icons; any other value shows the gray size
                    // icon.
                    switch (base.ActualStreamVideo)
                    {
                        case StreamVideoQualityType.HD:
                            PTTActivity.VideoStreamIco.SetImageResource(Resource.Drawable.ptt_button_size_green);
                            break;
                        case StreamVideoQualityType.LD:
                            PTTActivity.VideoStreamIco.SetImageResource(Resource.Drawable.ptt_button_sbs);
                            break;
                        case StreamVideoQualityType.SD:
                            PTTActivity.VideoStreamIco.SetImageResource(Resource.Drawable.ptt_button_size_gray);
                            break;
                        default:
                            PTTActivity.VideoStreamIco.SetImageResource(Resource.Drawable.ptt_button_size_gray);
                            break;
                    }
                    PTTActivity.SizeVideoStream.Alpha = send ? 1 : 0.5F;
                    PTTActivity.SizeVideoStream.Enabled = send;
                    PTTActivity.ChangeCameraIco.SetImageResource(Resource.Drawable.ptt_button_switchcamera);
                    PTTActivity.MuteCameraIco.SetImageResource(sourseConnect.SendVideo ? Resource.Drawable.ptt_button_camera_green : Resource.Drawable.ptt_button_camera_gray);
                    PTTActivity.MuteMicIco.SetImageResource(sourseConnect.Mute ? Resource.Drawable.ptt_button_micro : Resource.Drawable.ptt_button_microphone);
                    PTTActivity.DiscardCallIco.SetImageResource(Resource.Drawable.ptt_button_endcall);
                    bool speakerButton = sourseConnect.Speaker;
                    // With a headset connected the phone icon is shown even when the speaker flag
                    // is set.
                    if (Headset)
                        speakerButton = false;
                    PTTActivity.ChangeVoiceIco.SetImageResource(speakerButton ? Resource.Drawable.ptt_button_speaker : Resource.Drawable.ptt_button_phone);
                    switch (_scalingTypeVideo)
                    {
                        case ScalingVideoType.Balanced:
                            PTTActivity.ChangeSizeIco.SetImageResource(Resource.Drawable.ptt_button_cropmedium);
                            break;
                        case ScalingVideoType.Fill:
                            PTTActivity.ChangeSizeIco.SetImageResource(Resource.Drawable.ptt_button_place_video_green);
                            break;
                        case ScalingVideoType.Fit:
                            PTTActivity.ChangeSizeIco.SetImageResource(Resource.Drawable.ptt_button_place_video);
                            break;
                        default:
                            break;
                    }
                    // The record button is visible only while _duplexTimer exists and the
                    // VideoRecorder service is enabled.
                    PTTActivity.RecordCam.Visibility = _duplexTimer != null && AppData.CurrentRegisterService.VideoRecorder ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;

                    if (_recordVideo)
                    {
                        PTTActivity.RecIcoBg.SetImageResource(Resource.Drawable.ptt_button_rec_background_record);
                        PTTActivity.RecIcoState.Visibility = Android.Views.ViewStates.Visible;
                        PTTActivity.RecIcoState.SetImageResource(Resource.Drawable.ptt_button_rec_stop_gray);
                    }
                    else
                    {
                        PTTActivity.RecIcoBg.SetImageResource(Resource.Drawable.ptt_button_rec_background);
                        PTTActivity.RecIcoState.Visibility = Android.Views.ViewStates.Invisible;
                    }
                }
            });
        }

        /// <summary>
        /// Time of day only: 14:05:09 gives "140509", and RecName then gives
        /// "VideoCall_140509.mp4".
        /// </summary>
        protected string TimeNow => DateTime.Now.ToString("HHmmss");

        protected string RecName
        {
            get
            {
                string result = "VideoCall_";
                result += TimeNow;
                result += ".mp4";
                return result;
            }
        }

        /// <summary>
        /// Starts a recording only while _duplexTimer exists: path in the records folder, blinking
        /// icon, then startRecord with the folder, the bare name and the MP4 format. Audio is
        /// recorded both ways, and video both ways when sending or incoming only otherwise. A
        /// non-zero result clears the path, stops the SDK recorder and plays the error sound.
        /// </summary>
        protected override void StartRecordVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_duplexTimer == null)
                    return;
                base.StartRecordVideo();
                AnimatiomRecHideStart();
                File folder = AndroidFileManager.RalrenexDirRecordsSave;
                _pathRec = System.IO.Path.Combine(folder.AbsolutePath, RecName);
                
                // The SDK receives the folder and the name without extension as separate
                // arguments, along with the MP4 format flag.
                string justname = System.IO.Path.GetFileNameWithoutExtension(_pathRec);
                SourseConnect sourseConnect = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
                var resultRecord = TRBOnetMobileService.Instance.Sip.PortSIPSDK.startRecord(AppData.PTTData.PTTSessionId, folder.AbsolutePath, justname, false, 1, PortSIP.RECORDING_FILEFORMAT.FILEFORMAT_MP4, PortSIP.RECORD_MODE.RECORD_BOTH, sourseConnect.SendVideo ? PortSIP.RECORD_MODE.RECORD_BOTH : PortSIP.RECORD_MODE.RECORD_INCOMING);
                
                if (resultRecord != 0)
                {
                    _pathRec = string.Empty;
                    var result = TRBOnetMobileService.Instance.Sip.PortSIPSDK.stopRecord(AppData.PTTData.PTTSessionId);
                    MainController.Instance.SoundControl.PlayErrorNotify();
                }
                else
                {
                    MainController.Instance.SoundControl.PlayStartRecording();
                }
            });
        }


        protected string MimeTypeVideo=>"video/mp4";

        /// <summary>
        /// async void, so the caller does not wait for the copy; exceptions in the copy are caught
        /// and logged inside SaveToGalleryTask.
        /// </summary>
        protected async void SaveToGallery(string path)
        {
            await SaveToGalleryTask(path);
        }

        protected async System.Threading.Tasks.Task SaveToGalleryTask(string path)
        {
            // Polls for the file once per second, at most 10 times, and continues even when it
            // never appears; on API level 29 and later the copy below then fails and goes to the
            // catch.
            for (int maxtime = 10; maxtime > 0; maxtime--)
            {
                if (System.IO.File.Exists(path))
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }

            try
            {
                string name = System.IO.Path.GetFileName(path);
                // From API level 29 the file is copied into the Movies collection through
                // MediaStore in 64 KB chunks and the original deleted; older versions only ask the
                // media scanner to index it where it is.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                {
                    Android.Content.ContentValues values = new ();
                    values.Put("title", name);
                    values.Put("_display_name", name);
                    // date_added is in seconds, so the millisecond clock is divided by 1000.
                    values.Put("date_added", (int)(Java.Lang.JavaSystem.CurrentTimeMillis() / 1000));
                    values.Put("mime_type", MimeTypeVideo);
                    values.Put("relative_path", Android.OS.Environment.DirectoryMovies);
                    // is_pending 0 leaves the entry visible to other apps at once.
                    values.Put("is_pending", 0);
                    var newUri = NavigationUi.Instance.CurrentContext.ContentResolver.Insert(Android.Provider.MediaStore.Video.Media.ExternalContentUri, values);
                    using (var outputStream = NavigationUi.Instance.CurrentContext.ContentResolver.OpenOutputStream(newUri))
                    {
                        using (var inputStream = new FileInputStream(path))
                        {
                            byte[] buf = new byte[1024 * 64];
                            int len;
                            while ((len = inputStream.Read(buf)) > 0)
                            {
                                await outputStream.WriteAsync(buf, 0, len);
                            }
                        }
                    }
                    System.IO.File.Delete(path);
                }
                else
                {
                    Android.Media.MediaScannerConnection.ScanFile(NavigationUi.Instance.CurrentContext, new string[] { path }, new string[] { MimeTypeVideo }, null);
                }
                EventManager.AddLog?.Invoke("Save To Gallery name:" + name, LogsState.Warn);
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
                TryCatchMethod.ActionTryCatch(() => NotificationController.Instance.ShowToast(Localize.CurrentLanguage.Text_MessageFailureCreateFile, System.IO.Path.GetFileName(path)));
            }
        }

        /// <summary>
        /// Stops the base state and the blinking icon even when no recording was started; only with
        /// a path does it stop the SDK recorder, play the stop sound, show a toast and start the
        /// gallery copy. The path is cleared afterwards in every case.
        /// </summary>
        protected override void StopRecordVideo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            { 
                base.StopRecordVideo();
                ClearAnimation();
                if (string.IsNullOrEmpty(_pathRec))
                    return;
                var resultRecord = TRBOnetMobileService.Instance.Sip.PortSIPSDK.stopRecord(AppData.PTTData.PTTSessionId);
                MainController.Instance.SoundControl.PlayStopRecording();
                string message = true ? Localize.CurrentLanguage.FileToMoviesCompleted : Localize.CurrentLanguage.Text_MessageFailureCreateFile;
                string nameRes = System.IO.Path.GetFileName(_pathRec);
                NotificationController.Instance.ShowToast(message, nameRes);
                // The path is copied to a local before the field is cleared below, since the
                // gallery copy runs asynchronously.
                string finalFile = _pathRec;
                SaveToGallery(finalFile);
            });
            _pathRec = string.Empty;
        }

        /// <summary>
        /// A wired headset always counts; a Bluetooth one counts only while connected and with the
        /// Bluetooth headset setting on.
        /// </summary>
        protected override bool Headset => AndroidBase.BluetoothRecever.HasWiredHeadset || (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.BluetoothHeadset) && AndroidBase.BluetoothRecever.ConnectedState);

        protected override void ClosePttWindow()
        {

            // The navigation bar is shown again after the base closes the window, as a video
            // session hides it.
            base.ClosePttWindow();
            ShowNavPanel();
        }

        /// <summary>
        /// Shows the bar and each child; HideNavPanel below does the reverse with Gone. Both return
        /// early when the navigation UI or its activity is missing.
        /// </summary>
        private void ShowNavPanel()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (NavigationUi.Instance == null || NavigationUi.Instance.AppActivityMain == null)
                    return;
                var bar = NavigationUi.Instance.AppActivityMain.NavigationBarPanelElement;
                bar.Visibility = Android.Views.ViewStates.Visible;
                for (int i = 0; i < bar.ChildCount; i++)
                {
                    var view = bar.GetChildAt(i);
                    view.Visibility = Android.Views.ViewStates.Visible;
                }
            });
        }
        private void HideNavPanel()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (NavigationUi.Instance == null || NavigationUi.Instance.AppActivityMain == null)
                    return;
                var bar = NavigationUi.Instance.AppActivityMain.NavigationBarPanelElement;
                bar.Visibility = Android.Views.ViewStates.Gone;
                for (int i = 0; i < bar.ChildCount; i++)
                {
                    var view = bar.GetChildAt(i);
                    view.Visibility = Android.Views.ViewStates.Gone;
                }
            });
        }
        /// <summary>
        /// Runs the slide-in only while the buttons are hidden: the layouts are made visible first,
        /// then the buttons slide from the top (the Reverse animation in landscape) and the size
        /// layout fades in. FillAfter keeps the final frame.
        /// </summary>
        protected override void AnimatiomShowStart()
        {
            if (_hideButton)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    PTTActivity.VideoLayoutButtons.ClearAnimation();
                    Android.Views.Animations.Animation anim = Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Landscape || AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReverseLandscape ? Resource.Animation.abc_slide_in_top_small_Reverse : Resource.Animation.abc_slide_in_top_small);
                    Android.Views.Animations.Animation video = Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.abc_fade_in);
                    anim.FillAfter = true;
                    video.FillAfter = true;
                    PTTActivity.VideoLayoutButtons.Visibility = Android.Views.ViewStates.Visible;
                    PTTActivity.VideoLayoutSize.Visibility = Android.Views.ViewStates.Visible;
                    PTTActivity.ChangeSize.Visibility = Android.Views.ViewStates.Visible;
                    for (int i = 0; i < PTTActivity.VideoLayoutButtons.ChildCount; i++)
                    {
                        var view = PTTActivity.VideoLayoutButtons.GetChildAt(i);
                        view.Visibility = Android.Views.ViewStates.Visible;
                    }
                    PTTActivity.VideoLayoutButtons.StartAnimation(anim);
                    PTTActivity.VideoLayoutSize.StartAnimation(video);
                });
            }
            base.AnimatiomShowStart();
        }

        /// <summary>
        /// Runs only while the buttons are shown; the layouts become Gone in the animation listener
        /// after the slide-out, so they stay on screen while animating.
        /// </summary>
        protected override void AnimatiomHideStart()
        {
            if (!_hideButton)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    PTTActivity.VideoLayoutButtons.ClearAnimation();
                    Android.Views.Animations.Animation anim = Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, AppActivity.Orientation == Android.Content.PM.ScreenOrientation.Landscape || AppActivity.Orientation == Android.Content.PM.ScreenOrientation.ReverseLandscape ? Resource.Animation.abc_slide_out_top_small_Reverse : Resource.Animation.abc_slide_out_top_small);
                    Android.Views.Animations.Animation video = Android.Views.Animations.AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.abc_fade_out);
                    anim.FillAfter = true;
                    video.FillAfter = true;
                    anim.SetAnimationListener(new MyAnimationListener(() =>
                    {
                        PTTActivity.VideoLayoutSize.Visibility = Android.Views.ViewStates.Gone;
                        PTTActivity.VideoLayoutButtons.Visibility = Android.Views.ViewStates.Gone;
                        for (int i = 0; i < PTTActivity.VideoLayoutButtons.ChildCount; i++)
                        {
                            var view = PTTActivity.VideoLayoutButtons.GetChildAt(i);
                            view.Visibility = Android.Views.ViewStates.Gone;
                        }
                        PTTActivity.ChangeSize.Visibility = Android.Views.ViewStates.Gone;
                    }));
                    PTTActivity.VideoLayoutButtons.StartAnimation(anim);
                    PTTActivity.VideoLayoutSize.StartAnimation(video);
                });
            }
            base.AnimatiomHideStart();
        }
    }
}
