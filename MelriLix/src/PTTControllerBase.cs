/*
 * Runs the push-to-talk call screen: it turns button and hardware-key presses into calls, talk
 * requests and hang-ups, and turns call events back into button states and labels. Static delegate
 * slots are bound to EventManager events by setters that detach the old handler first; InitEvent
 * attaches them and UnscribeEvent detaches them. A press reaches VoiceCall or VoiceCallCancel,
 * which either place a new call through MakeCallPTT or send a "pttState=ON/OFF" message over the
 * current session through SendPTTMessage. Message replies, invite events and remote talk notices
 * all feed StateControll, which picks a state method that writes the shared AppData.PTTData fields
 * (PTTSessionId -1 means no session) and the view properties. Several System.Threading timers fire
 * off the UI thread and hand their view work to OnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Collections.Concurrent;

/// <summary>
/// Most virtual members below have empty bodies or fixed returns (OnMainThread, SendMessage,
/// GetIco, the text and alpha setters). The base logic therefore reaches the screen, the SIP stack
/// and the map only through a subclass that overrides them. Until one does, SendMessage returns -1
/// and PttButtonState reads true.
/// </summary>
public class PTTControllerBase
{
    public static int MinVolValue = 25;
    /// <summary>
    /// Shared by every controller instance. While it is true and the service profile's
    /// InitializeCall is false, a press sends SendRTT instead of starting a call (ButtonDown,
    /// ButtonUp, HardPTTClick, DisablePTT, SetButton). ListenerState and an unlocked group in
    /// InitLogic clear it. ClosseSession and an END notice in VoiceCallInfo set it again.
    /// </summary>
    public static bool CallLocked = true;
    public static int SessionTimeOut = 10000;
    /// <summary>
    /// Read once by InitLogic: when false and the group has a last speaker, the screen opens
    /// straight into listener state. InitLogic resets it to false at its end, so the flag covers a
    /// single opening.
    /// </summary>
    public static bool PTTHardClick = false;
    /// <summary>
    /// Holds the liveness record for the current non-group session. CreateSession stores an
    /// 8-second one-shot timer and the session id in it, SessionTimerElapsed checks and re-arms it,
    /// and StopTimerSession disposes the timer and nulls the record. CreateSession does nothing
    /// while it is null.
    /// </summary>
    public static SessionStateType SessionLivePTT;
    public PTTControllerBase()
    {
    }
    /// <summary>
    /// Both names are cleared at the start of every UpdateUserInfo pass and filled only for groups,
    /// taken from the group list entry when one exists and from the PTT source otherwise.
    /// </summary>
    protected string _serverName = "";
    protected string _groupName = "";
    /// <summary>
    /// Deferred close request. ErrorState sets it for code 603 and for every code it does not list.
    /// CloseByError, called from PTTState and DisableState, consumes it once, so the session closes
    /// on the next return to idle or disabled, not inside the error handler.
    /// </summary>
    protected bool _closeSession;
    /// <summary>
    /// True while the user holds the talk button, or has latched it in PTTModeType.One. Several
    /// replies act on it: CallConnected and OnSendMessageSuccess go to Talk only if it is still
    /// true, and otherwise send OFF at once because the user released during setup.
    /// </summary>
    protected bool _buttonPress;

    /// <summary>
    /// Call id plus source type of the last incoming listener session. Together with _clickedPTT it
    /// decides whether SendMissedPTT posts a not-answered notice. ButtonBackClick and
    /// ClosePttWindow clear it.
    /// </summary>
    protected string _missedPTTSource;
    protected bool _clickedPTT;
    /// <summary>
    /// Guards the window teardown so that ViewWillDisappear and ClosePttWindow run it only once.
    /// UpdateColor and the auto-close timer also check it and do nothing once the window counts as
    /// closed. VoiceCall and ViewDidAppear clear it.
    /// </summary>
    protected bool _closedPttWindow;

    protected DateTime _lastClickChangeCam = AppData.DataTimeNow;

    protected int _indexReconnect;
    /// <summary>
    /// Set by CallConnected and by InitLogic when it finds a connected group. ReconnectGroup
    /// retries a failed group call only when it is true, so a group that never connected is not
    /// redialled.
    /// </summary>
    protected bool _connected;

    /// <summary>
    /// Records that a press started an action, so the matching release in ButtonUp or HardPTTClick
    /// knows whether it has something to cancel.
    /// </summary>
    protected bool buttonDownClicked;
    /// <summary>
    /// The last remote speaker from ListenerState. It is shown as the sender label and reused when
    /// VoiceCallCancel rejoins a group after error 486.
    /// </summary>
    protected MessageKeyType _userNameListener;
    /// <summary>
    /// Last code stored by ErrorState. VoiceCallCancel looks only for 486 on a group with no
    /// session, and resets it to 0 after acting on it.
    /// </summary>
    protected int _errorCode;
    protected bool _mapReady;

    /// <summary>
    /// One-shot timer from HideError. After 3 s it returns the button from Error to the idle PTT
    /// state.
    /// </summary>
    protected Timer _erorrTimer;
    /// <summary>
    /// One-shot timer from StartTimerWaiting. It calls SessionTimerElapsed after 10 s while a call
    /// is being placed, or after 4 s while a message reply on an open session is awaited.
    /// </summary>
    protected Timer _waitingTimer;
    /// <summary>
    /// Periodic 1-second timer that refreshes the duplex or video call duration. Its being non-null
    /// also serves as the sign that a duplex call is running: ChangeLocalRemote forces the local
    /// video to the main view without it, and StartTimerDuplexVideoCall starts it only once.
    /// </summary>
    protected Timer _duplexTimer;
    /// <summary>
    /// Time of the last press that LockedButton accepted; null until the first one.
    /// </summary>
    DateTime? Last;

    /// <summary>
    /// True between OnResume and OnPause on devices with a display. StartTimerAutoClosePTT starts
    /// no countdown while it is true in AutoClose_Bg mode, so auto-close only runs while the screen
    /// is in the background.
    /// </summary>
    bool _active;
    protected long _initVideoSession = -1;

    protected bool _isInitVideo;
    /// <summary>
    /// Which video fills the main view, true for local. Only ChangeLocalRemote writes it, apart
    /// from SetCamera clearing it while a duplex timer runs.
    /// </summary>
    protected bool _mainLocal;
    /// <summary>
    /// Timestamp for the 1-second debounce in ChangeLocalRemote.
    /// </summary>
    protected DateTime _lastClickLocalRemote = AppData.DataTimeNow;
    /// <summary>
    /// Start time for the duration text; StartTimerDuplexVideoCall sets it and DuplexWrite
    /// subtracts it from the current time.
    /// </summary>
    DateTime _startDuplex;
    /// <summary>
    /// Picks what the side buttons do: in duplex mode the left one toggles the speaker and the
    /// right one the microphone; otherwise they open messages or the call alert.
    /// </summary>
    protected bool _duplexMode;
    protected bool _recordVideo;
    protected Timer _timerNavigation;
    /// <summary>
    /// Race guard between PTTState and ListenerState. PTTState clears it before queueing its work
    /// and checks it inside the queued action, so a ListenerState call arriving between the two
    /// wins and the idle update is dropped.
    /// </summary>
    public bool listenState = true;
    /// <summary>
    /// ChangeSize toggles this between Fit and Fill; CheckDisplayScaling applies it.
    /// </summary>
    protected ScalingVideoType _scalingTypeVideo = ScalingVideoType.Fit;

    /// <summary>
    /// Hide-controls timer: 5 s after the last touch it hides the overlay buttons.
    /// </summary>
    Timer _timerHideButton;
    /// <summary>
    /// Auto-close timer: after IntervalAutoClose ms it calls AutoClosePTT on the main thread.
    /// </summary>
    Timer _timerAutoClose;

    #region Events
    /// <summary>
    /// Each static field holds the handler this class has currently attached to the matching
    /// EventManager event. Because they are static, all instances share them, and binding a handler
    /// from a new controller replaces the previous controller's handler instead of adding a second
    /// one.
    /// </summary>
    protected static Action<int, string> _queuedNumber;
    protected static Action _updateAction;
    protected static Action _keycodeSureAction;
    protected static Action _volumeChanged;
    protected static Action<bool> _locationPermissionAction;
    protected static Action _didEnterBackground;
    protected static Action<bool> _micPermision;
    protected static Action _buttonCloseClick;
    protected static Action _buttonAcceptClick;
    protected static Action<long> _onInviteIncomingEvent;
    protected static Action<long, string, int> _inviteFailure;

    protected static Action<bool, PTTModeType> _pTTHardButtonEvent;

    protected static Action _connectionProblem;
    protected static Action _connectionRestored;
    protected static Action<PhoneCall> _phoneCallAction;
    protected static Action _alarmAlertWindowOpend;
    protected static Action _reconnectEvent;

    protected static Action<long> _inviteConnected;

    protected static Action<MessageKeyType> _addRadioAction;
    protected static Action<MessageKeyType> _addDispatcherAction;
    protected static Action<MessageKeyType> _addGroupAction;
    protected static Action<long> _onInviteClosedEvent;
    protected static Action<List<string>> _addRadioActionList;

    protected static Action<long, long, string, int> _onSendMessageFailureEvent;
    protected static Action<long, long> _onSendMessageSuccessEvent;
    protected static Action<MessageKeyType> _duplexAnswered;

    protected static Action<long> _changeSessionCameraEvent;
    protected static Action<StreamVideoQualityType, bool, long> _changeSessionVideoQualityEvent;
    protected static Action<VoiceCallType, MessageKeyType, long, long, bool> _voiceCallEvent;

    /// <summary>
    /// Public slot for the next button-state notice. DTMFClick fills it with NewStateButton,
    /// StartTimerDuplexVideoCall invokes it with Talk when a call starts, and NewStateButton or
    /// UnscribeEvent clear it.
    /// </summary>
    public static Action<ButtonTypeState> NewStateButtonAction;

    #endregion Events

    /// <summary>
    /// Every setter below follows the same pattern: detach the handler stored in the field, attach
    /// the new value if it is not null, then store it. Assigning the same handler twice leaves one
    /// subscription, and assigning null only detaches.
    /// </summary>
    protected static Action<int, string> QueuedNumber
    {
        set
        {
            if (_queuedNumber != null)
            {
                EventManager.QueuedNumber -= _queuedNumber;
            }
            if (value != null)
            {
                EventManager.QueuedNumber += value;
            }

            _queuedNumber = value;
        }
    }

    /// <summary>
    /// Binds to EventManager.UpdateTable; InitEvent routes it to UpdateProfile so a profile refresh
    /// re-checks which call kinds are allowed.
    /// </summary>
    protected static Action UpdateAction
    {
        set
        {
            if (_updateAction != null)
            {
                EventManager.UpdateTable -= _updateAction;
            }
            if (value != null)
            {
                EventManager.UpdateTable += value;
            }

            _updateAction = value;
        }
    }

    protected static Action KeycodeSureAction
    {
        set
        {
            if (_keycodeSureAction != null)
            {
                EventManager.KeycodeSure -= _keycodeSureAction;
            }
            if (value != null)
            {
                EventManager.KeycodeSure += value;
            }

            _keycodeSureAction = value;
        }
    }

    protected static Action VolumeChanged
    {
        set
        {
            if (_volumeChanged != null)
            {
                EventManager.VolumeChanged -= _volumeChanged;
            }
            if (value != null)
            {
                EventManager.VolumeChanged += value;
            }

            _volumeChanged = value;
        }
    }

    protected static Action<bool> LocationPermissionAction
    {
        set
        {
            if (_locationPermissionAction != null)
            {
                EventManager.LocationPermissionAction -= _locationPermissionAction;
            }
            if (value != null)
            {
                EventManager.LocationPermissionAction += value;
            }

            _locationPermissionAction = value;
        }
    }

    protected static Action DidEnterBackgroundAction
    {
        set
        {
            if (_didEnterBackground != null)
            {
                EventManager.DidEnterBackground -= _didEnterBackground;
            }
            if (value != null)
            {
                EventManager.DidEnterBackground += value;
            }

            _didEnterBackground = value;
        }
    }

    protected static Action<bool> MicPermisionAction
    {
        set
        {
            if (_micPermision != null)
            {
                EventManager.MicPermision -= _micPermision;
            }
            if (value != null)
            {
                EventManager.MicPermision += value;
            }

            _micPermision = value;
        }
    }

    protected static Action ButtonCloseClick
    {
        set
        {
            if (_buttonCloseClick != null)
            {
                EventManager.ButtonCloseClick -= _buttonCloseClick;
            }
            if (value != null)
            {
                EventManager.ButtonCloseClick += value;
            }

            _buttonCloseClick = value;
        }
    }

    protected static Action ButtonAcceptClick
    {
        set
        {
            if (_buttonAcceptClick != null)
            {
                EventManager.ButtonAcceptClick -= _buttonAcceptClick;
            }
            if (value != null)
            {
                EventManager.ButtonAcceptClick += value;
            }

            _buttonAcceptClick = value;
        }
    }

    /// <summary>
    /// InitEvent routes incoming invites to OpenPtt, which turns the screen into listener mode for
    /// the new session.
    /// </summary>
    protected static Action<long> OnInviteIncomingEvent
    {
        set
        {
            if (_onInviteIncomingEvent != null)
            {
                EventManager.OnInviteIncomingEvent -= _onInviteIncomingEvent;
            }
            if (value != null)
            {
                EventManager.OnInviteIncomingEvent += value;
            }

            _onInviteIncomingEvent = value;
        }
    }

    protected static Action<long, string, int> InviteFailure
    {
        set
        {
            if (_inviteFailure != null)
            {
                EventManager.InviteFailure -= _inviteFailure;
            }
            if (value != null)
            {
                EventManager.InviteFailure += value;
            }

            _inviteFailure = value;
        }
    }

    protected static Action<bool, PTTModeType> PTTHardButtonEvent
    {
        set
        {
            if (_pTTHardButtonEvent != null)
            {
                EventManager.PTTHardButtonEvent -= _pTTHardButtonEvent;
            }
            if (value != null)
            {
                EventManager.PTTHardButtonEvent += value;
            }

            _pTTHardButtonEvent = value;
        }
    }

    /// <summary>
    /// ConnectionProblem, ConnectionRestored and DidEnterBackgroundAction are bound in
    /// ViewWillAppear, not in InitEvent.
    /// </summary>
    protected static Action ConnectionProblem
    {
        set
        {
            if (_connectionProblem != null)
            {
                EventManager.ConnectionProblem -= _connectionProblem;
            }
            if (value != null)
            {
                EventManager.ConnectionProblem += value;
            }

            _connectionProblem = value;
        }
    }


    protected static Action ConnectionRestored
    {
        set
        {
            if (_connectionRestored != null)
            {
                EventManager.ConnectionRestored -= _connectionRestored;
            }
            if (value != null)
            {
                EventManager.ConnectionRestored += value;
            }

            _connectionRestored = value;
        }
    }

    /// <summary>
    /// Binds to EventManager.PhoneCallEvent, whose name differs from the field's.
    /// </summary>
    protected static Action<PhoneCall> PhoneCallAction
    {
        set
        {
            if (_phoneCallAction != null)
            {
                EventManager.PhoneCallEvent -= _phoneCallAction;
            }
            if (value != null)
            {
                EventManager.PhoneCallEvent += value;
            }
            _phoneCallAction = value;
        }
    }

    protected static Action AlarmAlertWindowOpend
    {
        set
        {
            if (_alarmAlertWindowOpend != null)
            {
                EventManager.AlarmAlertWindowOpend -= _alarmAlertWindowOpend;
            }
            if (value != null)
            {
                EventManager.AlarmAlertWindowOpend += value;
            }
            _alarmAlertWindowOpend = value;
        }
    }

    protected static Action ReconnectEvent
    {
        set
        {
            if (_reconnectEvent != null)
            {
                EventManager.ReconnectEvent -= _reconnectEvent;
            }
            if (value != null)
            {
                EventManager.ReconnectEvent += value;
            }
            _reconnectEvent = value;
        }
    }

    protected static Action<long> InviteConnectedAction
    {
        set
        {
            if (_inviteConnected != null)
            {
                EventManager.InviteConnected -= _inviteConnected;
            }
            if (value != null)
            {
                EventManager.InviteConnected += value;
            }
            _inviteConnected = value;
        }
    }

    protected static Action<MessageKeyType> AddRadioAction
    {
        set
        {
            if (_addRadioAction != null)
            {
                EventManager.AddRadioAction -= _addRadioAction;
            }
            if (value != null)
            {
                EventManager.AddRadioAction += value;
            }
            _addRadioAction = value;
        }
    }

    protected static Action<MessageKeyType> AddDispatcherAction
    {
        set
        {
            if (_addDispatcherAction != null)
            {
                EventManager.AddDispatcherAction -= _addDispatcherAction;
            }
            if (value != null)
            {
                EventManager.AddDispatcherAction += value;
            }
            _addDispatcherAction = value;
        }
    }

    protected static Action<MessageKeyType> AddGroupAction
    {
        set
        {
            if (_addGroupAction != null)
            {
                EventManager.AddGroupAction -= _addGroupAction;
            }
            if (value != null)
            {
                EventManager.AddGroupAction += value;
            }
            _addGroupAction = value;
        }
    }

    protected static Action<long> OnInviteClosedAction
    {
        set
        {
            if (_onInviteClosedEvent != null)
            {
                EventManager.OnInviteClosedEvent -= _onInviteClosedEvent;
            }
            if (value != null)
            {
                EventManager.OnInviteClosedEvent += value;
            }
            _onInviteClosedEvent = value;
        }
    }

    protected static Action<List<string>> AddRadioActionList
    {
        set
        {
            if (_addRadioActionList != null)
            {
                EventManager.AddRadioActionList -= _addRadioActionList;
            }
            if (value != null)
            {
                EventManager.AddRadioActionList += value;
            }
            _addRadioActionList = value;
        }
    }

    protected static Action<long, long, string, int> OnSendMessageFailureEvent
    {
        set
        {
            if (_onSendMessageFailureEvent != null)
            {
                EventManager.OnSendMessageFailureEvent -= _onSendMessageFailureEvent;
            }
            if (value != null)
            {
                EventManager.OnSendMessageFailureEvent += value;
            }

            _onSendMessageFailureEvent = value;
        }
    }

    protected static Action<long, long> OnSendMessageSuccessEvent
    {
        set
        {
            if (_onSendMessageSuccessEvent != null)
            {
                EventManager.OnSendMessageSuccessEvent -= _onSendMessageSuccessEvent;
            }
            if (value != null)
            {
                EventManager.OnSendMessageSuccessEvent += value;
            }
            _onSendMessageSuccessEvent = value;
        }
    }

    /// <summary>
    /// Binds to EventManager.DuplexAnsweredCall. UnscribeEvent does not clear it, so it stays
    /// attached until the next InitEvent replaces it.
    /// </summary>
    protected static Action<MessageKeyType> DuplexAnswered
    {
        set
        {
            if (_duplexAnswered != null)
            {
                EventManager.DuplexAnsweredCall -= _duplexAnswered;
            }
            if (value != null)
            {
                EventManager.DuplexAnsweredCall += value;
            }
            _duplexAnswered = value;
        }
    }

    protected static Action<long> ChangeSessionCameraEvent
    {
        set
        {
            if (_changeSessionCameraEvent != null)
            {
                EventManager.ChangeSessionCamera -= _changeSessionCameraEvent;
            }
            if (value != null)
            {
                EventManager.ChangeSessionCamera += value;
            }
            _changeSessionCameraEvent = value;
        }
    }

    protected static Action<StreamVideoQualityType, bool, long> ChangeSessionVideoQualityEvent
    {
        set
        {
            if (_changeSessionVideoQualityEvent != null)
            {
                EventManager.ChangeSessionVideoQuality -= _changeSessionVideoQualityEvent;
            }
            if (value != null)
            {
                EventManager.ChangeSessionVideoQuality += value;
            }
            _changeSessionVideoQualityEvent = value;
        }
    }

    /// <summary>
    /// Routes remote pttState notices (ON, VIDEO, OFF, END) to VoiceCallInfo. TalkTimer raises this
    /// same EventManager event for group sessions.
    /// </summary>
    protected static Action<VoiceCallType, MessageKeyType, long, long, bool> VoiceCallEvent
    {
        set
        {
            if (_voiceCallEvent != null)
            {
                EventManager.VoiceCallEvent -= _voiceCallEvent;
            }
            if (value != null)
            {
                EventManager.VoiceCallEvent += value;
            }
            _voiceCallEvent = value;
        }
    }
    #region Init event

    /// <summary>
    /// Runs SetTextQueued for the number inside ActionTryCatch; the id argument is not read.
    /// </summary>
    protected void SetQueued(int number, string id)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            SetTextQueued(number);
        });
    }

    /// <summary>
    /// Shows the call notification first, marked private unless the source is a group, and then
    /// attaches every call and contact handler. InitWillAppear calls it before InitLogic, so the
    /// handlers are in place before InitLogic can start a call.
    /// </summary>
    public virtual void InitEvent()
    {
        ShowCallNotification(AppData.PttExtentionSourse.Name, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);

        OnSendMessageFailureEvent = OnSendMessageFailure;
        OnSendMessageSuccessEvent = OnSendMessageSuccess;

        AddRadioAction = UpdateRadio;
        AddDispatcherAction = UpdateDispatcher;
        AddGroupAction = UpdateGroup;
        AddRadioActionList = UpdateRadioList;

        OnInviteIncomingEvent = OpenPtt;
        ButtonAcceptClick = ButtonAccept;
        ButtonCloseClick = ButtonClose;

        // Queue-position updates only refresh the icons here; the number and id are ignored.
        QueuedNumber = (number, id) =>
        {
            SetIcons();
        };


        UpdateAction = UpdateProfile;

        OnInviteClosedAction = InviteClosed;
        InviteFailure = CallFailure;

        VoiceCallEvent = VoiceCallInfo;
        ChangeSessionVideoQualityEvent = ChangeSessionVideoQuality;

        ChangeSessionCameraEvent = CameraClick;

        DuplexAnswered = DuplexVoiceAnswered;

        AlarmAlertWindowOpend = OpenAlarmWindows;
        ReconnectEvent = Reconnect;
        InviteConnectedAction = CallConnected;
        PhoneCallAction = PhoneCallEvent;
    }

    protected virtual void ButtonClose()
    {
    }

    protected virtual void ButtonAccept()
    {
    }


    /// <summary>
    /// Re-applies the service profile after a profile update. It resets the button to PTT, and for
    /// groups it leaves the screen if group calls are no longer allowed. For a private contact it
    /// leaves if none of full duplex, half duplex or video is allowed, but it keeps running and
    /// still falls back to another mode. Recorders that are no longer allowed are stopped in both
    /// branches.
    /// </summary>
    protected void UpdateProfile()
    {
        StateControll(ButtonTypeState.PTT);

        SetBarIco();

        if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
        {
            if (AppData.CurrentRegisterService.GroupCalls == false)
            {
                ButtonBackClick();
            }
            StopRecordsNotAllowed();
            // Groups have no call mode to fall back to, so the method stops after the recorder
            // check.
            return;
        }
        else
        {
            if (AppData.CurrentRegisterService.PrivateFullDuplexCalls == false &&
                AppData.CurrentRegisterService.PrivateHalfDuplexCalls == false &&
                AppData.CurrentRegisterService.PrivateVideoCall == false)
            {
                ButtonBackClick();
            }
        }

        // Fallback when the current mode is no longer allowed: duplex goes to ptt if half duplex
        // is allowed, otherwise to video; video goes to duplex if full duplex is allowed,
        // otherwise to ptt; any other mode goes to duplex or else to video when half duplex is
        // off. Example: mode videoCall with PrivateVideoCall false and PrivateFullDuplexCalls
        // false ends as ptt. The target mode itself is not re-checked.
        CallMode callMode = AppData.PTTData.CurrentMode;
        if (AppData.PTTData.CurrentMode == CallMode.duplex)
        {
            if (AppData.CurrentRegisterService.PrivateFullDuplexCalls == false)
            {
                if (AppData.CurrentRegisterService.PrivateHalfDuplexCalls)
                {
                    callMode = CallMode.ptt;
                }
                else
                {
                    callMode = CallMode.videoCall;
                }
            }
        }
        else
        {
            if (AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                if (AppData.CurrentRegisterService.PrivateVideoCall == false)
                {
                    if (AppData.CurrentRegisterService.PrivateFullDuplexCalls)
                    {
                        callMode = CallMode.duplex;
                    }
                    else
                    {
                        callMode = CallMode.ptt;
                    }
                }
            }
            else
            {
                if (AppData.CurrentRegisterService.PrivateHalfDuplexCalls == false)
                {
                    if (AppData.CurrentRegisterService.PrivateFullDuplexCalls)
                    {
                        callMode = CallMode.duplex;
                    }
                    else
                    {
                        callMode = CallMode.videoCall;
                    }
                }
            }
        }
        // SetMode acts only if callMode differs from the current mode, so an allowed mode passes
        // through without any change.
        SetMode(callMode);
        StopRecordsNotAllowed();
    }

    /// <summary>
    /// Stops the recorders that the service profile no longer allows and redraws the video icon.
    /// </summary>
    void StopRecordsNotAllowed()
    {
        if (AppData.CurrentRegisterService.VoiceRecorder == false)
        {
            StopRecord();
        }
        if (AppData.CurrentRegisterService.VideoRecorder == false)
        {
            StopRecordVideo();
        }
        SetVideoIco();
    }
    #endregion

    #region TimerAutoClosePTT
    /// <summary>
    /// The auto-close policy read by StartTimerAutoClosePTT: AutoClose_Bg suppresses the countdown
    /// while the screen is active, and a negative interval turns auto-close off.
    /// </summary>
    protected virtual AutoClosePTTModeType ModeAutoClose => AutoClosePTTModeType.AutoClose_Bg;
    protected virtual int IntervalAutoClose => 10000;

    /// <summary>
    /// Stops the hide-controls timer as well, since the overlay buttons matter only during a call.
    /// The field is nulled after disposal because StartTimerDuplexVideoCall and ChangeLocalRemote
    /// read null as no duplex call running.
    /// </summary>
    protected virtual void StopTimerDuplex()
    {
        StopTimerHideButton();
        TryCatchMethod.ActionTryCatch(() =>
        {
            _duplexTimer?.Change(-1, -1);
            _duplexTimer?.Dispose();
        });

        _duplexTimer = null;
    }

    /// <summary>
    /// Tick of the duration timer. If the session has ended, it stops its own timer and refreshes
    /// the video view, but still writes one final duration text. Example: started at 10:00:00 and
    /// ticking at 10:01:05, duration is 65 s, formatted by AppData.GetDurationPTT and sent to both
    /// the sender label and TalkStateEvent.
    /// </summary>
    protected virtual void DuplexWrite()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                StopTimerDuplex();
                OnMainThread(() =>
                {
                    CheckDisplayVideo(AppData.PTTData.PTTSessionId);
                });
            }

            TimeSpan duration = AppData.DataTimeNow - _startDuplex;
            OnMainThread(() =>
            {
                string text = AppData.GetDurationPTT(duration);
                SenderText = text;
                EventManager.TalkStateEvent?.Invoke(text);
            });
        });

    }

    /// <summary>
    /// Change(-1, -1) stops further callbacks before Dispose. Nulling the field lets
    /// StartTimerWaiting create a fresh timer.
    /// </summary>
    protected void StopTimerWaiting()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _waitingTimer?.Change(-1, -1);
            _waitingTimer?.Dispose();
        });

        _waitingTimer = null;
    }

    /// <summary>
    /// Any earlier waiting timer is stopped first, so only one deadline is pending. The period -1
    /// makes it one-shot. The delay is 10 s while no session exists yet (call setup) and 4 s on an
    /// open session (awaiting a message reply).
    /// </summary>
    protected void StartTimerWaiting()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerWaiting();
            _waitingTimer = new System.Threading.Timer((obj) =>
            {
                SessionTimerElapsed();
            }, null, AppData.PTTData.PTTSessionId == -1 ? 10000 : 4000, -1);
        });
    }
    #endregion

    /// <summary>
    /// Clears the pending-message id and TalkState before detaching the handlers, so a reply
    /// arriving later matches nothing. UpdateAction, DuplexAnswered and DidEnterBackgroundAction
    /// are left attached here; ClosePttWindow clears DidEnterBackgroundAction itself, and InitEvent
    /// replaces the other two through their setters.
    /// </summary>
    public virtual void UnscribeEvent()
    {
        AppData.PTTData.LastMessage.MessageId = -1;
        AppData.TalkState = false;

        InviteFailure = null;

        InviteConnectedAction = null;
        OnInviteClosedAction = null;

        OnSendMessageSuccessEvent = null;
        OnSendMessageFailureEvent = null;
        AddRadioActionList = null;
        AddRadioAction = null;

        QueuedNumber = null;

        ButtonCloseClick = null;

        AddDispatcherAction = null;
        AddGroupAction = null;

        OnInviteIncomingEvent = null;

        VoiceCallEvent = null;
        ChangeSessionVideoQualityEvent = null;
        ChangeSessionCameraEvent = null;

        ReconnectEvent = null;
        PhoneCallAction = null;
        ConnectionProblem = null;
        ConnectionRestored = null;
        AlarmAlertWindowOpend = null;

        ButtonAcceptClick = null;
        NewStateButtonAction = null;
        MapStop();
    }
    #region VIEW
    public virtual void ViewDidLoad()
    {
        InitImage();
    }

    #region BUTTON
    /// <summary>
    /// Press handling depends on the call mode. A broadcast press does nothing. Duplex and video
    /// only record the press, because the call starts or ends on release in ButtonUp. Ptt on a
    /// locked profile only redraws the button, leaving the release to send SendRTT. In
    /// PTTModeType.One each press toggles between VoiceCall and VoiceCallCancel; in PressRelease
    /// the press starts talking and ButtonUp stops it.
    /// </summary>
    protected void ButtonDown()
    {
        switch (AppData.PTTData.CurrentMode)
        {
            case CallMode.broadcast:
                buttonDownClicked = false;
                break;
            case CallMode.duplex:
            case CallMode.videoCall:
                buttonDownClicked = true;
                SetButton();
                break;
            case CallMode.ptt:
                buttonDownClicked = true;
                if (AppData.CurrentRegisterService.InitializeCall == false && CallLocked)
                {
                    SetButton();
                    break;
                }

                switch (GetPTTMode)
                {
                    case PTTModeType.One:
                        _buttonPress = !_buttonPress;
                        if (_buttonPress)
                        {
                            VoiceCall();
                        }
                        else
                        {
                            VoiceCallCancel();
                        }

                        break;
                    case PTTModeType.PressRelease:
                        VoiceCall();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// A cancelled gesture. In duplex it only resets the press flag. In other modes it does the
    /// same when the profile is locked, and otherwise treats the cancel as a release through
    /// ButtonUp.
    /// </summary>
    protected void ButtonCancel()
    {
        if (AppData.PTTData.CurrentMode == CallMode.duplex)
        {
            buttonDownClicked = false;
            SetButton();
        }
        else
        {
            if (AppData.CurrentRegisterService.InitializeCall == false && CallLocked)
            {
                buttonDownClicked = false;
                SetButton();
            }
            else
            {
                ButtonUp();
            }
        }
    }
    /// <summary>
    /// Debounce with a side effect: it returns true if less than 1 s has passed since the last
    /// accepted press, and it moves Last forward only when it returns false. Example: accepted at
    /// t=0 s, a read at 0.4 s returns true and Last stays 0; a read at 1.2 s returns false and Last
    /// becomes 1.2. Every read counts, so each handler reads it at most once.
    /// </summary>
    protected bool LockedButton
    {
        get
        {
            bool timeout = false;
            if (Last != null)
            {
                timeout = (AppData.DataTimeNow - Last.Value).TotalSeconds < 1;
            }
            if (!timeout)
            {
                Last = AppData.DataTimeNow;
            }
            return timeout;
        }
    }

    /// <summary>
    /// In duplex and video, a release that passes the debounce either places the call (no session
    /// yet, after a press) or hangs up the running one through ClosseSession(true). Without a
    /// preceding press it does nothing. When InitializeCall is false, this branch sends SendRTT
    /// whether or not CallLocked is set.
    /// </summary>
    protected void ButtonUp()
    {
        switch (AppData.PTTData.CurrentMode)
        {
            case CallMode.duplex:
            case CallMode.videoCall:
                _buttonPress = false;
                if (!LockedButton)
                {
                    if (AppData.PTTData.PTTSessionId == -1)
                    {
                        if (buttonDownClicked)
                        {
                            if (AppData.CurrentRegisterService.InitializeCall == false)
                            {
                                _buttonPress = false;
                                SendRTT();
                            }
                            else
                            {
                                VoiceCall();
                            }
                        }
                    }
                    else
                    {
                        ClosseSession(true);
                    }
                }
                break;
            // In ptt, a locked profile sends SendRTT on release, debounced. PTTModeType.One
            // returns early and skips the reset below, because the toggle already happened on the
            // press. Any other mode ends the transmission.
            case CallMode.ptt:
                if (buttonDownClicked)
                {
                    if (AppData.CurrentRegisterService.InitializeCall == false && CallLocked)
                    {
                        _buttonPress = false;
                        if (!LockedButton)
                        {
                            SendRTT();
                        }
                    }
                    else
                    {
                        switch (GetPTTMode)
                        {
                            case PTTModeType.One:
                                return;
                            default:
                                VoiceCallCancel();
                                break;
                        }
                    }
                }
                break;
        }
        // Every path except the One-mode return clears the press flag and redraws the button.
        buttonDownClicked = false;
        SetButton();
    }
    #endregion

    public virtual void ViewDidDisappear()
    {
    }

    /// <summary>
    /// Returning to the foreground stops the auto-close countdown and the hide-controls timer.
    /// Without a display the method only returns.
    /// </summary>
    public virtual void OnResume()
    {
        if (AppData.HasDisplay == false)
        {
            return;
        }
        _active = true;
        StopTimerAutoClosePTT();
        StopTimerHideButton();
    }

    /// <summary>
    /// Leaving the foreground starts the auto-close countdown; StartTimerAutoClosePTT still skips
    /// it while a call is active.
    /// </summary>
    public virtual void OnPause()
    {
        if (AppData.HasDisplay == false)
        {
            return;
        }
        _active = false;
        StartTimerAutoClosePTT();
    }

    /// <summary>
    /// Teardown order: the error timer stops first so it cannot reopen the idle state, then the
    /// session closes once (guarded by _closedPttWindow), then the button is disabled and handlers
    /// and timers are released.
    /// </summary>
    public virtual void ViewWillDisappear()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerLock();
            StopTimerError();
            SidebarDisabledState = false;
            if (_closedPttWindow == false)
            {
                _closedPttWindow = true;
                ClosePtt(AppData.PTTData.PTTSessionId);
            }

            StateControll(ButtonTypeState.Disable);
            AppData.PTTData.PttOpened = false;

            UnscribeEvent();
            StopAllTimer();
        });
    }

    /// <summary>
    /// Reopens the window's guard so later closes run their teardown again, then redraws colour and
    /// map.
    /// </summary>
    public virtual void ViewDidAppear()
    {
        ClearAlarmWindows();
        _closedPttWindow = false;
        UpdateColor();
        MapDraw();
        MyLocationEnabled(true);
    }

    /// <summary>
    /// Subscribes NewStateButton exactly once by clearing the slot first. Without a session or mode
    /// it places a call as a press-release hardware click, and NewStateButton fires later when
    /// StartTimerDuplexVideoCall announces Talk. With a session it shows the keypad at once.
    /// </summary>
    protected void DTMFClick()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            NewStateButtonAction = null;
            NewStateButtonAction += NewStateButton;
            if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.CurrentMode == CallMode.unknown)
            {
                HardPTTClick(true, PTTModeType.PressRelease);
            }
            else
            {
                NewStateButton(ButtonTypeState.Talk);
            }
        });
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so the keypad shows when the mode is duplex and not still
    /// calling, or when the mode is unknown. Clearing the slot afterwards makes it fire once per
    /// DTMFClick.
    /// </summary>
    protected void NewStateButton(ButtonTypeState state)
    {
        switch (state)
        {
            case ButtonTypeState.Talk:
                OnMainThread(() =>
                {
                    if (AppData.PTTData.CurrentMode == CallMode.duplex && AppData.PTTData.DuplexCall != CallsEventType.calling || AppData.PTTData.CurrentMode == CallMode.unknown)
                    {
                        ShowDTMF();
                        NewStateButtonAction = null;
                    }
                });
                break;
        }
    }

    protected virtual void ShowDTMF()
    {
    }
    protected virtual void HideDTMF()
    {
    }

    /// <summary>
    /// With a live session the change is only offered through SetModeAlert, since switching ends
    /// the call; without one it switches at once through SetModeClick.
    /// </summary>
    public void SetMode(CallMode callMode)
    {
        OnMainThread(() =>
        {
            if (AppData.PTTData.CurrentMode != callMode)
            {
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    SetModeAlert(callMode);
                }
                else
                {
                    SetModeClick(callMode);
                }
            }
        });
    }

    /// <summary>
    /// Closes any session forcibly before switching, so a call never runs under a mode it was not
    /// set up for, then redraws the bar and returns to idle.
    /// </summary>
    public void SetModeClick(CallMode callMode)
    {
        ClosseSession(true);
        AppData.PTTData.CurrentMode = callMode;

        OnMainThread(() =>
        {
            SetBarIco();
        });

        TalkDebug("SetModeClick!!! 1");
        PTTState();
    }

    /// <summary>
    /// InitWillAppear runs first because it returns early once PttOpened is true; this method sets
    /// PttOpened itself only after that call. Connection and background handlers are attached here
    /// on every appearance, not in InitEvent.
    /// </summary>
    public virtual void ViewWillAppear()
    {

        TryCatchMethod.ActionTryCatch(() =>
        {
            InitWillAppear();

            AppData.PTTData.PttOpened = true;
            UpdateUserInfo();
            UpdatePTTState();
            NavigateUser(true);
            SetLanguage();

            DidEnterBackgroundAction = DidEnterBackground;
            ConnectionProblem = InternetProblemShow;
            ConnectionRestored = InternetProblemHide;

            SetBarIco();
        });

    }

    /// <summary>
    /// Runs the full setup only when the screen is not already open. OpenPtt sets PttOpened and
    /// runs InitLogic itself, so a screen opened by an incoming invite skips this block. InitEvent
    /// precedes InitLogic so replies to any call InitLogic places reach their handlers.
    /// </summary>
    public void InitWillAppear()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PttOpened)
            {
                return;
            }

            InitImage();

            SetButtonSelect = SelectImageType.Bg;
            AppData.AlarmSourse.CurrentWindow = TypeWindow.None;

            _connected = false;
            _buttonPress = false;
            SidebarDisabledState = false;

            _indexReconnect = 0;
            PttButtonState = true;
            PttLabelAdjustsFontSizeToFitWidth = true;
            InitEvent();
            MapPttAlpha = 0f;
            LabelIcoText = "";
            _closedPttWindow = false;
            AppData.PTTData.PttOpened = true;
            InitLogic();

            StartTimerAutoClosePTT();
        });
    }
    #endregion

    protected virtual void GetFocus()
    {
    }

    /// <summary>
    /// Hardware key path. In PTTModeType.One releases are ignored and each press toggles: click
    /// becomes !_buttonPress, so a press while talking acts as a release. A disabled button or a
    /// profile without voice only plays the error tone.
    /// </summary>
    protected void HardPTTClick(bool click, PTTModeType modeType)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (GetPTTMode == PTTModeType.One || modeType == PTTModeType.One)
            {
                if (!click)
                {
                    return;
                }
                click = !_buttonPress;
            }
            if (!PttButtonState || !AppData.CurrentRegisterService.Voice)
            {
                PlayErorr();
                return;
            }
            GetFocus();
            // In duplex or video with a live session a press ends the call and a release is
            // ignored, so the key works as a call toggle there.
            if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    if (!click)
                    {
                        return;
                    }
                    VoiceCallCancel();
                    return;
                }
            }

            // A press on a locked profile sends SendRTT (debounced) and leaves buttonDownClicked
            // false, so its release cancels nothing. A release cancels only if its press actually
            // started a call.
            if (click)
            {
                if (AppData.CurrentRegisterService.InitializeCall == false && CallLocked)
                {
                    buttonDownClicked = false;
                    if (!LockedButton)
                    {
                        SendRTT();
                    }
                }
                else
                {
                    buttonDownClicked = true;
                    VoiceCall();
                }
            }
            else
            {
                if (buttonDownClicked)
                {
                    buttonDownClicked = false;
                    VoiceCallCancel();
                }
            }
        });
    }
    /// <summary>
    /// Group sources get no button update here because InitLogic and the group events drive them.
    /// Unknown sources show listener state while a session exists; unlisted types always show
    /// listener.
    /// </summary>
    protected void UpdatePTTState()
    {
        MessageKeyType messageKeyType = AppData.GetPttMKT;
        switch (AppData.PttExtentionSourse.CurrentType)
        {
            case TypeSwich.Radio:
                StateControll(ButtonTypeState.PTT, messageKeyType);
                break;
            case TypeSwich.Dispatcher:
                StateControll(ButtonTypeState.PTT, messageKeyType);
                break;
            case TypeSwich.TrbonetSystem:
                StateControll(ButtonTypeState.PTT, messageKeyType);
                break;
            case TypeSwich.unknown:
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    StateControll(ButtonTypeState.Listener, messageKeyType);
                }
                else
                {
                    StateControll(ButtonTypeState.PTT, messageKeyType);
                }
                break;
            case TypeSwich.Sip:
                StateControll(ButtonTypeState.PTT, messageKeyType);
                break;
            case TypeSwich.Group:
                break;
            default:
                StateControll(ButtonTypeState.Listener, messageKeyType);
                break;
        }
    }

    /// <summary>
    /// All work is queued to the main thread. The map source is rebuilt from the PTT source, the
    /// centre labels default to its name and key, and each source type then overrides the icon,
    /// status text and labels.
    /// </summary>
    protected void UpdateUserInfo()
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AppData.MapSource = new SourseConnect()
                {
                    CurrentType = AppData.PttExtentionSourse.CurrentType,
                    UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                    Name = AppData.PttExtentionSourse.Name,
                };

                string text = "";

                UserNameText = AppData.PttExtentionSourse.Name;

                UserNameCenterText = AppData.PttExtentionSourse.Name;
                UserIdCenterText = AppData.PttExtentionSourse.UniqueKey;
                _serverName = "";
                _groupName = "";

                string icoText = "";
                string imagePathMain = "";
                string colorIco = "";

                bool contains = AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey, true);
                bool state = AppData.StateInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey);

                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Radio:

                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Radio, ref colorIco);
                        text = GetIcoState(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Radio);

                        LabelIcoText = string.Empty;
                        break;
                    // For a group the name comes from the group list entry if present, otherwise
                    // from the source itself. It is trimmed, and its first character, upper-cased,
                    // becomes the icon label. DisablePTT then downgrades the button if the group
                    // is inactive or offline.
                    case TypeSwich.Group:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Group, ref colorIco, true);
                        if (contains)
                        {
                            _groupName = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].UserName;
                            _serverName = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].ServerName;
                        }
                        else
                        {
                            _groupName = AppData.PttExtentionSourse.Name;
                            _serverName = AppData.PttExtentionSourse.ServerName;
                        }
                        _groupName = _groupName.Trim();
                        UserNameCenterText = _groupName;
                        UserIdCenterText = _serverName;
                        LabelIcoText = _groupName[0].ToString().ToUpper();
                        DisablePTT();
                        break;
                    case TypeSwich.Dispatcher:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Dispatcher, ref colorIco);
                        text = GetIcoState(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Dispatcher);

                        LabelIcoText = string.Empty;

                        break;
                    case TypeSwich.TrbonetSystem:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.TrbonetSystem, ref colorIco);
                        text = GetIcoState(AppData.PttExtentionSourse.UniqueKey, TypeSwich.TrbonetSystem);
                        LabelIcoText = string.Empty;
                        UserIdCenterText = Localize.CurrentLanguage.Server;
                        break;
                    case TypeSwich.unknown:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.unknown, ref colorIco);
                        text = GetIcoState(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Sip);

                        UserIdCenterText = Localize.CurrentLanguage.Server;
                        UserNameCenterText = AppData.PttExtentionSourse.Name;
                        LabelIcoText = string.Empty;
                        break;
                    case TypeSwich.Sip:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Sip, ref colorIco);
                        text = GetIcoState(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Sip);

                        UserIdCenterText = Localize.CurrentLanguage.PTT_SipPhone;
                        UserNameCenterText = AppData.PttExtentionSourse.Name;

                        LabelIcoText = string.Empty;
                        break;
                    default:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.unknown, ref colorIco);
                        text = GetIcoState(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Sip);

                        UserIdCenterText = Localize.CurrentLanguage.PTT_SipPhone;
                        UserNameCenterText = AppData.PttExtentionSourse.Name;

                        LabelIcoText = string.Empty;
                        break;
                }

                // The message button is enabled during a live duplex call or when the contact has
                // messages pending.
                OpenMessageState = (AppData.PTTData.CurrentMode == CallMode.duplex && AppData.PTTData.PTTSessionId != -1) || AppData.HasMessage(AppData.GetPttMKT);

                // The status icon shows only when GetIcoState returned text. The base returns "",
                // so it stays hidden unless a subclass supplies a state.
                if (!string.IsNullOrEmpty(text))
                {
                    UserIcoAlpha = 1f;
                    UserIcoGetColoredImage(text);
                }
                else
                {
                    UserIcoAlpha = 0f;
                }

                EventManager.PTTInfoEvent?.Invoke(UserNameCenterText, UserIdCenterText);

                // A non-empty colour tints the main icon; otherwise the icon is drawn as the file
                // is.
                if (!string.IsNullOrEmpty(imagePathMain))
                {
                    IcoMainAlpha = 1f;
                    if (!string.IsNullOrEmpty(colorIco))
                    {
                        IcoMainGetColoredImage(imagePathMain, colorIco);
                    }
                    else
                    {
                        IcoMainFromPath(imagePathMain);
                    }
                }
                else
                {
                    IcoMainAlpha = 0f;
                }

                UpdateColor();

                // The map is stopped and redrawn for the new source, and the delayed re-centre is
                // scheduled.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    MapStop();
                    MapDraw();
                    StartTimerNavigation();
                });
            });
        });
    }

    protected virtual bool NightMode => false;
    /// <summary>
    /// The window colour follows the source's status: dispatchers and systems use their own colour
    /// when active and grey otherwise, radios map each StateIco to a colour, groups take the bar
    /// colour from GetIco, and other types use the dispatcher colour. Example: a radio reporting
    /// withGps in night mode gets WithGpsNightColor. state starts as inactive, so a dispatcher
    /// whose status is not reported turns grey.
    /// </summary>
    protected void UpdateColor()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_closedPttWindow)
            {
                return;
            }

            string newColor = DataImageBase.DispatcherColor;
            StateIco state = StateIco.inactive;

            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Dispatcher:
                    GetIcoStateColor(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Dispatcher, ref state);
                    newColor = state == StateIco.active ? NightMode ? DataImageBase.DispatcherNightColor : DataImageBase.DispatcherColor : NightMode ? DataImageBase.ColorBarNightGrey : DataImageBase.ColorBarGrey;
                    break;
                case TypeSwich.Radio:
                    state = StateIco.inactive;
                    GetIcoStateColor(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Radio, ref state);
                    switch (state)
                    {
                        case StateIco.active:
                            newColor = NightMode ? DataImageBase.DispatcherNightColor : DataImageBase.DispatcherColor;
                            break;
                        case StateIco.alarm:
                            newColor = NightMode ? DataImageBase.AlarmNightColor : DataImageBase.AlarmColor;
                            break;
                        case StateIco.inactive:
                            newColor = NightMode ? DataImageBase.ColorBarNightGrey : DataImageBase.ColorBarGrey;
                            break;
                        case StateIco.withGps:
                            newColor = NightMode ? DataImageBase.WithGpsNightColor : DataImageBase.WithGpsColor;
                            break;
                        case StateIco.withoutGps:
                            newColor = NightMode ? DataImageBase.WithoutGpsNightColor : DataImageBase.WithoutGpsColor;
                            break;
                        case StateIco.withBeacon:
                            newColor = NightMode ? DataImageBase.WithBeaconNightColor : DataImageBase.WithBeaconColor;
                            break;
                    }
                    break;
                case TypeSwich.TrbonetSystem:
                    GetIcoStateColor(AppData.PttExtentionSourse.UniqueKey, TypeSwich.TrbonetSystem, ref state);
                    newColor = state == StateIco.active ? NightMode ? DataImageBase.SystemNightColor : DataImageBase.SystemColor : NightMode ? DataImageBase.ColorBarNightGrey : DataImageBase.ColorBarGrey;
                    break;
                case TypeSwich.Group:
                    string newBrightness = "";
                    // newColor is passed as GetIco's colorBar argument; the base overload leaves
                    // it unchanged, so groups keep DispatcherColor unless a subclass sets it.
                    GetIco(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Group, ref newColor, ref newBrightness, true);
                    break;
                default:
                    newColor = NightMode ? DataImageBase.DispatcherNightColor : DataImageBase.DispatcherColor;
                    break;
            }

            SetWindowColor(newColor);
        });
    }

    /// <summary>
    /// Errors are shown only for calls the user started: without _buttonPress they are ignored. For
    /// code 486 only groups react, with an immediate forced close; other codes mark _closeSession
    /// so that CloseByError closes the session on the next idle transition. The text reads as
    /// reason plus code, for example "Request Timeout (408)". Code 480 shows a dedicated dialog
    /// instead.
    /// </summary>
    public virtual void ErrorState(string reason, int code)
    {
        OnMainThread(() =>
        {
            if (!_buttonPress)
            {
                return;
            }

            StopTimerWaiting();
            AddRecentCall(AppData.GetPttMKT, CallsEventType.error);
            AppData.PTTData.PTTState = PTTStateButton.Error;
            switch (code)
            {
                case 486:
                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                    {
                        PlayErorr();
                        AppData.PTTData.CurrentStateButton = ButtonTypeState.None;
                        ClosseSession(true);
                    }
                    break;
                case 603:
                    PlayErorr();
                    _closeSession = true;
                    break;
                default:
                    PlayErorr();
                    _closeSession = true;
                    break;
            }

            SetButtonSelect = SelectImageType.Select;

            EventManager.TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Error);
            PttButtonState = true;

            string errorMessage = reason + " (" + code.ToString() + ")";

            if (code == 480)
            {
                ErrorMessage(Localize.CurrentLanguage.VideoLimitedServer, true);
            }
            else
            {
                ErrorMessage(errorMessage);
            }

            SenderText = errorMessage;
            _errorCode = code;
            // After the message, auto-close is re-armed and HideError schedules the return to
            // idle.
            StartTimerAutoClosePTT();
            HideError();
        });
    }

    /// <summary>
    /// Any earlier error timer is replaced. After 3 s the button goes back to PTTState only if it
    /// is still in Error, so a newer state set in the meantime is kept.
    /// </summary>
    protected virtual void HideError()
    {
        StopTimerError();
        TryCatchMethod.ActionTryCatch(() =>
        {
            _erorrTimer = new System.Threading.Timer((obj) =>
            {
                if (AppData.PTTData.PTTState == PTTStateButton.Error)
                {
                    TalkDebug("HideError!!!");
                    PTTState();
                }
            }, null, 3000, -1);

        });
    }

    protected void StopTimerError()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _erorrTimer?.Change(-1, -1);
            _erorrTimer?.Dispose();
        });
        _erorrTimer = null;
    }

    protected virtual void ErrorMessage(string message, bool dialog = false)
    {
    }

    /// <summary>
    /// Rendering a video window shows the overlay buttons, so the hide timer starts counting.
    /// </summary>
    protected virtual void InitRenderWindows()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StartTimerHideButton();
        });
    }

    protected virtual void ReleaseRenderWindows()
    {
        StopTimerHideButton();
    }

    protected virtual void CameraClick(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StartTimerHideButton();
        });
    }

    public virtual void CheckDisplayScaling()
    {
    }

    public virtual void CheckDisplayVideo(long sessionId)
    {
    }

    /// <summary>
    /// Swaps main and inset video, but only in a positive session that is sending local video.
    /// </summary>
    public void ChangeLocalRemoteClick()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId > 0)
            {
                if (ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].SendVideo)
                {
                    ChangeLocalRemote(!_mainLocal);
                }
            }
        });
    }

    /// <summary>
    /// Taps less than 1 s apart are dropped unless ignoreTime is set; the timestamp moves even when
    /// the request is later overridden. Without a running duplex timer the local view is forced
    /// into the main position. Example: a tap 0.5 s after the last one does nothing.
    /// </summary>
    public void ChangeLocalRemote(bool local, bool ignoreTime = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!ignoreTime)
            {
                if ((AppData.DataTimeNow - _lastClickLocalRemote).TotalMilliseconds < 1000)
                {
                    return;
                }
            }
            _lastClickLocalRemote = AppData.DataTimeNow;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_duplexTimer == null)
                {
                    local = true;
                }
            });
            _mainLocal = local;
            CheckDisplayVideo(AppData.PTTData.PTTSessionId);
        });
    }
    #region Logic
    /// <summary>
    /// Returns the button to idle or to ready-to-talk. Outside duplex the incoming session volume
    /// is set to 0. If a message reply is pending (TalkState null) on a session that is neither
    /// talking nor listening, it returns early and leaves the pending state in place. With the
    /// microphone off it switches to the mic-off state.
    /// </summary>
    protected virtual void PTTState()
    {
        listenState = false;
        OnMainThread(() =>
        {
            if (listenState)
            {
                return;
            }
            TalkDebug("PTTState!!! ");
            if (AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
            {
                SetVolumeSession(AppData.PTTData.PTTSessionId, 0, true);
            }
            StopTimerWaiting();
            AddRecentCall(AppData.GetPttMKT, CallsEventType.cancellTimer);
            if (AppData.PTTData.PTTSessionId == -1)
            {
                AddRecentDuplexCall(AppData.GetPttMKT, CallsEventType.cancell, AppData.PTTData.DuplexCall, (AppData.PTTData.CurrentMode == CallMode.videoCall));
            }

            if (AppData.PTTData.PTTSessionId != -1 && AppData.TalkState == null && AppData.PTTData.CurrentStateButton != ButtonTypeState.Talk && AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
            {
                return;
            }
            MuteOutgoingSession();

            if (MainControllersBase.MicStateValue == false)
            {
                MicrofoneOffState();
                return;
            }

            AppData.PTTData.PTTState = PTTStateButton.Enabled;
            AppData.PTTData.CurrentStateButton = ButtonTypeState.PTT;
            // In a live duplex or video call the colour shows whether the remote side has
            // answered: blue while WaiteUserListener is null, green with the duration timer once
            // someone is there.
            if (AppData.PTTData.PTTSessionId != -1)
            {
                if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
                {
                    if (WaiteUserListener == null)
                    {
                        SetButtonSelect = SelectImageType.Blue;
                    }
                    else
                    {
                        SetButtonSelect = SelectImageType.Green;
                        StartTimerDuplexVideoCall();
                    }
                }
                else
                {
                    // Recording stops unless this is a connected group with group talk on, where
                    // recording continues across turns.
                    if (AppData.PttExtentionSourse.CurrentType != TypeSwich.Group || !GroupControllerBase.GroupTalk || StateGroup(AppData.PttExtentionSourse.UniqueKey) != GroupConnectionState.Connected)
                    {
                        StopRecord();
                    }

                    SenderText = AppData.PttExtentionSourse.CurrentType == TypeSwich.Group ? Localize.CurrentLanguage.PTT_GroupCall.ToUpper() : Localize.CurrentLanguage.PTT_PrivateCall.ToUpper();
                    StopTimerDuplex();
                    SetButtonSelect = SelectImageType.Bg;

                    string text = string.Empty;
                    switch (AppData.PTTData.CurrentMode)
                    {
                        case CallMode.duplex:
                            text = Localize.CurrentLanguage.DuplexCall;
                            break;
                        case CallMode.videoCall:
                            text = Localize.CurrentLanguage.DuplexCall;
                            break;
                        default:
                            text = Localize.CurrentLanguage.PTT_PTT;
                            break;
                    }
                    EventManager.TalkStateEvent?.Invoke(text);
                }
            }
            else
            {
                if (AppData.PttExtentionSourse.CurrentType != TypeSwich.Group || !GroupControllerBase.GroupTalk || StateGroup(AppData.PttExtentionSourse.UniqueKey) != GroupConnectionState.Connected)
                {
                    StopRecord();
                }
                SenderText = AppData.PttExtentionSourse.CurrentType == TypeSwich.Group ? Localize.CurrentLanguage.PTT_GroupCall.ToUpper() : Localize.CurrentLanguage.PTT_PrivateCall.ToUpper();
                StopTimerDuplex();
                SetButtonSelect = SelectImageType.Bg;

                string text = string.Empty;
                switch (AppData.PTTData.CurrentMode)
                {
                    case CallMode.duplex:
                        text = Localize.CurrentLanguage.DuplexCall;
                        break;
                    case CallMode.videoCall:
                        text = Localize.CurrentLanguage.DuplexCall;
                        break;
                    default:
                        text = Localize.CurrentLanguage.PTT_PTT;
                        break;
                }
                EventManager.TalkStateEvent?.Invoke(text);
            }
            // Shared tail: the free-channel check, a pending error close, a possible downgrade to
            // Disable for an offline contact, and a new auto-close countdown.
            PttButtonState = true;
            GetChanel();
            CloseByError();
            DisablePTT();
            StartTimerAutoClosePTT();

            SetIcons();
            CheckDisplayVideo(AppData.PTTData.PTTSessionId);
        });
    }

    /// <summary>
    /// A remote party is speaking. listenState is set both before and inside the queued action,
    /// which cancels any PTTState action still waiting on the main thread. The incoming tone plays
    /// only on entering the state, not on repeated updates from the same speaker.
    /// </summary>
    protected virtual void ListenerState(MessageKeyType user, bool voiceState = true)
    {
        listenState = true;
        OnMainThread(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                return;
            }
            listenState = true;
            _buttonPress = false;
            AddRecentCall(AppData.GetPttMKT, CallsEventType.incoming);

            StopTimerAutoClosePTT();
            StopTimerWaiting();

            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
            {
                PlayIncomingTalk();
            }

            if (string.IsNullOrEmpty(user.UserName) == false)
            {
                CallMode callMode = CallMode.ptt;
                if (AppData.PTTData.CurrentMode == CallMode.duplex)
                {
                    callMode = CallMode.duplex;
                }
                else if (AppData.PTTData.CurrentMode == CallMode.videoCall)
                {
                    callMode = CallMode.videoCall;
                }

                AddRecentUser(AppData.GetPttMKT, user, callMode);
            }

            _userNameListener = user;
            AppData.TalkState = false;

            AppData.PTTData.LastMessage.MessageId = -1;
            AppData.PTTData.LastMessage.State = false;
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;

            AppData.PTTData.PTTState = PTTStateButton.Enabled;
            // A group connection's lock state decides whether this user may cut in; VoiceCall
            // reads LockedPTT and plays the end tone instead of talking.
            if (AppData.GroupConnections.ContainsKey(AppData.PTTData.PTTSessionId))
            {
                AppData.PTTData.LockedPTT = AppData.GroupConnections[AppData.PTTData.PTTSessionId].LockedState;
            }
            // CallLocked is cleared while listening, so a press on a profile without
            // InitializeCall is treated as a talk request on this session rather than as SendRTT.
            CallLocked = false;
            // Duplex turns green, starts the duration timer and unmutes. MuteOutgoingSession at
            // the end mutes only outside duplex, so the duplex microphone stays open.
            if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                SetButtonSelect = SelectImageType.Green;
                StartTimerDuplexVideoCall();
                UnMuteOutgoingSession();
            }
            else
            {
                SetButtonSelect = SelectImageType.Yellow;
                SenderText = _userNameListener.UserName;

                EventManager.TalkStateEvent?.Invoke(_userNameListener.UserName);

            }

            if (MainControllersBase.MicStateValue)
            {
                PttButtonState = true;
            }

            GetChanel();

            TalkDebug("ListenerState!!! ");

            // The incoming session's volume is set from the contact's saved VolumeValue.
            SetVolumeSession(AppData.PTTData.PTTSessionId, VolumeValue, false);

            MuteOutgoingSession();
        });
    }

    /// <summary>
    /// Stops waiting and duplex timers, shows the disabled label, runs a pending error close and
    /// re-arms auto-close. The button is made unpressable and the microphone muted outside duplex.
    /// </summary>
    protected void DisableState()
    {
        OnMainThread(() =>
        {
            StopTimerWaiting();
            StopTimerDuplex();
            CheckDisplayVideo(AppData.PTTData.PTTSessionId);
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Disable;
            AppData.PTTData.PTTState = PTTStateButton.Disabled;

            SetButtonSelect = SelectImageType.Bg;
            SenderText = Localize.CurrentLanguage.PTT_Disabled.ToUpper();

            EventManager.TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Disabled);

            PttButtonState = false;

            CloseByError();

            MuteOutgoingSession();

            StartTimerAutoClosePTT();
        });
    }

    /// <summary>
    /// Shown while the OFF message is in flight. It is skipped in disabled, mic-off and listener
    /// states, and while another message is pending (TalkState null). The 4 s waiting timer bounds
    /// how long it may last.
    /// </summary>
    void WaitingState()
    {
        if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable &&
            AppData.PTTData.CurrentStateButton != ButtonTypeState.MicrofoneOff &&
            AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener &&
            AppData.TalkState != null)
        {
            StartTimerWaiting();
            StopTimerAutoClosePTT();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Waiting;
            OnMainThread(() =>
            {
                SetButtonSelect = SelectImageType.Blue;
                SenderText = Localize.CurrentLanguage.PTT_Waiting.ToUpper();

                EventManager.TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Waiting);

                PttButtonState = false;
            });
            MuteOutgoingSession();
        }
    }

    /// <summary>
    /// Shown while a call is being set up. It skips talk, disabled and mic-off states and pending
    /// messages. Unlike WaitingState the button stays enabled.
    /// </summary>
    void ConnectionState()
    {
        if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable &&

            AppData.PTTData.CurrentStateButton != ButtonTypeState.MicrofoneOff &&
            AppData.PTTData.CurrentStateButton != ButtonTypeState.Talk &&
            AppData.TalkState != null)
        {
            StopTimerAutoClosePTT();
            StartTimerWaiting();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Connection;
            OnMainThread(() =>
            {
                SetButtonSelect = SelectImageType.Blue;
                SenderText = Localize.CurrentLanguage.PTT_Connecting.ToUpper();

                EventManager.TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Connecting);

                PttButtonState = true;
            });
            MuteOutgoingSession();
        }
    }
    /// <summary>
    /// Runs once per call: an existing duplex timer makes it return. An outgoing call still marked
    /// calling is recorded as answered, the pending keypad request is released, and the start time
    /// is reset. DuplexWrite runs once at once so the text shows before the first 1-second tick,
    /// and the remote video is then asked to take the main view.
    /// </summary>
    protected void StartTimerDuplexVideoCall()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_duplexTimer != null)
            {
                return;
            }

            SetIcons();

            if (AppData.PTTData.DuplexCall == CallsEventType.calling)
            {
                AppData.PTTData.DuplexCall = CallsEventType.outgoing;
            }

            NewStateButtonAction?.Invoke(ButtonTypeState.Talk);

            AddRecentDuplexCall(AppData.GetPttMKT, CallsEventType.none, AppData.PTTData.DuplexCall, (AppData.PTTData.CurrentMode == CallMode.videoCall));

            StopTimerDuplex();
            _startDuplex = AppData.DataTimeNow;
            DuplexWrite();

            _duplexTimer = new System.Threading.Timer(obj =>
            {
                DuplexWrite();
            }, null, 1000, 1000);
            SetIcons();
            ChangeLocalRemote(false);
        });
    }

    protected virtual void ConsoleWr(string str)
    {
    }

    /// <summary>
    /// Without a ptt press, or without a session, the talk attempt is cancelled instead of entered.
    /// </summary>
    protected void TalkTimer()
    {
        if ((AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall && !_buttonPress) || AppData.PTTData.PTTSessionId == -1)
        {
            VoiceCallCancel();
            return;
        }

        PlayTalk();

        AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;
        if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
        {
            if (WaiteUserListener == null)
            {
                SetButtonSelect = SelectImageType.Blue;
                SenderText = Localize.CurrentLanguage.PTT_Waiting.ToUpper();

                EventManager.TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Waiting);
            }
            else
            {
                SetButtonSelect = SelectImageType.Green;
                StartTimerDuplexVideoCall();
            }
        }
        else
        {
            SetButtonSelect = SelectImageType.Green;
            SenderText = Localize.CurrentLanguage.PTT_Talk.ToUpper();

            EventManager.TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Talk);
        }
        // For groups an OFF notice for the own session is raised on EventManager.VoiceCallEvent,
        // which this controller's VoiceCallInfo receives when subscribed.
        if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
        {
            EventManager.VoiceCallEvent?.Invoke(VoiceCallType.OFF, AppData.GetPttMKT, AppData.PTTData.PTTSessionId, 0, false);
        }

        PttButtonState = true;
        GetChanel();
    }

    /// <summary>
    /// The user is now transmitting: TalkState true marks the ON as confirmed, the microphone is
    /// unmuted, and in ptt the own user ("Me") is recorded as the speaker. Duplex only refreshes
    /// the video.
    /// </summary>
    public virtual void TalkState()
    {
        TalkDebug("PTTState!!! TalkState");
        AddRecentCall(AppData.GetPttMKT, CallsEventType.outgoing);
        StopTimerAutoClosePTT();
        StopTimerWaiting();
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;
        AppData.TalkState = true;

        UnMuteOutgoingSession();
        if (AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
        {
            AddRecentUser(AppData.GetPttMKT, new MessageKeyType { TypeUser = TypeSwich.Me }, CallMode.ptt);
        }
        else
        {
            CheckDisplayVideo(AppData.PTTData.PTTSessionId);
        }

    }
    /// <summary>
    /// A connection loss disables the button only when idle (no session, or state PTT or None), so
    /// a call in progress keeps its state.
    /// </summary>
    protected void InternetProblemShow()
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.CurrentStateButton == ButtonTypeState.PTT || AppData.PTTData.CurrentStateButton == ButtonTypeState.None)
                {
                    StateControll(ButtonTypeState.Disable);
                }
            });
        });
    }

    /// <summary>
    /// Restoring the connection re-enables the button only if no session exists or the state is
    /// Disable or None.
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
    /// DisablePTT runs first and may set Disable; the mic-off fields written after it override
    /// that, so MicOff is what remains.
    /// </summary>
    void MicrofoneOffState()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            DisablePTT();
            AppData.PTTData.PTTState = PTTStateButton.MicOff;
            AppData.PTTData.CurrentStateButton = ButtonTypeState.MicrofoneOff;
            SetButtonSelect = SelectImageType.Bg;
            PttButtonState = false;
        });
    }

    /// <summary>
    /// An incoming invite opens the screen as listener. The mode comes from the invite if known,
    /// and the state is set to Listener before InitLogic so InitLogic takes its CreateSession
    /// branch. EnableClient marks the contact active so DisablePTT will not disable the button.
    /// </summary>
    void OpenPtt(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            CloseMenu(false);
            MapStop();
            AppData.PTTData.PttOpened = true;

            if (ParseInfo.ListInviteInfo.ContainsKey(sessionId))
            {
                AppData.PTTData.CurrentMode = ParseInfo.ListInviteInfo[sessionId].CurrentMode;
            }

            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
            AppData.PTTData.PTTState = PTTStateButton.Enabled;

            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
            {
                StateControll(ButtonTypeState.Listener, AppData.GetPttMKT);
            }
            EnableClient();
            InitLogic();
            ShowCallNotification(AppData.PttExtentionSourse.Name, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);

            HideCallAlertDialog();
            HideOpenMessageDialog();
        });
    }

    void SetLanguage()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            MinText = "-";
            MaxText = "+";
            VolumeText = Localize.CurrentLanguage.PTT_Gain;
        });

    }

    /// <summary>
    /// Chooses the opening state. A disconnected group is joined automatically if it is active,
    /// otherwise shown idle. A connected group reuses its existing session, drops other sessions,
    /// and opens as listener if someone spoke last, or idle otherwise.
    /// </summary>
    protected virtual void InitLogic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            GetVolumeValue();

            string uniqueKey = AppData.PttExtentionSourse.UniqueKey;
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                if (StateGroup(uniqueKey) == GroupConnectionState.Disconnected)
                {
                    DisconnectTaskGroup();
                    if (AppData.GroupList.ContainsKey(uniqueKey) && AppData.GroupList[uniqueKey].State == RadioState.Active)
                    {
                        VoiceCall(false);
                    }
                    else
                    {
                        TalkDebug("InitLogic!!! 1");
                        PTTState();
                    }
                }
                else
                {
                    _connected = true;
                    MessageKeyType userLast = GetPTTonInfo(uniqueKey);
                    // GetCallSettings supplies the existing group session id; the base returns -1.
                    AppData.PTTData.PTTSessionId = GetCallSettings(uniqueKey);
                    DisconnectAnother(AppData.PTTData.PTTSessionId);
                    if (GroupControllerBase.UnlockedGroup(AppData.PTTData.PTTSessionId))
                    {
                        CallLocked = false;
                    }
                    if (PTTHardClick == false && userLast != null)
                    {
                        ListenerState(userLast, false);
                    }
                    else
                    {
                        TalkDebug("InitLogic!!! 2");
                        AppData.PTTData.PTTState = PTTStateButton.Enabled;
                        PTTState();
                    }
                    GetChanel();
                    CreateSession();
                }
            }
            else
            {
                // Non-group contacts: an open duplex or video session is shown as listener, and an
                // ON message is sent to take the line.
                DisconnectTaskGroup();

                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
                        {

                            AppData.PTTData.PTTState = PTTStateButton.Enabled;
                            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                            SendPTTMessage(true);
                        }
                    }
                });

                // An incoming call starts session liveness checks and marks a radio active.
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener)
                {
                    CreateSession();

                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio)
                    {
                        if (AppData.RadioList.ContainsKey(uniqueKey))
                        {
                            AppData.RadioList[uniqueKey].State = RadioState.Active;
                        }
                    }
                    // Missed-call tracking: _clickedPTT is reset when there was no previous call,
                    // or when a different call arrives after the user pressed on the last one.
                    // SendMissedPTT then posts the missed notice if this call ends without a
                    // press.
                    string currentCall = AppData.PttExtentionSourse.CallId + AppData.PttExtentionSourse.CurrentType.ToString();
                    if (_missedPTTSource == null || _clickedPTT && _missedPTTSource != currentCall)
                    {
                        _clickedPTT = false;
                    }
                    _missedPTTSource = currentCall;
                }
                else
                {
                    // AutoCall places the call at once, but only when the contact is reachable.
                    if (AppData.PTTData.AutoCall)
                    {
                        if (AppData.StateInfoByID(AppData.PttExtentionSourse.CurrentType, uniqueKey))
                        {
                            TalkDebug("InitLogic!!! 3");
                            PTTState();
                            VoiceCall(false);
                        }
                    }
                }
            }
            // Both one-shot flags are cleared whichever branch ran, so they affect only this
            // opening.
            PTTHardClick = false;
            AppData.PTTData.AutoCall = false;
            UpdateUserInfo();
            UpdatePTTState();
            NavigateUser(true);

            SetBarIco();
        });
    }

    /// <summary>
    /// With no session the label shows a free channel and the state becomes None; the duplex timer
    /// stops and the video view clears.
    /// </summary>
    protected void GetChanel()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            if (AppData.PTTData.PTTSessionId == -1)
            {
                OnMainThread(() =>
                {
                    StopTimerDuplex();
                    CheckDisplayVideo(AppData.PTTData.PTTSessionId);
                    SenderText = Localize.CurrentLanguage.PTT_FreeChannel.ToUpper();

                    AppData.PTTData.CurrentStateButton = ButtonTypeState.None;
                });
            }
        });
    }

    protected virtual void CancelDND()
    {
    }
    protected virtual PTTModeType GetPTTMode => PTTModeType.PressRelease;

    /// <summary>
    /// pressButton false marks an automatic call (group join, retry) that neither cancels Do Not
    /// Disturb nor sets _buttonPress. Guards run in order: a locked channel while listening in ptt
    /// plays the end tone; no SIP, no internet or a disabled button returns silently; a broadcast
    /// session cannot be talked on; and a pending Waiting or Connection state without a press or
    /// session is not repeated.
    /// </summary>
    protected void VoiceCall(bool pressButton = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _closedPttWindow = false;
            if (pressButton && AppData.DontDist)
            {
                CancelDND();
            }

            if (AppData.PTTData.PTTSessionId != -1 &&
                AppData.PTTData.CurrentMode != CallMode.duplex &&
                AppData.PTTData.CurrentMode != CallMode.videoCall &&
                AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener &&
                AppData.PTTData.LockedPTT)
            {
                PlayEnd();
                return;
            }

            if (!AppData.SIPInitialized || !AppData.InternetConnection || !PttButtonState)
            {
                return;
            }


            if (AppData.PTTData.PTTSessionId != -1)
            {
                if (ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                {
                    if (ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CurrentMode == CallMode.broadcast)
                    {
                        return;
                    }
                }
            }

            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Waiting || AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection)
            {
                if (_buttonPress == false && AppData.PTTData.PTTSessionId == -1)
                {
                    return;
                }
            }

            StateControll(ButtonTypeState.Connection);

            if (pressButton)
            {
                _buttonPress = true;
                SidebarDisabledState = true;
            }

            CreateInviteExtension(AppData.GetPttMKT, AppData.PTTData.CurrentMode);
            _clickedPTT = true;
            // No session yet: a fresh call is placed. WaiteUserListener is cleared, the outgoing
            // mute lifted, the duplex record marked calling, and TalkState set to null to mark the
            // call as pending. The local video starts in the main view.
            if (AppData.PTTData.PTTSessionId == -1)
            {
                WaiteUserListener = null;
                AppData.PttExtentionSourse.Mute = false;
                AppData.PTTData.DuplexCall = CallsEventType.calling;
                AppData.MakeCallPTT = true;
                AppData.TalkState = null;
                TalkDebug("VoiceCall second talk null");
                ChangeLocalRemote(true);
                MakeCallPTT(AppData.Adress);
                ResetExtensionHeader();
            }
            else
            {

                // An open ptt session only needs a talk request: incoming audio is silenced and ON
                // is sent. An open duplex or video session needs nothing more.
                if (AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
                {
                    SetVolumeSession(AppData.PTTData.PTTSessionId, 0, false);
                    TalkDebug("SendPTTMessage!!!  TRUE");
                    SendPTTMessage(true);
                }
            }
        });
    }

    /// <summary>
    /// Ends the user's transmission or call. A group that failed with 486 and has no session is
    /// rejoined as listener: the call is retried automatically and OFF is sent, and _errorCode is
    /// reset so this runs once per error.
    /// </summary>
    protected void VoiceCallCancel()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _buttonPress = false;
            if (AppData.PTTData.PTTSessionId == -1 && _errorCode == 486 && AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                StateControll(ButtonTypeState.Listener, _userNameListener);
                _errorCode = 0;
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                VoiceCall(false);
                SendPTTMessage(false);
            }
            else
            {
                // Otherwise the end-of-transmission tone plays only if talking. A live duplex or
                // video session is hung up through DiscardButton. A ptt session gets OFF unless
                // the user is listening, though unknown sources always send it.
                SidebarDisabledState = false;
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
                {
                    CancellTalk();
                    PlayOutgoingTransmissionTone();
                }
                StateControll(ButtonTypeState.CancelTalk);

                if ((AppData.PTTData.CurrentMode == CallMode.videoCall || AppData.PTTData.CurrentMode == CallMode.duplex) && AppData.PTTData.PTTSessionId != -1)
                {
                    DiscardButton();
                }
                else
                {
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener || AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
                        {
                            SendPTTMessage(false);
                        }
                    }
                }
            }
        });
    }

    protected virtual void CancellTalk()
    {
    }
    /// <summary>
    /// Makes sure the current contact is listed as active. AddOrUpdate inserts a new entry when the
    /// key is missing; for an existing one it changes only State, keeping the stored name and
    /// volume. System sources are stored in DispatcherList.
    /// </summary>
    public void EnableClient()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string idColor = "";
            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Radio:
                    string key = AppData.PttExtentionSourse.UniqueKey;
                    bool fav = AppData.Favorites.Contains(key);
                    RadioType radioType = new RadioType
                    {
                        UserName = AppData.PttExtentionSourse.Name,
                        State = RadioState.Active,
                        Alarm = false,
                        SipId = key,
                        IcoPath = GetIco(AppData.PttExtentionSourse.UniqueKey, AppData.PttExtentionSourse.CurrentType, ref idColor),
                        Favorite = fav
                    };

                    AppData.RadioList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, radioType, (exKey, valueRadio) =>
                    {
                        valueRadio.State = RadioState.Active;
                        return valueRadio;
                    });
                    break;
                case TypeSwich.Dispatcher:
                    string currentkey = AppData.PttExtentionSourse.UniqueKey;

                    RadioType dispatcherType = new RadioType
                    {
                        UserName = AppData.PttExtentionSourse.Name,
                        State = RadioState.Active,
                        SipId = currentkey,
                        IcoPath = GetIco(AppData.PttExtentionSourse.UniqueKey, AppData.PttExtentionSourse.CurrentType, ref idColor)
                    };
                    AppData.DispatcherList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, dispatcherType, (exKey, valueDispatcher) =>
                    {
                        valueDispatcher.State = RadioState.Active;
                        return valueDispatcher;
                    });
                    break;
                case TypeSwich.TrbonetSystem:
                    string keyUnknown = AppData.PttExtentionSourse.UniqueKey;

                    RadioType unknownType = new RadioType
                    {
                        UserName = AppData.PttExtentionSourse.Name,
                        State = RadioState.Active,
                        SipId = keyUnknown,
                        IcoPath = GetIco(AppData.PttExtentionSourse.UniqueKey, AppData.PttExtentionSourse.CurrentType, ref idColor)
                    };
                    AppData.DispatcherList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, unknownType, (exKey, valueDispatcher) =>
                    {
                        valueDispatcher.State = RadioState.Active;
                        return valueDispatcher;
                    });
                    break;
            }
        });
    }

    /// <summary>
    /// During a session without an active group subscription, any transmission is stopped and the
    /// user is asked through OpenMessageAlert before leaving. Otherwise the chat opens at once,
    /// which closes the PTT session.
    /// </summary>
    protected void OpenMessageWindowShow()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            GroupSubscribeType sub;
            bool subscribeType = AppData.GroupActiveSubscribe.TryGetValue(AppData.PttExtentionSourse.UniqueKey, out sub);

            if (AppData.PTTData.PTTSessionId != -1 && !subscribeType)
            {
                if (_buttonPress)
                {
                    VoiceCallCancel();
                    _buttonPress = false;
                    SidebarDisabledState = false;
                }
                OpenMessageAlert();
            }
            else
            {
                OpenMessageClick();
            }
        });
    }

    /// <summary>
    /// Fills the user name from the matching contact list. A missing entry returns from the lambda
    /// early, so the key is returned without that name and no group join happens. A group without a
    /// session is joined automatically.
    /// </summary>
    protected virtual MessageKeyType SendRTT()
    {
        MessageKeyType messageKeyType = AppData.GetPttMKT;

        TryCatchMethod.ActionTryCatch(() =>
        {
            CancelDND();

            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Group:
                    if (!AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey)) { return; }
                    messageKeyType.UserName = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].UserName;
                    break;
                case TypeSwich.Radio:
                    if (!AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey)) { return; }
                    messageKeyType.UserName = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].UserName;
                    break;
                case TypeSwich.Dispatcher:
                    if (!AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey)) { return; }
                    messageKeyType.UserName = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].UserName;
                    break;
                case TypeSwich.TrbonetSystem:
                    if (!AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey)) { return; }
                    messageKeyType.UserName = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].UserName;
                    break;
            }
            if (AppData.PTTData.PTTSessionId == -1)
            {
                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                {
                    VoiceCall(false);
                }
            }
        });
        return messageKeyType;
    }

    /// <summary>
    /// The per-contact stream quality wins; when it is none the camera setting from
    /// GetSettingsCamSize is used.
    /// </summary>
    public StreamVideoQualityType ActualStreamVideo
    {
        get
        {
            StreamVideoQualityType result = GetStreamVideoValue(new MessageKeyType()
            {
                UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                TypeUser = AppData.PttExtentionSourse.CurrentType,
                UserName = AppData.PttExtentionSourse.Name
            });
            if (result == StreamVideoQualityType.none)
            {
                result = GetSettingsCamSize;
            }
            return result;
        }
    }

    public virtual void SetStreamVideoValue(MessageKeyType mkt, StreamVideoQualityType value)
    {
    }

    public virtual StreamVideoQualityType GetStreamVideoValue(MessageKeyType mkt)
    {
        return StreamVideoQualityType.none;
    }

    /// <summary>
    /// The RuggearRG190 device flag fixes the volume at 85 and SimplifiedMode at 100; otherwise the
    /// contact's saved volume is used, and 100 when the contact is not listed. The setter still
    /// stores values in those modes, but the getter ignores them.
    /// </summary>
    public int VolumeValue
    {
        get
        {
            if (AppData.RuggearRG190)
            {
                return 85;
            }
            if (AppData.SimplifiedMode)
            {
                return 100;
            }

            int valueVolume = 100;
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Dispatcher:
                        if (AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                        {
                            valueVolume = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    case TypeSwich.TrbonetSystem:
                        if (AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                        {
                            valueVolume = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    case TypeSwich.Radio:
                        if (AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                        {
                            valueVolume = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    case TypeSwich.Group:
                        if (AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                        {
                            valueVolume = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                    default:
                        if (AppData.UnknownList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                        {
                            valueVolume = AppData.UnknownList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        }
                        break;
                }
            });
            return valueVolume;
        }
        // Known types write into their existing list entry. Unlisted types are kept in
        // UnknownList: a new entry holds the name and volume, while an existing one changes only
        // its volume.
        set
        {
            int valueVolume = value;
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Dispatcher:
                        AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    case TypeSwich.TrbonetSystem:
                        AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    case TypeSwich.Radio:
                        AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    case TypeSwich.Group:
                        AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    default:
                        RadioType unknownType = new RadioType
                        {
                            UserName = AppData.PttExtentionSourse.Name,
                            Volume = valueVolume
                        };
                        AppData.UnknownList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, unknownType, (exKey, valueUnknown) =>
                        {
                            valueUnknown.Volume = valueVolume;
                            return valueUnknown;
                        });
                        break;
                }
            });
        }
    }
    /// <summary>
    /// Holds the remote user whose answer or talk notice arrived, and the id of the ON message that
    /// notice may cancel. OnSendMessageSuccess compares acknowledged ids with MessageCancellId.
    /// </summary>
    UserListener _waiteUserListener = new UserListener();
    MessageKeyType WaiteUserListener
    {
        get
        {
            return _waiteUserListener.WaiteUserListener;
        }
        // A new user always resets MessageCancellId to -1, so an id from an earlier message cannot
        // match. SendPTTMessage writes the id directly into the field afterwards.
        set
        {
            _waiteUserListener.WaiteUserListener = value;
            _waiteUserListener.MessageCancellId = -1;
        }
    }

    /// <summary>
    /// A remote party started talking or answered. In duplex it is recorded and shown as listener
    /// at once. In ptt, if the own ON message is still pending (LastMessage.State true), the user
    /// is only remembered: a success reply then clears it and talks, while a failure reply calls
    /// this method again after clearing LastMessage.State, which enters listener state.
    /// </summary>
    void PTTONIncoming(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                WaiteUserListener = userKey;
                StateControll(ButtonTypeState.Listener, userKey);
                ShowCallNotification(userKey.UserName, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);
            }
            else
            {
                if (AppData.PTTData.LastMessage.State)
                {
                    WaiteUserListener = userKey;
                }
                else
                {
                    WaiteUserListener = userKey;
                    StateControll(ButtonTypeState.Listener, userKey);
                    ShowCallNotification(userKey.UserName, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);
                }
            }
        });
    }

    void DuplexVoiceAnswered(MessageKeyType userKey)
    {
        PTTONIncoming(userKey);
    }

    protected virtual StreamVideoQualityType GetSettingsCamSize
    {
        get
        {
            return StreamVideoQualityType.none;
        }
    }

    protected virtual void SetCamSize(bool changeIndex = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            SetVideoIco();
        });
    }
    /// <summary>
    /// Applies only to the current session. A user change (profile false) is saved for the contact.
    /// A profile change is applied only when the contact has no saved value.
    /// </summary>
    void ChangeSessionVideoQuality(StreamVideoQualityType streamVideoQualityType, bool profile, long sessionId)
    {
        if (sessionId < 0 || AppData.PTTData.PTTSessionId != sessionId)
        {
            return;
        }
        if (!profile || (profile && GetStreamVideoValue(AppData.GetPttMKT) == StreamVideoQualityType.none))
        {
            if (!profile)
            {
                SetStreamVideoValue(AppData.GetPttMKT, streamVideoQualityType);
            }
            SetCamSize();
        }
    }

    /// <summary>
    /// Remote talk notices for the current session only. ParseInfo.AddMessageOrder rejects
    /// out-of-order notices, but a negative orderValue is always accepted. An empty source name is
    /// taken from the speaker.
    /// </summary>
    void VoiceCallInfo(VoiceCallType pttState, MessageKeyType userKey, long sessionId, long orderValue, bool lockedPTT)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                return;
            }
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }
            bool checkMessageOrder = ParseInfo.AddMessageOrder(sessionId, orderValue);
            if (orderValue >= 0 && !checkMessageOrder)
            {
                return;
            }

            if (string.IsNullOrEmpty(AppData.PttExtentionSourse.Name))
            {
                AppData.PttExtentionSourse.Name = userKey.UserName;
            }
            AppData.PttExtentionSourse.PTTInited = true;
            AppData.PTTData.LockedPTT = lockedPTT;

            // A video call whose notice is not VIDEO is turned into a duplex call, both in the
            // invite record and in the screen's mode.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PTTData.CurrentMode == CallMode.videoCall && pttState != VoiceCallType.VIDEO)
                {
                    ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CurrentMode = CallMode.duplex;
                    AppData.PTTData.CurrentMode = CallMode.duplex;
                }
            });
            // ON and VIDEO mean someone is talking or answered; every other notice clears the
            // waiting user and ends the current turn.
            if (pttState == VoiceCallType.ON || pttState == VoiceCallType.VIDEO)
            {
                PTTONIncoming(userKey);
                return;
            }

            WaiteUserListener = null;

            // END locks the channel again, so a profile without InitializeCall goes back to
            // sending SendRTT.
            if (pttState == VoiceCallType.END)
            {
                CallLocked = true;
                SetBarIco();
            }
            // Listener and idle states return to idle; a talking user hears the end tone first
            // because the remote side ended the turn. Unknown sources always get the extra cancel.
            switch (AppData.PTTData.CurrentStateButton)
            {
                case ButtonTypeState.Listener:
                    StateControll(ButtonTypeState.CancelListener);
                    break;
                case ButtonTypeState.Talk:
                    PlayEnd();
                    StateControll(ButtonTypeState.CancelTalk);
                    break;
                case ButtonTypeState.PTT:
                    StateControll(ButtonTypeState.CancelListener);
                    break;
            }
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
            {
                StateControll(ButtonTypeState.CancelListener);
            }

            HideCallNotification();
        });
    }

    /// <summary>
    /// Marks the window closed before closing the session so that later close steps skip the window
    /// teardown. The session closes without force, so a connected group keeps its membership.
    /// </summary>
    protected virtual void OpenAlarmWindows()
    {
        _closedPttWindow = true;
        StopTimerLock();
        ClosseSession(false);
    }

    void StopAllTimer()
    {
        StopTimerSession();
        StopTimerLock();
        StopTimerAutoClosePTT();
        StopTimerNavigation();
    }

    /// <summary>
    /// Clearing _missedPTTSource first stops SendMissedPTT, reached through GoBack, ClosePtt and
    /// ClosseSession, from posting a missed-call notice for a call the user left deliberately.
    /// </summary>
    protected void ButtonBackClick()
    {
        _missedPTTSource = null;
        _closedPttWindow = false;
        GoBack();
    }

    /// <summary>
    /// Can only downgrade the button to Disable, never enable it. It disables when offline, when
    /// the profile is locked with no RTT pending for the contact, or when the radio, group,
    /// dispatcher or system is missing from its list or not active.
    /// </summary>
    void DisablePTT()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.InternetConnection)
            {
                StateControll(ButtonTypeState.Disable);
            }
            else
            {
                if (AppData.CurrentRegisterService.InitializeCall == false && CallLocked && !AppData.HasRTT(AppData.GetPttMKT, true))
                {
                    StateControll(ButtonTypeState.Disable);
                }
                else
                {
                    switch (AppData.PttExtentionSourse.CurrentType)
                    {
                        case TypeSwich.Radio:
                            if (!AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                            {
                                StateControll(ButtonTypeState.Disable);
                            }
                            break;
                        case TypeSwich.Group:
                            if (!AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                            {
                                StateControll(ButtonTypeState.Disable);
                            }
                            break;
                        case TypeSwich.Dispatcher:
                            if (!AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                            {
                                StateControll(ButtonTypeState.Disable);
                            }
                            break;
                        case TypeSwich.TrbonetSystem:
                            if (!AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) || AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                            {
                                StateControll(ButtonTypeState.Disable);
                            }
                            break;
                    }
                }
            }
        });
    }

    /// <summary>
    /// The remote side closed the session. The end tone plays only if the user was talking. A
    /// group's closure is handled as a 408 failure so CallFailure can try a reconnect; other types
    /// close the window's session and return to idle.
    /// </summary>
    protected virtual void InviteClosed(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            OnMainThread(() =>
            {
                if (AppData.PTTData.PTTSessionId != sessionId)
                {
                    return;
                }
                if (AppData.TalkState != null)
                {
                    if (AppData.TalkState == true)
                    {
                        PlayEnd();
                    }
                }

                AppData.DuplexAndVideo = false;
                AppData.TalkState = false;

                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                {
                    CallFailure(sessionId, "Request Timeout", 408);
                }
                else
                {
                    ClosePtt(sessionId);
                    StateControll(ButtonTypeState.PTT);
                }
            });
        });
    }

    /// <summary>
    /// Failures of other sessions are ignored. A group is rejected and closed and the error shown,
    /// then ReconnectGroup may redial; if it does not, the error tone, an alert and a final close
    /// follow. Other types close at once and show the error, which ErrorState displays only if the
    /// user had pressed.
    /// </summary>
    protected virtual void CallFailure(long sessionId, string reason, int code)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }

            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                RejectGroup(AppData.GetPttMKT);
                ClosePtt(sessionId);
                StateControll(ButtonTypeState.Error, null, reason, code);
                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group && !ReconnectGroup())
                {
                    PlayErorr();
                    ShowAlert(reason);
                    ClosseSession();
                    _buttonPress = false;
                }
            }
            else
            {
                ClosseSession();
                StateControll(ButtonTypeState.Error, null, reason, code);
            }
        });
    }

    /// <summary>
    /// Redials a group only if it had connected before (_connected). A group that never connected
    /// is given up: both fields reset and false is returned, so CallFailure shows the alert.
    /// </summary>
    bool ReconnectGroup()
    {
        _indexReconnect++;
        if (_connected)
        {
            VoiceCall(false);
        }
        else
        {
            _connected = false;
            _indexReconnect = 0;
            return false;
        }
        return true;
    }

    /// <summary>
    /// The invite for the current session connected. A subscribed group, or the home group, is
    /// registered with group control, with HomeGroup telling the two apart, and its call id is
    /// announced.
    /// </summary>
    protected virtual void CallConnected(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }

            _connected = true;
            _indexReconnect = 0;

            GroupSubscribeType grSubscribe;
            if (AppData.GroupActiveSubscribe.TryGetValue(AppData.PttExtentionSourse.UniqueKey, out grSubscribe))
            {
                MessageKeyType messageKeyType = AppData.GetPttMKT;
                messageKeyType.HomeGroup = false;
                AddGroupToGropControll(AppData.PTTData.PTTSessionId, messageKeyType);
                EventManager.OutputCallID?.Invoke(AppData.PttExtentionSourse.CallId, sessionId);
            }
            else if (AppData.HomeGroup.Equals(AppData.PttExtentionSourse.UniqueKey))
            {
                MessageKeyType messageKeyType = AppData.GetPttMKT;
                messageKeyType.HomeGroup = true;
                AddGroupToGropControll(AppData.PTTData.PTTSessionId, messageKeyType);
                EventManager.OutputCallID?.Invoke(AppData.PttExtentionSourse.CallId, sessionId);
            }
            // If not listening: a private call enters Talk when the button is still held; if the
            // user let go during setup, OFF is sent at once. Joining a group only leaves the user
            // idle.
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
            {

                if (AppData.PttExtentionSourse.CurrentType != TypeSwich.Group)
                {
                    AppData.TalkState = true;
                    if (_buttonPress)
                    {
                        StateControll(ButtonTypeState.Talk);
                    }
                    else
                    {
                        SendPTTMessage(false);
                    }
                }
                else
                {
                    AppData.TalkState = false;
                    StateControll(ButtonTypeState.CancelTalk);
                }
            }
        });
    }

    /// <summary>
    /// Returns whether this event counts for the duplex call record: false outside duplex or video
    /// and when no duplex call is tracked. A cancel resets DuplexCall to none, so a second cancel
    /// for the same call returns false.
    /// </summary>
    protected virtual bool AddRecentDuplexCall(MessageKeyType item, CallsEventType callsType, CallsEventType duplexCall, bool video)
    {
        if (AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
        {
            return false;
        }
        if (duplexCall == CallsEventType.none)
        {
            return false;
        }

        if (callsType == CallsEventType.cancell)
        {
            AppData.PTTData.DuplexCall = CallsEventType.none;
        }

        return true;
    }

    protected virtual void AddRecentCall(MessageKeyType source, CallsEventType eventType)
    {

    }

    protected virtual void StopRecord()
    {
    }

    protected virtual void AddRecentUser(MessageKeyType source, MessageKeyType speaker, CallMode callMode)
    {
    }

    /// <summary>
    /// Central dispatcher from a requested state to the state method that applies it, run inside
    /// ActionTryCatch.
    /// </summary>
    void StateControll(ButtonTypeState state, MessageKeyType user = null, string reason = "", int code = 0)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (state)
            {
                case ButtonTypeState.Disable:
                    DisableState();
                    break;
                // With a session, a talking user or a duplex call goes to TalkState, a listener
                // with a known speaker stays a listener, and anything else goes idle. Without a
                // session it always goes idle.
                case ButtonTypeState.PTT:
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        TalkDebug("PTT!!! PTT");
                        if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk ||
                             AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
                        {
                            TalkState();
                        }
                        else
                        {
                            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener && user != null)
                            {
                                ListenerState(user, false);
                            }
                            else
                            {
                                PTTState();
                            }
                        }
                    }
                    else
                    {
                        TalkDebug("PTT!!! 1");
                        PTTState();
                    }
                    break;
                case ButtonTypeState.Listener:
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        ListenerState(user);
                    }

                    break;
                // Talk is entered only if the user still holds the button or a duplex session is
                // live; otherwise the line goes idle and the transmission is cancelled.
                case ButtonTypeState.Talk:
                    if (_buttonPress ||
                           ((AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall) && AppData.PTTData.PTTSessionId != -1))
                    {
                        TalkState();
                    }
                    else
                    {
                        TalkDebug("Talk!!! 1");
                        PTTState();
                        VoiceCallCancel();
                    }
                    break;
                case ButtonTypeState.Connection:
                    ConnectionState();
                    break;
                case ButtonTypeState.Waiting:
                    WaitingState();
                    break;
                case ButtonTypeState.Error:
                    ErrorState(reason, code);
                    break;
                // Returns to idle unless the button is disabled, then hides the call notification
                // in every case.
                case ButtonTypeState.CancelListener:
                    if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable)
                    {
                        TalkDebug("CancelListener!!! 1");
                        PTTState();
                    }
                    HideCallNotification();
                    break;
                // && binds tighter than ||, so this runs when not listening, or when listening
                // while an ON message is still pending. A connected session or a group only goes
                // idle; otherwise the press flag and sidebar lock are cleared as well.
                case ButtonTypeState.CancelTalk:
                    if ((AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener) ||
                        AppData.PTTData.LastMessage.MessageId != -1 &&
                        AppData.PTTData.LastMessage.State &&
                        AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener)
                    {
                        long co = AppData.PTTData.PTTSessionId;
                        if (co != -1)
                        {
                            if (ParseInfo.ListInviteInfo.ContainsKey(co) && ParseInfo.ListInviteInfo[co].Connected ||
                                AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                            {
                                TalkDebug("CancelTalk!!! 1");
                                PTTState();
                                return;
                            }
                        }
                        TalkDebug("CancelTalk!!! 2");
                        PTTState();
                        _buttonPress = false;
                        SidebarDisabledState = false;
                    }
                    break;
            }

        });
    }


    /// <summary>
    /// A delivered message. In a duplex or video call on this session it counts as the remote
    /// answer: ringing stops, the speaker turns off, volume is applied, and the answer is handled
    /// like an incoming talk.
    /// </summary>
    void OnSendMessageSuccess(long sessionId, long messageId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                if (AppData.PTTData.PTTSessionId == sessionId)
                {
                    ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Ringing = false;
                    SetSpeaker(false);
                    SetChannelOutputVolumeScaling(AppData.PTTData.PTTSessionId, VolumeValue);
                    PTTONIncoming(AppData.GetPttMKT);
                    return;
                }
            }

            // For the last ptt message: an ON reply enters Talk if the button is still held, or
            // sends OFF at once if it was released. An OFF reply returns to idle. Both clear the
            // pending id.
            if (AppData.PTTData.PTTSessionId == sessionId)
            {
                if (AppData.PTTData.LastMessage.MessageId == messageId)
                {
                    if (AppData.PTTData.LastMessage.State)
                    {
                        AppData.TalkState = true;
                        WaiteUserListener = null;
                        if (_buttonPress)
                        {
                            StateControll(ButtonTypeState.Talk);
                            AppData.PTTData.LastMessage.State = false;
                            AppData.PTTData.LastMessage.MessageId = -1;
                        }
                        else
                        {
                            StateControll(ButtonTypeState.CancelTalk);
                            SendPTTMessage(false);
                        }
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
                    // A reply for an older message that matches the ON id a remote notice was
                    // waiting on cancels the listener state. With no message pending, TalkState
                    // goes back to false.
                    if (messageId == _waiteUserListener.MessageCancellId)
                    {
                        WaiteUserListener = null;
                        StateControll(ButtonTypeState.CancelListener);
                    }
                    TalkDebug("ERROR PTTData.LastMessage.MessageId= messageId=" + AppData.PTTData.LastMessage.MessageId.ToString() + "   " + messageId.ToString());

                    if (AppData.PTTData.LastMessage.MessageId == -1)
                    {
                        AppData.TalkState = false;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Only failures of the pending message on this session count. Without a waiting remote user
    /// the error is shown: a failed OFF retries OFF, and a failed ON clears the pending flags. With
    /// a waiting user the failure is dropped and that user is shown as listener.
    /// </summary>
    void OnSendMessageFailure(long sessionId, long messageId, string reason, int code)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            TalkDebug("OnSendMessageFailure");
            if (AppData.PTTData.LastMessage.MessageId != -1 && AppData.PTTData.PTTSessionId == sessionId && AppData.PTTData.LastMessage.MessageId == messageId)
            {
                if (WaiteUserListener == null)
                {
                    StateControll(ButtonTypeState.Error, null, reason, code);

                    AppData.PTTData.LastMessage.CSeq = string.Empty;
                    AppData.PTTData.LastMessage.MessageId = -1;
                    TalkDebug("OnSendMessageFailure _waiteUserListener=null  state=" + AppData.PTTData.LastMessage.State.ToString());
                    if (AppData.PTTData.LastMessage.State == false)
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
                    TalkDebug("OnSendMessageFailure _waiteUserListener!=null");
                    AppData.PTTData.LastMessage.State = false;

                    PTTONIncoming(WaiteUserListener);
                }
                AppData.TalkState = false;
            }
        });
    }

    /// <summary>
    /// Returns -1 when a message is already pending (TalkState null), for OFF in duplex, or on an
    /// exception; -2 when an ON arrives while already confirmed talking in ptt (handled locally by
    /// re-entering Talk or cancelling); -3 when the session has no invite info; otherwise the id
    /// from SendMessage.
    /// </summary>
    long SendPTTMessage(bool state)
    {
        if (AppData.TalkState == null)
        {
            return -1;
        }
        if (state == false)
        {
            if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                return -1;
            }
        }
        if (state && AppData.TalkState == true)
        {
            if (AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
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
        }

        long messageId = -1;
        try
        {
            if (!ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
            {
                return -3;
            }
            // The last-message record is reset before sending, so replies to an older message no
            // longer match. An OFF shows the waiting state while it is in flight.
            AppData.PTTData.LastMessage.MessageId = -1;
            AppData.PTTData.LastMessage.State = state;
            AppData.PTTData.LastMessage.CSeq = string.Empty;
            string callId = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CallId;

            if (state == false)
            {
                StateControll(ButtonTypeState.Waiting);
            }

            // The Call-ID header is added for the outgoing message; if that throws, the existing
            // header is modified instead when a call id exists.
            try
            {
                AddExtensionHeader(-1, "Call-ID", callId);
            }
            catch
            {
                if (!string.IsNullOrEmpty(callId))
                {
                    ModifyExtensionHeader(-1, "Call-ID", callId);
                }
            }

            // Body lines end in CRLF. Example: ON with no GPS text and no low battery gives
            // "extention=voiceCall\r\npttState=ON\r\n". GPS text and the battery line are appended
            // when present.
            string mimeBody = state ? "pttState=ON" : "pttState=OFF";
            string pttState = "extention=voiceCall\r\n";
            pttState += mimeBody + "\r\n";
            string gpsMessage = GetGPSMessage;
            if (!string.IsNullOrEmpty(gpsMessage))
            {
                pttState += gpsMessage;
            }
            if (AppData.CurrentRegisterService.LowBattery)
            {
                pttState += BatteryStateInfo.MessageBattery;
            }
            messageId = SendMessage(AppData.PTTData.PTTSessionId, "application", "mobile-extention", pttState);
            AppData.PTTData.LastMessage.MessageId = messageId;
            ResetExtensionHeader();
            // A valid id sets TalkState to null, marking the reply as pending; an ON id is also
            // kept as MessageCancellId for a remote talk notice. A negative id leaves TalkState as
            // it was and resets the battery message.
            if (messageId >= 0)
            {
                if (state)
                {
                    _waiteUserListener.MessageCancellId = messageId;
                }
                TalkDebug("SendPTTMessage, messageId=" + messageId.ToString());
                AppData.TalkState = null;
            }
            else
            {
                BatteryStateInfo.ResetMessage();
            }
        }
        catch (Exception ex)
        {
            TalkDebug("Exception=" + ex.StackTrace);
            return -1;
        }
        return messageId;
    }

    protected virtual string GetGPSMessage
    {
        get
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Closes the PTT session and the window before opening the chat for this contact.
    /// </summary>
    protected void OpenMessageClick()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ClosePtt(AppData.PTTData.PTTSessionId);
            AppData.ChatControllerData.ChatId = AppData.FindChatId(AppData.GetPttMKT, true);
            OpenMessageWindow();
        });
    }

    /// <summary>
    /// Only the first key equal to the current source is acted on; other keys are skipped.
    /// </summary>
    void UpdateRadioList(List<string> list)
    {
        foreach (string skey in list)
        {
            if (skey == AppData.PttExtentionSourse.UniqueKey)
            {
                MessageKeyType messageKeyType = new MessageKeyType() { TypeUser = TypeSwich.Radio };
                messageKeyType.UniqueKey = skey;
                UpdateRadio(messageKeyType);
                break;
            }
        }
    }

    /// <summary>
    /// Updates for other contacts or other source types are ignored. A contact no longer listed
    /// closes the screen; otherwise its name is refreshed, the idle state redrawn when no session
    /// exists, and the button re-enabled.
    /// </summary>
    void UpdateRadio(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (userKey.UniqueKey != AppData.PttExtentionSourse.UniqueKey || AppData.PttExtentionSourse.CurrentType != TypeSwich.Radio)
            {
                return;
            }

            if (!AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey, true))
            {
                GoBack();
                return;
            }
            AppData.PttExtentionSourse.Name = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].UserName;
            UpdateUserInfo();
            if (AppData.PTTData.PTTSessionId == -1)
            {
                TalkDebug("UpdateRadio!!!");
                PTTState();
            }
            InternetProblemHide();
        });
    }

    void UpdateDispatcher(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (userKey.UniqueKey != AppData.PttExtentionSourse.UniqueKey || AppData.PttExtentionSourse.CurrentType != TypeSwich.Dispatcher)
            {
                return;
            }

            if (!AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey, true))
            {
                GoBack();
                return;
            }
            AppData.PttExtentionSourse.Name = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].UserName;
            UpdateUserInfo();
            if (AppData.PTTData.PTTSessionId == -1)
            {
                TalkDebug("UpdateDispatcher!!!");
                PTTState();
            }
            InternetProblemHide();
        });
    }

    /// <summary>
    /// A removed group is rejected, closed and left, and the session id and call flag are cleared
    /// directly so nothing refers to it any more.
    /// </summary>
    void UpdateGroup(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (userKey.UniqueKey != AppData.PttExtentionSourse.UniqueKey || AppData.PttExtentionSourse.CurrentType != TypeSwich.Group)
            {
                return;
            }

            if (!AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey, true))
            {
                RejectGroup(AppData.GetPttMKT);
                ClosePtt(AppData.PTTData.PTTSessionId);
                GoBack();
                AppData.PTTData.PTTSessionId = -1;
                AppData.MakeCallPTT = false;
                return;
            }
            AppData.PttExtentionSourse.Name = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].UserName;
            UpdateUserInfo();
            if (AppData.PTTData.PTTSessionId == -1)
            {
                TalkDebug("UpdateGroup!!!");
                PTTState();
            }
            InternetProblemHide();
        });
    }

    /// <summary>
    /// CloseAutomaticPTT makes ClosePtt close the window too. The session's output volume is
    /// restored from the contact setting first.
    /// </summary>
    protected void GoBack()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.PTTData.CloseAutomaticPTT = true;
            SetChannelOutputVolumeScaling(AppData.PTTData.PTTSessionId, VolumeValue);
            ClosePtt(AppData.PTTData.PTTSessionId);
        });
    }
    /// <summary>
    /// Two separate steps. The first records the cancel, releases the button, and closes the window
    /// right away if auto-close is set and no session exists. The second acts only when sessionId
    /// is the current session: it closes it and then the window. Example: current session 5 with
    /// auto-close, ClosePtt(5) ends session 5 and then closes the window.
    /// </summary>
    void ClosePtt(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AddRecentCall(AppData.GetPttMKT, CallsEventType.cancell);
            AddRecentDuplexCall(AppData.GetPttMKT, CallsEventType.cancell, AppData.PTTData.DuplexCall, (AppData.PTTData.CurrentMode == CallMode.videoCall));
            SidebarDisabledState = false;
            _buttonPress = false;
            if (AppData.PTTData.CloseAutomaticPTT && AppData.PTTData.PTTSessionId == -1)
            {
                ClosePttWindow();
            }
        });

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }

            ClosseSession();
            if (!AppData.PTTData.CloseAutomaticPTT)
            {
                return;
            }

            ClosePttWindow();
        });
    }
    protected virtual bool Headset => false;

    /// <summary>
    /// The timers stop on every call; the rest of the teardown runs once, guarded by
    /// _closedPttWindow, and ends by opening the menu window.
    /// </summary>
    protected virtual void ClosePttWindow()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            CloseMenu(false);
            StopTimerAutoClosePTT();
            StopTimerSession();
            StopTimerNavigation();
            StopTimerHideButton();
            if (_closedPttWindow)
            {
                return;
            }

            _closedPttWindow = true;
            SidebarDisabledState = false;
            DidEnterBackgroundAction = null;
            UnscribeEvent();

            StopAllTimer();
            OpenMenuWindow();
            _missedPTTSource = null;
            _clickedPTT = false;
            HideCallAlertDialog();
            HideOpenMessageDialog();
        });
    }

    /// <summary>
    /// Performs the close that ErrorState deferred, once, and clears the message and talk flags so
    /// no reply can revive the call.
    /// </summary>
    void CloseByError()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_closeSession)
            {
                _closeSession = false;
                ClosseSession();
                RejectGroup(AppData.GetPttMKT);
                AppData.PTTData.LastMessage.State = false;
                AppData.PTTData.LastMessage.MessageId = -1;
                AppData.TalkState = false;
            }
        });
    }

    protected virtual void StopCall()
    {
    }

    /// <summary>
    /// Ends the current session. A connected group keeps its membership unless forced: it only
    /// sends OFF if a transmission was active or pending, while forcibly rejects the group. Other
    /// calls are hung up and may post a missed-call notice. The channel lock, session id and call
    /// flags are then reset.
    /// </summary>
    public virtual void ClosseSession(bool forcibly = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != -1)
            {
                StopCall();
            }
            HideDTMF();
            StopTimerDuplex();
            StopTimerSession();
            StopRecordVideo();
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group && StateGroup(AppData.PttExtentionSourse.UniqueKey) == GroupConnectionState.Connected)
            {
                if (forcibly == false)
                {
                    if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk || AppData.PTTData.CurrentStateButton == ButtonTypeState.Waiting || AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection)
                    {
                        SendPTTMessage(false);
                    }
                }
                else
                {
                    RejectGroup(AppData.GetPttMKT);
                    HideCallNotification();
                }
            }
            else
            {
                HangUpCallBySessionId(AppData.PTTData.PTTSessionId);
                SendMissedPTT();
                HideCallNotification();
            }
            CallLocked = true;
            AppData.PTTData.PTTSessionId = -1;
            AppData.MakeCallPTT = false;
            AppData.DuplexAndVideo = false;

            // The screen is redrawn as idle unless the user is still holding the button in a state
            // that does not need it; a group that was not listening is always redrawn.
            if (_buttonPress == false || AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk || AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection ||
                (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group && AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener))
            {
                TalkDebug("ClosseSession!!!");
                PTTState();
            }

            // A disabled button stays disabled, and the free-channel label is written.
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Disable)
            {
                StateControll(ButtonTypeState.Disable);
                GetChanel();
            }

            CheckDisplayVideo(-1);
        });
    }

    /// <summary>
    /// Posts a not-answered notice for a ptt call that ended without any press. Setting _clickedPTT
    /// makes it fire once per call; duplex and video calls never post it.
    /// </summary>
    void SendMissedPTT()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
            {
                return;
            }
            if (!_clickedPTT && !string.IsNullOrEmpty(_missedPTTSource))
            {
                MessageKeyType msg = AppData.GetPttMKT;
                _clickedPTT = true;

                EventManager.NotificationRecent?.Invoke(msg, Localize.CurrentLanguage.NoAnsweredPrivateCall, TypeNotify.Call);
            }
        });
    }

    /// <summary>
    /// Saves the slider value for the contact and applies it at once when the session is listening
    /// or in duplex.
    /// </summary>
    protected void SetVolumeValue(object sender, EventArgs e)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            VolumeValue = GetVolumeSession(sender);
            if (AppData.PTTData.PTTSessionId != -1)
            {
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener || AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall)
                {
                    SetChannelOutputVolumeScaling(AppData.PTTData.PTTSessionId, VolumeValue);
                }
            }
        });
    }

    /// <summary>
    /// Going to the background stops an active transmission so the microphone does not stay open.
    /// </summary>
    protected virtual void DidEnterBackground()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
            {
                VoiceCallCancel();
            }
        });
    }

    public virtual void StopTimerLock()
    {
        PttButtonState = true;
    }

    /// <summary>
    /// A reconnect keeps a radio's screen open and only resets its session; other sources leave the
    /// screen.
    /// </summary>
    void Reconnect()
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio)
                {
                    ClosePtt(AppData.PTTData.PTTSessionId);
                    UpdateUserInfo();
                }
                else
                {
                    GoBack();
                }
            });
        });
    }

    /// <summary>
    /// Offhook handles a phone call like a reconnect. Idle returns the button to idle when the
    /// screen is idle or has no session.
    /// </summary>
    void PhoneCallEvent(PhoneCall state)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (state)
            {
                case PhoneCall.Offhook:
                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio)
                    {
                        ClosePtt(AppData.PTTData.PTTSessionId);
                        UpdateUserInfo();
                    }
                    else
                    {
                        GoBack();
                    }
                    break;
                case PhoneCall.Idle:
                    if (AppData.PTTData.CurrentStateButton == ButtonTypeState.PTT || AppData.PTTData.PTTSessionId == -1)
                    {
                        TalkDebug("Idle!!!");
                        PTTState();
                    }
                    break;
            }
        });
    }

    public void ClearAll()
    {
        ClearMarker();
        _mapReady = false;
    }

    /// <summary>
    /// Auto-close leaves the screen only when the button is idle; an active talk, connection,
    /// listen or wait keeps it open.
    /// </summary>
    protected void AutoClosePTT()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!_closedPttWindow && AppData.PTTData.CurrentStateButton != ButtonTypeState.Talk && AppData.PTTData.CurrentStateButton != ButtonTypeState.Connection && AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener && AppData.PTTData.CurrentStateButton != ButtonTypeState.Waiting)
            {
                GoBack();
            }
        });
    }

    /// <summary>
    /// In duplex the right button toggles the microphone; otherwise it opens the call alert.
    /// </summary>
    protected virtual void RightButton()
    {
        if (_duplexMode)
        {
            SetMic();
        }
        else
        {
            CallAlerWindowShow();
        }
    }

    /// <summary>
    /// Toggles the local camera. Turning it off during a running duplex call moves the remote video
    /// to the main view. ChangeLocalRemote(false, true) skips the debounce, but still forces the
    /// local view when no duplex timer runs.
    /// </summary>
    protected void SetCamera()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].SendVideo)
            {
                if (_duplexTimer != null)
                {
                    _mainLocal = false;
                }
                MuteCam(AppData.PTTData.PTTSessionId);
            }
            else
            {
                UnMuteCam(AppData.PTTData.PTTSessionId);
            }
            ChangeLocalRemote(false, true);
            SetIcons();
            StartTimerHideButton();
            CheckDisplayVideo(AppData.PTTData.PTTSessionId);
        });
    }

    /// <summary>
    /// Toggles the session's mute flag and shows the overlay buttons again.
    /// </summary>
    protected virtual void SetMic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Mute)
            {
                UnMuteMic();
            }
            else
            {
                MuteMic();
            }
            SetIcons();
            StartTimerHideButton();
        });
    }

    /// <summary>
    /// Example: 3 gives "#3"; 0 or a negative number gives "".
    /// </summary>
    protected virtual string SetTextQueued(int number)
    {
        string text = string.Empty;
        if (number > 0)
        {
            text = "#" + number.ToString();
        }
        return text;
    }

    /// <summary>
    /// Fit and Fill swap with each other; Balanced only ever moves to Fit.
    /// </summary>
    protected void ChangeSize()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (_scalingTypeVideo)
            {
                case ScalingVideoType.Balanced:
                    _scalingTypeVideo = ScalingVideoType.Fit;
                    break;
                case ScalingVideoType.Fill:
                    _scalingTypeVideo = ScalingVideoType.Fit;
                    break;
                case ScalingVideoType.Fit:
                    _scalingTypeVideo = ScalingVideoType.Fill;
                    break;
            }
            SetIcons();
            CheckDisplayScaling();
            StartTimerHideButton();
        });
    }

    /// <summary>
    /// The call alert icon is active during a live duplex or video call, or when an RTT is pending
    /// for the contact.
    /// </summary>
    protected virtual void SetIcons()
    {
        OnMainThread(() =>
        {
            CallAlertState = ((AppData.PTTData.CurrentMode == CallMode.duplex || AppData.PTTData.CurrentMode == CallMode.videoCall) && AppData.PTTData.PTTSessionId != -1) ||
                             AppData.HasRTT(AppData.GetPttMKT, true);
        });

        SetBarIco();
        SetVideoIco();
    }

    /// <summary>
    /// newVal false only refreshes the icons and proximity sensor; OnSendMessageSuccess uses it
    /// after an answer to apply the current speaker setting.
    /// </summary>
    protected virtual void SetSpeaker(bool newVal = true)
    {
        if (newVal)
        {
            ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Speaker = !ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Speaker;
        }

        SetIcons();
        ChangeProximity();
    }

    /// <summary>
    /// In duplex the left button toggles the speaker unless a headset is connected; otherwise it
    /// opens messages.
    /// </summary>
    protected void LeftButton()
    {
        if (_duplexMode)
        {
            if (!Headset)
            {
                SetSpeaker();
            }
        }
        else
        {
            OpenMessageWindowShow();
        }
    }

    public virtual void HideSetModeDialog()
    {
    }

    /// <summary>
    /// Shows the queue position with the requester's name, only while AppData.QueuedNumber is
    /// positive.
    /// </summary>
    protected void ShowNumberQueuedToast()
    {
        if (AppData.QueuedNumber > 0)
        {
            string userName = AppData.GetUserRTT(AppData.QueuedRequestId).UserName;
            string text = Localize.CurrentLanguage.QueuedNumber + " " + AppData.QueuedNumber.ToString();
            ShowToast(text, userName);
        }
    }

    /// <summary>
    /// Releases the button and force-closes the session, then redraws.
    /// </summary>
    public void DiscardButton()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _buttonPress = false;
            buttonDownClicked = false;
            ClosseSession(true);

            SetButton();
        });
    }

    #endregion

    #region REDEFINED
    /// <summary>
    /// Starting requires the profile to allow video recording; stopping is always allowed.
    /// </summary>
    protected void StartStopRecord()
    {
        if (_recordVideo == false)
        {
            if (AppData.CurrentRegisterService.VideoRecorder)
            {
                StartRecordVideo();
            }
        }
        else
        {
            StopRecordVideo();
        }
        SetVideoIco();
    }
    protected virtual void StartRecordVideo()
    {
        _recordVideo = true;
    }

    protected virtual void StopRecordVideo()
    {
        _recordVideo = false;
    }

    protected virtual void AnimatiomHideStart()
    {
        _hideButton = true;
    }
    protected virtual void AnimatiomShowStart()
    {
        _hideButton = false;
    }
    public virtual void ShowToast(string text, string userName)
    {
    }

    public virtual void SetWindowColor(string color)
    {
    }

    public virtual bool PttLabelAdjustsFontSizeToFitWidth
    {
        set
        {
        }
    }

    public virtual float MapPttAlpha
    {
        set
        {
        }
    }

    public virtual void IcoMainFromPath(string imagePathMain)
    {
    }

    public virtual void UserIcoGetColoredImage(string color)
    {
    }

    public virtual void IcoMainGetColoredImage(string imagePathMain, string colorIco)
    {
    }

    public virtual void CallAlerWindowShow()
    {
        ShowNumberQueuedToast();
    }

    public virtual void ClearMarker()
    {
    }

    /// <summary>
    /// The base body is empty, so every action passed through OnMainThread runs only in a subclass
    /// that overrides it.
    /// </summary>
    public virtual void OnMainThread(Action action)
    {
    }

    public virtual void TalkDebug(string s)
    {
    }

    /// <summary>
    /// Only a non-group session with an existing SessionLivePTT record is watched. Any earlier
    /// timer is stopped and replaced by a one-shot 8 s timer whose callback is SessionTimerElapsed.
    /// </summary>
    public void CreateSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId < 0 || AppData.PttExtentionSourse.CurrentType == TypeSwich.Group || SessionLivePTT == null)
            {
                return;
            }

            if (SessionLivePTT.TimeState != null)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    SessionLivePTT.TimeState?.Change(-1, -1);
                    SessionLivePTT.TimeState?.Dispose();
                });
            }
            Timer timeState = new System.Threading.Timer((obj) =>
            {
                SessionTimerElapsed();
            }, null, 8000, -1);

            SessionLivePTT.TimeState = timeState;
            SessionLivePTT.ID = AppData.PTTData.PTTSessionId;
        });
    }

    public virtual void HangUp(long sessionId)
    {
    }

    public virtual bool SetProximity
    {
        set
        {
        }
    }


    /// <summary>
    /// Computes the button image state. The microphone being off wins over the stored state, and
    /// MicOff and Error pass through unchanged. Enabled becomes a mode-specific state, for example
    /// ptt while listening gives Hearing, and duplex with no session on a locked profile gives DFD.
    /// Every other state becomes the mode's disabled image.
    /// </summary>
    public virtual PTTStateButton SetButton()
    {
        PTTStateButton ptt = AppData.PTTData.PTTState;
        if (MainControllersBase.MicStateValue == false)
        {
            ptt = PTTStateButton.MicOff;
        }

        switch (ptt)
        {
            case PTTStateButton.Enabled:
                switch (AppData.PTTData.CurrentMode)
                {
                    case CallMode.duplex:
                        ptt = AppData.PTTData.PTTSessionId == -1 ? AppData.CurrentRegisterService.InitializeCall == false && CallLocked ? PTTStateButton.DFD : PTTStateButton.DuplexCall : PTTStateButton.JustTalking;
                        break;
                    case CallMode.videoCall:
                        ptt = AppData.PTTData.PTTSessionId == -1 ? AppData.CurrentRegisterService.InitializeCall == false && CallLocked ? PTTStateButton.DFD : PTTStateButton.VideoCall : PTTStateButton.JustTalking;
                        break;
                    default:
                        ptt = AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener ? PTTStateButton.Hearing : AppData.CurrentRegisterService.InitializeCall == false && CallLocked ? PTTStateButton.DFD : PTTStateButton.Talk;
                        break;
                }
                break;
            case PTTStateButton.MicOff:
                break;
            case PTTStateButton.Error:
                break;
            default:
                switch (AppData.PTTData.CurrentMode)
                {
                    case CallMode.duplex:
                        ptt = PTTStateButton.DuplexCallDisabled;
                        break;
                    case CallMode.videoCall:
                        ptt = PTTStateButton.VideoCallDisabled;
                        break;
                    default:
                        ptt = AppData.CurrentRegisterService.InitializeCall == false ? PTTStateButton.DFDInactive : PTTStateButton.Disabled;
                        break;
                }
                break;
        }


        ChangeProximity();
        return ptt;
    }
    /// <summary>
    /// The proximity sensor is used only in a live duplex call with the speaker off. A session
    /// without invite info counts as speaker on, so the sensor stays off.
    /// </summary>
    protected void ChangeProximity()
    {
        bool proximity = AppData.PTTData.CurrentMode == CallMode.duplex && AppData.PTTData.PTTSessionId != -1;
        if (proximity)
        {
            bool speaker = true;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
                {
                    speaker = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Speaker;
                }
            });
            proximity = !speaker;
        }
        SetProximity = proximity;
    }

    /// <summary>
    /// Liveness check for the session. A tick where State is false and
    /// RedundancyConnection.TLSState is also false hangs up and reports InviteFailure with "Session
    /// Timeout" and 504. Any other tick copies TLSState into State and re-arms 8 s. Example: State
    /// true and the TLS link drops; the first tick stores false, and the next tick 8 s later, with
    /// TLS still down, ends the call.
    /// </summary>
    public void SessionTimerElapsed()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != -1 && SessionLivePTT != null && SessionLivePTT.TimeState != null)
            {
                if (SessionLivePTT.State == false && !RedundancyConnection.TLSState)
                {
                    StopTimerSession();
                    SessionLivePTT = null;
                    OnMainThread(() =>
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            HangUp(AppData.PTTData.PTTSessionId);
                            EventManager.InviteFailure?.Invoke(AppData.PTTData.PTTSessionId, "Session Timeout", 504);
                        });
                    });
                }
                else
                {
                    SessionLivePTT.State = RedundancyConnection.TLSState;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        SessionLivePTT.TimeState?.Change(-1, -1);
                    });
                    SessionLivePTT.TimeState?.Change(8000, -1);
                }
            }
        });
    }

    /// <summary>
    /// Disposes the liveness timer and drops the record; CreateSession and SessionTimerElapsed do
    /// nothing until a record is supplied again.
    /// </summary>
    public void StopTimerSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (SessionLivePTT != null && SessionLivePTT.TimeState != null)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    SessionLivePTT.TimeState?.Change(-1, -1);
                    SessionLivePTT.TimeState?.Dispose();
                });
            }
            SessionLivePTT = null;
        });
    }

    /// <summary>
    /// Reads the state for the current source's key; every caller in this class passes that same
    /// key. Exceptions are logged and reported as Disconnected.
    /// </summary>
    public GroupConnectionState StateGroup(string uniqueKey)
    {
        try
        {
            return AppData.StateGroup(AppData.PttExtentionSourse.UniqueKey);
        }
        catch (Exception ex)
        {
            EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Error);
            return GroupConnectionState.Disconnected;
        }
    }

    public virtual void ResetExtensionHeader()
    {
    }
    public virtual void HideCallAlertDialog()
    {
    }

    public virtual void HideOpenMessageDialog()
    {
    }

    public virtual bool SidebarDisabledState
    {
        set
        {
        }
    }

    public virtual void PlayOutgoingTransmissionTone()
    {
    }

    public virtual void PlayEnd()
    {
    }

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

    public virtual void OpenMenuWindow()
    {
    }

    public virtual void ActivateGroup()
    {
    }

    public virtual void OpenMessageWindow()
    {
    }

    public virtual void RejectGroup(MessageKeyType messageKeyType)
    {
    }

    public virtual void RemoveAutoConnect(string uniqueKey)
    {
    }

    public virtual void HangUpCallBySessionId(long sessionId)
    {
    }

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

    public virtual void ShowCallNotification(string userName, bool privateCall)
    {
    }

    public virtual void HideCallNotification()
    {
    }

    public virtual void AddGroupToGropControll(long sessionId, MessageKeyType userKey, bool speakerState = false)
    {
    }

    public virtual void PlayErorr()
    {
    }

    public virtual void DisconnectTaskGroup()
    {
    }

    public virtual void DisconnectAnother(long sessionId)
    {
    }

    public virtual void GetVolumeValue()
    {
    }

    public virtual void OpenMessageAlert()
    {
    }

    public virtual void SetModeAlert(CallMode callMode)
    {
    }

    public virtual int GetVolumeSession(object senderSlider)
    {
        return 0;
    }

    public virtual void SetChannelOutputVolumeScaling(long sessionId, int scaling)
    {
    }

    public virtual void ShowAlert(string reason)
    {
    }

    public virtual void InitImage()
    {
    }

    public virtual string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
    {
        return "";
    }

    public virtual string GetIcoState(string uniqueKey, TypeSwich typeUser)
    {
        return "";
    }

    public virtual string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorBar, ref string colorIco, bool PTT = false)
    {
        return "";
    }

    public virtual string UserNameText
    {
        set
        {
        }
    }

    public virtual string SenderText
    {
        set
        {
        }
    }

    public virtual string UserNameCenterText { get; set; }
    public virtual string UserIdCenterText { get; set; }

    public virtual string LabelIcoText
    {
        set
        {
        }
    }

    public virtual void CreateInviteExtension(MessageKeyType userInfo, CallMode mode)
    {
    }

    /// <summary>
    /// The base only marks the button as connecting; placing the call is left to the override.
    /// </summary>
    public virtual void MakeCallPTT(string callee)
    {
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Connection;
    }

    public virtual void ClearAlarmWindows()
    {
    }

    /// <summary>
    /// One-shot delay of AppData.TimeNavigateUser ms, started only when none is pending. The
    /// callback re-centres the map without auto-zoom and then removes the timer.
    /// </summary>
    protected void StartTimerNavigation()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timerNavigation == null)
            {
                _timerNavigation = new System.Threading.Timer((obj) =>
                {
                    OnMainThread(() =>
                    {
                        NavigateUser(false);
                    });
                    StopTimerNavigation();
                }, null, AppData.TimeNavigateUser, -1);
            }
        });
    }

    protected void StopTimerNavigation()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerNavigation?.Change(-1, -1);
            _timerNavigation?.Dispose();
        });
        _timerNavigation = null;
    }

    public virtual void NavigateUser(bool autoZoom)
    {
    }

    /// <summary>
    /// True when the device reports a hardware keyboard; the platform controller answers.
    /// </summary>
    public virtual bool ComponentHasInputDevice => false;

    /// <summary>
    /// A hardware PTT key press (down) or release.
    /// </summary>
    public virtual void PTTHardButton(bool down, PTTModeType PTTMode)
    {
        HardPTTClick(down, PTTMode);
    }

    /// <summary>
    /// The base reports the button as always enabled and ignores writes, so checks on
    /// PttButtonState pass unless a subclass keeps real state.
    /// </summary>
    public virtual bool PttButtonState
    {
        get
        {
            return true;
        }
        set
        {
        }
    }

    public virtual string MinText
    {
        set
        {
        }
    }

    public virtual string MaxText
    {
        set
        {
        }
    }

    public virtual string VolumeText
    {
        set
        {
        }
    }

    public virtual bool OpenMessageState
    {
        set
        {
        }
    }

    public virtual bool CallAlertState
    {
        set
        {
        }
    }

    public virtual void PlayTalk()
    {
    }

    public virtual string GetIcoStateColor(string uniqueKey, TypeSwich typeUser, ref StateIco icoState)
    {
        return "";
    }

    public virtual void CloseMenu(bool animation)
    {
    }

    public virtual MessageKeyType GetPTTonInfo(string uniqueKey)
    {
        return null;
    }

    public virtual long GetCallSettings(string uniqueKey)
    {
        return -1;
    }

    public virtual void MapStop()
    {
    }
    public virtual void MapDraw()
    {
    }

    public virtual float UserIcoAlpha
    {
        set
        {
        }
    }

    public virtual float IcoMainAlpha
    {
        set
        {
        }
    }

    public virtual SelectImageType SetButtonSelect
    {
        set
        {
        }
    }


    protected virtual void SetBarIco()
    {
    }

    protected virtual void SetVideoIco()
    {
    }

    public virtual void MyLocationEnabled(bool state)
    {
    }

    public virtual void SetVolumeSession(long session, int volumeValue, bool withTimer)
    {
    }

    /// <summary>
    /// Does nothing without a session.
    /// </summary>
    protected virtual void UnMuteOutgoingSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                return;
            }
            UnMuteMic();
        });
    }

    protected virtual void MuteCam(long sessionId)
    {
    }

    protected virtual void UnMuteCam(long sessionId)
    {
    }

    /// <summary>
    /// Skipped without a session, and when EnableOptimize is set while the mode is unknown.
    /// </summary>
    protected virtual void MuteMic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1 || (AppData.EnableOptimize && AppData.PTTData.CurrentMode == CallMode.unknown))
            {
                return;
            }
            ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Mute = true;
        });
    }
    protected virtual void UnMuteMic()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                return;
            }
            ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].Mute = false;
        });
    }

    /// <summary>
    /// Mutes only in ptt-style modes; duplex and video keep the microphone open.
    /// </summary>
    protected void MuteOutgoingSession()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1)
            {
                return;
            }
            if (AppData.PTTData.CurrentMode != CallMode.duplex && AppData.PTTData.CurrentMode != CallMode.videoCall)
            {
                MuteMic();
            }
        });
    }
    #endregion REDEFINED
    #region Enum

    /// <summary>
    /// ChangeSize cycles only Fit and Fill; Balanced is never selected by code in this class.
    /// </summary>
    public enum ScalingVideoType
    {
        Fill,
        Fit,
        Balanced
    }

    /// <summary>
    /// True while the overlay buttons are hidden.
    /// </summary>
    protected bool _hideButton = true;
    protected DateTime _lastClickShowHide = AppData.DataTimeNow;
    /// <summary>
    /// Taps less than 300 ms apart are dropped. Hidden controls are shown and the 5 s hide timer is
    /// restarted; visible controls are hidden at once.
    /// </summary>
    protected void ShowHideButtons()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if ((AppData.DataTimeNow - _lastClickShowHide).TotalMilliseconds < 300)
            {
                return;
            }
            _lastClickShowHide = AppData.DataTimeNow;
            if (_hideButton)
            {
                StartTimerHideButton(true);
            }
            else
            {
                StopTimerHideButton();
                AnimatiomHideStart();
            }
        });
    }

    /// <summary>
    /// A new timer hides the controls after 5 s. An existing one is stopped and re-armed to 5 s, so
    /// each touch postpones hiding. show also plays the show animation.
    /// </summary>
    protected void StartTimerHideButton(bool show = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timerHideButton == null)
            {
                _timerHideButton = new System.Threading.Timer((obj) =>
                {
                    StopTimerHideButton();
                    OnMainThread(AnimatiomHideStart);
                }, null, 5000, -1);
            }
            else
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    _timerHideButton?.Change(-1, -1);
                });
                TryCatchMethod.ActionTryCatch(() =>
                {
                    _timerHideButton.Change(5000, -1);
                });
            }
            if (show)
            {
                AnimatiomShowStart();
            }
        });
    }

    /// <summary>
    /// A closed window or a negative interval only stops the timer. &amp;&amp; binds tighter than
    /// ||, so no countdown starts while the screen is active in AutoClose_Bg mode with a display,
    /// or while a call is in a talk, connection, listen or wait state. reset false keeps an
    /// existing countdown running instead of restarting it.
    /// </summary>
    protected void StartTimerAutoClosePTT(bool reset = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_closedPttWindow || IntervalAutoClose < 0)
            {
                StopTimerAutoClosePTT();
                return;
            }
            if (_active && ModeAutoClose == AutoClosePTTModeType.AutoClose_Bg && AppData.HasDisplay || (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk || AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection || AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener || AppData.PTTData.CurrentStateButton == ButtonTypeState.Waiting))
            {
                return;
            }

            if (_timerAutoClose == null)
            {
                // The one-shot callback removes the timer before queueing AutoClosePTT, so the
                // next StartTimerAutoClosePTT creates a fresh one.
                _timerAutoClose = new System.Threading.Timer((obj) =>
                {
                    StopTimerAutoClosePTT();
                    OnMainThread(AutoClosePTT);

                }, null, IntervalAutoClose, -1);
            }
            else
            {
                if (reset)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        _timerAutoClose?.Change(-1, -1);
                    });
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        _timerAutoClose.Change(IntervalAutoClose, -1);
                    });
                }
            }
        });
    }

    /// <summary>
    /// Change(-1, -1) stops pending callbacks before Dispose, and nulling the field lets the next
    /// start create a new timer.
    /// </summary>
    protected void StopTimerAutoClosePTT()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerAutoClose?.Change(-1, -1);
            _timerAutoClose?.Dispose();
        });
        _timerAutoClose = null;
    }

    protected void StopTimerHideButton()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerHideButton?.Change(-1, -1);
            _timerHideButton?.Dispose();
        });

        _timerHideButton = null;
    }
    #endregion Enum
}
