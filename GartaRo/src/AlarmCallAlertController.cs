/*
 * Drives the Android alarm and call alert screen: it fills AlarmCallAlertActivity's views with
 * icons, labels, colours and blinking button animations for the abstract members of
 * AlarmCallAlertBase, and routes the screen's actions to MainController. ViewWillAppear wires
 * hardware keys, volume, back, accept, channel and map callbacks to EventManager through static
 * properties that keep one stored handler per event, and ViewWillDisappear sets them back to null.
 * When the map reports ready, MapReady opens the _mapReady gate, DrawMap places a marker for a
 * radio alarm source that has map data, and a one-shot timer brings the camera back to that marker
 * after each pan or tap. Most view access goes through AlarmCallAlertActivity.NewInstance(),
 * called anew on each use, and most methods run inside TryCatchMethod.ActionTryCatch or log the
 * stack trace through EventManager.AddLog.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using AndroidBase;

using PortSip;
using Android.Graphics;

namespace GartaRo
{
    /// <summary>
    /// Android side of AlarmCallAlertBase: its overrides supply the view access, sounds, calls and
    /// map handling that the base class asks for. Its own state is a single map marker, a map-ready
    /// flag, the camera zoom, a navigation timer and the current animation target. The event
    /// handler fields are static, so every instance shares them.
    /// </summary>
    public class AlarmCallAlertController : AlarmCallAlertBase
    {
        /// <summary>
        /// Each static field keeps the delegate last attached to its EventManager event, so the
        /// matching setter below can detach it before attaching a replacement. Because the fields
        /// are static, a second instance that assigns a property replaces the first instance's
        /// handler instead of adding a second one.
        /// </summary>
        protected static Action _buttonAcceptClick;
        protected static Action _buttonBackClick;
        protected static Action _volumeClick;
        protected static Action<bool> _locationPermissionAction;
        protected static Action<int> _keycodeChannelAction;
        protected static Action _keycodeSureAction;
        /// <summary>
        /// Zoom level used whenever the camera moves to the marker; it starts at 14 and then
        /// follows the user's own zoom through CameraChangeEvent.
        /// </summary>
        private float _zoomCamera = 14.0f;

        /// <summary>
        /// The only marker this screen draws; null until AddMarker creates one and again after
        /// ClearMarker.
        /// </summary>
        MarkerInfo _userMarker;
        /// <summary>
        /// Gate for all map work: DrawMap, AddMarker and CameraChangeEvent do nothing until
        /// MapReady sets it, and ClearAll resets it.
        /// </summary>
        bool _mapReady = false;
        /// <summary>
        /// One-shot timer that returns the camera to the marker; null whenever no countdown is
        /// pending.
        /// </summary>
        System.Timers.Timer _timerNavigation;
        /// <summary>
        /// Target of the blink animations, chosen between the green and red elements by
        /// SetImageObj, which must run before either animation start method.
        /// </summary>
        ImageView _imageObj;

        /// <summary>
        /// Write-only. Detaching the previous delegate first means that assigning the same handler
        /// twice leaves one subscription, and assigning null only detaches.
        /// </summary>
        protected static Action ButtonAcceptClick
        {
            set
            {
                if (_buttonAcceptClick != null)
                    EventManager.ButtonAcceptClick -= _buttonAcceptClick;

                if (value != null)
                    EventManager.ButtonAcceptClick += value;

                _buttonAcceptClick = value;
            }
        }

        protected static Action ButtonBackClick
        {
            set
            {
                if (_buttonBackClick != null)
                    EventManager.ButtonBackClick -= _buttonBackClick;

                if (value != null)
                    EventManager.ButtonBackClick += value;

                _buttonBackClick = value;
            }
        }

        protected static Action VolumeClick
        {
            set
            {
                if (_volumeClick != null)
                    EventManager.VolumeClick -= _volumeClick;

                if (value != null)
                    EventManager.VolumeClick += value;

                _volumeClick = value;
            }
        }

        protected static Action<bool> LocationPermissionAction
        {
            set
            {
                if (_locationPermissionAction != null)
                    EventManager.LocationPermissionAction -= _locationPermissionAction;

                if (value != null)
                    EventManager.LocationPermissionAction += value;

                _locationPermissionAction = value;
            }
        }

        /// <summary>
        /// Attaches to EventManager.ChannelChangedEvent, which passes the new channel as an int.
        /// </summary>
        protected static Action<int> ChannelActionAction
        {
            set
            {
                if (_keycodeChannelAction != null)
                    EventManager.ChannelChangedEvent -= _keycodeChannelAction;

                if (value != null)
                    EventManager.ChannelChangedEvent += value;

                _keycodeChannelAction = value;
            }
        }

        /// <summary>
        /// Same replace-then-store pattern, bound to EventManager.KeycodeSure.
        /// </summary>
        protected static Action KeycodeSureAction
        {
            set
            {
                if (_keycodeSureAction != null)
                    EventManager.KeycodeSure -= _keycodeSureAction;

                if (value != null)
                    EventManager.KeycodeSure += value;

                _keycodeSureAction = value;
            }
        }

        /// <summary>
        /// Uses Invisible rather than Gone, so the map layout keeps its space while hidden.
        /// Failures are caught and their stack trace is logged as LogsState.Exception; AddLog is
        /// invoked null-conditionally, so nothing is logged when no listener is attached.
        /// </summary>
        protected bool MapVisible
        {
            set
            {
                try
                {
                    AlarmCallAlertActivity.NewInstance().MapLayout.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        /// <summary>
        /// Picks the left button icon for the call mode. Alpha is reset to 1 and the left button is
        /// re-enabled first, so a disabled state left by an earlier LoneWorker call does not carry
        /// over.
        /// </summary>
        protected override void SetOpenPttIco(CallMode callMode)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                var activity = AlarmCallAlertActivity.NewInstance();
                if (activity != null)
                {
                    activity.IcoOpenPttElement.Alpha = 1.0f;
                    activity.ButtonImageLeftElement.Enabled = true;

                    switch (callMode)
                    {
                        case CallMode.call_alert:
                            activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.icon_call);
                            break;

                        case CallMode.ALARM:
                            activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.alarm_window_accept_btn_bg);
                            break;

                        case CallMode.audiovideo:
                            activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.call_image);
                            break;

                        case CallMode.LoneWorker:
                            // Both LW and LWReset must be set for the horn icons. In horn state
                            // the button is still disabled while the horn icon shows. Example: LW
                            // true and LWReset false go to the else branch, which shows
                            // lw_reset_off with a disabled button.
                            if (AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWReset)
                            {
                                if (LoneWorker.LWState == LWStateType.horn)
                                {
                                    activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.alarkm_lw_horn);
                                    activity.ButtonImageLeftElement.Enabled = false;
                                }
                                else
                                    activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.alarkm_lw_horn_no_blink);
                            }
                            else
                            {
                                activity.ButtonImageLeftElement.Enabled = false;
                                activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.lw_reset_off);
                            }
                            break;

                        // Any mode not listed here gets the same image as ALARM.
                        default:
                            activity.IcoOpenPttElement.SetImageResource(Resource.Drawable.alarm_window_accept_btn_bg);
                            break;
                    }
                }

            });
        }

        /// <summary>
        /// Right-button counterpart of SetOpenPttIco, gated on LW and LWStop instead of LW and
        /// LWReset. It re-enables the button before the switch for the same reason.
        /// </summary>
        protected override void SetCancelIco(CallMode callMode)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                var activity = AlarmCallAlertActivity.NewInstance();
                if (activity != null)
                {
                    activity.ButtonImageRightElement.Enabled = true;

                    switch (callMode)
                    {
                        case CallMode.LoneWorker:
                            // Horn state shows lw_sound_horn with the button disabled, and
                            // otherwise the blinking variant stays pressable. Without both flags
                            // the button is disabled and shows reset_on.
                            if(AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStop)
                            {
                                if(LoneWorker.LWState == LWStateType.horn)
                                {
                                    activity.IcoCancelElement.SetImageResource(Resource.Drawable.lw_sound_horn);
                                    activity.ButtonImageRightElement.Enabled = false;
                                }
                                else
                                    activity.IcoCancelElement.SetImageResource(Resource.Drawable.lw_sound_horn_blink);
                            }
                            else
                            {
                                activity.IcoCancelElement.SetImageResource(Resource.Drawable.reset_on);
                                activity.ButtonImageRightElement.Enabled = false;
                            }
                            break;

                        default:
                            activity.IcoCancelElement.SetImageResource(Resource.Drawable.alarm_window_cancel_btn_bg);
                    break;
                    }
                }
            });
        }

        /// <summary>
        /// Like the other view-backed properties below, the getter returns a neutral value (0 or an
        /// empty string) when NewInstance() gives null or the read throws, and the setter skips a
        /// missing activity.
        /// </summary>
        protected override float CancelAlpha
        {
            get
            {
                try
                {
                    return AlarmCallAlertActivity.NewInstance() == null ? 0.0f : AlarmCallAlertActivity.NewInstance().IcoCancelElement.Alpha;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return 0.0f;
                }
            }
            set
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                        AlarmCallAlertActivity.NewInstance().IcoCancelElement.Alpha = value;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        protected override float OpenPttAlpha
        {
            get
            {
                try
                {
                    return AlarmCallAlertActivity.NewInstance() == null ? 0.0f : AlarmCallAlertActivity.NewInstance().IcoOpenPttElement.Alpha; ;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return 0.0f;
                }
            }
            set
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                        AlarmCallAlertActivity.NewInstance().IcoOpenPttElement.Alpha = value;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        protected override string LabelNameText 
        {
            get 
            {
                try
                {
                    return AlarmCallAlertActivity.NewInstance() == null ? String.Empty : AlarmCallAlertActivity.NewInstance().LabelNameElement.Text;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return String.Empty;
                }
            }
            set 
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                        AlarmCallAlertActivity.NewInstance().LabelNameElement.Text = value;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        protected override string LabelIcoText
        {
            get
            {
                try
                {
                    return AlarmCallAlertActivity.NewInstance() == null ? String.Empty : AlarmCallAlertActivity.NewInstance().LabelIcoText.Text;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return String.Empty;
                }
            }
            set
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                    {
                        // The icon label shows text only in the LW window. Every other window gets
                        // an empty string, whatever value is passed.
                        AlarmCallAlertActivity.NewInstance().LabelIcoText.Text = AppData.AlarmSourse.CurrentWindow != TypeWindow.LW ? String.Empty : value;

                        // Uniform auto-size lets the text scale to fit the label's bounds.
                        AndroidX.Core.Widget.TextViewCompat.SetAutoSizeTextTypeWithDefaults(AlarmCallAlertActivity.NewInstance().LabelIcoText, AndroidX.Core.Widget.TextViewCompat.AutoSizeTextTypeUniform);
                    }
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        protected override string LabelIdText 
        {
            get 
            {
                try
                {
                   return AlarmCallAlertActivity.NewInstance() == null ? String.Empty : AlarmCallAlertActivity.NewInstance().LabelIdElement.Text;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return String.Empty;
                }
            }
            set 
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                        AlarmCallAlertActivity.NewInstance().LabelIdElement.Text = value;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        protected override float UserIcoAlpha
        {
            get
            {
                try
                {
                     return AlarmCallAlertActivity.NewInstance() == null ? 0.0f : AlarmCallAlertActivity.NewInstance().UserIcoElement.Alpha;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return 0.0f;
                }
            }
            set
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                        AlarmCallAlertActivity.NewInstance().UserIcoElement.Alpha = value;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        protected override float UserIcoBgAlpha
        {
            get
            {
                try
                {
                    return AlarmCallAlertActivity.NewInstance() == null ? 0.0f : AlarmCallAlertActivity.NewInstance().UserIcoBgElement.Alpha;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                    return 0.0f;
                }
            }
            set
            {
                try
                {
                    if (AlarmCallAlertActivity.NewInstance() != null)
                        AlarmCallAlertActivity.NewInstance().UserIcoBgElement.Alpha = value;
                }
                catch (Exception ex)
                {
                    var vall = ex.StackTrace;
                    EventManager.AddLog?.Invoke(vall, LogsState.Exception);
                }
            }
        }

        /// <summary>
        /// Undoes ViewWillAppear. Each static property set to null detaches its handler from
        /// EventManager, the map callbacks and the marker are dropped, the player hidden on appear
        /// is shown again, and open fast-message dialogs are closed. The base call runs first,
        /// before any handler is removed.
        /// </summary>
        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTHardButtonEvent = null;
                VolumeClick = null;

                ButtonBackClick = null;
                ButtonAcceptClick = null;

                // MapReadyAction is a property on the activity, so it is cleared directly rather
                // than through a static setter.
                AlarmCallAlertActivity.NewInstance().MapReadyAction = null;
                LocationPermissionAction = null;

                KeycodeSureAction = null;
                ChannelActionAction = null;
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // MapClick is detached only when the map exists.
                if (AlarmCallAlertActivity.NewInstance().Map != null)
                {
                    AlarmCallAlertActivity.NewInstance().Map.MapClick -= MapClickEvent;
                }
            });

            ClearMarker();

            TryCatchMethod.ActionTryCatch(() => 
            {
                AlarmCallAlertActivity.NewInstance().SetPlayerVisible(true);
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.FastMessage.CloseAllDialogs();
            });
        }

        /// <summary>
        /// Each camera move records the zoom the user chose and restarts the countdown. Stop must
        /// come before Start because StartTimerNavigation does nothing while a timer exists.
        /// Example: the user zooms to 17 and pans away; after AppData.TimeNavigateUser ms with no
        /// further movement, NavigateUser recentres on the marker at zoom 17.
        /// </summary>
        void CameraChangeEvent(object sender, Android.Gms.Maps.GoogleMap.CameraChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (!_mapReady) return;

                _zoomCamera = AlarmCallAlertActivity.NewInstance().Map.CameraPosition.Zoom;
                StopTimerNavigation();
                StartTimerNavigation();
            });
        }

        /// <summary>
        /// Shows or removes the fast-message control and the user-name row depending on the window.
        /// user_state and any unlisted window show both, big_map removes only Fast, and LW removes
        /// both. Gone also frees their layout space.
        /// </summary>
        public override void SetUsedLayout()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                var layout = AlarmCallAlertActivity.NewInstance();
                switch (AppData.AlarmSourse.CurrentWindow)
                {
                    case TypeWindow.user_state:
                        layout.Fast.Visibility = ViewStates.Visible;
                        layout.UserNameLayout.Visibility = ViewStates.Visible;
                        break;

                    case TypeWindow.big_map:
                        layout.Fast.Visibility = ViewStates.Gone;
                        layout.UserNameLayout.Visibility = ViewStates.Visible;
                        break;

                    case TypeWindow.LW:
                        layout.Fast.Visibility = ViewStates.Gone;
                        layout.UserNameLayout.Visibility = ViewStates.Gone;
                        break;

                    default:
                        layout.Fast.Visibility = ViewStates.Visible;
                        layout.UserNameLayout.Visibility = ViewStates.Visible;
                        break;
                }
            });
        }

        /// <summary>
        /// Read from MainController on every access; MainPath uses it to choose the image prefix.
        /// </summary>
        protected override bool NightMode 
        {
            get 
            {
                return MainController.Instance.NightMode;
            }
        }

        #region MAP

        /// <summary>
        /// Runs when the activity reports the map ready, as wired in ViewWillAppear. _mapReady is
        /// set first because DrawMap and AddMarker return early without it. ClearMarker drops any
        /// marker from an earlier map before DrawMap may add a new one, and NavigateUser then
        /// centres on that marker if one was made.
        /// </summary>
        void MapReady()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                _mapReady = true;

                ClearMarker();

                DrawMap(false);
                NavigateUser(true);

                // Detaching before attaching leaves exactly one CameraChange subscription, even
                // when MapReady runs more than once.
                AlarmCallAlertActivity.NewInstance().Map.CameraChange -= CameraChangeEvent;
                AlarmCallAlertActivity.NewInstance().Map.CameraChange += CameraChangeEvent;
            });
        }

        /// <summary>
        /// Drops the marker and closes the map gate, so map calls are ignored until MapReady runs
        /// again.
        /// </summary>
        public void ClearAll()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                ClearMarker();
                _mapReady = false;
            });
        }

        #endregion

        /// <summary>
        /// MainController.Instance.Group is read while the delegate is built, before ActionTryCatch
        /// is entered.
        /// </summary>
        public override void DisconnectTaskGroup()
        {
            TryCatchMethod.ActionTryCatch(MainController.Instance.Group.DisconnectTaskGroup);
        }

        /// <summary>
        /// When a phone call starts, both alert sounds stop. When it ends, the sound for the
        /// current window plays again; lone-worker and confirm windows stay silent.
        /// </summary>
        protected override void PhoneCallEvent(PhoneCall state)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                switch (state)
                {
                    case PhoneCall.Start:
                        MainController.Instance.AlarmStop();
                        MainController.Instance.CallAlertStop();
                        break;

                    case PhoneCall.End:
                        // A window with no case in this switch also plays nothing when the call
                        // ends.
                        switch (AppData.AlarmSourse.CurrentWindow)
                        {
                            case TypeWindow.big_map:
                                MainController.Instance.PlayAlarm();
                                break;

                            case TypeWindow.user_state:
                            case TypeWindow.alarm_control:
                            case TypeWindow.rec_call_alert_window:
                                MainController.Instance.PlayCallAlert();
                                break;

                            case TypeWindow.LW:
                            case TypeWindow.confirm_window:
                                break;
                        }
                        break;
                }
            } );
        }

        /// <summary>
        /// Removes the marker from the map and forgets it; with no marker it does nothing.
        /// </summary>
        void ClearMarker()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_userMarker != null)
                {
                    _userMarker.CurrentMarker.Remove();
                    _userMarker = null;
                }
            });
        }

        /// <summary>
        /// The volume key silences only the alarm sound; the ringtone alert is not touched here.
        /// </summary>
        void VolumeClickEvent()
        {
            AlarmStop();
        }

        /// <summary>
        /// Wires this screen into the app. It clears the five bottom-bar icon actions so they do
        /// nothing while the screen shows, routes map ready, location permission, fast-message
        /// sending, hardware PTT, back, accept, volume, channel and confirm key to this controller,
        /// and enables the my-location layer. All of this wiring happens before base.ViewWillAppear
        /// runs.
        /// </summary>
        public override void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                InitEvent();

                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

                // Setting null before adding MapReady leaves only this handler, even if
                // ViewWillAppear runs repeatedly. SendMessage below follows the same pattern.
                AlarmCallAlertActivity.NewInstance().MapReadyAction = null;
                AlarmCallAlertActivity.NewInstance().MapReadyAction += MapReady;
                LocationPermissionAction = MyLocationEnabled;

                MainController.Instance.FastMessage.SendMessage = null;
                // Sending a fast message dismisses the alert through DiscartButton.
                MainController.Instance.FastMessage.SendMessage += DiscartButton;

                PTTHardButtonEvent = HardPTTClick;
                ButtonBackClick = BackClick;
                ButtonAcceptClick = OpenPTT;
                VolumeClick = VolumeClickEvent;

                ChannelActionAction = Channel;
                KeycodeSureAction = KeycodeSure;

                MyLocationEnabled(true);
                // Only radio alarm sources can show a map (see DrawMap), so location permission is
                // requested for them alone.
                if (AppData.AlarmSourse.CurrentType == TypeSwich.Radio)
                {
                    NavigationUi.Instance.GetLocationPermission(true);
                }
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // The player stays hidden while the alert shows; ViewWillDisappear makes it
                    // visible again.
                    AlarmCallAlertActivity.NewInstance().SetPlayerVisible(false);
                });
            });
            base.ViewWillAppear();
        }

        /// <summary>
        /// Any channel change sends the home group to HomeNotificationEvent.
        /// </summary>
        void Channel(int channelVal)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                EventManager.HomeNotificationEvent?.Invoke(AppData.HomeGroup);
            });
        }

        /// <summary>
        /// The confirm key dismisses through MainController's shared AlarmCallAlert instance and
        /// then notifies the home group.
        /// </summary>
        void KeycodeSure()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                MainController.Instance.AlarmCallAlert.DiscartButton();
                EventManager.HomeNotificationEvent?.Invoke(AppData.HomeGroup);
            });
        }

        /// <summary>
        /// Ends the alarm source's session in MainController before the base implementation runs.
        /// </summary>
        protected override void HangUp()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                MainController.Instance.HangUp(AppData.AlarmSourse.SessionId);
                base.HangUp();
            });
        }

        /// <summary>
        /// Returns true once an answer has been attempted and false while it waits for camera
        /// permission. A video call without camera permission installs a one-shot CamPermision
        /// callback. The callback clears itself first so it fires only once, retries AnswerCall on
        /// grant (that return value is dropped), and on refusal offers the app settings page
        /// through a dialog.
        /// </summary>
        protected override bool AnswerCall()
        {
            bool valAnswer = false;
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (AppData.AlarmSourse.CurrentMode == CallMode.audiovideo && !NavigationUi.Instance.GetCameraPermission())
                {
                    EventManager.CamPermision = (state) =>
                    {
                        EventManager.CamPermision = null;
                        if (state)
                        {
                            AnswerCall();
                        }
                        else
                        {
                            // The button captions are the localized Cancel and Settings strings in
                            // upper case.
                            string cancelButton = Localize.CurrentLanguage.Cancel.ToUpper();
                            string settingsBtn = Localize.CurrentLanguage.Settings.ToUpper();
                            MainController.Instance.ShowDialogOkNo(Localize.CurrentLanguage.TurnOnCamInSettings, NavigationUi.Instance.ShowApplicationDetailsSettings, Localize.CurrentLanguage.CamOff, settingsBtn, cancelButton);
                        }
                    };
                }
                else
                {
                    // A negative answer result hangs up the call and resets PTTData to no session
                    // (-1), no duplex call and the connected_success button state. base.AnswerCall
                    // and the true result still follow in both cases.
                    var answerResult = TRBOnetMobileService.Instance.Sip.AnswerCall(AppData.AlarmSourse.SessionId);
                    if (answerResult < 0)
                    {
                        HangUp();
                        AppData.PTTData.PTTSessionId = -1;
                        AppData.PTTData.DuplexCall = CallsEventType.none;
                        AppData.PTTData.CurrentStateButton = ButtonTypeState.connected_success;
                    }

                    base.AnswerCall();
                    valAnswer = true;
                }
            });

            return valAnswer;
        }

        /// <summary>
        /// When the PTT box reports opened, runs the hardware PTT event with the base class's
        /// pttstate. It then clears PTTBOXOpenedAction, so it runs only for this opening.
        /// </summary>
        protected override void OpenPttWindowsEvent(bool state)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (state)
                {
                    EventManager.PTTHardButtonEvent.Invoke(pttstate, PTTModeType.HardwareButton);
                    PTTBOXOpenedAction = null;
                }
            });
        }

        /// <summary>
        /// Routes the accept action by mode: audiovideo and call_alert open the incoming call
        /// screen, ALARM opens PTT, and other modes do nothing.
        /// </summary>
        protected override void OpenPTTWindow(MessageKeyType userInfo, CallMode mode)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (mode)
                {
                    case CallMode.audiovideo:
                    case CallMode.call_alert:
                            MainController.Instance.OpenIncomingCall(userInfo, mode);
                            break;

                    case CallMode.ALARM:
                            // For an alarm from the system dispatcher, PTT opens on the home group
                            // instead of the sender. GroupList is read only when HomeGroup is
                            // non-empty. If no group is found or the home group is unregistered on
                            // TrbonetSystem, the unavailable message shows and the window closes.
                            if(AppData.SystemDispatcher(userInfo))
                            {
                                RadioType currentGroup = null;

                                if (!string.IsNullOrEmpty(AppData.HomeGroup))
                                    currentGroup = AppData.GroupList[AppData.HomeGroup];


                                if (currentGroup == null || AppData.UnregisterStateByID(TypeSwich.TrbonetSystem, AppData.HomeGroup))
                                {
                                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
                                    CloseWindow();
                                }
                                else
                                    MainController.Instance.OpenPTT(currentGroup);
                            }
                            else
                                MainController.Instance.OpenPTT(userInfo);

                        break;
                }
            });
        }

        protected override void AlarmStop()
        {
            MainController.Instance.SoundControl.AlarmStop();
        }

        protected override void CallAlertStop()
        {
            MainController.Instance.SoundControl.StopRingtoneAlert();
        }
        
        /// <summary>
        /// In simplified mode no icon is shown: an empty path is returned and colorIco keeps the
        /// value the caller passed. Otherwise DataImages may update colorIco through the ref.
        /// </summary>
        protected override string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
        {
            if (AppData.SimplifiedMode)
            {
                return String.Empty;
            }
            else
                return DataImages.GetIcoVerify(uniqueKey, typeIco, ref colorIco, PTT);
        }

        /// <summary>
        /// Same simplified-mode rule as GetIco, applied to the state icon.
        /// </summary>
        protected override string GetIcoState(string uniqueKey, TypeSwich typeUser)
        {
            if (AppData.SimplifiedMode)
            {
                return String.Empty;
            }
            else
                return DataImages.GetIcoStateAndroid(uniqueKey, typeUser);
        }

        protected override void ActivateGroup()
        {
            MainController.Instance.Group.ActivateGroup();
        }

        /// <summary>
        /// Creates and starts the timer only when none exists, so this call alone never restarts a
        /// pending countdown. AutoReset false makes it fire once after AppData.TimeNavigateUser
        /// milliseconds. Elapsed arrives on a thread-pool thread and is passed to MainThread.Work
        /// before NavigateUser touches the map.
        /// </summary>
        protected override void StartTimerNavigation()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (_timerNavigation == null)
                {
                    _timerNavigation = new System.Timers.Timer(AppData.TimeNavigateUser);
                    _timerNavigation.Elapsed += (sender, e) => MainThread.Work(() => NavigateUser(false));
                    _timerNavigation.AutoReset = false;
                    _timerNavigation.Start();
                }
            });
        }

        /// <summary>
        /// Stops any pending countdown and drops the timer, which lets the next
        /// StartTimerNavigation create a fresh one.
        /// </summary>
        protected override void StopTimerNavigation()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (_timerNavigation != null)
                {
                    _timerNavigation.Stop();
                }
                _timerNavigation = null;
            });
        }

        /// <summary>
        /// A tap on the map postpones the return to the marker by a full interval, the same as a
        /// camera move.
        /// </summary>
        void MapClickEvent(object sender, Android.Gms.Maps.GoogleMap.MapClickEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                StopTimerNavigation();
                StartTimerNavigation();
            });
        }

        /// <summary>
        /// Turns on the map's my-location layer when the map exists; without a map it does nothing.
        /// </summary>
        void MyLocationEnabled(bool state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AlarmCallAlertActivity.NewInstance().Map != null)
                {
                    AlarmCallAlertActivity.NewInstance().Map.MyLocationEnabled = true;
                }
            });
        }

        /// <summary>
        /// Applies the alert's title and colour to the main bar and to this screen. Prefixing '#ff'
        /// gives Color.ParseColor an opaque ARGB value when color holds six hex digits, e.g.
        /// "d32f2f" becomes "#ffd32f2f".
        /// </summary>
        protected override void SetWindowConfiguration(string title, string color)
        {
            if (AlarmCallAlertActivity.NewInstance() == null) return;

            Color colorElement = Color.ParseColor("#ff" + color);
            TryCatchMethod.ActionTryCatch(() => 
            {
                NavigationUi.Instance.AppActivityMain.UserState.Visibility = ViewStates.Gone;
                NavigationUi.Instance.AppActivityMain.LabelNavigate.Text = title;

                // The LW title is centred only vertically; other windows centre it both ways.
                NavigationUi.Instance.AppActivityMain.LabelNavigate.Gravity = AppData.AlarmSourse.CurrentWindow == TypeWindow.LW ? GravityFlags.CenterVertical : GravityFlags.Center;

                AlarmCallAlertActivity.NewInstance().TopImageElement.SetBackgroundColor(colorElement);
                AlarmCallAlertActivity.NewInstance().SetColorBar(colorElement);
                AlarmCallAlertActivity.NewInstance().SetNavigationBarColor(colorElement);
                AlarmCallAlertActivity.NewInstance().UpdateSettigs();
            });
        }

        /// <summary>
        /// Keeps one marker for the alarm source, with mapInfo turned into coordinates by
        /// LocationConvertor.GetGPS. If the stored marker still carries
        /// AppData.AlarmSourse.UniqueKey, only the changed title, snippet, icon and position are
        /// written to it. Otherwise the old marker is removed and a new one is built. In both cases
        /// its info window is shown.
        /// </summary>
        void AddMarker(string mapInfo, string userName, string sipId )
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (!_mapReady) return;

                var icoInfo = MapFragment.GetIcoInfo(sipId, TypeSwich.user);
                var gps = LocationConvertor.GetGPS(mapInfo);

                var latLngUser = new Android.Gms.Maps.Model.LatLng(gps.Latitude, gps.Longitude);

                if (_userMarker != null && _userMarker.UniqueKey == AppData.AlarmSourse.UniqueKey)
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

                    // The icon bitmap is rebuilt only when its colour or path has changed.
                    if (_userMarker.IcoInfo.ColorIco != icoInfo.ColorIco || _userMarker.IcoInfo.PathIco != icoInfo.PathIco)
                    {
                        _userMarker.CurrentMarker.SetIcon(DataImages.GetMarkerIcon(icoInfo.PathIco, ResType.Drawable, icoInfo.ColorIco, NavigationUi.Instance.HeightIcoMap, TypeSwich.user));
                        _userMarker.IcoInfo = icoInfo;
                    }

                    if (_userMarker.MapInfo != mapInfo)
                    {
                        _userMarker.CurrentMarker.Position = latLngUser;
                        _userMarker.MapInfo = mapInfo;
                    }
                }
                else
                {
                    ClearMarker();

                    var markerOption = MapFragment.GetMarker(userName, sipId, icoInfo, latLngUser, TypeSwich.user);
                    var newMarker = AlarmCallAlertActivity.NewInstance().Map.AddMarker(markerOption);

                    // An anchor of (0.5, 0.0) puts the icon's top centre on the coordinate, and
                    // the info window is anchored at the same point.
                    _userMarker = new MarkerInfo() { CurrentMarker = newMarker, UserName = userName, IcoInfo = icoInfo, UniqueKey = AppData.AlarmSourse.UniqueKey };
                    _userMarker.CurrentMarker.SetInfoWindowAnchor(0.5f, 0.0f);
                    _userMarker.CurrentMarker.SetAnchor(0.5f, 0.0f);
                }

                _userMarker.CurrentMarker.ShowInfoWindow();
            });
        }
        /// <summary>
        /// _left, set in the base class, selects the green element; otherwise the red one becomes
        /// the animation target.
        /// </summary>
        protected override void SetImageObj()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;
                _imageObj = _left ? AlarmCallAlertActivity.NewInstance().GreenElement : AlarmCallAlertActivity.NewInstance().RedElement;
            });
        }

        /// <summary>
        /// Image name prefix: "alarmnight_" in night mode, "alarm_" otherwise.
        /// </summary>
        protected override string MainPath
        {
            get
            {
                var mainPath = NightMode ? "alarmnight_" : "alarm_";
                return mainPath;
            }
        }

        /// <summary>
        /// The controller resets the LW state first, passing send through, and then the base
        /// implementation runs.
        /// </summary>
        protected override void LWReset(bool send)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.LW.ResetLW(send);
                base.LWReset(send);
            });
        }

        protected override void LWStop(bool send)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.LW.StopLW(send);
                base.LWStop(send);
            });
        }

        /// <summary>
        /// Stops any blink on both buttons; does nothing when there is no activity.
        /// </summary>
        public override void RemoveAllAnimations()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;
                AlarmCallAlertActivity.NewInstance().GreenElement.ClearAnimation();
                AlarmCallAlertActivity.NewInstance().RedElement.ClearAnimation();
            });
        }

        /// <summary>
        /// Resolves the image path to a drawable id; in simplified mode the current image stays.
        /// </summary>
        protected override void SetButtonImageLeft(string path)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;

                if (!AppData.SimplifiedMode)
                {
                    var resID = DataImages.GetIcoId(path);
                    AlarmCallAlertActivity.NewInstance().ButtonImageLeftElement.SetImageResource(resID);
                }
            });
        }

        protected override void SetButtonImageRight(string path)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;

                if (!AppData.SimplifiedMode)
                {
                    AlarmCallAlertActivity.NewInstance().ButtonImageRightElement.SetImageResource(DataImages.GetIcoId(path));
                }
            });
        }

        /// <summary>
        /// Clears the running animation before starting the next one, so animations never stack.
        /// While an LW alert is in horn state the element stays unanimated. FillAfter keeps the
        /// final alpha after the animation ends. The listener receives AnimatiomShow, while
        /// AnimatiomShowStart passes AnimatiomHide, so the two start methods hand over to each
        /// other.
        /// </summary>
        protected override void AnimatiomHideStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _imageObj.ClearAnimation();

                if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW && LoneWorker.LWState == LWStateType.horn)
                    return;

                Animation alphaAnimation = AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.alpha_on_animation);
                alphaAnimation.FillAfter = true;
                alphaAnimation.SetAnimationListener(new MyAnimationListener(AnimatiomShow));
                _imageObj.StartAnimation(alphaAnimation);
            });
        }

        /// <summary>
        /// Counterpart of AnimatiomHideStart: it uses alpha_off_animation and stops in the same way
        /// during horn state.
        /// </summary>
        protected override void AnimatiomShowStart()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _imageObj.ClearAnimation();

                if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW && LoneWorker.LWState == LWStateType.horn)
                    return;

                Animation alphaAnimation = AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.alpha_off_animation);
                alphaAnimation.FillAfter = true;
                alphaAnimation.SetAnimationListener(new MyAnimationListener(AnimatiomHide));
                _imageObj.StartAnimation(alphaAnimation);

            });
        }

        /// <summary>
        /// In full mode sets the user icon. It tints the icon with colorIco, made opaque by the
        /// '#ff' prefix, only when the PTT extension source is TrbonetSystem.
        /// </summary>
        public override void IcoMainGetColoredImage(string imagePathMain, string colorIco)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SimplifiedMode)
                {
                    AlarmCallAlertActivity.NewInstance().UserIcoElement.SetImageResource(DataImages.GetIcoId(imagePathMain));

                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.TrbonetSystem)
                    {
                        var colorVal = Color.ParseColor("#ff" + colorIco);
                        DataImages.SetTintColor(AlarmCallAlertActivity.NewInstance().UserIcoElement, colorVal);
                    }
                }
            });
        }

        protected override void SetUserIco(string imagePathMain)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;

                if (!AppData.SimplifiedMode)
                {
                    AlarmCallAlertActivity.NewInstance().UserIcoElement.SetImageResource(DataImages.GetIcoId(imagePathMain));
                }
            });
        }

        /// <summary>
        /// Unlike SetWindowConfiguration, imageColor is parsed as given, with no '#ff' prefix, and
        /// the parse happens before the simplified-mode check. The background is the "white" image
        /// tinted with that colour.
        /// </summary>
        protected override void SetUserIcoBg(string imageColor)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;
                Color color = Android.Graphics.Color.ParseColor(imageColor);

                if (!AppData.SimplifiedMode)
                {
                    AlarmCallAlertActivity.NewInstance().UserIcoBgElement.SetImageResource(DataImages.GetIcoId("white"));
                    DataImages.SetTintColor(AlarmCallAlertActivity.NewInstance().UserIcoBgElement, color);
                }
            });
        }

        /// <summary>
        /// Animates the camera to the marker at _zoomCamera; with no marker nothing moves.
        /// </summary>
        public override void NavigateUser(bool autoZoom)
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                if (_userMarker != null)
                {
                    AlarmCallAlertActivity.NewInstance().Map.AnimateCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngZoom(_userMarker.CurrentMarker.Position, _zoomCamera));
                }
            });
        }

        /// <summary>
        /// Shows the map only for a radio source found in AppData.RadioList, outside simplified
        /// mode and the LW window, when that radio has map data and the map exists. Every other
        /// case hides the map. Example: a radio with empty MapInfo leaves the map hidden, and no
        /// marker is added.
        /// </summary>
        protected override void DrawMap(bool navigateUser = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!_mapReady) return;

                if (!AppData.SimplifiedMode && AppData.AlarmSourse.CurrentWindow != TypeWindow.LW && AppData.AlarmSourse.CurrentType == TypeSwich.Radio && AppData.RadioList.ContainsKey(AppData.AlarmSourse.UniqueKey))
                {
                    var radioObj = AppData.RadioList[AppData.AlarmSourse.UniqueKey];

                    if (!string.IsNullOrEmpty(radioObj.MapInfo) && AlarmCallAlertActivity.NewInstance().Map != null)
                    {
                        // Location permission and the my-location layer are refreshed before the
                        // marker is placed.
                        MapVisible = true;
                        NavigationUi.Instance.GetLocationPermission(true);
                        MyLocationEnabled(true);
                        AddMarker(radioObj.MapInfo, radioObj.UserName, radioObj.SipId.ToString());
                        _userMarker.CurrentMarker.ShowInfoWindow();
                    }
                    else
                    {
                        MapVisible = false;
                    }
                }
                else
                {
                    MapVisible = false;
                }
            });
        }

        /// <summary>
        /// Leaves the alert through the main activity's back handling, passing true.
        /// </summary>
        public override void BackWindow()
        {
            TryCatchMethod.ActionTryCatch(() => 
            {
                NavigationUi.Instance.AppActivityMain.BackClick(true);
            });
        }

        protected override long SendMessageOutDialog(string message, ref string extentionVal)
        {
            return MainController.Instance.SendMessageOutDialog(message, ref extentionVal, false);
        }

        /// <summary>
        /// Each read asks DataValues.Instance for a request id.
        /// </summary>
        protected override long GetRequestID
        {
            get
            {
                return DataValues.Instance.GetRequestID;
            }
        }

        protected override void AddRecentCall(MessageKeyType item, CallsEventType callsType, RecentCallsEnum callsEnum)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.RecentCalls.AddItem(item, callsType, callsEnum);
            });
        }

        /// <summary>
        /// Shows or hides the green and red elements together; Invisible keeps their layout space.
        /// </summary>
        protected override bool ButtonAnimState
        {
            set
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;

                AlarmCallAlertActivity.NewInstance().GreenElement.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
                AlarmCallAlertActivity.NewInstance().RedElement.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Attaches touch handlers that give press feedback. Down shows the pressed image, Up runs
        /// the action and restores the image, and Cancel only restores it, so a cancelled gesture
        /// never dismisses the alert or opens PTT. Other actions, such as Move, change nothing.
        /// </summary>
        protected override void InitEventInterface()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AlarmCallAlertActivity.NewInstance() == null) return;
                AlarmCallAlertActivity.NewInstance().ButtonImageRightElement.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case MotionEventActions.Down:
                            ChooseCancelImage(true);
                            break;
                        case MotionEventActions.Up:
                            DiscartButton();
                            ChooseCancelImage(false);
                            break;
                        case MotionEventActions.Cancel:
                            ChooseCancelImage(false);
                            break;

                    }
                };

                // The fast-message button hands off to MainController's FastMessage.
                AlarmCallAlertActivity.NewInstance().Fast.Click += (sender, e) =>
                {
                    MainController.Instance.FastMessage.FastClick();
                };

                AlarmCallAlertActivity.NewInstance().ButtonImageLeftElement.Touch += (sender, e) =>
                {
                    switch (e.Event.Action)
                    {
                        case MotionEventActions.Down:
                            ChoosePTTImage(true);
                            break;
                        case MotionEventActions.Up:
                            ButtonLeftClick();
                            ChoosePTTImage(false);
                            break;
                        case MotionEventActions.Cancel:
                            ChoosePTTImage(false);
                            break;
                    }
                };
            });
        }
    }
}
