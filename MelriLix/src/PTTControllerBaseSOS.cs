/*
 * Drives a push-to-talk button as a state machine over SIP sessions. EventManager events (invite
 * incoming, connected, failed or closed; message sent or failed; remote voice-call notices;
 * connectivity, phone-call and background changes) are routed, mostly through StateControll, into
 * a button state kept in AppData.PTTData.CurrentStateButton and into text, colour and enabled
 * flag. Pressing and releasing go through VoiceCall and VoiceCallCancel, which open a call or send
 * pttState=ON/OFF messages via SendPTTMessage. State is shared through static AppData,
 * ParseInfo.ListInviteInfo and PTTControllerBase.SessionLivePTT, with session id -1 meaning no
 * session. Init must run before use and UnscribeEvent undoes it; most virtual hooks here are empty
 * or return defaults for subclasses to fill.
 */
using System;

public class PTTControllerBaseSOS
{
    protected bool _buttonDownClicked;
    /// <summary>
    /// True while the user holds the button: set by VoiceCall on a real press, cleared by
    /// VoiceCallCancel, Init and silent-mode presses; it decides whether a connect or an
    /// acknowledged ON becomes Talk or an immediate OFF.
    /// </summary>
    protected bool _buttonPress;
    /// <summary>
    /// Set once VoiceCall has started a call or message, reset by InitLogic.
    /// </summary>
    protected bool _clickedPTT;

    /// <summary>
    /// Fills PttExtentionSourse from the invite entry stored under the current PTT session id (not
    /// the sessionId argument); with no entry the caller stays "Unknown" with type unknown.
    /// CurrentStateButton is set to Listener before StateControll, so ListenerState sees no state
    /// change and plays no incoming tone; it only draws anything if a session id is set.
    /// </summary>
    public virtual void OnInviteIncomingEvent(long sessionId)
    {
        string userName = Localize.CurrentLanguage.PTT_Unknown;
        if (ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
        {
            var sourse = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId];
            AppData.PttExtentionSourse.Name = sourse.Name;
            AppData.PttExtentionSourse.CurrentType = sourse.CurrentType;
            AppData.PttExtentionSourse.UniqueKey = sourse.UniqueKey;
            userName = sourse.Name;
        }
        else
            AppData.PttExtentionSourse.CurrentType = TypeSwich.unknown;
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
        StateControll(ButtonTypeState.Listener, userName);
    }

    /// <summary>
    /// Each handler is removed before being added, so calling Init repeatedly never attaches a
    /// handler twice. InternetProblemHide listens to both ConnectionRestored and
    /// InternetProblemHide.
    /// </summary>
    protected virtual void InitEvent()
    {
        EventManager.OnInviteClosedEvent -= InviteClosed;
        EventManager.OnInviteClosedEvent += InviteClosed;
        EventManager.InviteFailure -= CallFailure;
        EventManager.InviteFailure += CallFailure;
        EventManager.InviteConnected -= CallConnected;
        EventManager.InviteConnected += CallConnected;
        EventManager.OnSendMessageFailureEvent -= OnSendMessageFailure;
        EventManager.OnSendMessageFailureEvent += OnSendMessageFailure;
        EventManager.OnSendMessageSuccessEvent -= OnSendMessageSuccess;
        EventManager.OnSendMessageSuccessEvent += OnSendMessageSuccess;
        EventManager.VoiceCallEvent -= VoiceCallInfo;
        EventManager.VoiceCallEvent += VoiceCallInfo;
        EventManager.OnInviteIncomingEvent -= OnInviteIncomingEvent;
        EventManager.OnInviteIncomingEvent += OnInviteIncomingEvent;
        EventManager.ReconnectEvent -= Reconnect;
        EventManager.ReconnectEvent += Reconnect;
        EventManager.PhoneCallEvent -= PhoneCallEvent;
        EventManager.PhoneCallEvent += PhoneCallEvent;
        EventManager.DidEnterBackground -= DidEnterBackground;
        EventManager.DidEnterBackground += DidEnterBackground;
        EventManager.ConnectionProblem -= InternetProblemShow;
        EventManager.ConnectionProblem += InternetProblemShow;
        EventManager.ConnectionRestored -= InternetProblemHide;
        EventManager.ConnectionRestored += InternetProblemHide;
        EventManager.InternetProblemHide -= InternetProblemHide;
        EventManager.InternetProblemHide += InternetProblemHide;
        // Goes through the static setter, which swaps out any previously attached hard-button
        // handler.
        PTTHardButtonEvent = HardPTTClick;
    }

    /// <summary>
    /// Static, so one hard-button handler is shared by all instances; the last instance to run
    /// InitEvent owns it.
    /// </summary>
    protected static Action<bool, PTTModeType> _pTTHardButtonEvent;

    protected static Action<bool, PTTModeType> PTTHardButtonEvent
    {
        // Detaches the old handler before attaching the new one; assigning null only detaches.
        set
        {
            if (_pTTHardButtonEvent != null)
                EventManager.PTTHardButtonEvent -= _pTTHardButtonEvent;
            if (value != null)
                EventManager.PTTHardButtonEvent += value;
            _pTTHardButtonEvent = value;
        }
    }

    protected virtual void HardPTTClick(bool click, PTTModeType modeType)
    {

    }

    /// <summary>
    /// An empty result means SendPTTMessage appends no GPS lines to the message body.
    /// </summary>
    protected virtual string GetGPSMessage
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Resets the shared PTT state to "no session" (id -1, TalkState false, button PTT), stops the
    /// session watchdog timer and empties the invite table, besides detaching handlers.
    /// </summary>
    public virtual void UnscribeEvent()
    {
        EventManager.InviteFailure -= CallFailure;
        EventManager.InviteConnected -= CallConnected;
        AppData.TalkState = false;
        AppData.PTTData.PTTSessionId = -1;
        AppData.MakeCallPTT = false;
        AppData.PTTData.CurrentStateButton = ButtonTypeState.PTT;
        EventManager.OnInviteClosedEvent -= InviteClosed;
        EventManager.OnSendMessageSuccessEvent -= OnSendMessageSuccess;
        EventManager.OnSendMessageFailureEvent -= OnSendMessageFailure;
        EventManager.VoiceCallEvent -= VoiceCallInfo;
        EventManager.InternetProblemHide -= InternetProblemHide;
        EventManager.ReconnectEvent -= Reconnect;
        EventManager.PhoneCallEvent -= PhoneCallEvent;
        EventManager.OnInviteIncomingEvent -= OnInviteIncomingEvent;
        EventManager.ConnectionProblem -= InternetProblemShow;
        EventManager.ConnectionRestored -= InternetProblemHide;
        StopTimerSession();
        if (ParseInfo.ListInviteInfo != null)
            ParseInfo.ListInviteInfo.Clear();
    }

    /// <summary>
    /// Order matters: the press flag and enabled flag are reset before events are attached, then
    /// InitLogic arms the watchdog and draws the first state.
    /// </summary>
    public virtual void Init()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _buttonPress = false;
            PttButtonState = true;
            InitEvent();
            InitLogic();
        });
    }

    /// <summary>
    /// Looks up the current source's volume in the list that matches its type; Dispatcher and
    /// TrbonetSystem both read DispatcherList. A key missing from its list leaves the default, e.g.
    /// a Radio key not in RadioList yields 100.
    /// </summary>
    public int VolumeValue
    {
        get
        {
            int valueVolume = 100;
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Dispatcher:
                        {
                            if (AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                                valueVolume = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    case TypeSwich.TrbonetSystem:
                        {
                            if (AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                                valueVolume = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    case TypeSwich.Radio:
                        {
                            if (AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                                valueVolume = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    case TypeSwich.Group:
                        {
                            if (AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                                valueVolume = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    default:
                        {
                            if (AppData.UnknownList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                                valueVolume = AppData.UnknownList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                }
            });
            return valueVolume;
        }
    }

    /// <summary>
    /// Only acts while the button is held. ClosseSession hangs up and redraws the idle state, after
    /// which the error look and text overwrite it; the code is kept in _errorCode for the group
    /// retry in VoiceCallCancel.
    /// </summary>
    public virtual void ErrorState(string reason, int code)
    {
        if (!_buttonPress)
            return;
        StopTimerWaiting();
        PlayErorr();
        ClosseSession(true);
        SetButtonSelect = SelectImageType.Error;
        PTTText = Localize.CurrentLanguage.PTT_Error;
        PttButtonState = true;
        _errorCode = code;
    }

    public virtual void CancelListenerTalk()
    {
    }

    /// <summary>
    /// Draws the idle button for the current mode. With a live session it starts the hang-up timer
    /// and stops here while TalkState is null.
    /// </summary>
    public void PTTState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerWaiting();
            if (AppData.PTTData.PTTSessionId != -1)
            {
                StartHangUpTimer();
                if (AppData.TalkState == null)
                    return; //иначе приводит к сбросу полностью PTT SIP во временных состояниях.
            }
            CancelListenerTalk();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.PTT;
            SetButtonSelect = SelectImageType.Bg;
            var tempPTTState = AppData.PTTData.PTTMode;
            if (AppData.PTTData.PTTSessionId != -1)
                tempPTTState = PTTType.PTT; //если есть сессия просто ставим в правильное положение
            // A non-empty caption from the register service overrides the localized text in the
            // GsmCall, PTT and RTT cases.
            var tempPTT = AppData.CurrentRegisterService.PTTCaption;
            switch (tempPTTState)
            {
                case PTTType.GsmCall:
                    {
                        // Example: no caption and phone number 123 gives "<Call>: 123" using the
                        // localized word.
                        PTTText = !string.IsNullOrEmpty(tempPTT) ? tempPTT : (Localize.CurrentLanguage.Call + ": " + AppData.PTTData.PhoneNumber);
                        PttButtonState = true;
                    }
                    break;
                case PTTType.PTT:
                    {
                        // A muted microphone wins over every other PTT look and leaves the button
                        // disabled.
                        if (!MainControllersBase.MicStateValue)
                        {
                            MicrofoneOffState();
                            return;
                        }
                        string _pTTText = !string.IsNullOrEmpty(tempPTT) ? tempPTT : Localize.CurrentLanguage.PTT_PTT;
                        // In silent mode the button shows Disabled and is not enabled; DisablePTT
                        // then switches to Disable if there is no internet.
                        PTTText = AppData.SilentMode ? Localize.CurrentLanguage.PTT_Disabled : _pTTText;
                        PttButtonState = !AppData.SilentMode;
                        DisablePTT();
                    }
                    break;
                case PTTType.RTT:
                    {
                        // RTT only changes the text; colour and enabled flag stay as set above.
                        PTTText = !string.IsNullOrEmpty(tempPTT) ? tempPTT : Localize.CurrentLanguage.Alarm_CallAlert;
                    }
                    break;
                // SipCal keeps the current text and only checks the microphone and connectivity.
                case PTTType.SipCal:
                    {
                        if (!MainControllersBase.MicStateValue)
                        {
                            MicrofoneOffState();
                            return;
                        }
                        DisablePTT();
                    }
                    break;
                default:
                    break;
            }
        });
    }

    /// <summary>
    /// Work runs inside OnMainThread, so it has no effect unless a subclass runs the action.
    /// </summary>
    protected virtual void ListenerState(string userName, bool voiceState = true)
    {

        TryCatchMethod.ActionTryCatch(() =>
        {
            OnMainThread(() =>
            {
                StopHangUpTimer();
                StopTimerWaiting();
                // The incoming tone plays only when entering Listener from another state, not when
                // a listener's name is redrawn.
                if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
                    PlayIncomingTalk();
                // Remembered so VoiceCallCancel's group retry can redraw the same listener.
                _userNameListener = userName;
                AppData.TalkState = false;
                // Clears any pending ON/OFF message so its late acknowledgement no longer matches.
                AppData.PTTData.LastMessage.MessageId = -1;
                AppData.PTTData.LastMessage.State = false;
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                SetButtonSelect = SelectImageType.Yellow;
                PTTText = userName;
                // With the microphone off, the enabled flag is left as it was.
                if (MainControllersBase.MicStateValue)
                    PttButtonState = true;
                if (AppData.PttExtentionSourse.CurrentMode != CallMode.broadcast)
                    AppData.RTTWaiteDispatcher = false;
            });
        });
    }

    /// <summary>
    /// Gray, disabled button; reached from StateControll(Disable) when a session exists or the mode
    /// is PTT or SipCal.
    /// </summary>
    protected void DisableState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerWaiting();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Disable;
            SetButtonSelect = SelectImageType.Gray;
            PTTText = Localize.CurrentLanguage.PTT_Disabled;
            PttButtonState = false;
        });
    }
    protected virtual void StopTimerWaiting()
    {
    }

    protected virtual void StartTimerWaiting()
    {
    }

    /// <summary>
    /// Shown after an OFF message is sent, while its acknowledgement is pending. Disable,
    /// MicrofoneOff and Listener are not overwritten, nor is any state while TalkState is null.
    /// </summary>
    private void WaitingState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable && AppData.PTTData.CurrentStateButton != ButtonTypeState.MicrofoneOff && AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener && AppData.TalkState != null)
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Waiting;
                SetButtonSelect = SelectImageType.Blue;
                PTTText = Localize.CurrentLanguage.PTT_Waiting;
                PttButtonState = false;
                StartTimerWaiting();
            }
        });
    }

    /// <summary>
    /// Like WaitingState but also leaves Talk alone, and keeps the button enabled so a release is
    /// still received.
    /// </summary>
    private void ConnectionState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable && AppData.PTTData.CurrentStateButton != ButtonTypeState.MicrofoneOff && AppData.PTTData.CurrentStateButton != ButtonTypeState.Talk && AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener && AppData.TalkState != null)
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Connection;
                SetButtonSelect = SelectImageType.Blue;
                PTTText = Localize.CurrentLanguage.PTT_Connecting;
                PttButtonState = true;
            }
        });
    }
    protected virtual void StartHangUpTimer()
    {
    }

    protected virtual void StopHangUpTimer()
    {
    }

    /// <summary>
    /// If the press ended or the session is gone, the talk is cancelled instead.
    /// </summary>
    protected virtual void TalkTimer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!_buttonPress || AppData.PTTData.PTTSessionId == -1)
            {
                VoiceCallCancel();
                return;
            }
            // This END notice carries order -1, so VoiceCallInfo processes it whatever the message
            // ordering, clearing any deferred listener and leaving Listener state.
            MessageKeyType userKey = new MessageKeyType { TypeUser = TypeSwich.Radio, UniqueKey = "", UserName = Localize.CurrentLanguage.PTT_Unknown };
            EventManager.VoiceCallEvent(VoiceCallType.END, userKey, AppData.PTTData.PTTSessionId, -1, false);
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;

            SetButtonSelect = SelectImageType.Green;
            PTTText = Localize.CurrentLanguage.PTT_Talk;
            PttButtonState = true;
        });
    }

    /// <summary>
    /// Marks Talk first, then unmutes the session, plays the talk tone and stops the hang-up and
    /// waiting timers.
    /// </summary>
    public virtual void TalkState()
    {
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;
        AppData.TalkState = true;
        UnMuteOutgoingSession();
        PlayTalk();
        StopHangUpTimer();
        StopTimerWaiting();
    }

    protected virtual void UnMuteOutgoingSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
                return;
            UnMuteMic();
        });
    }
    public virtual void StopTalkStateTimer()
    {
    }


    /// <summary>
    /// Does nothing when there is no session; otherwise clears Mute on the session's invite entry.
    /// </summary>
    protected virtual void UnMuteMic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
                return;
            ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Mute = false;
        });
    }

    protected virtual void MuteMic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Also skipped when optimization is on and the session is broadcast.
            if ((AppData.PTTData.PTTSessionId == -1) || (AppData.EnableOptimize && AppData.PTTData.CurrentMode == CallMode.broadcast))
                return;
            ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Mute = true;
        });
    }

    /// <summary>
    /// Connectivity loss only disables an idle button (no session, PTT or None); Talk and Listener
    /// are left alone. StateControll may redirect Disable back to PTT for modes other than PTT and
    /// SipCal.
    /// </summary>
    protected void InternetProblemShow()
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.CurrentStateButton == ButtonTypeState.PTT || AppData.PTTData.CurrentStateButton == ButtonTypeState.None)
                    StateControll(ButtonTypeState.Disable);
            });
        });
    }

    /// <summary>
    /// Restores the idle button when there is no session or the button was disabled or unset.
    /// </summary>
    protected void InternetProblemHide()
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.CurrentStateButton == ButtonTypeState.Disable || AppData.PTTData.CurrentStateButton == ButtonTypeState.None)
                {
                    StateControll(ButtonTypeState.PTT);
                }
            });
        });
    }

    /// <summary>
    /// DisablePTT runs first so that, if it switched to Disable while offline, the MicrofoneOff
    /// look set after it still wins.
    /// </summary>
    private void MicrofoneOffState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            DisablePTT();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.MicrofoneOff;
            SetButtonSelect = SelectImageType.Gray;
            PttButtonState = false;
            PTTText = Localize.CurrentLanguage.PTT_MicOFF;
        });
    }
    /// <summary>
    /// Arms the session watchdog, draws the idle state, then clears the click flag.
    /// </summary>
    protected virtual void InitLogic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            CreateSession();
            PTTState();
            _clickedPTT = false;
        });
    }


    /// <summary>
    /// Press path; pressButton is false when StateControll or VoiceCallCancel re-enter it without a
    /// user press.
    /// </summary>
    protected void VoiceCall(bool pressButton = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // PttButtonState is always true in the base class, so this check only bites when a
            // subclass overrides it.
            if (!AppData.SIPInitialized || !PttButtonState || !AppData.InternetConnection)
                return;
            // A broadcast session cannot be talked on.
            if ((AppData.PTTData.PTTSessionId != -1) && ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId) && ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CurrentMode == CallMode.broadcast)
                return;
            // A real press in silent mode drops the press and sets TalkState to null, which makes
            // SendPTTMessage return -1 until TalkState is set again.
            if (pressButton && AppData.SilentMode)
            {
                _buttonPress = false;
                AppData.TalkState = null;
                TalkDebug("VoiceCall first talk null");
                return;
            }
            // While waiting or connecting, a repeated call is ignored unless the button is held or
            // a session already exists.
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Waiting || AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection)
            {
                if (!_buttonPress && AppData.PTTData.PTTSessionId == -1)
                    return;
            }
            StateControll(ButtonTypeState.Connection);

            if (pressButton)
                _buttonPress = true;
            // With no session the invite is addressed to AppData.AllUserKey instead of the current
            // source.
            var userKey = new MessageKeyType { TypeUser = AppData.PttExtentionSourse.CurrentType, UniqueKey = AppData.PttExtentionSourse.UniqueKey, UserName = AppData.PttExtentionSourse.Name };
            if (AppData.PTTData.PTTSessionId == -1)
                userKey = AppData.AllUserKey;
            CreateInviteExtension(userKey);
            _clickedPTT = true;
            // Clears any remote talker deferred while an earlier ON message was pending.
            WaiteUserListener = null;
            // No session: open a call, with TalkState null marking the transition until connect.
            // Existing session: send pttState=ON instead.
            if (AppData.PTTData.PTTSessionId == -1)
            {
                if (!AppData.SilentMode)
                {
                    AppData.MakeCallPTT = true;
                    AppData.TalkState = null;
                    MakeCallPTT(AppData.Adress);
                    ResetExtensionHeader();
                }
                else
                    StateControll(ButtonTypeState.PTT);
            }
            else
                SendPTTMessage(true);
        });
    }

    protected virtual void CancellTalk()
    {
    }

    /// <summary>
    /// Release path. Clears the press flag, then either retries as listener or ends the talk and
    /// sends OFF.
    /// </summary>
    protected void VoiceCallCancel()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _buttonPress = false;
            // Group case only: with no session and a last error code of 486, the button returns to
            // Listener under the remembered name, the error is cleared, and the call is restarted
            // without a press before OFF is sent.
            if (AppData.PTTData.PTTSessionId == -1 && _errorCode == 486 && AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                StateControll(ButtonTypeState.Listener, _userNameListener);
                _errorCode = 0;
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                VoiceCall(false);
                SendPTTMessage(false);
                return;
            }
            // The talk-end hook and tone only run if the button was actually in Talk.
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
            {
                CancellTalk();
                PlayOutgoingTransmissionTone();
            }
            StateControll(ButtonTypeState.CancelTalk);
            if (AppData.PTTData.PTTSessionId != -1)
            {
                // While listening to a non-group source no OFF is sent, because this side was not
                // transmitting.
                if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener || AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                    SendPTTMessage(false);
            }
        });
    }
    /// <summary>
    /// Holds a remote talker whose ON arrived while our own ON was pending, plus the id of that
    /// pending ON message.
    /// </summary>
    UserListener _waiteUserListener = new UserListener();

    protected string _userNameListener = "";

    /// <summary>
    /// Any assignment, including null, also resets MessageCancellId to -1.
    /// </summary>
    private MessageKeyType WaiteUserListener
    {
        get { return _waiteUserListener.WaiteUserListener; }
        set
        {
            _waiteUserListener.WaiteUserListener = value;
            _waiteUserListener.MessageCancellId = -1;
        }
    }

    /// <summary>
    /// If our ON message is still pending (LastMessage.State true), the remote talker is stored for
    /// OnSendMessageFailure to replay; otherwise Listener is shown at once.
    /// </summary>
    private void PTTONIncoming(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.LastMessage.State)
            {
                WaiteUserListener = userKey;
                return;
            }
            WaiteUserListener = null;
            StateControll(ButtonTypeState.Listener, userKey.UserName);
        });
    }
    /// <summary>
    /// Handles remote ON/OFF/VIDEO/END notices. Those for other sessions are ignored.
    /// </summary>
    private void VoiceCallInfo(VoiceCallType pttState, MessageKeyType userKey, long sessionId, long orderValue, bool lockPTT)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.PTTSessionId != sessionId)
                return;
            // Out-of-order notices with a non-negative order are dropped; a negative order, such
            // as -1 from TalkTimer, is always processed.
            var lastMessage = ParseInfo.AddMessageOrder(sessionId, orderValue);
            if (!lastMessage && (orderValue >= 0))
                return;
            if (string.IsNullOrEmpty(AppData.PttExtentionSourse.Name))
                AppData.PttExtentionSourse.Name = userKey.UserName;
            AppData.PttExtentionSourse.PTTInited = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Any non-VIDEO notice in a video call downgrades the session and PTT mode to
                // duplex.
                if (AppData.PTTData.CurrentMode == CallMode.videoCall && pttState != VoiceCallType.VIDEO)
                {
                    ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CurrentMode = CallMode.duplex;
                    AppData.PTTData.CurrentMode = CallMode.duplex;
                }
            });
            AppData.PTTData.LockedPTT = lockPTT;
            if (pttState == VoiceCallType.ON || pttState == VoiceCallType.VIDEO)
            {
                PTTONIncoming(userKey);
                return;
            }
            // An OFF or END ends any deferred listener and returns a Listener button to idle.
            WaiteUserListener = null;
            switch (AppData.PTTData.CurrentStateButton)
            {
                case ButtonTypeState.Listener:
                    StateControll(ButtonTypeState.CancelListener);
                    break;
                case ButtonTypeState.Talk:
                    break;
                default:
                    break;
            }
            // For groups CancelListener runs regardless of the current state, so a group listener
            // gets it twice.
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                StateControll(ButtonTypeState.CancelListener);
        });
    }


    /// <summary>
    /// Only acts when offline, switching to Disable; online it leaves the state unchanged.
    /// </summary>
    private void DisablePTT()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.InternetConnection)
            {
                StateControll(ButtonTypeState.Disable);
                return;
            }
        });
    }

    /// <summary>
    /// Ignores closes for other sessions. Because the id is reset to -1 first, StateControll(PTT)
    /// redraws the idle state directly.
    /// </summary>
    protected virtual void InviteClosed(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            OnMainThread(() =>
            {
                if (AppData.PTTData.PTTSessionId != sessionId)
                    return;
                
                AppData.TalkState = false;
                AppData.PTTData.PTTSessionId = -1;
                AppData.MakeCallPTT = false;
                StateControll(ButtonTypeState.PTT);
            });
        });
    }

    /// <summary>
    /// Hangs up and redraws idle before the error; ErrorState then shows the error only if the
    /// button is still held.
    /// </summary>
    protected virtual void CallFailure(long sessionId, string reason, int code)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
                return;
            ClosseSession();
            StateControll(ButtonTypeState.Error, "", reason, code);
        });
    }


    protected virtual void StartTimerRTT()
    {
    }

    protected virtual void StopTimerRTT()
    {
    }

    /// <summary>
    /// The RTT timer starts for any session, before the session filter.
    /// </summary>
    protected virtual void CallConnected(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StartTimerRTT();
            if (AppData.PTTData.PTTSessionId != sessionId)
                return;
            // While listening a connect changes nothing. Otherwise a held button goes to Talk, and
            // a button released before the connect sends OFF at once.
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
            {
                AppData.TalkState = true;
                if (_buttonPress)
                {
                    StateControll(ButtonTypeState.Talk);
                }  
                else
                    SendPTTMessage(false);
            }
        });
    }

    protected virtual void CancelListener()
    {

    }

    /// <summary>
    /// Central dispatcher mapping a requested state onto drawing and call actions, taking into
    /// account whether a session exists and the current button state. The talk-state timer is
    /// stopped on every call.
    /// </summary>
    protected void StateControll(ButtonTypeState state, string userName = "", string reason = "", int code = 0)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTalkStateTimer();
            switch (state)
            {
                case ButtonTypeState.PTT:
                    {
                        // With a session, a PTT request only re-enters Talk or redraws a named
                        // Listener; otherwise nothing changes.
                        if (AppData.PTTData.PTTSessionId != -1)
                        {
                            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
                            {
                                TalkState();
                                return;
                            }
                            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener && !string.IsNullOrEmpty(userName))
                            {
                                ListenerState(userName, false);
                                return;
                            }
                            return;
                        }
                        PTTState();
                    }
                    break;
                case ButtonTypeState.Listener:
                    {
                        // Listener is only drawn with a session, but the RTT timer starts in both
                        // cases.
                        if (AppData.PTTData.PTTSessionId != -1)
                            ListenerState(userName, true);
                        StartTimerRTT();
                    }
                    break;
                case ButtonTypeState.Disable:
                    {
                        // Without a session, GsmCall and RTT modes are not disabled; the recursive
                        // PTT request then redraws the idle state.
                        if (AppData.PTTData.PTTSessionId != -1 || AppData.PTTData.PTTMode == PTTType.PTT || AppData.PTTData.PTTMode == PTTType.SipCal)
                            DisableState();
                        else
                        {
                            StateControll(ButtonTypeState.PTT);
                        }
                    }
                    break;
                case ButtonTypeState.Talk:
                    StartTimerRTT();
                    // If the press has ended or there is no session, the idle state is redrawn and
                    // VoiceCall(false) starts connecting again.
                    if (_buttonPress && AppData.PTTData.PTTSessionId != -1)
                        TalkState();
                    else
                    {
                        PTTState();
                        VoiceCall(false);
                    }
                    break;
                case ButtonTypeState.Connection:
                    StartTimerRTT();
                    ConnectionState();
                    break;
                case ButtonTypeState.Waiting:
                    StartTimerRTT();
                    WaitingState();
                    break;
                case ButtonTypeState.Error:
                    ErrorState(reason, code);
                    break;
                case ButtonTypeState.CancelListener:
                    StartTimerRTT();
                    if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable)
                        PTTState();
                    CancelListener();
                    break;
                case ButtonTypeState.CancelTalk:
                    {
                        StartTimerRTT();
                        // Acts when not listening, or when listening with our ON message still
                        // pending (MessageId set and State true).
                        if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener || (AppData.PTTData.LastMessage.MessageId != -1 && AppData.PTTData.LastMessage.State && AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener))
                        {
                            var tempSessionId = AppData.PTTData.PTTSessionId;
                            if (tempSessionId != -1)
                            {
                                // Precedence is (known and connected) or group: in that case the
                                // press flag is kept; otherwise it is cleared after redrawing.
                                if (ParseInfo.ListInviteInfo.ContainsKey(tempSessionId) && ParseInfo.ListInviteInfo[tempSessionId].Connected || AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                                {
                                    PTTState();
                                    break;
                                }
                            }
                            PTTState();
                            _buttonPress = false;
                        }
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// Matches the acknowledgement against the pending message and current session.
    /// </summary>
    private void OnSendMessageSuccess(long sessionId, long messageId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.LastMessage.MessageId == messageId && AppData.PTTData.PTTSessionId == sessionId)
            {
                // ON acknowledged: still held means Talk; released meanwhile means CancelTalk and
                // an immediate OFF, which replaces the pending message.
                if (AppData.PTTData.LastMessage.State)
                {
                    AppData.TalkState = true;
                    if (_buttonPress)
                    {
                        StateControll(ButtonTypeState.Talk);
                        AppData.PTTData.LastMessage.MessageId = -1;
                        AppData.PTTData.LastMessage.State = false;
                    }
                    else
                    {
                        StateControll(ButtonTypeState.CancelTalk);
                        SendPTTMessage(false);
                    }
                    WaiteUserListener = null;
                }
                else
                {
                    AppData.TalkState = false;
                    StateControll(ButtonTypeState.CancelTalk);
                    AppData.PTTData.LastMessage.MessageId = -1;
                    AppData.PTTData.LastMessage.State = false;
                }
            }
            else
            {
                TalkDebug("ERROR PTTData.LastMessage.MessageId= messageId=" + AppData.PTTData.LastMessage.MessageId.ToString() + "   " + messageId.ToString());
                // A stale acknowledgement only clears TalkState when nothing is pending on this
                // session.
                if (AppData.PTTData.LastMessage.MessageId == -1 && AppData.PTTData.PTTSessionId == sessionId)
                    AppData.TalkState = false;
            }
        });
    }

    /// <summary>
    /// Only the pending message on the current session counts; TalkState ends false whenever this
    /// branch runs.
    /// </summary>
    private void OnSendMessageFailure(long sessionId, long messageId, string reason, int code)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            TalkDebug("OnSendMessageFailure");
            if ((AppData.PTTData.LastMessage.MessageId != -1) && (AppData.PTTData.PTTSessionId == sessionId) && (AppData.PTTData.LastMessage.MessageId == messageId))
            {
                // Without a deferred talker the error is shown (only if still held) and the
                // pending id cleared; a failed OFF is resent, while a failed ON clears the ON
                // flag.
                if (WaiteUserListener == null)
                {
                    StateControll(ButtonTypeState.Error, "", reason, code);
                    AppData.PTTData.LastMessage.CSeq = string.Empty;
                    AppData.PTTData.LastMessage.MessageId = -1;
                    TalkDebug("OnSendMessageFailure _waiteUserListener=null  state=" + AppData.PTTData.LastMessage.State.ToString());

                    if (!AppData.PTTData.LastMessage.State)
                    {
                        AppData.TalkState = false;
                        SendPTTMessage(false);
                    }
                    else
                    {
                        AppData.TalkState = null;
                        AppData.PTTData.LastMessage.State = false;
                    }
                }
                else
                {
                    // A deferred remote talker is shown as Listener instead of an error.
                    TalkDebug("OnSendMessageFailure _waiteUserListener!=null");
                    AppData.PTTData.LastMessage.State = false;
                    PTTONIncoming(WaiteUserListener);
                }
                AppData.TalkState = false;
            }
        });
    }

    /// <summary>
    /// Returns -1 when a message is in flight (TalkState null), when OFF is requested in duplex or
    /// video mode, or on exception; -2 when ON is requested while already talking half-duplex; -3
    /// when the session has no invite entry; otherwise SendMessage's id.
    /// </summary>
    private long SendPTTMessage(bool state)
    {
        if (AppData.TalkState == null)
            return -1;
        if (!state)
        {
            if ((AppData.PTTData.CurrentMode == CallMode.duplex) || (AppData.PTTData.CurrentMode == CallMode.videoCall))
                return -1;
        }
        // TalkState is non-null here, so .Value cannot throw. If still held, Talk is entered
        // again; if released, the state is reset and cancelled.
        if (state && AppData.TalkState.Value && AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
        {
            if (_buttonPress)
            {
                TalkState();
            }
            else
            {
                TalkDebug("SendPTTMessage!!!!! ");
                PTTState();
                VoiceCallCancel();
            }
            return -2;
        }
        var msgID = -1L;
        try
        {
            if (!ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                return -3;
            AppData.PTTData.LastMessage.MessageId = -1;
            AppData.PTTData.LastMessage.State = state;
            AppData.PTTData.LastMessage.CSeq = string.Empty;
            var callId = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CallId;
            // An OFF request shows Waiting before sending.
            if (!state)
                StateControll(ButtonTypeState.Waiting);
            // If adding the Call-ID header throws, it is modified instead when a Call-ID exists.
            try
            {
                AddExtensionHeader(-1, "Call-ID", callId);
            }
            catch
            {
                if (!string.IsNullOrEmpty(callId))
                    ModifyExtensionHeader(-1, "Call-ID", callId);
            }

            // Example body for ON with no GPS or battery text:
            // "extention=voiceCall\r\npttState=ON\r\n".
            var pttState = state ? "pttState=ON" : "pttState=OFF";
            string messageBody = "extention=voiceCall\r\n";
            messageBody += pttState + "\r\n";

            string gpsMessage = GetGPSMessage;
            if (!string.IsNullOrEmpty(gpsMessage))
                messageBody += gpsMessage;

            if (AppData.CurrentRegisterService.LowBattery)
                messageBody += BatteryStateInfo.MessageBattery;

            msgID = SendMessage(AppData.PTTData.PTTSessionId, "application", "mobile-extention", messageBody);
            AppData.PTTData.LastMessage.MessageId = msgID;
            ResetExtensionHeader();

            // A successful ON records its id as MessageCancellId; TalkState null marks the message
            // in flight until success or failure arrives. The base SendMessage returns -1, so the
            // battery message is reset.
            if (msgID >= 0)
            {
                if (state)
                    _waiteUserListener.MessageCancellId = msgID;
                TalkDebug("SendPTTMessage, messageId=" + msgID.ToString());
                AppData.TalkState = null;
            }
            else
                BatteryStateInfo.ResetMessage();
        }
        catch (Exception e)
        {
            TalkDebug("Exception=" + e.StackTrace);
            return -1;
        }
        return msgID;
    }

    /// <summary>
    /// Stops the watchdog, hangs up the current session, clears the id and redraws idle.
    /// </summary>
    private void ClosseSession(bool forcibly = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerSession();
            HangUpCallBySessionId(AppData.PTTData.PTTSessionId);
            AppData.PTTData.PTTSessionId = -1;
            PTTState();
        });
    }

    /// <summary>
    /// Going to the background while talking ends the transmission.
    /// </summary>
    private void DidEnterBackground()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
                VoiceCallCancel();
        });
    }

    private void Reconnect()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ClosseSession(true);
        });
    }

    /// <summary>
    /// Idle redraws the button only when idle or without a session; Offhook drops the PTT session.
    /// Other values are ignored.
    /// </summary>
    private void PhoneCallEvent(PhoneCall state)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (state)
            {
                case PhoneCall.Idle:
                    {
                        if (AppData.PTTData.CurrentStateButton == ButtonTypeState.PTT || AppData.PTTData.PTTSessionId == -1)
                            PTTState();
                    }
                    break;
                case PhoneCall.Offhook:
                    {
                        ClosseSession(true);
                    }
                    break;
            }
        });
    }


    /// <summary>
    /// The base runs nothing, so every action passed here is dropped unless a subclass runs it.
    /// </summary>
    public virtual void OnMainThread(Action action)
    {
    }

    public virtual void TalkDebug(string s)
    {
    }

    /// <summary>
    /// Last error code from ErrorState, checked and reset to 0 by VoiceCallCancel's group retry.
    /// </summary>
    protected int _errorCode;

    /// <summary>
    /// Arms the liveness watchdog for a live non-group session, but only if a SessionLivePTT object
    /// already exists; after StopTimerSession sets it to null this returns early.
    /// </summary>
    public void CreateSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if ((AppData.PTTData.PTTSessionId < 0) || AppData.PttExtentionSourse.CurrentType == TypeSwich.Group || PTTControllerBase.SessionLivePTT == null)
                return;
            if (PTTControllerBase.SessionLivePTT.TimeState != null)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    PTTControllerBase.SessionLivePTT.TimeState?.Change(-1, -1);
                    PTTControllerBase.SessionLivePTT.TimeState?.Dispose();
                });
            }
            // One-shot System.Threading.Timer: fires once after 8000 ms (period -1 disables
            // repeats) on a thread-pool thread.
            var timeState = new System.Threading.Timer(obj =>
            {
                SessionTimerElapsed();
            }, null, 8000, -1);
            PTTControllerBase.SessionLivePTT.TimeState = timeState;
            PTTControllerBase.SessionLivePTT.ID = AppData.PTTData.PTTSessionId;
        });
    }

    public virtual void HangUp(long sessionId)
    {
    }

    /// <summary>
    /// Watchdog tick. A session is dropped when the flag saved on the previous tick and the current
    /// TLS state are both false. Example: TLS up, then down: tick 1 saves true, tick 2 sees true
    /// and saves false, tick 3 sees false with TLS still down and times out.
    /// </summary>
    public void SessionTimerElapsed()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != -1 && PTTControllerBase.SessionLivePTT != null && PTTControllerBase.SessionLivePTT.TimeState != null)
            {
                if (!PTTControllerBase.SessionLivePTT.State && !RedundancyConnection.TLSState)
                {
                    // The object is dropped before the hang-up so later ticks or CreateSession
                    // calls do nothing.
                    StopTimerSession();
                    PTTControllerBase.SessionLivePTT = null;
                    OnMainThread(() =>
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            HangUp(AppData.PTTData.PTTSessionId);
                            // Raises InviteFailure with reason "Session Timeout" and code 504, so
                            // CallFailure runs as for any failure.
                            EventManager.InviteFailure?.Invoke(AppData.PTTData.PTTSessionId, "Session Timeout", 504);
                        });
                    });
                }
                else
                {
                    // Saves the current TLS state for the next tick and re-arms the one-shot timer
                    // for another 8000 ms.
                    PTTControllerBase.SessionLivePTT.State = RedundancyConnection.TLSState;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        PTTControllerBase.SessionLivePTT.TimeState?.Change(-1, -1);
                    });
                    PTTControllerBase.SessionLivePTT.TimeState?.Change(8000, -1);
                }

            }
        });
    }

    /// <summary>
    /// Disarms and disposes the timer, then drops the shared object even if it had no timer.
    /// </summary>
    public void StopTimerSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (PTTControllerBase.SessionLivePTT != null && PTTControllerBase.SessionLivePTT.TimeState != null)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    PTTControllerBase.SessionLivePTT.TimeState?.Change(-1, -1);
                    PTTControllerBase.SessionLivePTT.TimeState?.Dispose();
                });
            }
            PTTControllerBase.SessionLivePTT = null;
        });
    }

    public virtual void ResetExtensionHeader()
    {
        return;
    }

    public virtual void PlayOutgoingTransmissionTone()
    {
    }

    /// <summary>
    /// Base returns -1, so without an override SendPTTMessage never records a sent message.
    /// </summary>
    public virtual long SendMessage(long id, string mimeType, string subMimeType, string message)
    {
        return -1;
    }

    public virtual void ClearModifyHeaders()
    {
    }

    public virtual void ClearAddExtensionHeaders()
    {
    }

    public virtual void HangUpCallBySessionId(long sessionId)
    {
    }

    /// <summary>
    /// Base returns -1 without throwing, so the ModifyExtensionHeader fallback is not reached.
    /// </summary>
    public virtual long AddExtensionHeader(long sessionId, string headerName, string headerValue)
    {
        return -1;
    }

    public virtual long ModifyExtensionHeader(long sessionId, string headerName, string headerValue)
    {
        return -1;
    }

    public virtual void PlayIncomingTalk()
    {

    }
    public virtual void PlayErorr()
    {
    }

    public virtual string PTTText
    {
        set
        {
            return;
        }
    }

    public virtual void CreateInviteExtension(MessageKeyType userInfo)
    { }

    /// <summary>
    /// Base only marks Connection; a subclass places the actual call.
    /// </summary>
    public virtual void MakeCallPTT(string callee)
    {
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Connection;
    }

    /// <summary>
    /// Base always reports enabled and ignores writes.
    /// </summary>
    public virtual bool PttButtonState
    {
        get { return true; }
        set { return; }
    }

    public virtual void PlayTalk()
    {
    }


    public virtual SelectImageType SetButtonSelect
    {
        set { return; }
    }
}
