/*
 * Shows incoming alarms and call alerts, builds and sends the SIP register request, and declares
 * the virtual hooks that platform subclasses override. Most hooks here do nothing or return -1, 0,
 * "" or false, so the base class does little on its own. For example, AddLog logs nothing because
 * LogEnable returns false, and MessageRegister runs nothing because OnMainThread is empty.
 * Registration starts in MessageRegister, which calls MessageRegisterContent. That method binds
 * RegisterEventServer and SetProtocol as reply handlers, then sends the message and records its
 * id. The alarm and call-alert methods share AlarmAlertSource (the pending source) and
 * AppData.AlarmSourse (the one currently shown).
 */
#region using

using System;

#endregion

public partial class MainControllersBase
{   
    /// <summary>
    /// When alertInfo is null, the source already placed in AlarmAlertSource is used without the
    /// duplicate check; CallAlert relies on this. Errors are swallowed by the empty catch.
    /// </summary>
    public void ShowCallAlertWindow(
        SourseConnect alertInfo = null)
    {        
        try
        {
            if (alertInfo != null)
            {
                // An alert with the same key and type as the one already shown is ignored, unless
                // silent mode is on.
                if (AppData.AlarmSourse.UniqueKey == alertInfo.UniqueKey &&
                    AppData.AlarmSourse.CurrentType == alertInfo.CurrentType && !AppData.SilentMode)
                {
                    return;
                }
                AlarmAlertSource = alertInfo;
            }

            // Before the radio is ready, AlarmAlertSource has already been updated, but the alert
            // is only flagged so it can be shown later.
            if (!AppData.RadioInited)
            {
                AppData.ShowCallAlert = true;
                return;
            }
            // The window opens only when no PTT session is active (-1). It does not replace an
            // alarm window unless an explicit alertInfo was passed.
            if (AppData.PTTData.PTTSessionId==-1)
            {
                if (AppData.AlarmSourse.CurrentWindow != TypeWindow.Alarm || alertInfo != null)
                {
                    if (!AppData.SilentMode)
                    {
                        // A call alert that is being replaced is first written to the message log,
                        // so it is not lost.
                        if (AppData.AlarmSourse.CurrentWindow == TypeWindow.AlertCall)
                        {
                            ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                        }
                        AppData.AlarmSourse = AlarmAlertSource;
                        if (EventManager.AlarmAlertWindowOpend != null)
                        {
                            EventManager.AlarmAlertWindowOpend();
                        }
                        // The order matters: any alarm sound is stopped before the call-alert
                        // sound plays, and the group is dropped before the window opens.
                        AlarmStop();
                        PlayCallAlert();
                        //Опускаем группу
                        DeactivateGroup();
                        AlarmAlertWindow();
                        return;
                    }
                }
            }
    
            // Every case that does not open the window ends here, such as an active PTT session,
            // silent mode or a shown alarm; the alert is then only recorded as a message.
            ParseInfo.WriteAlertMessage(AlarmAlertSource);
        }
        catch
        {
        }
    }

    /// <summary>
    /// The work runs through OnMainThread, so it happens only where a subclass overrides that
    /// method to run the action.
    /// </summary>
    public void MessageRegister()
    {
        OnMainThread(() =>
        {
            try
            {
                StartWaiteServerAnswer();

                string ipv4Ipv6 = GetAddress(IpAdressValue, true);
                string sip = SipValue;
                int port = PortValue;
                string temp = "<sip:" + sip + "@" + ipv4Ipv6 + ":" + port.ToString() + ">";
                AppData.Adress = sip + "@" + ipv4Ipv6 + ":" + port.ToString();
                MessageRegisterContent(ipv4Ipv6, port);
            }
            catch
            {
            }
        });
    }

    /// <summary>
    /// Holds the one delegate this class has attached to EventManager.RegisterEvent, so that the
    /// setter can detach it again.
    /// </summary>
    protected static Action<RegisterServerType> _registerEvent;
    /// <summary>
    /// A write-only setter that detaches the stored delegate and then attaches the new one.
    /// Re-assigning the same method never subscribes it twice, and assigning null only detaches.
    /// </summary>
    protected static Action<RegisterServerType> RegisterEvent
    {
        set
        {
            if (null != _registerEvent)
            {
                EventManager.RegisterEvent -= _registerEvent;
            }
            if (null != value)
            {
                EventManager.RegisterEvent += value;
            }
            _registerEvent = value;
        }
    }

    protected static Action<RegisterServerType> _registerErrorEvent;
    /// <summary>
    /// Follows the same swap rule as RegisterEvent, but for EventManager.RegisterErrorEvent.
    /// </summary>
    protected static Action<RegisterServerType> RegisterErrorEvent
    {
        set
        {
            if (null != _registerErrorEvent)
            {
                EventManager.RegisterErrorEvent -= _registerErrorEvent;
            }
            if (null != value)
            {
                EventManager.RegisterErrorEvent += value;
            }
            _registerErrorEvent = value;
        }
    }

    protected virtual void MessageRegisterContent(string ipv4Ipv6, int port)
    {
        try
        {
            // The handlers are re-bound on every attempt, so repeated registrations do not stack
            // extra handlers.
            RegisterEvent = RegisterEventServer;
            RegisterErrorEvent = SetProtocol;

            AppData.IndexOverrideData++;
            ClearAddExtensionHeaders();
            ClearModifyHeaders();

            // Protocol 9 and above asks for manual loading; lower versions ask for automatic
            // loading. For example, version 12 gives "loadData = Manual".
            string loadHostListType = CurrentProtocolVersion >= 9 ? "loadData = Manual" : "loadData = Auto";
            // Each key=value line ends with CRLF, and an empty line closes the body.
            string message = "" +
                             "extention=register\r\n" +
                             "protocolVersion=" + CurrentProtocolVersion + "\r\n" +
                             "registerServices=Voice,Text,Location,Job,Indoor\r\n" +
                             "radioRange=*\r\n" +
                             "inviteMode=SipCompatibility\r\n" +
                             "endpoint=" + ipv4Ipv6 + ":" + port + "\r\n" +
                             "" + loadHostListType + "" + "\r\n" +
                             "\r\n";

            // старый протокол
            if (CurrentProtocolVersion < 6)
            {
                // A version below 6 is not sent at all. The version is reset to 12 and reported as
                // unsupported through ConnectFailure(0).
                CurrentProtocolVersion = 12;
                ConnectFailure(0);
                return;
            }
            // forceSend is true only for this register request. A negative id means the send
            // failed (the base returns -1).
            long messageId = SendMessageOutDialog(
                "sip:" + AppData.Adress,
                "application",
                "mobile-extention",
                message,
                true
                );

            // Records the sent id as a Register request with RequestId 0, so the reply can be
            // matched.
            AppData.MessageSendingState.Add(
                    messageId,   
                    new MessageSendingStateType
                    {
                        RequestId = 0,
                        CurrentTypeMessage = SendingType.Register,
                        MessageKeyId = new MessageKeyType()
                    });
        }
        catch
        {
        }
    }

    /// <summary>
    /// Unlike the call alert, an alarm is shown even during a PTT session, and it replaces whatever
    /// window is currently shown.
    /// </summary>
    public void ShowAlarmWindow(
        SourseConnect alertInfo = null)
    {
        try
        {
            // Before the radio is ready, the alarm's source is kept and the alarm is only flagged
            // to be shown later.
            if (!AppData.RadioInited)
            {
                // The source is stored even before the radio is ready, so the flagged alarm can be
                // shown later with the right data.
                if (alertInfo != null)
                    AlarmAlertSource = alertInfo;
                AppData.ShowAlarm = true;
                return;
            }
            if (alertInfo != null)
            {
                if (AppData.AlarmSourse.UniqueKey == alertInfo.UniqueKey &&
                    AppData.AlarmSourse.CurrentType == alertInfo.CurrentType && !AppData.SilentMode)
                {
                    return;
                }
                AlarmAlertSource = alertInfo;
            }
            // The window being replaced is logged first: an alarm as an alarm message, a call
            // alert as an alert message. PTT and None log nothing.
            switch (AppData.AlarmSourse.CurrentWindow)
            {
                case TypeWindow.Alarm:
                    ParseInfo.WriteAlarmMessage(AppData.AlarmSourse);
                    break;
                case TypeWindow.AlertCall:
                    ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                    break;
                case TypeWindow.PTT:
                    break;
                case TypeWindow.None:
                    break;
            }
            AppData.AlarmSourse = AlarmAlertSource;
            // In silent mode the alarm is only logged, and the window is marked None so that no
            // alarm counts as shown.
            if (AppData.SilentMode)
            {
                ParseInfo.WriteAlarmMessage(AppData.AlarmSourse);
                AppData.AlarmSourse.CurrentWindow = TypeWindow.None;
                return;
            }
            if (EventManager.AlarmAlertWindowOpend != null)
            {
                EventManager.AlarmAlertWindowOpend();
            }

            // Any call-alert sound is stopped before the alarm sound plays.
            CallAlertStop();
            PlayAlarm();
            //Опускаем группу
            DeactivateGroup();
            AlarmAlertWindow();
        }
        catch
        {
        }
    }

    protected string GetExtensionMessageValue
    {
        get
        {
            // Reading CSeqInt increments it, so each read gives a new number. For example, after
            // Unregister sets it to 1, the first read gives "2 MESSAGE".
            return CSeqInt.ToString() + " MESSAGE";
        }
    }


    /// <summary>
    /// Tries to add the header first and falls back to changing an existing one when the add
    /// returns a negative value. With the base hooks both return -1.
    /// </summary>
    private long ExtensionHeader(long sessionId, string methodName, string extension, string valueExt)
    {
        long result = AddExtensionHeader(sessionId, methodName, extension, valueExt);
        if (result < 0)
        {
            result = ModifyHeaderValue(sessionId, methodName, extension, valueExt);
        }

        return result;
    }

    public virtual void Unregister(bool unregisterService = true)
    {
        // Restarts the sequence counter and detaches the connection-restored handler, so a later
        // restore does not re-subscribe groups.
        CSeqInt = 1;

        ConnectionRestoredAction = null;
        EventManager.ConnectionProblem = null;
        if (unregisterService)
        {
            //Сброс версии протокола
            CurrentProtocolVersion = 12;
        }
    }

    public virtual void StartRemovedMonitor(MessageKeyType userKey)
    {
        // Builds the INVITE extension headers in monitor mode for the given user.
        CreateInviteExtension(userKey, true);
    }

    public virtual void ClearData()
    {
        AppData.ClearDataRadio(true);
        AppData.ClearDataGroup(true);
        AppData.ClearDataDispatchers(true);
        AppData.ClearDataUnknown(true);
        AppData.GroupActiveSubscribe.Clear();
        AppData.RegisterAlarmsList.Clear();
        AppData.MessagesUsers.Clear();
        AppData.Tasks.Clear();
        AppData.MessageSendingState.Clear();
        AppData.TaskStatusList.Clear();
        AppData.BeaconsRegisterUUIDList.Clear();
        AppData.BeaconRegisterList.Clear();
        // Clears every cached radio, group, dispatcher, alarm, message, task and beacon store,
        // plus the sent-request tracking.
        ParseInfo.ClearAll();
    }

    public virtual void CheckServerTimerStart()
    {
    }

    public virtual void CheckServerTimerStop()
    {
    }

    public virtual void ConnectionFailure()
    {
    }
    public virtual void ConnectionAction(string domain,
        bool setUser=true)
    {
        if (setUser)
        {
            string addres = domain;
            addres = GetAddress(addres, false);
            // "0" is treated as an address that could not be resolved. Note that the base
            // GetAddress returns "", which does not match.
            if (addres == "0")
            {
                ConnectionFailure();
                return;
            }
            AddLog("Server ip address:" + addres, LogsState.Diagnostic);
            // Only the user name, auth name, password, server and port are filled. Display name,
            // domain, STUN and outbound values are left empty or 0.
            SetUser(
                SipValue,
                "",
                SipValue,
                PasswordValue,
                "",
                addres,
                PortValue,
                "",
                0,
                "",
                0);
        }

        // Runs even when setUser is false: any conference is torn down, then registration is
        // started with 180 and 2.
        DestroyConference();
        RegisterServer(180, 2);
        
    }
    public virtual void StartWaiteServerAnswer()
    {   
    }

    public virtual void ConnectOk()
    {
        AppData.InternetConnection = true;
        string message = "(Register data) Status:200";
        AddLog(message, LogsState.OK);
    }

    public virtual void ConnectFailure(long protocolVersion)
    {
        string message = "";
        // 0 is the marker MessageRegisterContent uses for a version below 6. Any other value is
        // the server's version, logged next to the client's.
        if (protocolVersion == 0)
        {
            message = "Current protocol version is not supported";
        }
        else
        {
            message = "Current protocol version:" + CurrentProtocolVersion + "  Server protocol version:" + protocolVersion;
        }
        AddLog(message, LogsState.Diagnostic);
    }
    public virtual void ConnectionTimeOut()
    {
        string message = "Connection time out";
        AddLog(message, LogsState.Diagnostic);
    }

    public virtual void OnRegisterSuccess(string statusText, int statusCode, string sipMessage)
    {
        string message = "(Register success) Status:" + statusCode + " " + statusText;
        AddLog(message, LogsState.OK);
        // Installs ConnectionRestored, so that a later restore re-subscribes the active groups;
        // Unregister removes it again.
        ConnectionRestoredAction = ConnectionRestored;
    }

    public virtual void OnRegisterFailure(string statusText, int statusCode, string sipMessage)
    {
        string message = "(Register failure) Status:" + statusCode + " " + statusText;
        AddLog(message, LogsState.Diagnostic);
    }

    public virtual void AddLog(string message, LogsState state)
    {
        try
        {
            // Empty messages and states rejected by LogEnable are dropped before anything is
            // stored.
            if (string.IsNullOrEmpty(message) || !LogEnable(state))
            {
                return;
            }
            // Above 200 entries SaveLog runs before the new entry is added. Any trimming of
            // LogsInfo depends on the override.
            if (AppData.LogsInfo.Count > 200)
            {
                SaveLog();
            }
            message = message.Trim();
            LogsType log = new LogsType();
            log.Date = GetDataTimeNowStr();
            log.Message = message;
            log.State = state;
            // Listeners see the entry before it is appended to AppData.LogsInfo.
            if (EventManager.NewLog != null)
            {
                EventManager.NewLog(log);
            }
            AppData.LogsInfo.Add(log);
        }
        catch
        {
        }
    }

    public virtual void SaveLog()
    {
    }
    public virtual void Init(bool force = true)
    {
    }


    public  virtual string CurrentLanguageString
    {
        get
        {
            return _currentLanguage;
        }
        set
        {
            _currentLanguage = value;
        }
    }

    #region OverrideVoid

    /// <summary>
    /// Bound to RegisterErrorEvent. It takes the version reported in the error reply and registers
    /// again. For example, a reported 10 sends "protocolVersion=10" with manual loading. A null
    /// reply is ignored.
    /// </summary>
    private void SetProtocol(RegisterServerType registerInfo)
    {
        if (registerInfo == null)
        {
            return;
        }
        //Установка текущего протокола.
        CurrentProtocolVersion = (int)registerInfo.ProtocolVersion;
        MessageRegister();
    }

    public virtual void NewMessage(
        MessageKeyType userKey, 
        MessageType message, 
        int index,
        bool arg4)
    {

    }

    protected virtual void AddCountNewTask()
    {

    }

    protected virtual void RemoveCountNewTask()
    {

    }

    protected virtual void RefreshRegisterEvent()
    {

    }
 

    protected virtual void OnInviteClosedEvent(long sessionId)
    {

    }

    public virtual void ShowMessageNotification(
        MessageKeyType userKey, 
        MessageType message, string userName)
    {

    }

    protected virtual void ChangedTask(string taskId, 
        string textStatus)
    {

    }

    protected virtual void NewTask(string taskId, 
        string textMessage)
    {

    }

    public virtual void SaveAttathesState()
    {

    }

    protected virtual void SaveMessage(string id, 
        MessageType message,
        int index, 
        bool arg4)
    {

    }


    public virtual void ActionTryCatch(Action action)
    {

    }

    public virtual void ResetExtension()
    {

    }

    public virtual void WaiteMessageRegister()
    {

    }



    public virtual void StopWaiteServerAnswer()
    {

    }

    public virtual void ClearVoice()
    {

    }

    public virtual void PlayIncomingTalk()
    {

    }



    public virtual void Reconnect(bool full)
    {
    }

    public  virtual void ExitToLogin()
    {
        // The reconnect timer is stopped through ActionTryCatch, which is empty in the base, so
        // the stop happens only with an override.
        ActionTryCatch(TimerReconnectServerStop);
    }
    public virtual void StartReconnect(bool full)
    {

    }
    public virtual void StopWaiteMessageRegister()
    {

    }

    public virtual void RefreshRegisterServer()
    {
    }

    public virtual void StartRefreshRegister()
    {
    }

    public virtual void DestroyConference()
    {
    }

    public virtual void SetUser(
                                 string userName,
                                 string displayName,
                                 string authName,
                                 string password,
                                 string userDomain,
                                 string sipServer,
                                 int sipServerPort,
                                 string stunServer,
                                 int stunServerPort,
                                 string outboundServer,
                                 int outboundServerPort)
    {
    }
    public virtual void RegisterServer(int expires, int retryTimes)
    {
    }

    public virtual void ConnectToServer(string serverIp)
    {
    }

 
    public static bool MicStateValue = true;
    
    public virtual string BundleVersion
    {
        get
        {
            return "";
        }
    }

    /// <summary>
    /// -1 is the base "no session" value; HungUpCallBySessionId and RefreshUpCallBySessionId skip
    /// -1.
    /// </summary>
    public virtual long Call(
        string address,
        bool mute,
        bool audio,
        bool video)
    {
        return -1;
    }

    public virtual void StartTimerAlarm()
    {
    }

    public virtual void VibrateAlarm()
    {
    }

    public virtual string GetDataTimeNowStr()
    {
        return "";
    }

    public virtual long RadioGetMinValue(long defaultValue)
    {
        return 0;
    }

    public virtual long RadioGetMaxValue(long defaultValue)
    {
        return 0;
    }

    /// <summary>
    /// ConnectionAction reads a result of "0" as failure.
    /// </summary>
    public virtual string GetAddress(string ipAdressValue, 
        bool addresValue = false)
    {
        return "";
    }
    public virtual  string IpAdressValue
    {
        get
        {
            return "";
        }
        set
        {
        }
    }
    public virtual string SipValue
    {
        get
        {
            return "";
        }
        set
        {
        }
    }

    public virtual int PortValue
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    public  int FirstVoIPValue
    {
        get
        {
            return 20000;
        }
    }

    public virtual string PasswordValue
    {
        get
        {
            return "";
        }
        set
        {
        }
    }
  
    /// <summary>
    /// Callers treat a negative id as a failed send.
    /// </summary>
    public virtual long SendMessageOutDialog(
        string to, 
        string mimeType, 
        string subMimeType, 
        string message,
        bool forceSend = false)
    {
        return -1;
     }
    public virtual long SendMessage(
        long id, 
        string mimeType, 
        string subMimeType, 
        string message)
    {
        return -1;
    }

    public virtual void LocationServicesOff()
    {
    }

    public virtual void UnregisterService()
    {
    }

    /// <summary>
    /// Gates AddLog; the base rejects every state.
    /// </summary>
    public virtual bool LogEnable(LogsState state)
    {
        return false;
    }

    public virtual void AlarmAlertWindow()
    {
    }

    public virtual void DeactivateGroup()
    {
    }
    public virtual void AlarmStop()
    {
    }
    public virtual void CallAlertStop()
    {
    }
    public virtual void PlayAlarm()
    {
    }
    public virtual void PlayCallAlert()
    {     
    }

    public virtual void OpenLoginWindow(bool value)
    {
    }

    /// <summary>
    /// Disconnected makes OpenPTT reset the PTT session to -1.
    /// </summary>
    public virtual GroupConnectionState StateGroup(string unigueKey)
    {
        return GroupConnectionState.Disconnected;
    }

    public virtual int HangUp(long sessionId)
    {
        return -1;
    }
    public virtual void ClearAddExtensionHeaders()
    {
    }

    /// <summary>
    /// A negative result makes ExtensionHeader fall back to ModifyHeaderValue.
    /// </summary>
    public virtual long AddExtensionHeader(
        long sessionId, 
        string methodName,
        string extension, 
        string valueExt)
    { 
        return -1;
    }
    public virtual long ModifyHeaderValue(
        long sessionId, 
        string methodName, 
        string extension, 
        string valueExt)
    {
        return -1;
    }

    public virtual void ConnectionGroup(MessageKeyType userKey)
    {

    }

    public  virtual void ClearModifyHeaders()
    {
    }

    public virtual void WaiteAlarmState(bool success)
    {
    }

    public virtual void VerifyConnection()
    {
    }

    public virtual void OnMainThread(Action action)
    {
    }

    public virtual void WaiteCallAlertState(bool success)
    {
    }

    public virtual void InitEventControllers()
    {
    }


    /// <summary>
    /// The returned value is stored as RequestId next to sent alarm and call-alert messages.
    /// </summary>
    public virtual long GetRequestID()
    {
        return -1;
    }

    public virtual void UpdateCall(long sessionId,
        bool audioCall,
        bool videoCall)
    {
    }
    public virtual void ShowCallAlertNotification(MessageKeyType userKey, string name)
    {
    }

    public virtual void ShowAlarmNotification(MessageKeyType userKey, string name)
    {
    }

    public virtual void DisconnectTaskGroup()
    {

    }

    public virtual void EnableClient()
    {

    }

    /// <summary>
    /// For a connected group, OpenPTT uses this value as the PTT session id.
    /// </summary>
    public virtual long GetCallSettings(string uniqueKey)
    {
        return -1;
    }

    public virtual void ShowDialogOk(
        string text,
        Action action = null,
        string title = "TRBOnet Mobile",
        string positive = "")
    {
    }
    public virtual void WaiteConnect()
    {

    }

    public virtual void ExitAppService()
    {
    }

    public virtual void CheckServer()
    {
    }

    public virtual void RejectGroup(MessageKeyType messageKeyType)
    {
    }

    public virtual void DisconnectAnother(long sessionId)
    {
    }

    public virtual void OpenMessageWindow()
    {
    }

    public virtual void OpenTaskWindow()
    {
    }

    public virtual void OpenPTTWindow()
    {
    }


    #endregion
}
