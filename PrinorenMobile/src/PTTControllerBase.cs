/*
 * Runs a push-to-talk screen for the contact held in AppData.PttExtentionSourse, moving a button
 * state kept in AppData.PTTData.CurrentStateButton among PTT, Connection, Waiting, Talk, Listener,
 * Disable, MicrofoneOff and None. Lifecycle methods bind static handlers to EventManager through
 * setter properties that detach the previous delegate first, and UnscribeEvent or ClosePttWindow
 * unbind them. A press runs VoiceCall, which dials through MakeCallPTT when PTTSessionId is -1 or
 * sends a pttState=ON message on the open session. Replies arrive through
 * OnSendMessageSuccess/Failure, CallConnected, CallFailure and InviteClosed, which route through
 * StateControll. UI, audio, SIP and dispatch hooks, ActionTryCatch included, are empty virtuals
 * here.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class PTTControllerBase
{
    /// <summary>
    /// Set by ErrorState for every code except 486. CloseByError consumes it on the next PTTState
    /// or DisableState: it clears the flag, ends the session and resets the pending-message data.
    /// The teardown therefore happens once per error.
    /// </summary>
    protected bool _closeSession;
    /// <summary>
    /// True while the user holds the PTT button, as recorded by VoiceCall with pressButton true.
    /// VoiceCallCancel, ClosePtt and CallFailure clear it. CallConnected and OnSendMessageSuccess
    /// read it to choose between entering Talk and sending PTT OFF. ErrorState ignores errors while
    /// it is false.
    /// </summary>
    protected bool _buttonPress;
    /// <summary>
    /// Key of the last incoming source, built in InitLogic as CallId followed by the type name.
    /// SendMissedPTT writes a missed entry when this is non-empty and _clickedPTT is false.
    /// ClosePttWindow sets it back to null.
    /// </summary>
    protected string _missedPTTSource;
    /// <summary>
    /// Set when VoiceCall runs or when a missed entry has been written. InitLogic resets it for a
    /// first source or for a different source, so at most one missed record is written per incoming
    /// source.
    /// </summary>
    protected bool _clickedPTT;
    /// <summary>
    /// Makes ClosePttWindow run its teardown once per appearance. ViewDidAppear and InitWillAppear
    /// reset it. ViewWillDisappear skips ClosePtt and AutoClosePTT does nothing while it is set.
    /// </summary>
    protected bool _closedPttWindow;
    /// <summary>
    /// Counts consecutive group re-call attempts made in ReconnectGroup. CallConnected resets it,
    /// and so does giving up.
    /// </summary>
    protected int _indexReconnect;
    /// <summary>
    /// True after a group session is known to be up, either from CallConnected or from InitLogic's
    /// connected-group branch. ReconnectGroup retries only while it is true.
    /// </summary>
    protected bool _connected;
    /// <summary>
    /// Pairs hardware press and release, so a release cancels the call only if the matching press
    /// actually started one.
    /// </summary>
    protected bool buttonDownClicked;

    /// <summary>
    /// Last SIP response code seen by ErrorState. VoiceCallCancel looks for 486 on a group with no
    /// session, and clears it to 0 once it has handled that case.
    /// </summary>
    protected int _errorCode;
    /// <summary>
    /// ClearAll resets this to false.
    /// </summary>
    protected bool _mapReady;

    /// <summary>
    /// Backing delegates for the setter properties below. They are static, so all instances share
    /// one subscription per event: a second controller that assigns a property replaces the first
    /// controller's handler.
    /// </summary>
    protected static Action<MessageKeyType> _addRadioAction;
    protected static Action<MessageKeyType> _addDispatcherAction;
    protected static Action<MessageKeyType> _addGroupAction;
    protected static Action<long> _onInviteClosedEvent;
    protected static Action<List<string>> _addRadioActionList;
    protected static Action<long, long, string, int> _onSendMessageFailureEvent;
    protected static Action<long, long> _onSendMessageSuccessEvent;
    protected static Action<bool, MessageKeyType, long, long> _voiceCallEvent;
    protected static Action<PhoneCall> _phoneCallAction;
    protected static Action _alarmAlertWindowOpend;
    protected static Action _reconnectEvent;
    protected static Action<long> _inviteConnected;
    protected static Action _onInviteIncomingEvent;
    protected static Action<long, string, int> _inviteFailure;
    protected static Action<bool> _pTTHardButtonEvent;
    protected static Action _connectionProblem;
    protected static Action _connectionRestored;
    protected static Action<bool> _micPermision;
    protected static Action _didEnterBackground;

    /// <summary>
    /// Speaker whose PTT-ON arrived while this client's own PTT-ON message was still unanswered
    /// (LastMessage.State true). OnSendMessageFailure replays it through PTTONIncoming. VoiceCall
    /// and the PTT-OFF path clear it.
    /// </summary>
    private MessageKeyType _waiteUserListener;

    /// <summary>
    /// Removes the delegate stored earlier, attaches the new one, then stores it; assigning null
    /// only unsubscribes. Removal uses delegate equality (same target and method), so assigning
    /// UpdateRadio twice still leaves a single subscription rather than two.
    /// </summary>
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

    /// <summary>
    /// Same detach-then-attach pattern for dispatcher updates; InitEvent binds UpdateDispatcher
    /// here.
    /// </summary>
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

    /// <summary>
    /// Group-update subscription. UpdateGroup is bound here and may close the session and leave the
    /// screen.
    /// </summary>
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

    /// <summary>
    /// Binds InviteClosed, which ignores sessions other than PTTData.PTTSessionId.
    /// </summary>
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

    /// <summary>
    /// Bulk radio-list updates. UpdateRadioList scans the list for the current key.
    /// </summary>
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

    /// <summary>
    /// Failure replies to the PTT state messages sent by SendPTTMessage.
    /// </summary>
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

    /// <summary>
    /// Success replies, matched against LastMessage.MessageId in OnSendMessageSuccess.
    /// </summary>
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
    /// Remote PTT ON/OFF notifications. TalkTimer also raises EventManager.VoiceCallEvent directly,
    /// which reaches this subscription too.
    /// </summary>
    protected static Action<bool, MessageKeyType, long, long> VoiceCallEvent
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

    /// <summary>
    /// Shows the call notification first and then binds fourteen handlers. The connection,
    /// background, hardware button, mic and location events are not set here; ViewWillAppear binds
    /// the connection and background ones. InitWillAppear calls this only when PttOpened was false.
    /// </summary>
    public virtual void InitEvent()
    {
        // The private-call flag is true for every source type except Group.
        ShowCallNotification(AppData.PttExtentionSourse.Name, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);

        OnInviteClosedAction = InviteClosed;
        OnSendMessageFailureEvent = OnSendMessageFailure;
        OnSendMessageSuccessEvent = OnSendMessageSuccess;
        AddRadioAction = UpdateRadio;
        AddDispatcherAction = UpdateDispatcher;
        AddGroupAction = UpdateGroup;
        AddRadioActionList = UpdateRadioList;
        OnInviteIncomingEvent = OpenPtt;
        InviteFailure = CallFailure;
        VoiceCallEvent = VoiceCallInfo;
        AlarmAlertWindowOpend = OpenAlarmWindows;
        ReconnectEvent = Reconnect;
        InviteConnectedAction = CallConnected;
        PhoneCallAction = PhoneCallEvent;
    }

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

    /// <summary>
    /// Hook run when the Waiting state starts. The error, PTT, listener, talk and disable paths
    /// call StopTimerWaiting.
    /// </summary>
    protected virtual void StopTimerWaiting()
    {
    }

    protected virtual void StartTimerWaiting()
    {
    }

    protected static Action OnInviteIncomingEvent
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

    protected static Action<bool> PTTHardButtonEvent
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
    /// Setting MessageId to -1 means late success or failure replies for an earlier message no
    /// longer match in OnSendMessageSuccess/Failure. TalkState goes to false so a later
    /// SendPTTMessage is not blocked by a pending null. DidEnterBackgroundAction is not cleared
    /// here; ClosePttWindow clears it separately.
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
        AddDispatcherAction = null;
        AddGroupAction = null;
        OnInviteIncomingEvent = null;
        VoiceCallEvent = null;
        ReconnectEvent = null;
        PhoneCallAction = null;
        ConnectionProblem = null;
        ConnectionRestored = null;
        AlarmAlertWindowOpend = null;
        MapStop();
    }

    /// <summary>
    /// Filled by UpdateUserInfo for groups only: the trimmed group name and the server name, which
    /// also become the centre labels.
    /// </summary>
    protected string _serverName = "";
    protected string _groupName = "";
    /// <summary>
    /// Loads images only; handlers and state are set up later in ViewWillAppear.
    /// </summary>
    public virtual void ViewDidLoad()
    {
        InitImage();
    }

    public virtual void ViewDidDisappear()
    {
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
    /// <summary>
    /// Order matters here. StopTimerLock re-enables the button, and ClosePtt runs unless a close
    /// already happened. The state becomes Disable and PttOpened goes false so the next
    /// InitWillAppear reinitialises. Handlers and timers go last, after ClosePtt has used them.
    /// </summary>
    public virtual void ViewWillDisappear()
    {
        ActionTryCatch(() =>
        {
            StopTimerLock();
            SidebarDisabledState = false;
            // Setting the flag before ClosePtt means the ClosePttWindow reached through ClosePtt
            // returns after stopping its timers, rather than opening the menu a second time.
            if (!_closedPttWindow)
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
    /// Clearing _closedPttWindow re-arms ClosePttWindow and AutoClosePTT for this appearance. Map
    /// drawing and location run after the view is on screen.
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
    /// InitWillAppear must run before PttOpened is set to true. It returns early when the flag is
    /// already true, so reversing the two lines would skip InitEvent and InitLogic on a normal
    /// open.
    /// </summary>
    public virtual void ViewWillAppear()
    {
        ActionTryCatch(() =>
        {
            InitWillAppear();

            AppData.PTTData.PttOpened = true;
            UpdateUserInfo();
            UpdatePTTState();

            NavigateUser(true);

            SetLanguage();
            // These three handlers are bound on every appearance, including when InitWillAppear
            // returned early.
            DidEnterBackgroundAction = DidEnterBackground;
            ConnectionProblem = InternetProblemShow;
            ConnectionRestored = InternetProblemHide;
        });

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

    /// <summary>
    /// Returns at once when PttOpened is already true, for example after OpenPtt has set it and run
    /// InitLogic for an incoming invite. In that case the reset and handler wiring are not
    /// repeated.
    /// </summary>
    public void InitWillAppear()
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PttOpened)
            {
                return;
            }
            // Resets per-session flags: the group is not connected yet, no press is held, and the
            // reconnect counter starts from zero.
            _connected = false;
            _buttonPress = false;
            SidebarDisabledState = false;
            _indexReconnect = 0;
            PttButtonState = true;
            PttLabelAdjustsFontSizeToFitWidth = true;
            // Handlers are bound before InitLogic. InitLogic may start a call whose replies must
            // find InviteConnected, InviteFailure and the message handlers already attached.
            InitEvent();
            MapPttAlpha = 0.0f;
                
            LabelIcoText = "";
            _closedPttWindow = false;
            InitLogic();
        });
    }

    /// <summary>
    /// Hardware button handler; does nothing while PttButtonState is false. A press sets
    /// buttonDownClicked and calls VoiceCall. A release cancels only when that flag is set, so a
    /// release whose press was ignored while the button was disabled does not send PTT OFF.
    /// </summary>
    protected void HardPTTClick(bool click)
    {
        ActionTryCatch(() =>
        {
            if (!PttButtonState)
            {
                return;
            }
            if (click)
            {
                buttonDownClicked = true;
                VoiceCall();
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
    /// Radio and Dispatcher ask for the PTT state. Unknown, None and Group ask for Listener with
    /// the source name, and StateControll ignores that request when PTTSessionId is -1.
    /// </summary>
    protected void UpdatePTTState()
    {
        switch (AppData.PttExtentionSourse.CurrentType)
        {
            case TypeSwich.Radio:
                StateControll(ButtonTypeState.PTT, AppData.PttExtentionSourse.Name);
                break;
            case TypeSwich.Dispatcher:
                StateControll(ButtonTypeState.PTT, AppData.PttExtentionSourse.Name);
                break;
            case TypeSwich.unknown:
                StateControll(ButtonTypeState.Listener, AppData.PttExtentionSourse.Name);
                break;
            case TypeSwich.None:
                StateControll(ButtonTypeState.Listener, AppData.PttExtentionSourse.Name);
                break;
            case TypeSwich.Group:
                StateControll(ButtonTypeState.Listener, AppData.PttExtentionSourse.Name);
                break;
        }
    }
    /// <summary>
    /// Rebuilds the contact view from AppData.PttExtentionSourse. It copies the source into
    /// MapSource, sets the name labels, chooses icons and message/alert availability per type,
    /// raises PTTInfoEvent, recolours the window, then restarts the map and navigation timer. Types
    /// not listed in the switch keep the defaults set just above it.
    /// </summary>
    protected void UpdateUserInfo()
    {
        ActionTryCatch(() =>
        {
            AppData.MapSource = new SourseConnect()
            {
                CurrentType = AppData.PttExtentionSourse.CurrentType,
                UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                Name = AppData.PttExtentionSourse.Name
            };
            UserNameText = AppData.PttExtentionSourse.Name;
            UserNameCenterText = AppData.PttExtentionSourse.Name;
            UserIdCenterText = "#" + AppData.PttExtentionSourse.UniqueKey;
                // Messaging and call-alert buttons start hidden; the switch below turns on the
                // ones the type supports. Radio enables messaging, Dispatcher enables both, and
                // Unknown/None enable neither.
                _serverName = "";
                _groupName = "";
                OpenMessageState = false;
                CallAlertState = false;
                var imageUserState = "";
                var imagePathMain = "";
                var colorBar = "";

                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Radio:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.Radio, ref colorBar);
                        imageUserState = GetIcoState(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.Radio);
                        OpenMessageState = true;
                        break;
                    case TypeSwich.Group:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.Group, ref colorBar, true);
                            // Indexes GroupList directly without a ContainsKey check, unlike
                            // DisablePTT.
                            _groupName = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].UserName;
                        _groupName = _groupName.Trim();
                        _serverName = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].ServerName;
                        string dResult = "";
                        string serverName = "";
                        // GetIDServerName fills dResult for the key. Messaging is enabled for a
                        // group when that result is not "0" and the group's State is Active.
                        CustomizeData.GetIDServerName(out dResult, out serverName,
                            AppData.PttExtentionSourse.UniqueKey, AppData.PttExtentionSourse.CurrentType);
                        if (dResult != 0.ToString())
                        {
                            if (AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].State == RadioState.Active)
                            {
                                OpenMessageState = true;
                            }
                        }
                        UserNameCenterText = _groupName;
                        UserIdCenterText = _serverName;
                        // The icon label is the first character of the trimmed group name in upper
                        // case; for example "  alpha " becomes "A". An empty trimmed name makes
                        // the index throw, and the rest of the block then depends on what
                        // ActionTryCatch does with that exception.
                        LabelIcoText = _groupName[0].ToString().ToUpper();
                        // DisablePTT switches to Disable when the connection is down or the group
                        // is missing or inactive.
                        DisablePTT();
                        break;
                    case TypeSwich.Dispatcher:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.Dispatcher, ref colorBar);
                        imageUserState = GetIcoState(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.Dispatcher);
                        UserIdCenterText =
                            "Dispatcher #" + AppData.PttExtentionSourse.UniqueKey;
                        UserNameCenterText = AppData.PttExtentionSourse.Name;
                        CallAlertState = true;
                        OpenMessageState = true;
                        break;
                    case TypeSwich.unknown:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.unknown, ref colorBar);
                        imageUserState = GetIcoState(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.unknown);
                        UserIdCenterText = Localize.CurrentLanguage.PTT_SipPhone;
                        UserNameCenterText = AppData.PttExtentionSourse.Name;
                        break;
                    // None uses the same icons and labels as unknown.
                    case TypeSwich.None:
                        imagePathMain = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.unknown, ref colorBar);
                        imageUserState = GetIcoState(AppData.PttExtentionSourse.UniqueKey,
                            TypeSwich.unknown);
                        UserIdCenterText = Localize.CurrentLanguage.PTT_SipPhone;
                        UserNameCenterText = AppData.PttExtentionSourse.Name;
                        break;
                }
                // The state badge is shown only when GetIcoState returned a non-empty path;
                // otherwise its alpha is 0.
                if (!string.IsNullOrEmpty(imageUserState))
                {
                    UserIcoAlpha = 1;
                    UserIcoGetColoredImage(imageUserState);
                }
                else
                {
                    UserIcoAlpha = 0;
                }
                // UserNameCenterText and UserIdCenterText have getters and are read back here, so
                // PTTInfoEvent receives the group or dispatcher texts chosen in the switch.
                PTTInfoEvent?.Invoke(UserNameCenterText, UserIdCenterText);
                if (!string.IsNullOrEmpty(imagePathMain))
                {
                    IcoMainAlpha = 1;

                    // A colour from GetIco tints the main icon; without one, the image is loaded
                    // as is.
                    if (!string.IsNullOrEmpty(colorBar))
                    {
                        IcoMainGetColoredImage(imagePathMain, colorBar);
                    }
                    else
                    {
                        IcoMainFromPath(imagePathMain);
                    }
                }
                else
                {
                    IcoMainAlpha = 0;
                }

                UpdateColor();
                // MapStop runs before MapDraw so the old contact's drawing is removed before the
                // new one is drawn.
                ActionTryCatch(() =>
                {
                    MapStop();
                    MapDraw();
                    StartTimerNavigation();
                });
        }
        );
    }

    /// <summary>
    /// Picks a window colour from the contact's state and applies it. It starts from a default
    /// colour and inactive state. Dispatcher has two colours (active or not), and Radio maps six
    /// StateIco values. Group lets the two-ref GetIco overwrite the colour, and unknown or None
    /// keep the default. A radio state outside the six listed cases also keeps the default.
    /// </summary>
    protected void UpdateColor()
    {
        ActionTryCatch(() =>
        {
            var color = "16860B";
            StateIco state = StateIco.inactive;
            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Dispatcher:
                    GetIcoStateColor(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Dispatcher, ref state);
                    color = (state == StateIco.active
                        ? "16860B"
                        : "A7A7A7");
                    break;
                case TypeSwich.Radio:
                    state = StateIco.inactive;
                    GetIcoStateColor(AppData.PttExtentionSourse.UniqueKey, TypeSwich.Radio, ref state);
                    switch (state)
                    {
                        case StateIco.active:
                            color = "16860B";
                            break;
                        case StateIco.alarm:
                            color = "F44336";
                            break;
                        case StateIco.inactive:
                            color = "A7A7A7";
                            break;
                        case StateIco.withGps:
                            color = "8ab300";
                            break;
                        case StateIco.withoutGps:
                            color = "2ba4d0";
                            break;
                        case StateIco.withBeacon:
                            color = "fcc640";
                            break;
                    }
                    break;
                case TypeSwich.Group:
                    var imageUserState = "";
                    GetIco(AppData.PttExtentionSourse.UniqueKey,
                        TypeSwich.Group, ref color, ref imageUserState, true);
                    break;
                case TypeSwich.unknown:
                    color = "16860B";
                    break;
            }
            SetWindowColor(color);
        });
    }

    /// <summary>
    /// Handles an error only while the button is held. It restarts the auto-close timer, plays the
    /// error sound, then shows the error and re-enables the button. For example reason "Request
    /// Timeout" with code 408 shows "Request Timeout (408)" as the sender text.
    /// </summary>
    public virtual void ErrorState(string reason, int code)
    {
        if (!_buttonPress) return;
        StopTimerWaiting();
        StartTimerAutoClosePTT(true);
        switch (code)
        {
            // Code 486 on a group sets the state to None and closes the session forcibly through
            // RejectGroup. On other types, 486 leaves the session open.
            case 486:
                PlayErorr();

                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                {
                    AppData.PTTData.CurrentStateButton = ButtonTypeState.None;
                    ClosseSession(true);
                }
                break;
            case 603:
                PlayErorr();
                // 603 and every other code only mark _closeSession; CloseByError performs the
                // close on the next PTTState or DisableState.
                _closeSession = true;
                break;
            default:
                PlayErorr();
                _closeSession = true;
                break;
        }

        SetButtonSelect = SelectImageType.Select;
        PTTText = Localize.CurrentLanguage.PTT_Error;
        TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Error);
        PttButtonState = true;
        SenderText = reason + " (" + code + ")";
        _errorCode = code;
    }
    /// <summary>
    /// Idle PTT state. It first sets incoming volume to 0 with the timer flag and stops the waiting
    /// timer. With an open session and TalkState null (a PTT message still pending), it stops there
    /// so the reply handler decides the state. Otherwise it arms auto-close, mutes the mic, and
    /// falls to MicrofoneOff when the mic is off.
    /// </summary>
    protected void PTTState()
    {
        ActionTryCatch(() =>
        {
            SetVolumeSession(AppData.PTTData.PTTSessionId, 0, true);
            StopTimerWaiting();
            if (AppData.PTTData.PTTSessionId != -1 && !AppData.TalkState.HasValue)
            {
                return;
            }
            StartTimerAutoClosePTT(true);
            MuteOutgoingSession();
            if (!MainControllersBase.MicStateValue)
            {
                MicrofoneOffState();
                return;
            }
            AppData.PTTData.CurrentStateButton = ButtonTypeState.PTT;
            SetButtonSelect = SelectImageType.Bg;
            // In silent mode the label reads disabled and the button stays off, although the state
            // value is still PTT.
            string tempPtt = AppData.SilentMode ? Localize.CurrentLanguage.PTT_Disabled : Localize.CurrentLanguage.PTT_PTT;
            PTTText = tempPtt;
            TalkStateEvent?.Invoke(tempPtt);
            PttButtonState = !AppData.SilentMode;

            // Order matters: GetChanel can turn PTT into None when there is no session.
            // CloseByError then ends a session flagged by ErrorState, and DisablePTT can switch to
            // Disable when the connection is down or the contact is inactive.
            GetChanel();
            CloseByError();
            DisablePTT();
        });
    }

    /// <summary>
    /// Name of the last remote speaker. VoiceCallCancel reuses it to re-enter Listener after a
    /// group 486 failure.
    /// </summary>
    protected string userNameListener = "";

    /// <summary>
    /// Shows a remote speaker. The incoming tone plays only on the transition into Listener, so a
    /// second PTT-ON while already listening does not replay it. TalkState false and the cleared
    /// LastMessage drop any pending own message. The button is enabled only when the mic is on, and
    /// incoming volume returns to the contact's VolumeValue without the timer.
    /// </summary>
    protected virtual void ListenerState(string userName, bool voiceState = true)
    {
        ActionTryCatch(() =>
        {
            StopTimerAutoClosePTT();
            StopTimerWaiting();
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
            {
                PlayIncomingTalk();
            }
            userNameListener = userName;
            AppData.TalkState = false;
            AppData.PTTData.LastMessage.MessageId = -1;
            AppData.PTTData.LastMessage.State = false;
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
            SetButtonSelect = SelectImageType.Yellow;
            PTTText = userName;
            TalkStateEvent?.Invoke(userName);
            if (MainControllersBase.MicStateValue)
            {
                PttButtonState = true;
            }
            GetChanel();
            SetVolumeSession(AppData.PTTData.PTTSessionId, VolumeValue, false);
            MuteOutgoingSession();
        });
    }

    /// <summary>
    /// Disabled state. The auto-close timer is armed, so an idle disabled screen can still close
    /// itself through AutoClosePTT.
    /// </summary>
    protected void DisableState()
    {
        ActionTryCatch(() =>
        {
            StartTimerAutoClosePTT(true);
            StopTimerWaiting();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Disable;
            SetButtonSelect = SelectImageType.Bg;
            PTTText = Localize.CurrentLanguage.PTT_Disabled;
            TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Disabled);
            PttButtonState = false;
            CloseByError();
            MuteOutgoingSession();
        });
    }

    /// <summary>
    /// Shown after a PTT OFF has been sent. It is skipped while disabled, mic-off or listening, or
    /// while TalkState is null. The waiting timer starts and auto-close stops, so the screen does
    /// not close while a reply is outstanding.
    /// </summary>
    private void WaitingState()
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.MicrofoneOff &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener && AppData.TalkState != null)
            {
                StartTimerWaiting();
                StopTimerAutoClosePTT();
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Waiting;
                SetButtonSelect = SelectImageType.Blue;
                PTTText = Localize.CurrentLanguage.PTT_Waiting;
                TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Waiting);
                PttButtonState = false;
                MuteOutgoingSession();
            }
        });
    }

    /// <summary>
    /// Same guard as WaitingState with Talk added, so an active talk is not pushed back to
    /// Connection. The button stays enabled, unlike in Waiting, so HardPTTClick still lets a
    /// release reach VoiceCallCancel during connection setup.
    /// </summary>
    private void ConnectionState()
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.MicrofoneOff &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.Talk &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener && AppData.TalkState != null)
            {
                StopTimerAutoClosePTT();
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Connection;
                SetButtonSelect = SelectImageType.Blue;
                PTTText = Localize.CurrentLanguage.PTT_Connecting;
                TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Connecting);
                PttButtonState =  true;
                MuteOutgoingSession();
            }
        });
    }
    /// <summary>
    /// If the press has ended or there is no session, it cancels instead. Otherwise it raises
    /// VoiceCallEvent with pttOn false, a placeholder radio source and order -1. The -1 passes
    /// VoiceCallInfo's order filter, which applies only to order &gt;= 0, so its PTT-OFF branch
    /// hides the notification and clears a Listener state before Talk is shown.
    /// </summary>
    protected void TalkTimer()
    {
        ActionTryCatch(() =>
        {
            if (!_buttonPress || AppData.PTTData.PTTSessionId == -1)
            {
                VoiceCallCancel();
                return;
            }
            MessageKeyType _source = new MessageKeyType()
            {
                TypeUser = TypeSwich.Radio,
                UniqueKey = "",
                UserName = Localize.CurrentLanguage.PTT_Unknown
            };
            EventManager.VoiceCallEvent?.Invoke(false, _source , AppData.PTTData.PTTSessionId,-1);

            AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;
            SetButtonSelect = SelectImageType.Green;
            PTTText = Localize.CurrentLanguage.PTT_Talk;
            TalkStateEvent?.Invoke(Localize.CurrentLanguage.PTT_Talk);
            PttButtonState = true;

            GetChanel();
        });
    }
    /// <summary>
    /// Actual transmit. Timers stop, TalkState becomes true (which makes SendPTTMessage(true) treat
    /// a repeat ON as already talking), the talk tone plays and the outgoing audio is unmuted.
    /// </summary>
    public virtual void TalkState()
    {
        StopTimerAutoClosePTT();
        StopTimerWaiting();
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Talk;
        AppData.TalkState = true;
        PlayTalk();

        UnMuteOutgoingSession();
    }

    /// <summary>
    /// Hook that StateControll calls before each transition, together with StopTalkPreStateTimer.
    /// </summary>
    public virtual void StopTalkStateTimer()
    {
    }
    public virtual void StopTalkPreStateTimer()
    {
    }
    /// <summary>
    /// Runs on the main thread when connectivity drops. It disables the button only when idle: no
    /// session, or state PTT or None. An ongoing Talk, Listener or Waiting state is left alone.
    /// </summary>
    protected void InternetProblemShow()
    {
        OnMainThread(() =>
        {
            ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.CurrentStateButton == ButtonTypeState.PTT ||
                    AppData.PTTData.CurrentStateButton == ButtonTypeState.None)
                {
                    StateControll(ButtonTypeState.Disable);
                }
            });
        });
    }
    /// <summary>
    /// On reconnect, asks for PTT when there is no session or the state is Disable or None. With an
    /// open session and Disable, StateControll's PTT branch matches neither Talk nor Listener and
    /// changes nothing.
    /// </summary>
    protected void InternetProblemHide()
    {
        OnMainThread(() =>
        {
            ActionTryCatch(() =>
            {
                if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.CurrentStateButton == ButtonTypeState.Disable ||
                    AppData.PTTData.CurrentStateButton == ButtonTypeState.None)
                {
                    StateControll(ButtonTypeState.PTT);
                }
            });
        });
    }

    /// <summary>
    /// DisablePTT runs first and may set Disable; the lines after it then set MicrofoneOff, so the
    /// mic message wins even when offline.
    /// </summary>
    private void MicrofoneOffState()
    {
        ActionTryCatch(() =>
        {
            DisablePTT();
            AppData.PTTData.CurrentStateButton = ButtonTypeState.MicrofoneOff;
            SetButtonSelect = SelectImageType.Bg;
            PttButtonState = false;
            PTTText = Localize.CurrentLanguage.PTT_MicOFF;
            GetChanel();
        });
    }

    /// <summary>
    /// Incoming-invite handler. It marks the screen open and sets Listener before InitLogic, so
    /// InitLogic's non-group branch creates the session and records the missed-PTT source. Unknown
    /// callers get the Listener UI at once. EnableClient adds or reactivates a radio or dispatcher
    /// entry before the lookups in InitLogic.
    /// </summary>
    private void OpenPtt()
    {
        ActionTryCatch(() =>
        {
            CloseMenu(false);
            MapStop();
            AppData.PTTData.PttOpened = true;
            AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
            {
                StateControll(ButtonTypeState.Listener, AppData.PttExtentionSourse.Name);
            }
            EnableClient();
            InitLogic();
            ShowCallNotification(AppData.PttExtentionSourse.Name, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);
            HideCallAlertDialog();
            HideOpenMessageDialog();
        });
    }

    private void SetLanguage()
    {
        ActionTryCatch(() =>
        {
            MinText = Localize.CurrentLanguage.PTT_Min;
            MaxText = Localize.CurrentLanguage.PTT_Max;
            VolumeText = Localize.CurrentLanguage.PTT_Volume;
        });
    }

    /// <summary>
    /// Sets up the session for the current contact, then refreshes the view. A group that is not
    /// connected stops other group tasks and either joins it (when Active) or shows PTT. A
    /// connected group adopts the existing session id, drops other sessions, and shows Listener if
    /// someone is already talking. Other types only act when already in Listener.
    /// </summary>
    private void InitLogic()
    {
        ActionTryCatch(() =>
        {
            GetVolumeValue();

            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                if (StateGroup(AppData.PttExtentionSourse.UniqueKey) == GroupConnectionState.Disconnected)
                {
                    DisconnectTaskGroup();
                    if (AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) &&
                        AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].State == RadioState.Active)
                    {
                        // VoiceCall(false) joins the group without marking a button press, so
                        // CallConnected later returns the state to PTT instead of Talk.
                        VoiceCall(false);
                    }
                    else
                    {
                        PTTState();
                    }
                }
                else
                {
                    _connected = true;
                    // GetPTTonInfo returns the current speaker, or null when nobody is talking,
                    // which selects PTTState below.
                    MessageKeyType _source = GetPTTonInfo(AppData.PttExtentionSourse.UniqueKey);

                    AppData.PTTData.PTTSessionId = GetCallSettings(AppData.PttExtentionSourse.UniqueKey);
                    DisconnectAnother(AppData.PTTData.PTTSessionId);
                    if (_source != null)
                    {
                        ListenerState(_source.UserName, false);
                    }
                    else
                    {
                        PTTState();
                    }
                    GetChanel();
                    CreateSession();
                }
            }
            else
            {
                DisconnectTaskGroup();
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener)
                {
                    CreateSession();
                    if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio &&
                        AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
                    {
                        AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].State = RadioState.Active;
                    }
                    // Source key for missed-PTT tracking; for example CallId "abc" on a Radio
                    // contact gives "abcRadio".
                    var sourse = AppData.PttExtentionSourse.CallId + AppData.PttExtentionSourse.CurrentType.ToString();
                    // Trace: the first incoming source (field null) resets _clickedPTT to false. A
                    // press then sets it true. A later invite from the same key keeps it true, so
                    // SendMissedPTT writes nothing; a different key resets it to false.
                    if (_missedPTTSource == null || (_clickedPTT && _missedPTTSource != sourse))
                    {
                        _clickedPTT = false;
                    }
                    _missedPTTSource = sourse;
                }
            }
            UpdateUserInfo();
            UpdatePTTState();

            NavigateUser(true);
        });
    }

    /// <summary>
    /// Sets the sender label from session presence. Without a session it also forces the state to
    /// None, which overrides whatever state the caller had just set.
    /// </summary>
    protected void GetChanel()
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != -1)
            {
                SenderText = AppData.PttExtentionSourse.CurrentType == TypeSwich.Group
                    ? Localize.CurrentLanguage.PTT_GroupCall
                    : Localize.CurrentLanguage.PTT_PrivateCall;
            }
            else
            {
                SenderText = Localize.CurrentLanguage.PTT_FreeChannel;
                AppData.PTTData.CurrentStateButton = ButtonTypeState.None;
            }
        });
    }
    /// <summary>
    /// Starts or resumes talking. It needs SIP initialised, internet and an enabled button. In
    /// silent mode a real press only sets TalkState null and returns. While in Waiting or
    /// Connection, a call with no press and no session is dropped, so a second join attempt does
    /// not stack on one in progress.
    /// </summary>
    protected void VoiceCall(bool pressButton = true)
    {
        ActionTryCatch(() =>
        {
            if (!AppData.SIPInitialized || !AppData.InternetConnection || !PttButtonState)
            {
                return;
            }
            if (pressButton && AppData.SilentMode)
            {
                _buttonPress = false;
                AppData.TalkState = null;
                TalkDebug("VoiceCall first talk null");
                return;
            }
            if ((AppData.PTTData.CurrentStateButton == ButtonTypeState.Waiting ||
                 AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection))
            {
                if (!_buttonPress && AppData.PTTData.PTTSessionId == -1)
                {
                    return;
                }
            }
            // Connection is shown before _buttonPress is set. If the current state is Talk or
            // Listener, ConnectionState leaves it unchanged.
            StateControll(ButtonTypeState.Connection);
            if (pressButton)
            {
                _buttonPress = true;
                SidebarDisabledState = true;
            }
            MessageKeyType _source = new MessageKeyType()
            {
                TypeUser = AppData.PttExtentionSourse.CurrentType,
                UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                UserName = AppData.PttExtentionSourse.Name
            };

            CreateInviteExtension(_source);

            _clickedPTT = true;
            // A new press discards any speaker deferred behind the previous PTT-ON.
            _waiteUserListener = null;

            // No session: dial. TalkState null blocks SendPTTMessage until CallConnected or a
            // message reply sets it again. The else branch at the silent check is reached only
            // with pressButton false, because a silent press returned earlier.
            if (AppData.PTTData.PTTSessionId == -1)
            {
                if (!AppData.SilentMode)
                {
                    AppData.MakeCallPTT = true;
                    AppData.TalkState = null;
                    TalkDebug("VoiceCall second talk null");
                    MakeCallPTT(AppData.Adress, VolumeValue);
                    ResetExtensionHeader();
                }
                else
                {
                    StateControll(ButtonTypeState.PTT);
                }
            }
            else
            {
                // Existing session: incoming audio is set to 0, then PTT ON is sent;
                // OnSendMessageSuccess moves to Talk if the press is still held.
                SetVolumeSession(AppData.PTTData.PTTSessionId, 0, false);
                SendPTTMessage(true);
            }
        }
        );
    }
    /// <summary>
    /// Ends a press. Special case: no session, last error 486, and a group. It restores Listener
    /// with the remembered speaker, clears the code and rejoins through VoiceCall(false). When that
    /// left TalkState null, the SendPTTMessage(false) after it returns -1 at once.
    /// </summary>
    protected void VoiceCallCancel()
    {
        ActionTryCatch(() =>
        {
            _buttonPress = false;
            
            if (AppData.PTTData.PTTSessionId == -1 && _errorCode == 486 && AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                StateControll(ButtonTypeState.Listener, userNameListener);
                _errorCode = 0;
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                VoiceCall(false);
                SendPTTMessage(false);
            }
            else
            {
                SidebarDisabledState = false;

                // Only an active Talk runs the cancel hook and the end-of-transmission tone.
                if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
                {
                    CancellTalk();
                    PlayOutgoingTransmissionTone();
                }
                StateControll(ButtonTypeState.CancelTalk);
                if (AppData.PTTData.PTTSessionId != -1)
                {
                    // PTT OFF is sent unless someone else is speaking (Listener); unknown sources
                    // send it in that case too.
                    if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener ||
                        AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
                    {
                        SendPTTMessage(false);
                    }
                }
            }
        });
    }

    protected virtual void CancellTalk()
    {
    }

    /// <summary>
    /// For Radio and Dispatcher, makes sure the contact exists and is Active. A key that does not
    /// parse as int leaves SipId at -1, provided ActionTryCatch's override contains the parse
    /// error. An existing entry keeps its fields and only has State set to Active. Group is
    /// unchanged.
    /// </summary>
    public void EnableClient()
    {
        ActionTryCatch(() =>
        {
            var imagePath = "";
            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Radio:
                    var id = -1;
                    ActionTryCatch(() =>
                    {
                        id = Convert.ToInt32(AppData.PttExtentionSourse.UniqueKey);
                    });

                    RadioType valueRadio = new RadioType()
                    {
                        UserName = AppData.PttExtentionSourse.Name,
                        State = RadioState.Active,
                        Alarm = false,
                        SipId = id,
                        IcoPath = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            AppData.PttExtentionSourse.CurrentType, ref imagePath)
                    };
                    AppData.RadioList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, valueRadio,
                        (exKey, valueRadio1) =>
                        {
                            valueRadio1.State = RadioState.Active;
                            return valueRadio1;
                        });
                    break;
                case TypeSwich.Dispatcher:
                    var dispatcherId = -1;
                    ActionTryCatch(() =>
                    {
                        dispatcherId = Convert.ToInt32(AppData.PttExtentionSourse.UniqueKey);
                    });

                    RadioType valueDispatcher = new RadioType()
                    {
                        UserName = AppData.PttExtentionSourse.Name,
                        State = RadioState.Active,
                        SipId = dispatcherId,
                        IcoPath = GetIco(AppData.PttExtentionSourse.UniqueKey,
                            AppData.PttExtentionSourse.CurrentType, ref imagePath)
                    };
                    AppData.DispatcherList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, valueDispatcher,
                        (exKey, valueDispatcher1) =>
                        {
                            valueDispatcher1.State = RadioState.Active;
                            return valueDispatcher1;
                        });
                    break;
                case TypeSwich.Group:
                    break;
            }
        });
    }
    /// <summary>
    /// Messaging while a session is open and the group is not in GroupActiveSubscribe goes through
    /// OpenMessageAlert, after releasing any held press. Otherwise OpenMessageClick runs at once
    /// and closes the PTT session itself.
    /// </summary>
    protected void OpenMessageWindowShow()
    {
        ActionTryCatch(() =>
        {
            long valueSessionOld;
            bool contains = AppData.GroupActiveSubscribe.TryGetValue(AppData.PttExtentionSourse.UniqueKey,
                out valueSessionOld);
            if (AppData.PTTData.PTTSessionId != -1 && !contains)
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
    /// Sends a call alert to the contact by rejecting the outgoing call with its key, name and
    /// type, and restarts the auto-close timer.
    /// </summary>
    protected void CallAlertSend()
    {
        ActionTryCatch(() =>
        {
            StartTimerAutoClosePTT(true);
            MessageKeyType _source = new MessageKeyType()
            {
                UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                UserName = AppData.PttExtentionSourse.Name,
                TypeUser = AppData.PttExtentionSourse.CurrentType
            };
            RejectOutgoingCall(_source);
        });
    }

    /// <summary>
    /// Per-contact volume stored in the list matching the source type. The getter returns 150 for
    /// None or when a lookup fails and ActionTryCatch's override contains it. The setter writes
    /// through for Dispatcher, Radio and Group, and adds or updates an UnknownList entry for
    /// unknown and None.
    /// </summary>
    public int VolumeValue
    {
        get
        {
            var valueVolume = 150;
            ActionTryCatch(() =>
            {
                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Dispatcher:
                        valueVolume = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        break;
                    case TypeSwich.Radio:
                        valueVolume = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        break;
                    case TypeSwich.Group:
                        valueVolume = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        break;
                    case TypeSwich.unknown:
                        valueVolume = AppData.UnknownList[AppData.PttExtentionSourse.UniqueKey].Volume;
                        break;
                }
            });
            return valueVolume;
        }
        set
        {
            var valueVolume = value;
            ActionTryCatch(() =>
            {
                switch (AppData.PttExtentionSourse.CurrentType)
                {
                    case TypeSwich.Dispatcher:
                        AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    case TypeSwich.Radio:
                        AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    case TypeSwich.Group:
                        AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].Volume = valueVolume;
                        break;
                    case TypeSwich.unknown:
                    case TypeSwich.None:
                        RadioType valueUnknown = new RadioType()
                        {
                            UserName = AppData.PttExtentionSourse.Name,
                            Volume = valueVolume
                        };
                        AppData.UnknownList.AddOrUpdate(AppData.PttExtentionSourse.UniqueKey, valueUnknown,
                            (exKey, valueUnknown1) =>
                            {
                                valueUnknown1.Volume = valueVolume;
                                return valueUnknown1;
                            });
                        break;
                }
            });
        }
    }
    /// <summary>
    /// If this client's own PTT-ON is still awaiting a reply (LastMessage.State true), the speaker
    /// is parked in _waiteUserListener for OnSendMessageFailure. Otherwise the speaker is shown as
    /// Listener with a notification.
    /// </summary>
    private void PTTONIncoming(MessageKeyType userKey)
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.LastMessage.State)
            {
                _waiteUserListener = userKey;
            }
            else
            {
                _waiteUserListener = null;
                StateControll(ButtonTypeState.Listener, userKey.UserName);
                ShowCallNotification(userKey.UserName, AppData.PttExtentionSourse.CurrentType != TypeSwich.Group);
            }
        });
    }
    /// <summary>
    /// Remote PTT ON/OFF for the current session; other sessions are ignored. AddMessageOrder's
    /// result filters out-of-order packets only when orderValue &gt;= 0. For example, order -1 is
    /// accepted even if AddMessageOrder returns false. The first event fills an empty contact name
    /// from the speaker.
    /// </summary>
    private void VoiceCallInfo(bool pttOn, MessageKeyType userKey, long sessionId, long orderValue)
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId == -1 || AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }
            bool orderPacket = ParseInfo.AddMessageOrder(sessionId, orderValue);
            if (orderValue >= 0 && !orderPacket)
            {
                return;
            }
            if (string.IsNullOrEmpty(AppData.PttExtentionSourse.Name))
            {
                AppData.PttExtentionSourse.Name = userKey.UserName;
            }
            AppData.PttExtentionSourse.PTTInited = true;
            if (pttOn)
            {
                PTTONIncoming(userKey);
            }
            else
            {
                // PTT OFF: Listener falls back through CancelListener and Talk through CancelTalk.
                // Unknown sources run CancelListener whatever the state, then the notification is
                // hidden.
                _waiteUserListener = null;
                switch (AppData.PTTData.CurrentStateButton)
                {
                    case ButtonTypeState.Listener:
                        StateControll(ButtonTypeState.CancelListener);
                        break;
                    case ButtonTypeState.Talk:
                        StateControll(ButtonTypeState.CancelTalk);
                        break;
                }
                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
                {
                    StateControll(ButtonTypeState.CancelListener);
                }
                HideCallNotification();
            }
        });
    }
    /// <summary>
    /// The window flag is set first, so a later ViewWillDisappear does not call ClosePtt again.
    /// Only the session is closed here; handlers stay bound and the window stays open.
    /// </summary>
    private void OpenAlarmWindows()
    {
        _closedPttWindow = true;
        StopTimerLock();
        ClosseSession();
    }
    private void StopAllTimer()
    {
        StopTimerSession();
        StopTimerLock();
        StopTimerAutoClosePTT();
        StopTimerNavigation();
    }
    /// <summary>
    /// Disables PTT when offline, or when a Radio, Group or Dispatcher contact is missing from its
    /// list or not Active. Unknown and None are not checked.
    /// </summary>
    private void DisablePTT()
    {
        ActionTryCatch(() =>
        {
            if (!AppData.InternetConnection)
            {
                StateControll(ButtonTypeState.Disable);
                return;
            }
            switch (AppData.PttExtentionSourse.CurrentType)
            {
                case TypeSwich.Radio:
                    if (!AppData.RadioList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) ||
                        AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                    {
                        StateControll(ButtonTypeState.Disable);
                        return;
                    }
                    break;
                case TypeSwich.Group:
                    if (!AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) ||
                        AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                    {
                        StateControll(ButtonTypeState.Disable);
                        return;
                    }
                    break;
                case TypeSwich.Dispatcher:
                    if (!AppData.DispatcherList.ContainsKey(AppData.PttExtentionSourse.UniqueKey) ||
                        AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].State != RadioState.Active)
                    {
                        StateControll(ButtonTypeState.Disable);
                        return;
                    }
                    break;
            }
        });
    }
    /// <summary>
    /// Runs on the main thread and ignores stale sessions. A group closure is treated as a 408
    /// failure so CallFailure's reconnect logic applies. Other types close the session and show
    /// PTT.
    /// </summary>
    private void InviteClosed(long sessionId)
    {
        ActionTryCatch(() =>
        {
            OnMainThread(() =>
            {
                if (AppData.PTTData.PTTSessionId != sessionId)
                {
                    return;
                }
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
    /// Ignores failures for other sessions. For groups it leaves the group, closes the session,
    /// shows the error, then tries ReconnectGroup; when that gives up it plays the error sound,
    /// shows an alert, closes and releases the press. Non-group calls close the session first and
    /// then show the error.
    /// </summary>
    private void CallFailure(long sessionId, string reason, int code)
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
            {
                MessageKeyType _source = new MessageKeyType()
                {
                    UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                    UserName = AppData.PttExtentionSourse.Name,
                    TypeUser = AppData.PttExtentionSourse.CurrentType
                };
                RejectGroup(_source);
                ClosePtt(sessionId);
                StateControll(ButtonTypeState.Error, "", reason, code);
                if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                {
                    if (!ReconnectGroup())
                    {
                        PlayErorr();
                        ShowAlert(reason);
                        ClosseSession();
                        _buttonPress = false;
                    }
                }
            }
            else
            {
                ClosseSession();
                StateControll(ButtonTypeState.Error, "", reason, code);
            }
        });
    }

    /// <summary>
    /// The counter is incremented before the test, so starting from 0 the calls that bring it to 1
    /// through 4 each re-dial, and the call that reaches 5 gives up. That allows up to four retries
    /// per connected group, and the counter and _connected reset on giving up.
    /// </summary>
    private bool ReconnectGroup()
    {
        _indexReconnect++;
        if (_connected && _indexReconnect < 5)
        {
            VoiceCall(false);
            return true;
        }
        _connected = false;
        _indexReconnect = 0;
        return false;
    }

    /// <summary>
    /// Stale sessions are ignored. A connect marks the group usable and resets retries. A
    /// subscribed group is registered with group control and its call id is published. Unless
    /// listening: non-group calls set TalkState true and either enter Talk (press held) or send PTT
    /// OFF (press released meanwhile). Groups return to PTT with TalkState false.
    /// </summary>
    private void CallConnected(long sessionId)
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }
            _connected = true;
            _indexReconnect = 0;
            long valueSessionOld;
            bool contains = AppData.GroupActiveSubscribe.TryGetValue(AppData.PttExtentionSourse.UniqueKey,
                out valueSessionOld);
            if (contains)
            {
                MessageKeyType _source = new MessageKeyType()
                {
                    UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                    TypeUser = AppData.PttExtentionSourse.CurrentType,
                    UserName = AppData.PttExtentionSourse.Name
                };
                AddGroupToGropControll(AppData.PTTData.PTTSessionId, _source);
                EventManager.OutputCallID?.Invoke(AppData.PttExtentionSourse.CallId, sessionId);
            }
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
    /// Central transition dispatcher; the two talk timers stop first on every call. PTT with a
    /// session only re-enters Talk or Listener (when a name is given), and PTT without a session
    /// shows PTTState. Listener needs a session. Talk needs a held press and a session, otherwise
    /// it falls back to PTT and cancels.
    /// </summary>
    private void StateControll(ButtonTypeState state, string userName = "", string reason = "", int code = 0)
    {
        ActionTryCatch(() =>
        {
            StopTalkStateTimer();
            StopTalkPreStateTimer();
            switch (state)
            {
                case ButtonTypeState.PTT:
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
                        {
                            TalkState();
                        }
                        else if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener &&
                                 !string.IsNullOrEmpty(userName))
                        {
                            ListenerState(userName, false);
                        }
                    }
                    else
                    {
                        PTTState();
                    }
                    break;
                case ButtonTypeState.Listener:
                    if (AppData.PTTData.PTTSessionId != -1)
                    {
                        ListenerState(userName);
                    }
                    break;
                case ButtonTypeState.Disable:
                    DisableState();
                    break;
                case ButtonTypeState.Talk:
                    if (_buttonPress && AppData.PTTData.PTTSessionId != -1)
                    {
                        TalkState();
                    }
                    else
                    {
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
                // Returns to PTT unless disabled, and always hides the incoming-call notification.
                case ButtonTypeState.CancelListener:
                    if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Disable)
                    {
                        PTTState();
                    }
                    HideCallNotification();
                    break;
                case ButtonTypeState.CancelTalk:
                    // Applies when not listening, or when listening while this client's own PTT-ON
                    // (State true) is still pending.
                    if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener ||
                        (AppData.PTTData.LastMessage.MessageId != -1 && AppData.PTTData.LastMessage.State &&
                         AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener))
                    {
                        var sessionId = AppData.PTTData.PTTSessionId;
                        if (sessionId != -1)
                        {
                            // && binds tighter than ||, so this reads (invite known and connected)
                            // or Group. In either case the press flags stay set for the connected
                            // session, and the fall-through below releases them.
                            if (ParseInfo.ListInviteInfo.ContainsKey(sessionId) &&
                                ParseInfo.ListInviteInfo[sessionId].Connected ||
                                AppData.PttExtentionSourse.CurrentType == TypeSwich.Group)
                            {
                                PTTState();
                                return;
                            }
                        }
                        PTTState();
                        _buttonPress = false;
                        SidebarDisabledState = false;
                    }
                    break;
            }
        });
    }
    /// <summary>
    /// Handles the reply to the current message only. An acknowledged ON sets TalkState true, then
    /// enters Talk if still pressed, or cancels and sends OFF if released. An acknowledged OFF sets
    /// TalkState false and returns to PTT. A mismatch is logged, and if nothing is pending for this
    /// session TalkState becomes false so sending is no longer blocked.
    /// </summary>
    private void OnSendMessageSuccess(long sessionId, long messageId)
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.LastMessage.MessageId == messageId && AppData.PTTData.PTTSessionId == sessionId)
            {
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
                    _waiteUserListener = null;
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
                TalkDebug(
                    "ERROR PTTData.LastMessage.MessageId= messageId=" + AppData.PTTData.LastMessage.MessageId.ToString() +
                    "   " + messageId.ToString());
                if (AppData.PTTData.LastMessage.MessageId == -1 && AppData.PTTData.PTTSessionId == sessionId)
                    AppData.TalkState = false;
            }
        });
    }
    /// <summary>
    /// Handles failures of the current message only. With no deferred speaker it shows the error
    /// and clears the message. A failed OFF resends OFF, and a failed ON drops the ON state. With a
    /// deferred speaker the ON is dropped and that speaker is shown. TalkState ends as false in
    /// this branch.
    /// </summary>
    private void OnSendMessageFailure(long sessionId, long messageId, string reason, int code)
    {
        ActionTryCatch(() =>
        {
            TalkDebug("OnSendMessageFailure");
            if (AppData.PTTData.LastMessage.MessageId != -1 && AppData.PTTData.PTTSessionId == sessionId &&
                AppData.PTTData.LastMessage.MessageId == messageId)
            {
                if (_waiteUserListener == null)
                {
                    StateControll(ButtonTypeState.Error, "", reason, code);
                    AppData.PTTData.LastMessage.CSeq = string.Empty;
                    AppData.PTTData.LastMessage.MessageId = -1;
                    TalkDebug("OnSendMessageFailure _waiteUserListener=null  state=" +
                              AppData.PTTData.LastMessage.State);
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
                    TalkDebug("OnSendMessageFailure _waiteUserListener!=null");
                    AppData.PTTData.LastMessage.State = false;
                    PTTONIncoming(_waiteUserListener);
                }
                AppData.TalkState = false;
            }
        });
    }
    /// <summary>
    /// Returns -1 when a message is already pending (TalkState null), on an exception, or when
    /// SendMessage returns -1. Returns -2 when ON is asked while already talking; this only
    /// reconciles the UI. Returns -3 when the session has no invite info. Otherwise it returns the
    /// message id.
    /// </summary>
    private long SendPTTMessage(bool state)
    {
        if (!AppData.TalkState.HasValue)
        {
            return -1;
        }
        if (state && AppData.TalkState.Value)
        {
            if (_buttonPress)
            {
                TalkState();
            }
            else
            {
                PTTState();
                VoiceCallCancel();
            }
            return -2;
        }

        long messageIDTemp = -1;
        try
        {
            if (!ParseInfo.ListInviteInfo.ContainsKey(AppData.PTTData.PTTSessionId))
            {
                return -3;
            }
            // LastMessage is reset before sending, so a late reply to the previous message cannot
            // match the new one.
            AppData.PTTData.LastMessage.MessageId = -1;
            AppData.PTTData.LastMessage.State = state;
            AppData.PTTData.LastMessage.CSeq = string.Empty;
            var callId = ParseInfo.ListInviteInfo[AppData.PTTData.PTTSessionId].CallId;
            // OFF shows Waiting before the message goes out, so the UI waits for the reply.
            if (!state)
            {
                StateControll(ButtonTypeState.Waiting);
            }
            try
            {
                // Adding the Call-ID header can throw, for example if one already exists; the
                // catch modifies the header instead when the call id is not empty.
                AddExtensionHeader(-1, "Call-ID", callId);
            }
            catch (Exception)
            {
                if (!string.IsNullOrEmpty(callId))
                    ModifyExtensionHeader(-1, "Call-ID", callId);
            }

            // For ON the body is "extention=voiceCall\r\npttState=ON\r\n"; for OFF it ends in OFF.
            var modifyHeaders = state ? "pttState=ON" : "pttState=OFF";
            var addHeaders = "extention=voiceCall\r\n";
            addHeaders += modifyHeaders + "\r\n";
            messageIDTemp = SendMessage(AppData.PTTData.PTTSessionId, "application", "mobile-extention",
                addHeaders);
            // The id is stored even when negative. TalkState turns null only for an id >= 0, which
            // blocks further sends until a reply arrives.
            AppData.PTTData.LastMessage.MessageId = messageIDTemp;
            ResetExtensionHeader();

            if (messageIDTemp >= 0)
            {
                TalkDebug("SendPTTMessage, messageId=" + messageIDTemp.ToString());
                AppData.TalkState = null;
            }
        }
        catch (Exception ex)
        {
            TalkDebug("Exception=" + ex.StackTrace);
            return -1;
        }

        return messageIDTemp;
    }
    /// <summary>
    /// Ends the PTT session and fills the chat target before opening the message window.
    /// GetIDServerName overwrites uniqueKey and serverName. For a group present in GroupList, the
    /// target system and server come from the group entry instead.
    /// </summary>
    protected void OpenMessageClick()
    {
        ActionTryCatch(() =>
        {
            ClosePtt(AppData.PTTData.PTTSessionId);

            string uniqueKey = AppData.PttExtentionSourse.UniqueKey;
            string serverName = "";
            CustomizeData.GetIDServerName(out uniqueKey, out serverName, AppData.PttExtentionSourse.UniqueKey,
                AppData.PttExtentionSourse.CurrentType);
            string userSip = "";
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group &&
                AppData.GroupList.ContainsKey(AppData.PttExtentionSourse.UniqueKey))
            {
                serverName = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].TargetSystem;
                userSip = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].ServerName;
            }

            User userInfo = AppData.ChatControllerData.FriendInfo;
            userInfo.UserID = uniqueKey;
            userInfo.UserType = AppData.PttExtentionSourse.CurrentType;
            userInfo.DisplayName = AppData.PttExtentionSourse.Name;
            userInfo.UniqueKey = AppData.PttExtentionSourse.UniqueKey;
            userInfo.TargetSystem = serverName;
            userInfo.ServerName = userSip;

            OpenMessageWindow();
        });
    }
    /// <summary>
    /// The first key matching the current contact triggers UpdateRadio as a Radio update; later
    /// entries are not looked at.
    /// </summary>
    private void UpdateRadioList(List<string> list)
    {
        foreach (string keyValue in list)
        {
            if (keyValue == AppData.PttExtentionSourse.UniqueKey)
            {
                MessageKeyType _source = new MessageKeyType();
                _source.TypeUser = TypeSwich.Radio;
                _source.UniqueKey = keyValue;
                UpdateRadio(_source);
                return;
            }
        }
    }
    /// <summary>
    /// Ignores other keys and types. A contact no longer known leaves the screen through GoBack.
    /// Otherwise the name and view refresh, and with no session PTTState re-runs the availability
    /// checks.
    /// </summary>
    private void UpdateRadio(MessageKeyType userKey)
    {
        ActionTryCatch(() =>
        {
            if (userKey.UniqueKey != AppData.PttExtentionSourse.UniqueKey ||
                AppData.PttExtentionSourse.CurrentType != TypeSwich.Radio)
            {
                return;
            }
            if (!AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey))
            {
                GoBack();
            }
            else
            {
                AppData.PttExtentionSourse.Name = AppData.RadioList[AppData.PttExtentionSourse.UniqueKey].UserName;
                UpdateUserInfo();
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    PTTState();
                }
            }
        });
    }
    private void UpdateDispatcher(MessageKeyType userKey)
    {
        ActionTryCatch(() =>
        {
            if (userKey.UniqueKey != AppData.PttExtentionSourse.UniqueKey ||
                AppData.PttExtentionSourse.CurrentType != TypeSwich.Dispatcher)
            {
                return;
            }
            if (!AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey))
            {
                GoBack();
            }
            else
            {
                AppData.PttExtentionSourse.Name = AppData.DispatcherList[AppData.PttExtentionSourse.UniqueKey].UserName;
                UpdateUserInfo();
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    PTTState();
                }
            }
        });
    }
    /// <summary>
    /// A group that has disappeared is left, its session closed, the screen exited, and the session
    /// id and MakeCallPTT cleared.
    /// </summary>
    private void UpdateGroup(MessageKeyType userKey)
    {
        ActionTryCatch(() =>
        {
            if (userKey.UniqueKey != AppData.PttExtentionSourse.UniqueKey ||
                AppData.PttExtentionSourse.CurrentType != TypeSwich.Group)
            {
                return;
            }
            if (!AppData.ContainsInfoByID(AppData.PttExtentionSourse.CurrentType, AppData.PttExtentionSourse.UniqueKey))
            {
                MessageKeyType _source = new MessageKeyType()
                {
                    UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                    UserName = AppData.PttExtentionSourse.Name,
                    TypeUser = AppData.PttExtentionSourse.CurrentType
                };
                RejectGroup(_source);
                ClosePtt(AppData.PTTData.PTTSessionId);
                GoBack();
                AppData.PTTData.PTTSessionId = -1;
                AppData.MakeCallPTT = false;
            }
            else
            {
                AppData.PttExtentionSourse.Name = AppData.GroupList[AppData.PttExtentionSourse.UniqueKey].UserName;
                UpdateUserInfo();
                if (AppData.PTTData.PTTSessionId == -1)
                {
                    PTTState();
                }
            }
        });
    }

    /// <summary>
    /// CloseAutomaticPTT tells ClosePtt to close the window as well as the session.
    /// </summary>
    protected void GoBack()
    {
        ActionTryCatch(() =>
        {
            AppData.PTTData.CloseAutomaticPTT = true;
            ClosePtt(AppData.PTTData.PTTSessionId);
        });
    }

    /// <summary>
    /// Two independent blocks. The first releases the press and closes the window for an auto close
    /// with no session. The second acts only when sessionId matches PTTSessionId. Example: GoBack
    /// with no session runs both blocks, since -1 matches -1, and _closedPttWindow stops the second
    /// ClosePttWindow after it stops its timers.
    /// </summary>
    private void ClosePtt(long sessionId)
    {
        ActionTryCatch(() =>
        {
            SidebarDisabledState = false;
            _buttonPress = false;
            if (AppData.PTTData.CloseAutomaticPTT && AppData.PTTData.PTTSessionId == -1)
            {
                ClosePttWindow();
            }
        });
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.PTTSessionId != sessionId)
            {
                return;
            }
            ClosseSession();
            // Unknown callers close the window even when the close was not automatic.
            if (AppData.PTTData.CloseAutomaticPTT ||
                AppData.PttExtentionSourse.CurrentType == TypeSwich.unknown)
            {
                ClosePttWindow();
            }
        });
    }

    /// <summary>
    /// Timers stop on every call, but the rest runs once per appearance because of
    /// _closedPttWindow. It unbinds handlers including the background one, opens the menu, resets
    /// missed-PTT tracking and hides the dialogs.
    /// </summary>
    protected virtual void ClosePttWindow()
    {
        ActionTryCatch(() =>
        {
            StopTimerAutoClosePTT();
            StopTimerSession();
            StopTimerNavigation();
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
    /// Consumes the error flag set by ErrorState: it ends the session, leaves the group, and clears
    /// the pending message and TalkState. Clearing the flag first means a nested PTTState call does
    /// not repeat the close.
    /// </summary>
    private void CloseByError()
    {
        ActionTryCatch(() =>
        {
            if (_closeSession)
            {
                _closeSession = false;
                ClosseSession();
                MessageKeyType _source = new MessageKeyType()
                {
                    UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                    UserName = AppData.PttExtentionSourse.Name,
                    TypeUser = AppData.PttExtentionSourse.CurrentType
                };
                RejectGroup(_source);
                AppData.PTTData.LastMessage.State = false;
                AppData.PTTData.LastMessage.MessageId = -1;
                AppData.TalkState = false;
            }
        });
    }
    /// <summary>
    /// A connected group is not hung up. A normal close only sends PTT OFF unless listening, and a
    /// forced close leaves the group through RejectGroup. Other cases hang up the session, record a
    /// missed PTT and hide the notification. The session id is then cleared, and PTTState runs
    /// unless a press is held outside Talk and Connection.
    /// </summary>
    private void ClosseSession(bool forcibly = false)
    {
        ActionTryCatch(() =>
        {
            StopTimerSession();
            if (AppData.PttExtentionSourse.CurrentType == TypeSwich.Group &&
                StateGroup(AppData.PttExtentionSourse.UniqueKey) == GroupConnectionState.Connected)
            {
                if (!forcibly)
                {
                    if (AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener)
                    {
                        SendPTTMessage(false);
                    }
                }
                else
                {
                    MessageKeyType _source = new MessageKeyType()
                    {
                        UniqueKey = AppData.PttExtentionSourse.UniqueKey,
                        UserName = AppData.PttExtentionSourse.Name,
                        TypeUser = AppData.PttExtentionSourse.CurrentType
                    };
                    RejectGroup(_source);
                    HideCallNotification();
                }
            }
            else
            {
                HungUpCallBySessionId(AppData.PTTData.PTTSessionId);
                SendMissedPTT();
                HideCallNotification();
            }
            AppData.PTTData.PTTSessionId = -1;
            AppData.MakeCallPTT = false;
            if (!_buttonPress || AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk ||
                AppData.PTTData.CurrentStateButton == ButtonTypeState.Connection)
            {
                PTTState();
            }
            // A Disable state is re-applied, and then GetChanel shows the free-channel text for
            // the now-empty session.
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Disable)
            {
                StateControll(ButtonTypeState.Disable);
                GetChanel();
            }
        });
    }

    /// <summary>
    /// Records a missed PTT for a Radio or Dispatcher source that the user never pressed during.
    /// _clickedPTT is then set so the same source is written once.
    /// </summary>
    private void SendMissedPTT()
    {
        ActionTryCatch(() =>
        {
            if (!_clickedPTT && !string.IsNullOrEmpty(_missedPTTSource))
            {
                if ((AppData.PttExtentionSourse.CurrentType == TypeSwich.Dispatcher ||
                     AppData.PttExtentionSourse.CurrentType == TypeSwich.Radio))
                {
                    _clickedPTT = true;
                    ParseInfo.WritePTTMissedMessage(AppData.PttExtentionSourse);
                }
            }
        });
    }

    /// <summary>
    /// Slider handler. It stores the new volume for the contact and applies it to the live channel
    /// only while listening on an open session.
    /// </summary>
    protected void SetVolumeValue(object sender, EventArgs e)
    {
        ActionTryCatch(() =>
        {
            VolumeValue = GetVolumeSession(sender);
            if (AppData.PTTData.PTTSessionId != -1 && AppData.PTTData.CurrentStateButton == ButtonTypeState.Listener)
            {
                SetChannelOutputVolumeScaling(AppData.PTTData.PTTSessionId, VolumeValue);
            }
        });
    }
    /// <summary>
    /// Moving to the background ends an active transmission by sending PTT OFF.
    /// </summary>
    private void DidEnterBackground()
    {
        ActionTryCatch(() =>
        {
            if (AppData.PTTData.CurrentStateButton == ButtonTypeState.Talk)
            {
                VoiceCallCancel();
            }
        });
    }

    /// <summary>
    /// Base version only re-enables the PTT button.
    /// </summary>
    public virtual void StopTimerLock()
    {
        PttButtonState = true;
    }

    /// <summary>
    /// Radio contacts close the session and stay on a refreshed screen; other types leave the
    /// screen.
    /// </summary>
    private void Reconnect()
    {
        ActionTryCatch(() =>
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
    }

    /// <summary>
    /// Offhook acts like Reconnect. Idle restores the PTT state when idle or without a session.
    /// </summary>
    private void PhoneCallEvent(PhoneCall state)
    {
        ActionTryCatch(() =>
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
                    if (AppData.PTTData.CurrentStateButton == ButtonTypeState.PTT ||
                        AppData.PTTData.PTTSessionId == -1)
                    {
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
    /// Detach-then-attach setter for location permission; the backing field is declared further
    /// below.
    /// </summary>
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

    /// <summary>
    /// Static events, so subscribers receive state text and contact info from any instance.
    /// </summary>
    public static event Action<string> TalkStateEvent;
    public static event Action<string, string> PTTInfoEvent;

    protected static Action<bool> _locationPermissionAction;

    /// <summary>
    /// Leaves the screen only when it is open and idle; Talk, Connection, Listener and Waiting keep
    /// it open.
    /// </summary>
    protected void AutoClosePTT()
    {
        ActionTryCatch(() =>
        {
            if (!_closedPttWindow && AppData.PTTData.CurrentStateButton != ButtonTypeState.Talk &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.Connection &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.Listener &&
                AppData.PTTData.CurrentStateButton != ButtonTypeState.Waiting)
            {
                GoBack();
            }
        });
    }

    /// <summary>
    /// Opening the call-alert window restarts the auto-close timer.
    /// </summary>
    public virtual void CallAlerWindowShow()
    {
        StartTimerAutoClosePTT(true);
    }

    //Virtual Func

    public virtual void ClearMarker()
    {
    }
    /// <summary>
    /// Empty here, so every lambda passed to it runs only if a subclass override invokes the
    /// action.
    /// </summary>
    public virtual void ActionTryCatch(Action action)
    {
    }
    /// <summary>
    /// Empty here; InviteClosed and the connectivity handlers do their work only when an override
    /// runs the action.
    /// </summary>
    public virtual void OnMainThread(Action action)
    {
    }

    public virtual void TalkDebug(string s)
    {


    }
    public virtual void CreateSession()
    {
    }

    public virtual void SessionTimerElapsed()
    {


    }
    public virtual void StopTimerSession()
    {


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
    public virtual bool SidebarDisabledState { set { } }

    public virtual void PlayOutgoingTransmissionTone()
    {
    }
    /// <summary>
    /// The base returns -1; SendPTTMessage then stores -1 as the message id and leaves TalkState
    /// unchanged.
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
    public virtual void HungUpCallBySessionId(long sessionId)
    {
    }
    /// <summary>
    /// The base reports Connected, which sends InitLogic down the connected-group branch.
    /// </summary>
    public virtual GroupConnectionState StateGroup(string uniqueKey)
    {
        return GroupConnectionState.Connected;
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
    public virtual int GetVolumeSession(object senderSlider)
    {
        return 0;
    }
    public virtual void SetChannelOutputVolumeScaling(long sessionId, int scaling)
    {
    }
    public virtual void RejectOutgoingCall(MessageKeyType messageKeyType)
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
    /// <summary>
    /// Overload used by UpdateColor for groups; colorBar carries the window colour in and out.
    /// </summary>
    public virtual string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorBar, ref string colorIco, bool PTT = false)
    {
        return "";

    }
    public virtual string UserNameText
    {
        set { }
    }
    public virtual string PTTText
    {
        set { }
    }
    public virtual string SenderText
    {
        set { }
    }
    /// <summary>
    /// Auto-properties, so UpdateUserInfo can read back the texts it set.
    /// </summary>
    public virtual string UserNameCenterText { get; set; }
    public virtual string UserIdCenterText { get; set; }

    public virtual string LabelIcoText
    {
        set { }
    }

    public virtual void CreateInviteExtension(MessageKeyType userInfo)
    {


    }
    /// <summary>
    /// The base only sets the Connection state; placing the call is left to overrides.
    /// </summary>
    public virtual void MakeCallPTT(string callee, int volumeValue)
    {
        AppData.PTTData.CurrentStateButton = ButtonTypeState.Connection;

    }
    public virtual void ClearAlarmWindows()
    {

    }

    protected virtual void StartTimerNavigation()
    {

    }
    protected virtual void StopTimerNavigation()
    {

    }

    public virtual void NavigateUser(bool autoZoom)
    {

    }
    /// <summary>
    /// The base getter returns true, so guards on PttButtonState pass unless a subclass overrides
    /// it.
    /// </summary>
    public virtual bool PttButtonState
    {
        set { }
        get { return true; }
    }

    public virtual string MinText
    {
        set { }
    }
    public virtual string MaxText
    {
        set { }
    }
    public virtual string VolumeText
    {
        set { }
    }

    public virtual bool OpenMessageState { set { } }
    public virtual bool CallAlertState { set { } }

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

    /// <summary>
    /// Null means no current speaker, which sends InitLogic to PTTState.
    /// </summary>
    public virtual MessageKeyType GetPTTonInfo(string uniqueKey)
    {
        return null;
    }

    /// <summary>
    /// The base returns -1, meaning no existing session for the key.
    /// </summary>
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

    public virtual float UserIcoAlpha { set { } }

    public virtual float IcoMainAlpha { set { } }

    public virtual SelectImageType SetButtonSelect { set { } }

    public virtual void SetWindowColor(string color)
    {
    }

    public virtual bool PttLabelAdjustsFontSizeToFitWidth { set { } }

    public virtual float MapPttAlpha { set { } }

    public virtual void IcoMainFromPath(string imagePathMain)
    {
    }

    public virtual void UserIcoGetColoredImage(string color)
    {
    }

    public virtual void IcoMainGetColoredImage(string imagePathMain, string colorIco)
    {
    }

    public virtual void StartTimerAutoClosePTT(bool reset = true)
    {
    }

    public virtual void StopTimerAutoClosePTT()
    {
    }

    public virtual void MyLocationEnabled(bool state)
    {
    }

    /// <summary>
    /// PTTState passes 0 with the timer flag and ListenerState passes the contact volume without
    /// it.
    /// </summary>
    public virtual void SetVolumeSession(long session, int volumeValue, bool withTimer)
    {
    }

    public virtual void UnMuteOutgoingSession()
    {
    }

    public virtual void MuteOutgoingSession()
    {
    }
}
