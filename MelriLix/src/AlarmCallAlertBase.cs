/*
 * Drives the lifecycle of the full-screen alarm, call alert, duplex call, video call and LW
 * windows. Platform subclasses override the many empty virtual hooks to draw the UI. ViewDidLoad
 * and InitEvent attach session handlers, and ViewWillAppear fills the labels, icons, map and
 * animation from AppData.AlarmSourse. A user action then goes either through
 * ButtonLeftClick/OpenPTT to answer and open the PTT window, or through DiscartButton/BackClick to
 * reject; a remote end arrives through CloseSession. The reject and remote-end paths finish in
 * CloseWindow, whose DisappearWindow unsubscribes and resets the shared source. Event
 * subscriptions live in static delegate slots, so all instances share them.
 */
using System;

/// <summary>
/// Class for creating alarm and call alert windows iOS,Android
/// </summary>
public class AlarmCallAlertBase
{    
    /// <summary>
    /// Flipped by AnimatiomShow each time _index wraps; Animation resets it to false, so the first
    /// wrap makes it true.
    /// </summary>
    protected bool _left;
    /// <summary>
    /// Step counter for the show animation; Animation seeds it with 2 so the very first
    /// AnimatiomShow call wraps it and swaps the image.
    /// </summary>
    protected int _index;
    /// <summary>
    /// Gate for AnimatiomShow and AnimatiomHide: Animation sets it, DisappearWindow clears it, and
    /// both methods return at once while it is false.
    /// </summary>
    protected bool _animationStart;
    /// <summary>
    /// Armed by InitEvent; while true, DisappearWindow files a missed record for the window.
    /// OpenPTT and CloseWindow clear it first, so answering or rejecting does not also log a miss.
    /// </summary>
    protected bool _writeMessage;
    /// <summary>
    /// Last pressed/released state from the hardware PTT button, stored by HardPTTClick only when
    /// the voice service is registered.
    /// </summary>
    protected bool pttstate;
    /// <summary>
    /// Set by ViewWillAppear and cleared by DisappearWindow; DisappearWindow skips all work when
    /// this is false and no window type is set.
    /// </summary>
    bool _opened;
    /// <summary>
    /// Debounce stamp for OpenPTT; it starts at construction time, so a click within 1500 ms of
    /// creating the instance is also ignored.
    /// </summary>
    private DateTime _lockClick = AppData.DataTimeNow;
    #region Event messages

    /// <summary>
    /// Base sends nothing: it returns -1 and an empty extension value, which CreateMessage treats
    /// as a failed send; overrides return the session id used to track delivery.
    /// </summary>
    protected virtual long SendMessageOutDialog(string message, ref string extentionVal)
    {
        extentionVal = string.Empty;
        return -1;
    }

    #endregion

    /// <summary>
    /// Points the PTT state at the alarm source session, unmutes it and turns the speaker on for
    /// any mode other than duplex. The base returns false, so OpenPTT stops before OpenPTTClick for
    /// duplex and video windows unless an override returns true.
    /// </summary>
    protected virtual bool AnswerCall()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.PttExtentionSourse = AppData.AlarmSourse;
            AppData.PTTData.DuplexCall = CallsEventType.incoming;
            AppData.PTTData.PTTSessionId = AppData.AlarmSourse.SessionId;
            ParseInfo.ListInviteInfo[AppData.AlarmSourse.SessionId].Mute = false;
            ParseInfo.ListInviteInfo[AppData.AlarmSourse.SessionId].Speaker = AppData.AlarmSourse.CurrentMode != CallMode.duplex;           
        });
        return false;
    }

    /// <summary>
    /// Clears the PTT session id to -1 and the make-call flag; it does not close the window, so
    /// callers follow it with CloseWindow.
    /// </summary>
    protected virtual void HangUp()
    {
        AppData.PTTData.PTTSessionId = -1;
        AppData.MakeCallPTT = false;
    }

    /// <summary>
    /// Runs when the remote side fails or closes the invite. It files a missed recent entry while
    /// CurrentWindow is still set, because CloseWindow resets it to None. A video window gets the
    /// missed-video notification; duplex and every other window type get the missed-duplex one.
    /// Only duplex and video windows hang up.
    /// </summary>
    public void CloseSession()
    {
        AddRecent(CallsEventType.missing);
        switch (AppData.AlarmSourse.CurrentWindow)
        {
            case TypeWindow.DuplexCall:
                EventManager.NotificationRecent?.Invoke(AppData.GetAlarmMKT, Localize.CurrentLanguage.MissedDuplexPrivateCall, TypeNotify.Call);
                HangUp();
                break;
            case TypeWindow.VideoCall:
                EventManager.NotificationRecent?.Invoke(AppData.GetAlarmMKT, Localize.CurrentLanguage.MissedVideoPrivateCall, TypeNotify.Call);
                HangUp();
                break;
            default:
                EventManager.NotificationRecent?.Invoke(AppData.GetAlarmMKT, Localize.CurrentLanguage.MissedDuplexPrivateCall, TypeNotify.Call);
                break;
        }
        CloseWindow();
    }

    /// <summary>
    /// Text that trims to empty sends and stores nothing. Otherwise the payload is CRLF-separated
    /// key=value lines, and the message is added to the chat even when sending fails.
    /// </summary>
    protected void CreateMessage(string text, bool sended = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            text = text.Trim();
            if (!string.IsNullOrEmpty(text))
            {
                // The same id goes into the payload, the chat record and the sending-state entry,
                // so a later delivery report can be matched to this message.
                long requestId = GetRequestID;
                var messageClass = new MessageType()
                {
                    ActualInfo = true,
                    MessageText = text,
                    Date = AppData.DataTimeNowUTCStr,
                    ISender = true,
                    Sended = sended,
                    MessageState = MessageState.Sending,
                    UserRadioID = "",
                    UserRadioName = Localize.CurrentLanguage.Text_Me,
                    UserRadioType = TypeSwich.Radio,
                    RequestId = requestId
                };
                // Group example: "extention=textMessage", "target=group:<key>:<name>",
                // "targetSystem=<server>", then the requestId, empty subject and text lines.
                // Dispatcher and TrbonetSystem targets use the "user:" prefix instead of the
                // lowercased type name.
                string message = "extention=textMessage" + "\r\n";
                switch (AppData.AlarmSourse.CurrentType)
                {
                    case TypeSwich.Dispatcher:
                        message += "target=user:" + AppData.AlarmSourse.UniqueKey + ":" + AppData.AlarmSourse.Name + "\r\n";
                        break;
                    case TypeSwich.TrbonetSystem:
                        message += "target=user:" + AppData.AlarmSourse.UniqueKey + ":" + AppData.AlarmSourse.Name + "\r\n";
                        break;
                    case TypeSwich.Group:
                        message += "target=" + AppData.AlarmSourse.CurrentType.ToString().ToLowerInvariant() + ":" + AppData.AlarmSourse.UniqueKey + ":" + AppData.AlarmSourse.Name + "\r\n";
                        message += "targetSystem=" + AppData.AlarmSourse.ServerName + "\r\n";
                        break;
                    default:
                        message += "target=" + AppData.AlarmSourse.CurrentType.ToString().ToLowerInvariant() + ":" + AppData.AlarmSourse.UniqueKey + ":" + AppData.AlarmSourse.Name + "\r\n";
                        break;
                }
                message += "requestId=" + requestId.ToString() + "\r\n";
                message += "subject=" + "\r\n";
                message += "text=" + text + "\r\n";
                string extentionVal = string.Empty;
                long sessionId = SendMessageOutDialog(message, ref extentionVal);
                // Only the first entry per session id is kept; with the base send returning -1
                // every time, only the first failed message occupies key -1.
                if (!AppData.MessageSendingState.ContainsKey(sessionId))
                {
                    AppData.MessageSendingState.Add(sessionId, new MessageSendingStateType() { ExtensionValue = extentionVal, RequestId = requestId, CurrentTypeMessage = SendingType.Message, MessageKeyId = AppData.GetAlarmMKT });
                }
                // A negative session id marks the message NotSent, but it is still saved below so
                // it appears in the chat.
                if (sessionId < 0)
                {
                    messageClass.MessageState = MessageState.NotSent;
                }
                // Reuses an existing chat id for this key or creates one, and adds the chat record
                // when it is missing. Then it bumps the chat date, appends the message and raises
                // SaveMessage with the chat id and message UUID.
                string messageId = AppData.FindChatId(AppData.GetAlarmMKT, false);
                if (string.IsNullOrEmpty(messageId))
                {
                    messageId = AppData.GetChatID(AppData.GetAlarmMKT);
                }
                if (AppData.GetChat(messageId) == null)
                {
                    AppData.AddChat(messageId, new MesagesUserType() { ServerName = AppData.AlarmSourse.ServerName, Mkt = AppData.GetAlarmMKT, TargetSystem = AppData.AlarmSourse.TargetName, Date = AppData.DataTimeNowUTCStr });
                }
                var chat = AppData.GetChat(messageId);
                chat.Date = AppData.DataTimeNowUTCStr;
                chat.AddMessage(messageClass.UUID, messageClass, true);
                EventManager.SaveMessage?.Invoke(messageId, messageClass.UUID);
            }
        });
    }

    #region Discart choice

    public void DiscartButton()
    {
        // Rejects with no message text and with the LW stop request allowed.
        DiscartButton("", true);
    }

    /// <summary>
    /// LW windows close directly, without the LW state check, message or stop that the discard path
    /// performs; every other window is rejected with no text.
    /// </summary>
    public void BackClick()
    {
        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
        {
            CloseWindow();
            return;
        }
        DiscartButton(string.Empty);
    }

    public void DiscartButton(string text)
    {
        DiscartButton(text, true);
    }

    /// <summary>
    /// Records a rejected entry first; AddRecent adds nothing for LW or None. Call alerts always
    /// send a text, "Call rejected" when none is given. Duplex, video and alarm windows send text
    /// only if provided, then hang up or stop the alarm. The LW branch returns without CloseWindow,
    /// so that window stays open.
    /// </summary>
    public void DiscartButton(string text = "", bool sendAction = true)
    {
        AddRecent(CallsEventType.rejected);
        switch (AppData.AlarmSourse.CurrentWindow)
        {
            case TypeWindow.AlertCall:
                CreateMessage(string.IsNullOrEmpty(text) ? "Call rejected" : text, false);
                CallAlertStop();
                break;
            case TypeWindow.DuplexCall:
                if (!string.IsNullOrEmpty(text))
                {
                    CreateMessage(text, false);
                }
                HangUp();
                break;
            case TypeWindow.VideoCall:
                if (!string.IsNullOrEmpty(text))
                {
                    CreateMessage(text, false);
                }
                HangUp();
                break;
            case TypeWindow.Alarm:
                if (!string.IsNullOrEmpty(text))
                {
                    CreateMessage(text, false);
                }
                AlarmStop();
                break;
            case TypeWindow.LW:
                // LW discards are ignored unless the LW session is in the Start state.
                if (LoneWorker.LWState != LWStateType.Start)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    CreateMessage(text, false);
                }
                // With sendAction the stop is requested only if the registered service supports
                // both LW and LW stop; without it LWStop(false) runs regardless of those flags.
                if (sendAction)
                {
                    if (AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWStop)
                    {
                        LWStop(sendAction);
                    }
                }
                else
                {
                    LWStop(sendAction);
                }
                return;
        }
        CloseWindow();
    }
    #endregion

    /// <summary>
    /// Base id is -1; overrides supply real request ids for CreateMessage.
    /// </summary>
    protected virtual long GetRequestID
    {
        get { return -1; }
    }



    /// <summary>
    /// Закрытие окна Callalert, alarm
    /// </summary>
    public virtual void CloseWindow()
    {
        // Clearing the flag before DisappearWindow keeps a deliberate close from being filed as
        // missed. The cancel image, back navigation, teardown, AlarmClosed event and group
        // activation then run in that order.
        _writeMessage = false;
        ChooseCancelImage(false);
        BackWindow();
        DisappearWindow();
        EventManager.AlarmClosed?.Invoke();
        ActivateGroup();
    }

    /// <summary>
    /// Hook registered as the PTTBOXOpened handler by HardPTTClick; empty in the base.
    /// </summary>
    protected virtual void OpenPttWindowsEvent(bool state)
    {

    }

    /// <summary>
    /// Handler for user alarm events. It discards only when the action is "cancel" in any letter
    /// case, an Alarm window is open and the event key matches the current source. Example: action
    /// "CANCEL" for the shown radio leads to DiscartButton, which files a rejected alarm, stops it
    /// and closes.
    /// </summary>
    protected void CancelAlarm(string action, string reason, MessageKeyType keyType)
    {
        if (!string.IsNullOrEmpty(action) && AppData.AlarmSourse.CurrentWindow == TypeWindow.Alarm && AppData.AlarmSourse.UniqueKey == keyType.UniqueKey && action.ToLowerInvariant() == "cancel")
        {
            DiscartButton();
        }
    }

    /// <summary>
    /// Each static slot below follows one pattern: the setter detaches the stored handler from
    /// EventManager, attaches the new one, then stores it. Assigning null only detaches, and
    /// reassigning never leaves two copies. Because the slots are static, a newer instance's
    /// assignment replaces an older one's subscription.
    /// </summary>
    protected static System.Action<long> _onInviteClosedEvent;
    protected static System.Action<long> OnInviteClosedAction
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
    /// Set to UpdateProfile by ViewWillAppear and cleared by DisappearWindow.
    /// </summary>
    protected static System.Action<RegisterServerType> _registerEventAction;
    protected static System.Action<RegisterServerType> RegisterEventAction
    {
        set
        {
            if (_registerEventAction != null)
            {
                EventManager.RegisterEvent -= _registerEventAction;
            }
            if (value != null)
            {
                EventManager.RegisterEvent += value;
            }
            _registerEventAction = value;
        }
    }

    /// <summary>
    /// Set to LWTick by InitEvent and cleared by UnregisterEvent.
    /// </summary>
    protected static System.Action<string, LWStateType> _lwTick;
    protected static System.Action<string, LWStateType> LWTickAction
    {
        set
        {
            if (_lwTick != null)
            {
                EventManager.LWTick -= _lwTick;
            }
            if (value != null)
            {
                EventManager.LWTick += value;
            }
            _lwTick = value;
        }
    }
    /// <summary>
    /// Set to CallFailure by InitEvent and cleared by UnregisterEvent.
    /// </summary>
    protected static System.Action<long, string, int> _inviteFailure;
    protected static System.Action<long, string, int> InviteFailure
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

    /// <summary>
    /// Set by HardPTTClick on a button press so OpenPttWindowsEvent hears when the PTT box opens.
    /// </summary>
    protected static System.Action<bool> _pTTBOXOpenedAction;
    protected static System.Action<bool> PTTBOXOpenedAction
    {
        set
        {
            if (_pTTBOXOpenedAction != null)
            {
                EventManager.PTTBOXOpened -= _pTTBOXOpenedAction;
            }
            if (value != null)
            {
                EventManager.PTTBOXOpened += value;
            }
            _pTTBOXOpenedAction = value;
        }
    }

    /// <summary>
    /// Set to CancelAlarm by InitEvent and cleared by UnregisterEvent.
    /// </summary>
    protected static System.Action<string, string, MessageKeyType> _eventUserAlarm;
    protected static System.Action<string, string, MessageKeyType> EventUserAlarmAction
    {
        set
        {
            if (_eventUserAlarm != null)
            {
                EventManager.EventUserAlarm -= _eventUserAlarm;
            }
            if (value != null)
            {
                EventManager.EventUserAlarm += value;
            }
            _eventUserAlarm = value;
        }
    }

    /// <summary>
    /// Set to UpdateRadio by ViewWillAppear and cleared by DisappearWindow, so name changes refresh
    /// only a visible window.
    /// </summary>
    protected static System.Action<MessageKeyType> _addRadioAction;
    protected static System.Action<MessageKeyType> AddRadioAction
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
    /// Set to UpdateDispatcher by ViewWillAppear and cleared by DisappearWindow.
    /// </summary>
    protected static System.Action<MessageKeyType> _addDispatcherAction;
    protected static System.Action<MessageKeyType> AddDispatcherAction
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
    /// Same slot pattern for the hardware PTT button event, whose signature matches HardPTTClick.
    /// </summary>
    protected static System.Action<bool, PTTModeType> _pTTHardButtonEvent;
    protected static System.Action<bool, PTTModeType> PTTHardButtonEvent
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
    /// Set to PhoneCallEvent by ViewWillAppear.
    /// </summary>
    protected static System.Action<PhoneCall> _phoneCallAction;
    protected static System.Action<PhoneCall> PhoneCallAction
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

    /// <summary>
    /// Set by InitEvent to a handler that hides this window, and cleared by UnregisterEvent.
    /// </summary>
    protected static System.Action _openPttWindowEvent;
    protected static System.Action OpenPttWindowEvent
    {
        set
        {
            if (_openPttWindowEvent != null)
            {
                EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
            }
            if (value != null)
            {
                EventManager.OpenPttWindowEvent += value;
            }
            _openPttWindowEvent = value;
        }
    }
    #region LW

    protected void InitLW()
    {
        // Copies the current LW text into the icon label; callers run it after UserInfo, which
        // blanks that label.
        LabelIcoText = LoneWorker.LWText;
    }

    /// <summary>
    /// Each tick shows the new LW text. On Completed, SetWindow switches to the alarm color, both
    /// buttons switch to LW icons and the animations are removed.
    /// </summary>
    protected void LWTick(string value, LWStateType lWState)
    {
        LabelIcoText = value;
        if (lWState == LWStateType.Completed)
        {
            SetWindow();
            SetOpenPttIco(CallMode.lw);
            SetCancelIco(CallMode.lw);
            RemoveAllAnimations();
        }
    }

    /// <summary>
    /// Hook reached from ButtonLeftClick when an LW reset is allowed.
    /// </summary>
    protected virtual void LWReset(bool send)
    {

    }

    /// <summary>
    /// Hook reached from DiscartButton for LW windows; send says whether the stop should be
    /// reported to the service.
    /// </summary>
    protected virtual void LWStop(bool send)
    {
    }
    #endregion

    #region HardPttButton event
    /// <summary>
    /// Presses are ignored when the registered service has no voice. A press opens PTT through the
    /// debounced OpenPTT path and listens for the PTT box opening; a release only records the
    /// state.
    /// </summary>
    protected void HardPTTClick(bool click, PTTModeType modeType)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.CurrentRegisterService.Voice)
            {
                return;
            }
            pttstate = click;
            if (click)
            {
                OpenPTT();
                PTTBOXOpenedAction = OpenPttWindowsEvent;
            }
        });
            
    }

    #endregion

    #region  Click button

    public void ButtonLeftClick()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // LW windows use the left button for reset, allowed only in the Start state and when
            // the service supports both LW and LW reset; any other window is answered.
            if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW) //LW
            {
                if (LoneWorker.LWState == LWStateType.Start)
                {
                    if (AppData.CurrentRegisterService.LW && AppData.CurrentRegisterService.LWReset)
                    {
                        LWReset(true);
                    }
                }
            }
            else
            {
                OpenPTT();
            }
        });
    }

    /// <summary>
    /// Переход на окно PTT
    /// </summary>
    public void OpenPTT()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Debounce example: clicks at 0 ms and 1200 ms let only the first through; a click at
            // 1600 ms is accepted. The stamp updates before answering, so even a failed answer
            // blocks retries for 1.5 s.
            if ((AppData.DataTimeNow - _lockClick).TotalMilliseconds < 1500)
            {
                return;
            }
            _lockClick = AppData.DataTimeNow;
            // Answering is not a miss, so the later teardown must not file a missed record.
            _writeMessage = false;
            string messageId = CustomizeData.GetMessageId(AppData.GetAlarmMKT);
            // Removes any pending alarm and call alert entries stored under this source's message
            // id.
            RemoveAlarm(messageId);
            RemoveCallAlert(messageId);
            // Duplex and video calls must be accepted first, and a false AnswerCall aborts before
            // the PTT window opens. Alarm, alert and LW windows are filed as incoming instead.
            if (AppData.AlarmSourse.CurrentWindow == TypeWindow.DuplexCall || AppData.AlarmSourse.CurrentWindow == TypeWindow.VideoCall)
            {
                if (!AnswerCall())
                {
                    return;
                }
            }
            else
            {
                AddRecent(CallsEventType.incoming);
            }
            OpenPTTClick();
        });
    }

    #endregion
    

    public virtual void DisconnectTaskGroup()
    {

    }

    protected virtual void PhoneCallEvent(PhoneCall state)
    {

    }

    public virtual void ViewWillAppear()
    {
        // The order matters at the end: InitLW must follow UserInfo, which empties the icon label,
        // and _opened is set last so DisappearWindow treats the window as shown. Name and profile
        // subscriptions attach here and detach in DisappearWindow.
        PhoneCallAction = PhoneCallEvent;
        SetLanguage();
        Animation();
        RegisterMapEvent();
        ChoosePTTImage(false);
        ChooseCancelImage(false);

        AddDispatcherAction = UpdateDispatcher;
        AddRadioAction = UpdateRadio;
        RegisterEventAction = UpdateProfile;
        DrawMap(true);
        StartTimerNavigation();
        UserInfo();
        InitLW();
        SetWindow();
        _opened = true;
    }

    /// <summary>
    /// Registration changes can switch the LW capability flags that ChooseCancelImage and
    /// ChoosePTTImage read, so both images and icons are recomputed.
    /// </summary>
    protected virtual void UpdateProfile(RegisterServerType register)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            ChoosePTTImage(false);
            ChooseCancelImage(false);
            SetOpenPttIco(AppData.AlarmSourse.CurrentMode);
            SetCancelIco(AppData.AlarmSourse.CurrentMode);
        });
    }

    public virtual void ViewDidLoad()
    {
        // Only the platform interface hook runs here; session handlers are attached separately by
        // InitEvent.
        InitEventInterface();
    }


    public virtual void InitEvent()
    {
        // Attaches the per-session handlers that UnregisterEvent later detaches, then arms
        // _writeMessage so an unanswered close is filed as missed.
        OnInviteClosedAction = InviteClosed;
        InviteFailure = CallFailure;
        LWTickAction = LWTick;
        OpenPttWindowEvent = () =>
        {
            // Opening the PTT window hides this one with the default clearSource true, resetting
            // the source session and window type.
            DisappearWindow(); //Убираем окно alarm или alert
        };
        EventUserAlarmAction = CancelAlarm;
        DisconnectTaskGroup();
        _writeMessage = true;
    }

    public virtual void ReInit()
    {
        // Refreshes the window for a new source without reattaching events: it hides the map
        // overlays and redraws every part. UpdateRadio here only changes the name when the source
        // is a radio with the same key.
        MapAlarmAlpha = 0;
        NavigateMeAlpha = 0;
        SetLanguage();
        UpdateRadio(AppData.GetAlarmMKT);
        DrawMap();
        UserInfo();
        InitLW();
        SetWindow();
        ChoosePTTImage(false);
        ChooseCancelImage(false);
        Animation();

    }

    public virtual void SetUsedLayout()
    { }

    #region Change color button

    /// <summary>
    /// Base language refresh only reselects the two button icons for the current call mode.
    /// </summary>
    protected virtual void SetLanguage()
    {
        SetOpenPttIco(AppData.AlarmSourse.CurrentMode);
        SetCancelIco(AppData.AlarmSourse.CurrentMode);
    }
    #endregion

    #region Event
    protected void CallFailure(long sessionId, string reason, int code)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Events for other sessions are ignored; a match closes the window as missed through
            // CloseSession.
            if (AppData.AlarmSourse.SessionId == sessionId)
            {
                CloseSession(); //Убираем окно alarm, call alert
            }
        });
    }

    protected void InviteClosed(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Same session match as CallFailure, for an invite closed by the other side.
            if (AppData.AlarmSourse.SessionId == sessionId)
            {
                CloseSession(); //Убираем окно alarm, call alert
            }
        });
    }

    #endregion


    #region UI_ChangeProp



    protected virtual bool NightMode
    {
        // Day mode by default, which makes MainPath return "Alarm/".
        get { return false; }
    }

    protected virtual void ChooseCancelImage(bool statePressed)
    {
        // Example in day mode: not pressed gives "Alarm/alarm_button_red_1.png" at alpha 1,
        // pressed gives the _2 image at alpha 0.6. In an LW window without LW and LW stop support,
        // the disabled image is used whether pressed or not.
        string path = statePressed ? "alarm_button_red_2.png" : "alarm_button_red_1.png";
        path = MainPath + path;
        if (!AppData.CurrentRegisterService.LW || !AppData.CurrentRegisterService.LWStop)
        {
            if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
            {
                path = statePressed ? "alarm_button_red_disabled_1.png" : "alarm_button_red_disabled_1.png";
                path = MainPath + path;
            }
        }
        float alpha = statePressed ? 0.6f : 1f;
        CancelAlpha = alpha;
        SetButtonImageRight(path);

    }

    protected virtual string MainPath
    {
        get
        {
            // Image folder prefix: "Alarm/" in day mode, "ALARMnight/" in night mode.
            if (!NightMode)
            {
                return "Alarm/";
            }
            return "ALARMnight/";
        }
    }

    protected virtual bool ButtonAnimState
    {
        // Write-only hook telling the view whether button animation should run.
        set { }
    }

    protected virtual void ChoosePTTImage(bool statePressed)
    {
        // Mirrors ChooseCancelImage for the green button, disabling it in LW windows unless the
        // service supports LW and LW reset.
        string path = statePressed ? "alarm_button_green_2.png" : "alarm_button_green_1.png";
        path = MainPath + path;
        if (!AppData.CurrentRegisterService.LW || !AppData.CurrentRegisterService.LWReset)
        {
            if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
            {
                path = statePressed ? "alarm_button_green_disabled_1.png" : "alarm_button_green_disabled_1.png";
                path = MainPath + path;
            }
        }
        float alpha = statePressed ? 0.6f : 1f;
        OpenPttAlpha = alpha;
        SetButtonImageLeft(path);
    }

    /// <summary>
    /// Function updated radio name when it appears
    /// </summary>
    /// <param name="userKey"></param>
    protected virtual void UpdateRadio(MessageKeyType userKey)
    {
        // Acts only when the source is a radio with this key; it then takes the name from
        // RadioList and redraws the map.
        if (AppData.AlarmSourse.CurrentType != TypeSwich.Radio || AppData.AlarmSourse.UniqueKey != userKey.UniqueKey)
        {
            return;
        }
        AppData.AlarmSourse.Name = AppData.RadioList[AppData.AlarmSourse.UniqueKey].UserName;
        DrawMap();
    }

    protected virtual void DrawMap(bool navigateUser = false)
    {
        // Publishes a fresh snapshot of the source type, key and name as the map source; the base
        // ignores navigateUser.
        AppData.MapSource = new SourseConnect() { CurrentType = AppData.AlarmSourse.CurrentType, UniqueKey = AppData.AlarmSourse.UniqueKey, Name = AppData.AlarmSourse.Name };
    }

    /// <summary>
    /// Function updated dispatcher name when it appears
    /// </summary>
    /// <param name="userKey"></param>
    protected virtual void UpdateDispatcher(MessageKeyType userKey)
    {
        // Same as UpdateRadio but for a dispatcher source, reading DispatcherList.
        if (AppData.AlarmSourse.CurrentType != TypeSwich.Dispatcher || AppData.AlarmSourse.UniqueKey != userKey.UniqueKey)
        {
            return;
        }
        AppData.AlarmSourse.Name = AppData.DispatcherList[AppData.AlarmSourse.UniqueKey].UserName;
        DrawMap();
    }

    public virtual void ViewWillDisappear()
    {
        // Tears down with clearSource false, so the session id and window type survive for a later
        // reappearance or ReInit.
        TryCatchMethod.ActionTryCatch(() =>
        {
            RemoveAllAnimations();
            UnRegisterMapEvent();
            DisappearWindow(false);
            LabelIcoText = string.Empty;
        });
    }

    public virtual void DisappearWindow(bool clearSource = true)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Skips the teardown when the window was never shown and no window type is set. After
            // a teardown with clearSource, further calls return here because both conditions then
            // hold.
            if (!_opened && AppData.AlarmSourse.CurrentWindow == TypeWindow.None)
            {
                return;
            }
            _opened = false;
            AddDispatcherAction = null;
            AddRadioAction = null;
            RegisterEventAction = null;
            _animationStart = false;
            AlarmStop();
            CallAlertStop();
            // Files a missed entry: alarms under the alarm category; alerts, duplex and video
            // under rtt, while AddRecent gives duplex and video their own categories. Duplex and
            // video also post a missed notification; LW files nothing.
            if (_writeMessage)
            {
                switch (AppData.AlarmSourse.CurrentWindow)
                {
                    case TypeWindow.Alarm: //закрытие alarm
                        ParseInfo.WriteAlarmMessage(AppData.AlarmSourse);
                        AddRecentCall(AppData.GetAlarmMKT, CallsEventType.missing, RecentCallsEnum.alarm);
                        break;
                    case TypeWindow.AlertCall: //закрытие callalert
                        ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                        AddRecentCall(AppData.GetAlarmMKT, CallsEventType.missing, RecentCallsEnum.rtt);
                        break;
                    case TypeWindow.DuplexCall: //закрытие duplex
                        ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                        AddRecentCall(AppData.GetAlarmMKT, CallsEventType.missing, RecentCallsEnum.rtt);
                        EventManager.NotificationRecent?.Invoke(AppData.GetAlarmMKT, Localize.CurrentLanguage.MissedDuplexPrivateCall, TypeNotify.Call);
                        break;
                    case TypeWindow.VideoCall: //закрытие video
                        ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                        AddRecentCall(AppData.GetAlarmMKT, CallsEventType.missing, RecentCallsEnum.rtt);
                        EventManager.NotificationRecent?.Invoke(AppData.GetAlarmMKT, Localize.CurrentLanguage.MissedVideoPrivateCall, TypeNotify.Call);
                        break;
                    case TypeWindow.LW: //закрытие lw
                        break;
                }
                _writeMessage = false;
            }
            // Handlers detach before the source is reset, so no session callback can act on the
            // cleared state.
            UnregisterEvent();
            if (clearSource)
            {
                // A session id of -1 and window None mark that no alarm window is active.
                AppData.AlarmSourse.SessionId = -1;    //Очистка инфы о последнем соединении
                AppData.AlarmSourse.CurrentWindow = TypeWindow.None;    //Очистка состояния открытого окна ALERT                                  
            }
        });
    }

    protected virtual void UnregisterEvent()
    {
        // Detaches the handlers attached in InitEvent; the name and profile slots are detached in
        // DisappearWindow instead.
        OnInviteClosedAction = null;
        InviteFailure = null;
        LWTickAction = null;
        OpenPttWindowEvent = null;
        EventUserAlarmAction = null;
    }

    protected virtual void Animation()
    {
        // LW windows never animate; any other window starts the show cycle from step 2 so the
        // first call swaps the image.
        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
        {
            RemoveAllAnimations();
            ButtonAnimState = false;
            return;
        }
        ButtonAnimState = true;
        _index = 2;
        _left = false;
        _animationStart = true;
        AnimatiomShow();
    }

    protected void AnimatiomHide()
    {
        // No-op unless the animation cycle has started; LW windows instead stop every animation.
        if (!_animationStart)
        {
            return;
        }
        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
        {
            RemoveAllAnimations();
            ButtonAnimState = false;
            return;
        }
        AnimatiomHideStart();
    }

    protected void AnimatiomShow()
    {
        if (!_animationStart)
        {
            return;
        }
        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.LW)
        {
            RemoveAllAnimations();
            ButtonAnimState = false;
            return;
        }
        // Trace after Animation: _index 2 wraps to 0, the image swaps, _left becomes true and
        // _index becomes 1. The next call raises it to 2, and the one after wraps again and flips
        // _left back. The image swaps on every second show step.
        if (_index >= 2)
        {
            _index = 0;
            SetImageObj();
            _left = !_left;
        }
        ++_index;
        AnimatiomShowStart();
    }

    /// <summary>
    /// Hook run when the show cycle wraps, before _left flips.
    /// </summary>
    protected virtual void SetImageObj()
    {

    }

    protected virtual void RegisterMapEvent()
    {
        // Sets the same map source snapshot as DrawMap.
        AppData.MapSource = new SourseConnect() { CurrentType = AppData.AlarmSourse.CurrentType, UniqueKey = AppData.AlarmSourse.UniqueKey, Name = AppData.AlarmSourse.Name };
    }

    protected virtual void UnRegisterMapEvent()
    {

    }

    protected void UserInfo()
    {
        string ico = "";
        string icoBg = "";
        string colorIco = "";
        // Defaults: the source name and "#" plus the unique key, with the icon label cleared. The
        // switch then adjusts these per source type.
        LabelNameText = AppData.AlarmSourse.Name;
        LabelIdText = "#" + AppData.AlarmSourse.UniqueKey;
        UserIcoAlpha = 0;
        UserIcoBgAlpha = 0;
        UserIcoBgAlpha = 1;
        LabelIcoText = string.Empty;

        // LW windows skip the icon lookup, so both icons end up hidden below.
        if (AppData.AlarmSourse.CurrentWindow != TypeWindow.LW)
        {
            switch (AppData.AlarmSourse.CurrentType)
            {
                case TypeSwich.Radio:
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.Radio, ref colorIco);
                    icoBg = GetIcoState(AppData.AlarmSourse.UniqueKey, TypeSwich.Radio);
                    break;
                case TypeSwich.Group:
                    // Groups get no state background icon and are looked up with the PTT flag set.
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.Group, ref colorIco, true);
                    break;
                case TypeSwich.TrbonetSystem:
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.TrbonetSystem, ref colorIco);
                    icoBg = GetIcoState(AppData.AlarmSourse.UniqueKey, TypeSwich.TrbonetSystem);
                    LabelIdText = Localize.CurrentLanguage.Server;
                    break;
                case TypeSwich.Dispatcher:
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.Dispatcher, ref colorIco);
                    icoBg = GetIcoState(AppData.AlarmSourse.UniqueKey, TypeSwich.Dispatcher);
                    break;
                case TypeSwich.Sip:
                    UserIcoBgAlpha = 0;
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.Sip, ref colorIco);
                    icoBg = GetIcoState(AppData.AlarmSourse.UniqueKey, TypeSwich.Sip);
                    LabelIdText = Localize.CurrentLanguage.PTT_SipPhone;
                    LabelNameText = AppData.AlarmSourse.Name;
                    break;
                case TypeSwich.unknown:
                    UserIcoBgAlpha = 0;
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.unknown, ref colorIco);
                    // Unknown sources, like the default case, borrow the Sip state icon; they show
                    // the Server label where the default case shows the Sip phone label.
                    icoBg = GetIcoState(AppData.AlarmSourse.UniqueKey, TypeSwich.Sip);
                    LabelIdText = Localize.CurrentLanguage.Server;
                    LabelNameText = AppData.AlarmSourse.Name;
                    break;
                default:
                    ico = GetIco(AppData.AlarmSourse.UniqueKey, TypeSwich.unknown, ref colorIco);
                    icoBg = GetIcoState(AppData.AlarmSourse.UniqueKey, TypeSwich.Sip);
                    LabelIdText = Localize.CurrentLanguage.PTT_SipPhone;
                    LabelNameText = AppData.AlarmSourse.Name;
                    break;
            }
        }
        // A non-empty color returned through the ref parameter selects the colored icon path;
        // otherwise the plain image is set.
        if (!string.IsNullOrEmpty(ico))
        {
            UserIcoAlpha = 1;
            if (!string.IsNullOrEmpty(colorIco))
            {
                IcoMainGetColoredImage(ico, colorIco);
            }
            else
            {
                SetUserIco(ico);
            }
        }
        else
        {
            UserIcoAlpha = 0;
        }
        // The background alpha set earlier is overridden here: it ends at 1 only when a state icon
        // exists.
        if (!string.IsNullOrEmpty(icoBg))
        {
            UserIcoBgAlpha = 1;
            SetUserIcoBg(icoBg);
        }
        else
        {
            UserIcoBgAlpha = 0;
        }
        string infoText = string.Empty;
        // A window type of None leaves the info text empty. The event sends the title with the
        // name and id label texts, which are empty in the base getters.
        switch (AppData.AlarmSourse.CurrentWindow)
        {
            case TypeWindow.Alarm:
                infoText = Localize.CurrentLanguage.Alarm_EmergencyCall;
                break;
            case TypeWindow.AlertCall:
                infoText = Localize.CurrentLanguage.Alarm_CallAlert;
                break;
            case TypeWindow.DuplexCall:
                infoText = Localize.CurrentLanguage.IncomingCall;
                break;
            case TypeWindow.VideoCall:
                infoText = Localize.CurrentLanguage.IncomingVideoCall;
                break;
            case TypeWindow.LW:
                infoText = Localize.CurrentLanguage.LoneWorker;
                break;
        }        
        EventManager.AlarmInfoEvent?.Invoke(infoText, LabelNameText, LabelIdText);
    }

    public virtual void IcoMainGetColoredImage(string imagePathMain, string colorIco)
    {

    }

    protected void SetWindow()
    {
        // Window type None keeps the white default "FFFFFF" and an empty title.
        string _color = "FFFFFF";
        string _title = "";
        switch (AppData.AlarmSourse.CurrentWindow)
        {
            case TypeWindow.Alarm:
                _color = NightMode ? DataImageBase.AlarmNightColor : DataImageBase.AlarmColor;
                _title = Localize.CurrentLanguage.Alarm_EmergencyCall;
                break;
            case TypeWindow.AlertCall:
                _color = NightMode ? DataImageBase.DispatcherNightColor : DataImageBase.DispatcherColor;
                _title = Localize.CurrentLanguage.Alarm_CallAlert;
                break;
            case TypeWindow.DuplexCall:
                _color = NightMode ? DataImageBase.DispatcherNightColor : DataImageBase.DispatcherColor;
                _title = Localize.CurrentLanguage.IncomingCall;
                break;
            case TypeWindow.VideoCall:
                _color = NightMode ? DataImageBase.DispatcherNightColor : DataImageBase.DispatcherColor;
                _title = Localize.CurrentLanguage.IncomingVideoCall;
                break;
            case TypeWindow.LW:
                // A completed LW session uses the alarm color; a running one uses the LW color,
                // each in its night variant when NightMode is on.
                _color = LoneWorker.LWState == LWStateType.Completed ? (NightMode ? DataImageBase.AlarmNightColor : DataImageBase.AlarmColor) : (NightMode ? DataImageBase.LWNightColor : DataImageBase.LWColor);
                _title = Localize.CurrentLanguage.LoneWorker;
                break;
        }
        SetWindowConfiguration(_title, _color);
        SetUsedLayout();

    }

    /// <summary>
    /// Hook for removing view animations, used by the LW paths and ViewWillDisappear.
    /// </summary>
    public virtual void RemoveAllAnimations()
    {

    }

    /// <summary>
    /// Hook for drawing the right (cancel) button image path.
    /// </summary>
    protected virtual void SetButtonImageRight(string path)
    {
    }

    /// <summary>
    /// Hook for drawing the left (answer/PTT) button image path.
    /// </summary>
    protected virtual void SetButtonImageLeft(string path)
    {
    }

    /// <summary>
    /// Hook for setting the plain user icon.
    /// </summary>
    protected virtual void SetUserIco(string imagePathMain)
    {
    }

    /// <summary>
    /// Hook for setting the state background icon.
    /// </summary>
    protected virtual void SetUserIcoBg(string imageColor)
    {
    }

    /// <summary>
    /// Hook that plays one show step, reached only through AnimatiomShow's checks.
    /// </summary>
    protected virtual void AnimatiomShowStart()
    {
    }

    /// <summary>
    /// Hook that plays a hide step, reached only through AnimatiomHide's checks.
    /// </summary>
    protected virtual void AnimatiomHideStart()
    {

    }

    protected virtual string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
    {        
        // The base returns an empty path and leaves colorIco unchanged, so base UserInfo hides the
        // user icon.
        return "";
    }

    protected virtual string GetIcoState(string uniqueKey, TypeSwich typeUser)
    {
        // The base returns an empty path, so base UserInfo hides the background icon.
        return "";
    }

    /// <summary>
    /// Icon visibility as alpha; the base getter always returns 0 and the setter ignores the value.
    /// </summary>
    protected virtual float UserIcoAlpha
    {
        get { return 0; }
        set
        {

        }
    }

    protected virtual float UserIcoBgAlpha
    {
        get { return 0; }
        set
        {

        }
    }

    /// <summary>
    /// Hook receiving the localized title and hex color chosen by SetWindow.
    /// </summary>
    protected virtual void SetWindowConfiguration(string title, string color)
    {

    }

    /// <summary>
    /// Hook started from ViewWillAppear for periodic navigation updates.
    /// </summary>
    protected virtual void StartTimerNavigation()
    {

    }

    protected virtual void StopTimerNavigation()
    {

    }

    /// <summary>
    /// Label properties: the base getters return empty strings, so AlarmInfoEvent carries empty
    /// name and id texts unless overridden.
    /// </summary>
    protected virtual string LabelNameText
    {
        get { return ""; }
        set { }
    }

    protected virtual string LabelIdText
    {
        get { return ""; }
        set { }
    }

    protected virtual string LabelIcoText
    {
        get { return ""; }
        set { }
    }

    /// <summary>
    /// Hook choosing the answer button icon for a call mode.
    /// </summary>
    protected virtual void SetOpenPttIco(CallMode callMode)
    {
    }

    protected virtual void SetCancelIco(CallMode callMode)
    {
    }

    /// <summary>
    /// Button alpha hooks; the Choose*Image methods write 0.6 while pressed and 1 otherwise.
    /// </summary>
    protected virtual float CancelAlpha
    {
        get { return 0; }
        set { }
    }

    protected virtual float OpenPttAlpha
    {
        get { return 0; }
        set { }
    }

    #endregion

    #region Fuctions Add Recent

    /// <summary>
    /// Hook called by OpenPTT with the source's message id when an alarm is answered.
    /// </summary>
    protected virtual void RemoveAlarm(string key)
    {

    }

    protected virtual void RemoveCallAlert(string key)
    {

    }

    /// <summary>
    /// Hook that stores a recent-calls entry for the key, event type and category.
    /// </summary>
    protected virtual void AddRecentCall(MessageKeyType item, CallsEventType callsType, RecentCallsEnum callsEnum)
    {
    }

    protected void AddRecent(CallsEventType callsEvent)
    {
        // Reads the window type, so it must run before DisappearWindow resets it to None; LW and
        // None add nothing.
        MessageKeyType mkt = AppData.GetAlarmMKT;
        switch (AppData.AlarmSourse.CurrentWindow)
        {
            case TypeWindow.Alarm: //закрытие alarm
                AddRecentCall(mkt, callsEvent, RecentCallsEnum.alarm);
                break;
            case TypeWindow.AlertCall: //закрытие callalert
                AddRecentCall(mkt, callsEvent, RecentCallsEnum.rtt);
                break;
            case TypeWindow.DuplexCall: //закрытие duplex
                AddRecentCall(mkt, callsEvent, RecentCallsEnum.duplex);
                break;
            case TypeWindow.VideoCall: //закрытие video
                AddRecentCall(mkt, callsEvent, RecentCallsEnum.video);
                break;
            case TypeWindow.LW: //закрытие lw
                break;
        }

    }
    #endregion

    /// <summary>
    /// Запуск окна PTT
    /// </summary>
    protected void OpenPTTClick()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // When the source names a target group, an entry for that group key is added through
            // GetOrAdd. It is marked Unregister, with the unknown label as server name, so the PTT
            // window can show it.
            if (!string.IsNullOrEmpty(AppData.AlarmSourse.TargetId))
            {
                string mkt = CustomizeData.CreateGroupKey(AppData.AlarmSourse.TargetId, AppData.AlarmSourse.ServerName);
                AppData.GroupList.GetOrAdd(mkt, new RadioType()
                {
                    State = RadioState.Unregister,
                    TargetSystem = AppData.AlarmSourse.ServerName,
                    UserName = AppData.AlarmSourse.TargetName,
                    ServerName = Localize.CurrentLanguage.PTT_Unknown,
                    SipId = AppData.AlarmSourse.TargetId
                });
            }

            // Duplex and video windows open the PTT window in their own mode; alarms, alerts and
            // LW open it in plain PTT mode.
            CallMode selectCall = CallMode.ptt;
            switch (AppData.AlarmSourse.CurrentWindow)
            {
                case TypeWindow.DuplexCall:
                    selectCall = CallMode.duplex;
                    break;
                case TypeWindow.VideoCall:
                    selectCall = CallMode.videoCall;
                    break;
            }
            OpenPTTWindow(AppData.GetAlarmMKT, selectCall);
        });
    }

    /// <summary>
    /// Hook that opens the PTT screen for the given key and mode.
    /// </summary>
    protected virtual void OpenPTTWindow(MessageKeyType userInfo, CallMode mode)
    {
    }

    /// <summary>
    /// Hook run last in CloseWindow, after the alarm window is gone.
    /// </summary>
    protected virtual void ActivateGroup()
    {

    }

    #region Main event
    /// <summary>
    /// Hook called from ViewDidLoad to wire platform interface events.
    /// </summary>
    protected virtual void InitEventInterface()
    {

    }

    /// <summary>
    /// Hook run by CloseWindow before DisappearWindow, while the source is still set.
    /// </summary>
    public virtual void BackWindow()
    {
     
    }

    /// <summary>
    /// Stops the alarm sound or state; called on alarm discard and on every DisappearWindow.
    /// </summary>
    protected virtual void AlarmStop()
    {

    }

    /// <summary>
    /// Hook for centering the map on the user, optionally with automatic zoom.
    /// </summary>
    public virtual void NavigateUser(bool autoZoom)
    {

    }

    /// <summary>
    /// Stops call alert signalling; called on alert discard and on every DisappearWindow.
    /// </summary>
    protected virtual void CallAlertStop()
    {
    }

    /// <summary>
    /// Write-only overlay alpha hooks; ReInit sets both to 0.
    /// </summary>
    protected virtual float MapAlarmAlpha
    {
        set { }
    }

    protected virtual float NavigateMeAlpha
    {
        set { }
    }
    #endregion

}
