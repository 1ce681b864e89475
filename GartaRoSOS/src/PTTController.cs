/*
 * Drives the Android push-to-talk button for the SOS client. The button and a hardware key both
 * feed a ButtonFill hold timer. Its Tick updates the progress bar, Completed runs RTTorPTT and
 * Cancel undoes a voice call that the same press started. RTTorPTT either talks into the current
 * session or, by PTT mode, sends a wait alarm, opens the dialer, or starts an emergency voice
 * call. Call lifecycle overrides set the hold value back (500, or 2 while connected). Hang-up and
 * waiting timers are one-shot System.Timers timers, stopped and rebuilt on each start. Sound, SIP
 * header and UI requests are forwarded to MainController or the PortSIP SDK.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Telephony;
using AndroidBase;
using PortSip;
using System;
using System.Timers;

namespace GartaRo
{
    public class PTTController : PTTControllerBaseSOS
    {
        /// <summary>
        /// Hold timer shared by the touch button and the hardware key. 500 is the value restored
        /// whenever no session is active, and CallConnected sets it to 2 while a call is up.
        /// </summary>
        ButtonFill PTTTimer = new ButtonFill(500, -1);
        #region Timers
        protected Timer _talkStateTimer = null;
        /// <summary>
        /// One-shot 4000 ms timer built by StartTimerWaiting; null when nothing is pending.
        /// </summary>
        protected Timer _waitingTimer = null;
        /// <summary>
        /// One-shot 10000 ms timer built by StartHangUpTimer; null after StopHangUpTimer.
        /// </summary>
        protected Timer _hangUpTimer = null;
        #endregion
        protected override void InitEvent()
        {
            base.InitEvent();

            // Unregister runs before SetTimer(500), so a repeated InitEvent starts from a reset
            // timer rather than one still running from an earlier registration.
            MainThread.Work(() => 
            { 
                PTTTimer.Unregister();
                PTTTimer.SetTimer(500);
            });

            MainThread.Work(() =>
            {
                // Touch events go straight to the fill timer, which decides from down/up whether
                // the hold completed or was cancelled.
                NavigationUi.Instance.AppActivityMain.PTTButton.Touch += PTTTimer.BtnEvent;
                PTTTimer.Tick += (valueProgress) =>
                {
                    NavigationUi.Instance.AppActivityMain.PTTProgressBar.Progress = valueProgress;
                };
                // Raising Tick with 0 once clears the progress bar before any press.
                PTTTimer.Tick?.Invoke(0);
                // Completed is cleared before RTTorPTT is added, so calling InitEvent again leaves
                // exactly one completion handler.
                PTTTimer.Completed = null;
                PTTTimer.Completed += RTTorPTT;
                // Runs when a hold is cancelled. A voice call started by this press
                // (_buttonDownClicked) is cancelled once, and the flag is cleared so a second
                // cancel does nothing.
                PTTTimer.Cancel += () =>
                {
                    System.Console.WriteLine("PTTTimer.Cancel");
                    if (_buttonDownClicked)
                    {
                        System.Console.WriteLine("PTTTimer.Cancel VoiceCallCancel");
                        _buttonDownClicked = false;
                        VoiceCallCancel();
                    }
                    // The hold value is reset only when no session exists (id -1) and the mode is
                    // neither SOS nor Emergency; in those two modes the timer is left as it is.
                    if (AppData.PTTData.PTTSessionId == -1 && AppData.PTTData.PTTMode != PTTType.SOS && AppData.PTTData.PTTMode != PTTType.Emergency)
                    {
                        // скидываем прогресс таймер
                        PTTTimer.SetTimer(500);
                    }
                };
                // Removing before adding keeps MicPermision subscribed once, however often
                // InitEvent runs.
                EventManager.MicPermision -= MicPermision;
                EventManager.MicPermision += MicPermision;
            });
        }
        /// <summary>
        /// Also the hang-up timer's action. If PTTSessionId is still not -1 after
        /// MainController.HangUp, InviteFailure is raised for that id with "Session Timeout" and
        /// 504, so the failure handlers run.
        /// </summary>
        public override void HangUp(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.HangUp(sessionId);
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    EventManager.InviteFailure?.Invoke(AppData.PTTData.PTTSessionId, "Session Timeout", 504);
                }
            });
        }
        /// <summary>
        /// After the base unmute, MuteOutgoingSession is called for the current PTT session on the
        /// main thread; MuteMic below makes the same call after its base step.
        /// </summary>
        protected override void UnMuteMic()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.UnMuteMic();
                MainThread.Work(() =>
                {
                    ((SessionVoiceControllerBase)MainController.Instance.SessionVoice).MuteOutgoingSession(AppData.PTTData.PTTSessionId);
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
                    ((SessionVoiceControllerBase)MainController.Instance.SessionVoice).MuteOutgoingSession(AppData.PTTData.PTTSessionId);
                });
            });
        }
        /// <summary>
        /// Maps a hardware PTT key to Down/Up on the same fill timer, so the hardware and the touch
        /// button share one hold path. Presses are dropped while the on-screen button is disabled
        /// or the current registration has no voice service.
        /// </summary>
        protected override void HardPTTClick(bool click, PTTModeType modeType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!this.PttButtonState)
                {
                    return;
                }

                if (!AppData.CurrentRegisterService.Voice)
                {
                    return;
                }

                if (click)
                {
                    PTTTimer.BtnEvent(Android.Views.MotionEventActions.Down);
                }
                else
                {
                    PTTTimer.BtnEvent(Android.Views.MotionEventActions.Up);
                }
            });
        }
        /// <summary>
        /// Opens the phone dialer with a tel: URI (ActionDial only fills in the number). If neither
        /// check passes, an "unavailable" dialog is shown instead. ButtonController.Location(null,
        /// null) runs in both cases.
        /// </summary>
        private void MakeGsmCall(string tel)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TelephonyManager telephonyManager = (TelephonyManager)NavigationUi.Instance.CurrentContext.GetSystemService(Context.TelephonyService);
                var simState = telephonyManager.SimState;
                var phoneType = telephonyManager.PhoneType;
                // Either condition is enough: a ready SIM, or a device that reports any phone
                // radio type.
                if (simState == SimState.Ready || phoneType != PhoneType.None)
                {
                    Android.Content.Intent intent = new Android.Content.Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + tel));
                    NavigationUi.Instance.AppActivityMain.StartActivity(intent);
                }
                else
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable, null, Localize.CurrentLanguage.PTT_Error, "");
                }
                ButtonController.Location(null, null);
            });
        }
        /// <summary>
        /// Completion handler of the hold timer, so it runs only after a full hold. With a live
        /// session (id not -1) the press becomes talk in that session and no mode branch runs.
        /// </summary>
        private void RTTorPTT()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    // Setting the flag lets the timer's Cancel handler call VoiceCallCancel when
                    // this press ends.
                    _buttonDownClicked = true;
                    VoiceCall(true);
                    return;
                }

                var activity = NavigationUi.Instance.AppActivityMain;
                var item = AppData.AllUserKey;
                // Dispatcher users have their type switched to TrbonetSystem, addressed as a user,
                // before the mode branch runs.
                if (AppData.SystemDispatcher(item))
                {
                    item.TypeUser = TypeSwich.TrbonetSystem;
                }

                // Modes not listed here do nothing beyond the dispatcher type switch above.
                switch (AppData.PTTData.PTTMode)
                {
                    //Лист ожидания
                    case PTTType.Wait:
                        {
                            // The wait list needs microphone permission. Without it a dialog is
                            // shown and no state is changed.
                            if (!MainControllersBase.MicStateValue)
                            {
                                MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.TurnOnMicrophoneInSettings, null, "TRBO.SOS", "");
                                return;
                            }

                            // The PTT button is disabled and shown as loading before the alarm is
                            // sent, so a second press cannot start another invitation while this
                            // one is pending.
                            AppData.WaiteClick = false;
                            this.PttButtonState = false;
                            ButtonControllBase.AddButton(SendingType.Invitation);

                            MainController.Instance.MainViewController.SetBtnState(activity.PTTButton, activity.LoadingPTT, false);

                            MainController.Instance.SendWaitAlarm(() =>
                            {
                                // Callback handed to SendWaitAlarm: it rejects the outgoing call
                                // for the current user key and returns whether that succeeded.
                                bool result = MainController.Instance.RejectOutgoingCall(item);
                                return result;
                            }, SendingType.Invitation);
                            StartTimerRTT();
                            break;
                        }
                    //TL
                    case PTTType.GSM:
                        {
                            // GSM mode puts the button back to its normal state and stops the RTT
                            // timer before handing off to the dialer.
                            MainController.Instance.MainViewController.SetBtnState(activity.PTTButton, activity.LoadingPTT, true);
                            StopTimerRTT();
                            MakeGsmCall(AppData.PTTData.PhoneNumber);
                            break;
                        }
                    //RTT
                    case PTTType.Emergency:
                        {
                            MainController.Instance.MainViewController.SetBtnState(activity.PTTButton, activity.LoadingPTT, true);
                            StopTimerRTT();
                            // As with a live session, the flag ties a later hold cancel to
                            // VoiceCallCancel for this emergency call.
                            _buttonDownClicked = true;
                            VoiceCall(true);
                            StopTimerRTT();
                            break;
                        }
                    //SOS
                    case PTTType.SOS:
                        {
                            // SOS mode only restores the button and stops the RTT timer; no call
                            // is placed here.
                            MainController.Instance.MainViewController.SetBtnState(activity.PTTButton, activity.LoadingPTT, true);
                            StopTimerRTT();
                            break;
                        }
                }
            });
        }

        protected override void StopTimerRTT()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.MainViewController.StopTimerRTT());
        }
        /// <summary>
        /// Runs SetTimer(2) before the base handler, so the new hold value is in place while the
        /// base reacts to the connection. CallFailure and InviteClosed put it back to 500.
        /// </summary>
        protected override void CallConnected(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTTimer.SetTimer(2);
            });
            base.CallConnected(sessionId);
        }
        protected override void StartTimerRTT()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.MainViewController.StartTimerRTT());
        }
        protected override void CallFailure(long sessionId, string reason, int code)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTTimer.SetTimer(500);
            });
            base.CallFailure(sessionId, reason, code);
        }
        protected override void InviteClosed(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                PTTTimer.SetTimer(500);
            });
            base.InviteClosed(sessionId);
        }
        /// <summary>
        /// Detaches the touch handler and unregisters the timer before the base teardown. InitEvent
        /// attaches them again.
        /// </summary>
        public override void UnscribeEvent()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NavigationUi.Instance.AppActivityMain.PTTButton.Touch -= PTTTimer.BtnEvent;
                PTTTimer.Unregister();
            });
            base.UnscribeEvent();
        }

        /// <summary>
        /// Seeds MicStateValue from the current audio permission. Wait mode and MakeCallPTT check
        /// it before acting, and MicPermision later keeps it updated.
        /// </summary>
        protected override void InitLogic()
        {
            base.InitLogic();
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainControllersBase.MicStateValue = NavigationUi.Instance.GetAudioPermission();
            });
        }

        public override void OnMainThread(Action action)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainThread.Work(action);
            });
        }
        /// <summary>
        /// Any earlier hang-up timer is stopped first, so at most one is pending. AutoReset false
        /// makes it fire once, after 10000 ms. HangUp reads PTTSessionId when the timer fires, not
        /// when it starts, and the System.Timers Elapsed handler runs on a thread-pool thread.
        /// </summary>
        protected override void StartHangUpTimer()
        {
            base.StartHangUpTimer();
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopHangUpTimer();
                Console.WriteLine("StartHangUpTimer");
                _hangUpTimer = new Timer
                {
                    Interval = 10000,
                    AutoReset = false
                };

                _hangUpTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                {
                    HangUp(AppData.PTTData.PTTSessionId);
                };
                _hangUpTimer.Start();
            });
        }
        /// <summary>
        /// Called at the start of StartHangUpTimer as well, so the null-conditional Stop covers the
        /// case where no timer exists yet.
        /// </summary>
        protected override void StopHangUpTimer()
        {
            Console.WriteLine("StopHangUpTimer");
            base.StopHangUpTimer();
            TryCatchMethod.ActionTryCatch(() =>
            {
                _hangUpTimer?.Stop();
                _hangUpTimer = null;
            });
        }
        /// <summary>
        /// PTTTalk has three states: null here, false in ListenerState and true in TalkState.
        /// </summary>
        public override void CancelListenerTalk()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.SessionVoice.PTTTalk = null;
            });
        }
        /// <summary>
        /// Stores the new permission value. PTTState is re-run only while an invite is loading or
        /// no session exists, so an active call's display is left untouched.
        /// </summary>
        protected void MicPermision(bool value)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainControllersBase.MicStateValue = value;
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.LoadingInvite || AppData.PTTData.PTTSessionId == -1)
                {
                    this.PTTState();
                }
            });
        }
        public override void ErrorState(string reason, int code)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ErrorState(reason, code);
            });
        }

        /// <summary>
        /// Each select type maps to one background drawable. Values not listed leave the current
        /// background in place.
        /// </summary>
        public override SelectImageType SetButtonSelect
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    switch (value)
                    {
                        case SelectImageType.Emergency:
                            NavigationUi.Instance.AppActivityMain.PTTButton.SetBackgroundResource(Resource.Drawable.circle_red);
                            break;
                        case SelectImageType.None:
                            NavigationUi.Instance.AppActivityMain.PTTButton.SetBackgroundResource(Resource.Drawable.circle);
                            break;
                        case SelectImageType.Wait:
                            NavigationUi.Instance.AppActivityMain.PTTButton.SetBackgroundResource(Resource.Drawable.circle_gray);
                            break;
                        case SelectImageType.GSM:
                            NavigationUi.Instance.AppActivityMain.PTTButton.SetBackgroundResource(Resource.Drawable.circle_dark_green);
                            break;
                        case SelectImageType.Hardware:
                            NavigationUi.Instance.AppActivityMain.PTTButton.SetBackgroundResource(Resource.Drawable.circle_hard);
                            break;
                        case SelectImageType.SOS:
                            NavigationUi.Instance.AppActivityMain.PTTButton.SetBackgroundResource(Resource.Drawable.circle_orange);
                            break;
                    }
                });
            }
        }
        public override void PlayIncomingTalk()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.SoundControl.PlayIncomingTalk());
        }

        /// <summary>
        /// Checks run in order after the base call. IPv6 on API levels below 23 clears the session
        /// id and shows a dialog. A missing microphone permission shows a dialog and leaves the id
        /// unchanged. Otherwise the call is placed.
        /// </summary>
        public override void MakeCallPTT(string callee)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.MakeCallPTT(callee);
                if (AppData.IpInfo != null && AppData.IpInfo.MyIpType == IpType.Ipv6 && (int)Build.VERSION.SdkInt < 23)
                {
                    AppData.PTTData.PTTSessionId = -1;
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_MakeCallFailureIPV6ApiNo23, null, "TRBO.SOS", "");
                    return;
                }

                if (!MainControllersBase.MicStateValue)
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.TurnOnMicrophoneInSettings, null, "TRBO.SOS", "");
                    return;
                }
                AppData.PTTData.PTTSessionId = MainController.Instance.Call(callee, true, true, 0);

                // CreateSession runs before the id is checked, so it also runs when Call returned
                // a negative id.
                CreateSession();

                // A negative id means the call failed: the failure dialog is shown and MakeCallPTT
                // is cleared. For example, -1 goes here and adds no invite entry.
                if (AppData.PTTData.PTTSessionId < 0)
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_MakeCallFailure, null, "TRBO.SOS", "");
                    AppData.MakeCallPTT = false;
                }
                else if (!ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                {
                    ParseInfo.ListInviteInfo.Add(AppData.PTTData.PTTSessionId, new SourseConnect());
                }
            });
        }
        /// <summary>
        /// Incoming invites also go through CreateSession, after the base handler.
        /// </summary>
        public override void OnInviteIncomingEvent(long sessionId)
        {
            base.OnInviteIncomingEvent(sessionId);
            CreateSession();
        }

        protected override string GetGPSMessage => MainController.Instance.GetGPSMessage;

        /// <summary>
        /// Restarting stops any earlier waiting timer. The new timer fires once after 4000 ms and
        /// calls SessionTimerElapsed on a thread-pool thread.
        /// </summary>
        protected override void StartTimerWaiting()
        {
            base.StartTimerWaiting();
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerWaiting();
                _waitingTimer = new Timer
                {
                    Interval = 4000,
                    AutoReset = false
                };

                _waitingTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                {
                    SessionTimerElapsed();
                };

                _waitingTimer.Start();
            });
        }
        protected override void StopTimerWaiting()
        {
            base.StopTimerWaiting();
            TryCatchMethod.ActionTryCatch(() =>
            {
                _waitingTimer?.Stop();
                _waitingTimer = null;
            });
        }

        public override void StopTalkStateTimer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _talkStateTimer?.Stop();
                _talkStateTimer = null;
            });
        }

        /// <summary>
        /// The base listener handling runs first; PTTTalk then becomes false.
        /// </summary>
        protected override void ListenerState(string userName, bool voiceState = true)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.ListenerState(userName, voiceState);
                MainController.Instance.SessionVoice.PTTTalk = false;
            });
        }

        /// <summary>
        /// The base talk handling runs before PTTTalk becomes true and TalkTimer starts.
        /// </summary>
        public override void TalkState()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                System.Console.WriteLine("TalkState");
                base.TalkState();
                MainController.Instance.SessionVoice.PTTTalk = true;
                TalkTimer();
            });
        }
        public override void PlayTalk()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.SoundControl.PlayTalk());
        }

        public override void ResetExtensionHeader() => TryCatchMethod.ActionTryCatch(() => MainController.Instance.ResetExtension());

        public override void CreateInviteExtension(MessageKeyType userInfo)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.CreateInviteExtension(userInfo, AppData.AllUserKey.UserName, 0);
            });
        }

        public override void HangUpCallBySessionId(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.HangUpCallBySessionId(sessionId);
            });
        }

        
        public override void PlayErorr()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.SoundControl.PlayErrorPTT());
        }

        public override long SendMessage(long id, string mimeType, string subMimeType, string message) => MainController.Instance.SendMessage(id, mimeType, subMimeType, message);

        /// <summary>
        /// Adds the header to INVITE requests of the session through PortSIP's addSipMessageHeader.
        /// On an exception the stack trace is logged and -1 is returned; ModifyExtensionHeader
        /// below does the same with modifySipMessageHeader.
        /// </summary>
        public override long AddExtensionHeader(long sessionId, string headerName, string headerValue)
        {
            try
            {
                return TRBOSOSService.Instance.Sip.PortSIPSDK.addSipMessageHeader(sessionId, "ALL", (int)MethodType.INVITE, headerName, headerValue);
            }
            catch (System.Exception exception)
            {
                string message = exception.StackTrace;
                EventManager.AddLog?.Invoke(message, LogsState.Error);
            }
            return -1;
        }

        public override long ModifyExtensionHeader(long sessionId, string headerName, string headerValue)
        {
            try
            {
                return TRBOSOSService.Instance.Sip.PortSIPSDK.modifySipMessageHeader(sessionId, "ALL", (int)MethodType.INVITE, headerName, headerValue);
            }
            catch (System.Exception exception)
            {
                string message = exception.StackTrace;
                EventManager.AddLog?.Invoke(message, LogsState.Error);
            }
            return -1;
        }
        public override void PlayOutgoingTransmissionTone() => TryCatchMethod.ActionTryCatch(() => MainController.Instance.SoundControl.PlayCancelTalk());

        public override string PTTText
        {
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    NavigationUi.Instance.AppActivityMain.PTTLabel.Text = value;
                });
            }
        }

        /// <summary>
        /// Reads and writes the on-screen button's Enabled state. The getter returns false if the
        /// UI cannot be reached, so HardPTTClick then drops hardware key presses.
        /// </summary>
        public override bool PttButtonState
        {
            get
            {
                try
                {
                    return NavigationUi.Instance.AppActivityMain.PTTButton.Enabled;
                }
                catch (System.Exception exception)
                {
                    string message = exception.StackTrace;
                    EventManager.AddLog?.Invoke(message, LogsState.Error);
                    return false;
                }
            }
            set
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    NavigationUi.Instance.AppActivityMain.PTTButton.Enabled = value;
                });
            }
        }
    }
}
