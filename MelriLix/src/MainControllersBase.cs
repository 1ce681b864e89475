using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Instance members hold per-controller state such as counters, timers and header handles. The
/// underscore-prefixed static delegate fields record which handler each EventManager event
/// currently has from this class, and are shared by every instance.
/// </summary>
public class MainControllersBase
{
    /// <summary>
    /// Read only by AddedToken. When true, and the hash is non-zero and the method is MESSAGE, the
    /// Push-Info header carries provider and device id instead of the bare hash.
    /// </summary>
    public bool AddedDeviceToken;
    /// <summary>
    /// Each static field below remembers the handler that its setter property last attached to an
    /// EventManager event, so the next assignment can detach exactly that delegate. Being static,
    /// an assignment made through one instance replaces the handler set through any other.
    /// </summary>
    protected static Action<long> _receiveRTPAction;
    protected static Action _checkActiveTaskAction;
    protected static Action _playEndAction;
    protected static Action<string, int, bool> _savePtofileAction;
    protected static Action<StreamVideoQualityType, bool, long> _changeSessionVideoQualityEvent;
    protected static Action<long> _changeSessionCameraEvent;
    protected static Action _reconnectAction;
    protected static Action _clearHistoryMessageAction;
    protected Action<string> _removeChatIDAction;
    protected static Action _locationRequestAction;
    protected static Action<long, string, int> _inviteFailure;
    protected static Action<string, string, int, string, TypeSwich, string, int, bool> _showLocalPushAction;
    protected static Action<RegisterServerType> _registerEvent;
    protected static Action<string> _connectToServer;
    protected static Action _sendAllOptionsAction;
    protected static Action _stopAllOptionsAction;
    protected static Action<RegisterServerType> _registerErrorEvent;
    protected static Action _connectionRestored;
    protected static Action _remapBleAction;
    protected static Action<ChangeRingtoneType> _changeRingtoneAction;
    protected static Action _changeKeyCode;
    protected static Action _showQrSettingsAction;
    protected static Action<bool> _saveSettingsAction;
    protected static Action _loadSettingssAction;
    protected static Action _userDisabled;
    protected static Action _scanQRSettingsAction;
    protected static Action _deviceInfoAction;
    protected static Action _saveLogAction;
    protected static Action _sendLogAction;
    protected static Action<string, int, string> _onRegisterFailure;
    protected static Action<MessageKeyType> _addRadioAction;
    protected static Action<string, LogsState> _addLog;
    protected static Action<MessageKeyType> _addDispatcherAction;
    protected static Action<MessageKeyType> _addGroupAction;
    protected static Action _updateHomeGroup;
    protected static Action _unregisterAction;
    protected static Action _reconnectToServerAction;
    protected static Action<MessageKeyType, CallMode> _startRemovedMonitor;
    protected static Action<SourseConnect> _alarmAction;
    protected static Action<MessageKeyType> _removedGroupAction;
    protected static Action<string, int, string> _onRegisterSuccessAction;
    protected static Action<bool, int, string, int, MessageKeyType> _waiteAlarmTypeState;
    protected static Action<RttStatus, MessageKeyType, string> _waiteCallAlertStateAction;
    protected static Action _refreshRegisterAction;
    protected static Action<bool, PTTModeType> _pTTHardButtonEvent;
    protected static Action<long> _onInviteClosedEvent;
    protected static Action<string> _saveChat;
    protected static Action<string, string> _removeMessageAction;
    protected static Action<string, string> _saveMessageAction;
    protected static Action<string, List<string>> _saveMessagesAction;
    protected static Action _sendRemoveMessagesAction;
    protected static Action<string> _saveAttachesStateAction;
    protected static Action<MessageKeyType, string, TypeNotify> _notificationShowRecentAction;
    protected static Action<MessageKeyType, string, MessageType, string> _notificationShowMessageAction;
    protected static Action _saveRttAction;
    protected static Action<string, string> _newTaskAction;
    protected static Action<string, string> _changedTaskAction;
    protected static Action<bool> _pTTBOXOpenedAction;
    /// <summary>
    /// Stores the flag passed to LoadProfile; the LoadSettings handler wired in
    /// InitEventControllers passes true.
    /// </summary>
    protected bool _loadSettings;
    protected string _currentLanguage;
    protected int _inviteIndex = 100;
    protected string _serverIp = "";
    string _serverHomeGroup = string.Empty;
    /// <summary>
    /// Counts register retries. WaiteMessageRegister increments it and stops rescheduling above 90,
    /// and a successful RegisterEventServer sets it back to 0, so the limit applies to consecutive
    /// failures only.
    /// </summary>
    protected int _countReconnect;
    /// <summary>
    /// Every Timer field has a matching stop method that calls Change(-1, -1), disposes the timer
    /// and sets the field to null. The start methods call their stop method first, so at most one
    /// timer of each kind is pending.
    /// </summary>
    protected Timer _checkServerTimer;
    protected Timer _timerWaiteConnect;
    protected Timer _timerRemoveLog;
    protected Timer _timerLog;
    protected Timer _threadConnection;
    protected Timer _timerReconnect;
    protected Timer _timerRefreshRegister;
    protected Timer _timerReconnectServer;
    protected Timer _waiteServerAnswer;
    protected Timer _waiteMessageRegister;
    protected Timer _waiteRemovedUser;
    /// <summary>
    /// Backs CSeqInt. Unregister sets it to 1, so the first read after that yields 2.
    /// </summary>
    int _cseqInt = 0;
    /// <summary>
    /// Last press state passed to OpenHome. It is kept so that OpenPttWindowsEvent can replay it
    /// once the PTT window reports it is open, even if the press changed while the window was
    /// opening.
    /// </summary>
    bool pttstate = false;
    /// <summary>
    /// True after OpenHome handled a press and until a release or a failed check clears it. A
    /// release is acted on only while it is set.
    /// </summary>
    bool _openHomeClick;
    protected int _countSetUser;
    /// <summary>
    /// Cleared by RemovedUser, which runs before each connect attempt and before each delayed
    /// set-user step.
    /// </summary>
    protected bool UserSetting;
    public static bool MicStateValue = true;
    public static bool CameraStateValue = true;
    protected virtual string GetAndroidOSVersion(int sdkInt, string release)
    {
        var rel = GetAndroidVersionRelease(release);
        if (!string.IsNullOrEmpty(rel)) return rel;
        switch (sdkInt)
        {
            case 1:
                return "1.0.0.0";
            case 2:
                return "1.1.0.0";
            case 3:
                return "1.5.0.0";
            case 4:
                return "1.6.0.0";
            case 5:
                return "2.0.0.0";
            case 6:
                return "2.0.1.0";
            case 7:
                return "2.1.0.0";
            case 8:
                return "2.2.0.0";
            case 9:
                return "2.3.0.0";
            case 10:
                return "2.3.3.0";
            case 11:
                return "3.0.0.0";
            case 12:
                return "3.1.0.0";
            case 13:
                return "3.2.0.0";
            case 14:
                return "4.0.0.0";
            case 15:
                return "4.0.3.0";
            case 16:
                return "4.1.0.0";
            case 17:
                return "4.2.0.0";
            case 18:
                return "4.3.0.0";
            case 19:
                return "4.4.0.0";
            case 20:
                return "4.4.0.0";
            case 21:
                return "5.0.0.0";
            case 22:
                return "5.1.0.0";
            case 23:
                return "6.0.0.0";
            case 24:
                return "7.0.0.0";
            case 25:
                return "7.1.1.0";
            case 26:
                return "8.0.0.0";
            case 27:
                return "8.1.0.0";
            case 28:
                return "9.0.0.0";
            case 29:
                return "10.0.0.0";
            case 30:
                return "11.0.0.0";
            case 31:
                return "12.0.0.0";
            case 32:
                return "12.1.0.0";
            case 33:
                return "13.0.0.0";
            case 34:
                return "14.0.0.0";
            case 35:
                return "15.0.0.0";
            case 36:
                return "16.0.0.0";
            default:
                return $"{sdkInt}.0.0.0";
        }
    }
    string GetAndroidVersionRelease(string release)
    {
        string androidRelease = release;
        if (string.IsNullOrEmpty(androidRelease)) return string.Empty;
        int reqValue = 4;
        var parts = androidRelease.Split('.');
        if (reqValue - parts.Length == reqValue) return string.Empty;
        // The loop runs reqValue minus the part count times, so a two-part release gets two ".0"
        // suffixes.
        for (int i = 0; i < reqValue - parts.Length; i++)
        {
            androidRelease += ".0";
        }
        return androidRelease;
    }
    public virtual void AddToken(string token)
    {

    }
    /// <summary>
    /// AddedRegisterUser stores this value in RegisterInfo.SendRegister and sends it as the
    /// registerCode REGISTER header. The base gives an empty code.
    /// </summary>
    protected virtual string GetRegisterCode => string.Empty;
    public virtual void ConnectorReconnect(int time)
    {
    }
    public virtual void RemoveChatsHistory(bool send)
    {

    }
    public virtual void RemoveChatHistory(bool send, string chatId)
    {

    }
    protected virtual void AddRecentCall(MessageKeyType item, CallsEventType callsType, RecentCallsEnum callsEnum)
    {

    }
    public virtual void SaveLog()
    {

    }
    /// <summary>
    /// Sent as the provider field of the full Push-Info header that AddedToken builds.
    /// </summary>
    protected virtual string Provider => string.Empty;
    /// <summary>
    /// Appended to the register body as its own line only when it is not empty.
    /// </summary>
    protected virtual string Capabilities => "";
    /// <summary>
    /// Written as one line of the register body, directly after the protocolVersion line and before
    /// the voice services line.
    /// </summary>
    protected virtual string RegisterServices => "registerServices=Voice,Text,Location,Job,Indoor";
    /// <summary>
    /// The advertised voice services depend on the negotiated protocol. Below 21 only half-duplex
    /// private calls and group calls are offered. From 21 full-duplex and phone calls are added.
    /// Video calls are added only from 31 and only when a camera is present.
    /// </summary>
    protected virtual string VoiceServices
    {
        get
        {
            if (AppData.CurrentProtocolVersion < 21) return "voiceServices=PrivateHalfDuplexCalls,GroupCalls";
            // For example, protocol 25 with a camera gets full-duplex and phone calls but no
            // video, because the video list needs protocol 31 or later as well as a camera.
            if (AppData.CurrentProtocolVersion < 31|| !AppData.HasCamera) return "voiceServices=PrivateHalfDuplexCalls,PrivateFullDuplexCalls,GroupCalls,PhoneCalls" ;
            return "voiceServices=PrivateHalfDuplexCalls,PrivateFullDuplexCalls,PrivateVideoCalls,GroupCalls,PhoneCalls";
        }
    }
    /// <summary>
    /// When a derived class returns true, SendAlarm returns before anything is sent.
    /// </summary>
    public virtual bool HideAlarmButton => false;
    /// <summary>
    /// SendAllOptions marks a server as waiting only for a non-negative result, so the base -1
    /// leaves every server unmarked.
    /// </summary>
    protected virtual int SendOptions(string address, string data)
    {
        return -1;
    }
    /// <summary>
    /// When SendTypeAlarm adds a lone-worker interval it uses this value whenever it is zero or
    /// more. The base 0 is therefore sent as "interval=0", and only a negative value lets the
    /// configured minutes be used instead.
    /// </summary>
    protected virtual double GetLWTimeLeft
    {
        get
        {
            return 0;
        }
    }
    /// <summary>
    /// Beacon text appended after the GPS lines in location reports and alarm bodies; empty in the
    /// base.
    /// </summary>
    protected virtual string GetBeacon => string.Empty;
    /// <summary>
    /// Configured lone-worker time, passed as val when a failed "alarm" action is retried.
    /// SendTypeAlarm multiplies it by 60 only when GetLWTimeLeft is negative.
    /// </summary>
    protected virtual int GetTimeLW => 0;
    public virtual void PlayEnd()
    {

    }
    public virtual void NoAlert(SendingType type)
    {
    }
    protected virtual void ShowToast(string title, string reason)
    {

    }
    protected virtual void ShowAlarmNotification(string message, SendingType sendingType)
    {

    }
    /// <summary>
    /// Every alarm, event and call-alert send started by this class goes through here with its send
    /// function and type, both for first attempts and for retries after a failed answer. The base
    /// does nothing, so the derived class decides when and how often methodCall runs.
    /// </summary>
    public virtual void SendWaitAlarm(Func<bool> methodCall, SendingType sendingType)
    {
    }
    /// <summary>
    /// Called first by UpdateHome, before any check, so the home group is saved even when nothing
    /// is spoken afterwards.
    /// </summary>
    protected virtual void SaveHomeGroup()
    {
    }
    /// <summary>
    /// Announces the home group name only if it exists in the group list and group calls are
    /// enabled.
    /// </summary>
    protected void UpdateHome()
    {
        SaveHomeGroup();
        string key = AppData.HomeGroup;
        // All three conditions are checked before the GroupList lookup below, so an empty or
        // unknown key, or disabled group calls, end here without speaking.
        if (string.IsNullOrEmpty(key) || !AppData.GroupList.ContainsKey(key) || !AppData.CurrentRegisterService.GroupCalls) return;
        string name = AppData.GroupList[key].UserName;
        SpeakTTS(name);
    }
    protected virtual void SpeakTTS(string homeName)
    {
    }
    public virtual void SaveButtons()
    {
    }
    protected virtual void AlarmNotDelevered(SendingType type)
    {

    }
    protected virtual void RegisterInfo()
    {

    }
    protected virtual void SetButtons()
    {
    }
    protected virtual void SaveDebug()
    {

    }
    protected virtual void SaveProfile(string profileName)
    {

    }
    protected virtual void ClearPrefData()
    {

    }
    /// <summary>
    /// ReadValuesQR hands the scanned content, with any settings block already removed, to this
    /// parser. The base returns an empty list, so no server is imported.
    /// </summary>
    protected virtual List<AllConnectionType> ParseDataIPS(string content)
    {
        return new List<AllConnectionType>();
    }
    public virtual void SendLogs()
    {
    }
    public virtual void ShowDeviceInfo()
    {

    }
    public virtual bool SaveLogsToDownload()
    {
        return false;
    }
    public virtual void ShowQrSettings()
    {

    }
    /// <summary>
    /// Only records the flag here; the LoadSettings handler wired in InitEventControllers calls it
    /// with true.
    /// </summary>
    public virtual void LoadProfile(bool settings)
    {
        _loadSettings = settings;
    }
    public virtual void ScanQrSettings()
    {

    }
    public virtual void SaveSettings(bool withProfile)
    {
    }
    public virtual string GetTime(DateTime date)
    {
        return string.Empty;
    }
    /// <summary>
    /// When true, GetGPSMessage sends a fixed power-saving error sentence instead of a position and
    /// clears GPSON.
    /// </summary>
    protected virtual bool NOGPSMode => false;
    /// <summary>
    /// GetLocationState checks this second, after the foreground permission and before the location
    /// switch.
    /// </summary>
    public virtual bool LocationInBgPermitDenie => false;
    public virtual bool LocationPermitDenie => false;
    /// <summary>
    /// Checked last by GetLocationState; false produces the "Location Off" error sentence.
    /// </summary>
    protected virtual bool LocationEnabled => true;
    public virtual void UnregisterService()
    {

    }
    public virtual string GetDate(DateTime date)
    {
        return string.Empty;
    }
    public virtual string CurrentLanguageString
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
    /// <summary>
    /// HashValue hashes this value, so an empty token gives hash 0. AddedToken sends it quoted as
    /// the deviceId in the full Push-Info header.
    /// </summary>
    public virtual string Token => string.Empty;
    /// <summary>
    /// WaiteConnect keeps polling, and ConnectToServer reports a failure instead of connecting,
    /// while this is false.
    /// </summary>
    public virtual bool AvailableConnection => true;
    public virtual void NewMessagesRange(string chatId, List<string> messageId)
    {
    }
    protected virtual void RefreshRegisterEvent()
    {

    }
    protected virtual void OnInviteClosedEvent(long sessionId)
    {

    }
    protected virtual void InviteFailureEvent(long sessionId, string message, int code)
    {

    }
    public virtual void ShowMessageNotification(MessageKeyType userKey, string messageId, MessageType message, string userName)
    {

    }
    public virtual void ShowRecentNotification(MessageKeyType message, string userName, TypeNotify typeNotify)
    {

    }
    protected virtual void ChangedTask(string taskId, string textStatus)
    {

    }
    protected virtual void NewTask(string taskId, string textMessage)
    {

    }
    protected virtual void SaveRtt()
    {

    }
    public virtual void SaveAttathesState(string sipId)
    {
    }
    protected virtual void SaveChat(string id)
    {

    }
    protected virtual void RemoveMessage(string id, string messageId)
    {

    }
    protected virtual void SaveMessage(string id, string messageId)
    {

    }
    protected virtual void SaveMessage(string id, List<string> messageId)
    {

    }
    public virtual void ResetExtension()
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
    public virtual void RefreshRegisterServer()
    {

    }
    public virtual void InternetProblemShow(bool show)
    {

    }
    public virtual void DestroyConference()
    {

    }
    public virtual string AppName => "";
    /// <summary>
    /// Both version strings default to BundleVersion. SmallVersion goes into the settings and log
    /// file names, FullVersion into the log text.
    /// </summary>
    public virtual string FullVersion => BundleVersion;
    public virtual string SmallVersion => BundleVersion;
    public virtual string BundleVersion => "";
    public virtual Int64 Call(string address, bool mute, bool audio, CallMode callMode)
    {
        return -1;
    }
    public virtual void VibrateAlarm()
    {

    }
    public virtual string GetDataTimeNowStr()
    {
        return "";
    }
    public virtual Int64 RadioGetMinValue(long defaultValue)
    {
        return 0;
    }
    public virtual long RadioGetMaxValue(long defaultValue)
    {
        return 0;
    }
    public virtual string GetAddress(string ipAdressValue, bool addresValue = false)
    {
        return "";
    }
    public virtual string SipValueToEmail => "";
    public virtual int FirstVoIPValue => 20000;
    /// <summary>
    /// Convenience overload used by every body sender in this class. It targets "sip:" +
    /// AppData.Adress, which MessageRegister sets, with content type "application" and subtype
    /// "mobile-extention". For example, Adress "u@h:5060" gives the target "sip:u@h:5060".
    /// </summary>
    public long SendMessageOutDialog(string message, ref string extensionValue, bool forceSend = false)
    {
        var toSip = "sip:" + AppData.Adress;
        return SendMessageOutDialog(toSip, "application", "mobile-extention", message, ref extensionValue, forceSend);
    }
    /// <summary>
    /// Callers treat a negative result as a failed send, and most of them store a successful code
    /// in MessageSendingState to match the answer later. The base returns -1.
    /// </summary>
    public virtual long SendMessageOutDialog(string to, string mimeType, string subMimeType, string message, ref string extensionValue, bool forceSend = false)
    {
        return -1;
    }
    public virtual Int64 SendMessage(Int64 id, string mimeType, string subMimeType, string message)
    {
        return -1;
    }
    public virtual void LocationServicesOff()
    {

    }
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
    public virtual void PlayErrorPTT()
    {

    }
    public virtual void PlayErrorNotify()
    {

    }
    protected virtual void HideUserDisabledDialog()
    {

    }
    public virtual void PlayDuplexAudioAlert()
    {

    }
    public virtual void PlayDuplexVideoAlert()
    {

    }
    public virtual void PlayCallAlert()
    {

    }
    public virtual void OpenLoginWindow(bool value)
    {

    }
    /// <summary>
    /// Hooks the settings, log, profile and session handlers; Init runs it after InitEventBase.
    /// Because each setter detaches the handler it stored before, running it twice still leaves one
    /// subscription per event.
    /// </summary>
    public virtual void InitEventControllers()
    {
        ShowLocalPushAction = ShowLocalPush;
        SendLogAction = SendLogs;
        // Wrapped in a lambda because SaveLogAction is a plain Action while SaveLogsToDownload
        // returns a bool, which is dropped here.
        SaveLogAction = () =>
        {
            SaveLogsToDownload();
        };
        DeviceInfoAction = ShowDeviceInfo;
        ShowQrSettingsAction = ShowQrSettings;
        ScanQRSettingsAction = ScanQrSettings;
        SaveSettingsAction = SaveSettings;
        LoadSettingssAction = () =>
        {
            LoadProfile(true);
        };
        ReconnectAction = UnActualMessages;
        // The event supplies (profile, index, tls) while SaveProfileType takes (tls, profile,
        // index), so the lambda reorders the three arguments.
        SaveProfileAction = (p, i, t) => SaveProfileType(t, p, i);
        PlayEndAction = PlayEnd;
        CheckActiveTaskAction = CheckActiveTask;
        ChangeSessionCameraEvent = CameraClickAction;
        ChangeSessionVideoQualityEvent = ChangeSessionVideoQuality;
        UserDisabled = UserDisabledAction;
    }
    /// <summary>
    /// A lone-worker timer that runs locally but was never started on the server is stopped.
    /// </summary>
    protected virtual void CheckActiveTask()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (LoneWorker.LWState == LWStateType.Start && !LoneWorker.StartOnServer)
            {
                EventManager.LWAction?.Invoke(0, LWStateType.Stop);
            }
        });
    }
    protected virtual void UserDisabledAction()
    {

    }
    protected virtual void UnActualMessages()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Bound to ReconnectEvent in InitEventControllers. The chat count is read once, and
            // each chat is looked up by the key at position i, from 0 to count minus one, then
            // marked with UnActual.
            var count = AppData.GetChatCount;
            for (int i = 0; i < count; i++)
            {
                AppData.GetChat(AppData.GetChatKeyPosition(i)).UnActual();
            }
        });
    }
    protected virtual void ShowLocalPush(string subjectMessage, string userMessage, int priority, string userRadioID, TypeSwich typeRadioUser, string userRadioName, int rId, bool conf)
    {

    }
    public virtual Int64 GetRequestID()
    {
        return -1;
    }
    public virtual void UpdateCall(Int64 sessionId, bool audioCall, bool videoCall)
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
    public virtual long GetCallSettings(string uniqueKey)
    {
        return -1;
    }
    public virtual void ShowDialogOk(string text, Action action = null, string title = "TRBOnet Mobile", string positive = "")
    {

    }
    public virtual void ExitAppService()
    {

    }
    public virtual void CheckServer()
    {

    }
    public virtual void RejectGroup(MessageKeyType messageKeyType, bool all)
    {

    }
    public virtual void DisconnectAnother(Int64 sessionId)
    {

    }
    public virtual void OpenMessageWindow()
    {
    }
    public virtual void OpenMessageListWindow()
    {

    }
    public virtual void OpenTaskWindow()
    {

    }
    public virtual void OpenPTTWindow()
    {

    }
    public virtual int HangUp(Int64 sessionId)
    {
        return -1;
    }
    public virtual void ClearAddExtensionHeaders()
    {

    }
    public virtual Int64 AddExtensionHeader(Int64 sessionId, string methodName, string extension, string valueExt)
    {
        return -1;
    }
    public virtual Int64 ModifyHeaderValue(Int64 sessionId, string methodName, string extension, string valueExt)
    {
        return -1;
    }
    public virtual void RemoveHeaderValue(Int64 header)
    {
    }
    public virtual void ConnectionGroup(MessageKeyType userKey)
    {
    }
    public virtual void ClearModifyHeaders()
    {
    }
    public virtual void VerifyConnection()
    {
    }
    public virtual void OnMainThread(Action action)
    {
    }
    /// <summary>
    /// Every read of the getter increments first, so each read returns a new number. After the
    /// setter stores 1, the next read returns 2. Reading it twice in one expression uses up two
    /// sequence numbers.
    /// </summary>
    public int CSeqInt
    {
        get
        {
            _cseqInt++;
            return _cseqInt;
        }
        set
        {
            _cseqInt = value;
        }
    }
    /// <summary>
    /// Dates from today are shown as a time only, other days as a date.
    /// </summary>
    public string GetDateTime(DateTime date)
    {
        // Starts empty, so if GetDate throws, the caller receives an empty string.
        var dateString = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            dateString = GetDate(date);
            // Today is detected by comparing formatted text, so the result depends on GetDate's
            // format. A date from today therefore becomes GetTime's text, while a date from any
            // other day keeps GetDate's text.
            if (GetDate(DateTime.Now).Equals(dateString))
            {
                dateString = GetTime(date);
            }
        });
        return dateString;
    }
    public virtual void CancelDND()
    {
    }
    /// <summary>
    /// All button flags and captions are reset before parsing, so a button missing from the new
    /// list ends up disabled rather than keeping its old state.
    /// </summary>
    void ParseButtons(List<string> buttons)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.CurrentRegisterService.FirstAid = false;
            AppData.CurrentRegisterService.ReportIncident = false;
            AppData.CurrentRegisterService.Fire = false;
            AppData.CurrentRegisterService.Police = false;
            AppData.CurrentRegisterService.Emergancy = false;
            AppData.CurrentRegisterService.LW = false;
            AppData.CurrentRegisterService.PTT = false;
            AppData.CurrentRegisterService.FireCaption = string.Empty;
            AppData.CurrentRegisterService.ReportCaption = string.Empty;
            AppData.CurrentRegisterService.FirstAidCaption = string.Empty;
            AppData.CurrentRegisterService.PoliceCaption = string.Empty;
            AppData.CurrentRegisterService.EmergancyCaption = string.Empty;
            AppData.CurrentRegisterService.LWCaption = string.Empty;
            AppData.CurrentRegisterService.PTTCaption = string.Empty;
            AppData.PTTData.PTTMode = PTTType.None;
            ParseInfo.ParseButtons(buttons);
            // A PTT mode set by the parser survives only when the PTT button ended up enabled;
            // otherwise it returns to None.
            if (!AppData.CurrentRegisterService.PTT)
            {
                AppData.PTTData.PTTMode = PTTType.None;
            }
            // The list of event services is rebuilt in a fixed order: Emergency, Police,
            // Firefighters, FirstAid.
            AppData.RegisterEventService.Clear();
            if (AppData.CurrentRegisterService.Emergancy)
            {
                AppData.RegisterEventService.Add(SendingType.Emergency);
            }
            if (AppData.CurrentRegisterService.Police)
            {
                AppData.RegisterEventService.Add(SendingType.Police);
            }
            if (AppData.CurrentRegisterService.Fire)
            {
                AppData.RegisterEventService.Add(SendingType.Firefighters);
            }
            if (AppData.CurrentRegisterService.FirstAid)
            {
                AppData.RegisterEventService.Add(SendingType.FirstAid);
            }
            // Runs after the flags and the event list are final: SetButtons, then SaveButtons,
            // then RegisterInfo, so each step sees the rebuilt state.
            SetButtons();
            SaveButtons();
            RegisterInfo();
        });
    }
    /// <summary>
    /// Subject line for sent logs, for example AppName "App" gives "App logs".
    /// </summary>
    protected string TextSubject => AppName + " logs";
    /// <summary>
    /// 24-hour time without separators, for example 14:05:09 gives "140509".
    /// </summary>
    protected string TimeNow => DateTime.Now.ToString("HHmmss");
    /// <summary>
    /// For AppName "App" and SmallVersion "2.1" this gives "Config_App_2.1".
    /// </summary>
    protected string SettingsName => "Config_" + AppName + "_" + SmallVersion;
    /// <summary>
    /// For the same values at 14:05:09 this gives "Logs_App_2.1 140509.txt", with a space before
    /// the time.
    /// </summary>
    protected string LogName => "Logs_" + AppName + "_" + SmallVersion + " " + TimeNow + ".txt";
    /// <summary>
    /// Builds a plain-text header: app version, a divider, the current time and the enabled log
    /// levels, then a "Device Info:" heading with nothing under it. Levels are listed in a fixed
    /// order and every level but Send is followed by "/", so Error and Send together give
    /// "Error/Send" while Diagnostic alone gives "Diagnostic/".
    /// </summary>
    protected virtual string GetTextLog
    {
        get
        {
            var logsStr = string.Empty;
            logsStr += "App version: ";
            logsStr += FullVersion + "\n";

            logsStr += "\n";
            logsStr += "____________\n\n";
            logsStr += "App Settings:\n";
            logsStr += "\n";
            logsStr += "Time: ";
            string date = "empty";
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Uses the 12-hour "hh" pattern with AppData.Culture, so 14:05:09 is written with
                // hour 02. If formatting throws, the text stays "empty".
                date = AppData.DataTimeNow.ToString("hh:mm:ss dd.MM.yyyy", AppData.Culture);
            });
            logsStr += date + "\n";
            logsStr += "Logs: ";

            if (LogEnable(LogsState.Diagnostic))
                logsStr += LogsState.Diagnostic.ToString() + "/";
            if (LogEnable(LogsState.Error))
                logsStr += LogsState.Error.ToString() + "/";
            if (LogEnable(LogsState.OK))
                logsStr += LogsState.OK.ToString() + "/";
            if (LogEnable(LogsState.Receive))
                logsStr += LogsState.Receive.ToString() + "/";
            if (LogEnable(LogsState.RTPStatistics))
                logsStr += LogsState.RTPStatistics.ToString() + "/";
            if (LogEnable(LogsState.Send))
                logsStr += LogsState.Send.ToString();

            logsStr += "\n";
            logsStr += "____________\n\n";
            logsStr += "Device Info:\n";
            logsStr += "\n";

            return logsStr;
        }
    }
    /// <summary>
    /// Used only for the length check in ReadValuesQR; the stored server keeps the IP as scanned,
    /// not the replaced value.
    /// </summary>
    protected virtual string ReplaceIp(string ip)
    {
        return ip;
    }
    /// <summary>
    /// Receives the text found between the settings markers in ReadValuesQR; the base ignores it.
    /// </summary>
    public virtual void SetSettings(string content)
    {
    }
    /// <summary>
    /// Only content that contains this app's marker is accepted ("TRBOSOS" is also accepted for
    /// SOS). Two special markers switch on debug mode and return false. An embedded
    /// "SM=&gt;...SME&lt;=" block is applied as settings and removed before the server list is
    /// parsed. With settings=true the method stops there and returns whether such a block was
    /// found.
    /// </summary>
    public bool ReadValuesQR(string content, out RegisterActivatedType activatedType, string customProfilename = "", bool choose = false, bool settings = false)
    {
        var s = "";
        var sos = "";
        // The accepted marker depends on the running app type; only the SOS app gets a second
        // marker.
        switch (AppData.CurrentApp)
        {
            case AppType.MobileClient:
                s = "TRBOnet Mobile";
                break;
            case AppType.SOS:
                s = "TRBO.SOS";
                sos = "TRBOSOS";
                break;
            case AppType.WatchClient:
                s = "TRBOnet Watch Mobile";
                break;
        }
        // Vibration fires for every scan, before the content is checked.
        EventManager.Vibrate?.Invoke();
        // The out parameter is set before any return path. It stays None unless a profile with
        // servers is processed.
        activatedType = RegisterActivatedType.None;
        var result = false;
        if (content.Contains(s) || (!string.IsNullOrEmpty(sos) && content.Contains(sos)))
        {
            // Checked before "Clear Data", so content carrying both markers only enables and saves
            // debug mode.
            if (content.Contains("Debug mode enable"))
            {
                AppData.DebugMode = true;
                SaveDebug();
                return false;
            }
            // Debug mode is switched on here too, then the stored preferences are cleared. No
            // server is imported on this path.
            if (content.Contains("Clear Data"))
            {
                AppData.DebugMode = true;
                ClearPrefData();
                return false;
            }
            if (content.Contains("SM=>"))
            {
                // Example: "xSM=>a=1SME<=y" passes "a=1" to SetSettings and leaves "xy" for the
                // server parser.
                var first = content.IndexOf("SM=>");
                // The end marker is searched only from the start marker onward, so an earlier
                // "SME<=" is not matched.
                var second = content.IndexOf("SME<=", first);
                // Traced on the example "xSM=>a=1SME<=y": first is 1, sub is 5 and second is 8, so
                // the substring has length 3 ("a=1"). The removal then covers 8 + 5 - 1 = 12
                // characters from index 1, leaving "xy".
                var sub = first + "SM=>".Length;
                var setting_substring = content.Substring(sub, second - sub);
                SetSettings(setting_substring);
                content = content.Remove(first, (second + "SME<=".Length) - first);
                // Removing the block can leave " Encode" on its own line; these lines join it back
                // to the previous line.
                content = content.Replace("\r\n Encode", " Encode");
                content = content.Replace("\n\r Encode", " Encode");
                result = true;
            }
            // With settings=true no server list is parsed or saved, whatever else the content
            // holds.
            if (settings) return result;
            List<AllConnectionType> dt = ParseDataIPS(content);
            var customName = string.Empty;
            // activatedType is overwritten by every profile that has servers, so the last such
            // profile decides the value returned through the out parameter.
            foreach (var item in dt)
            {
                customName = item.ProfileName;
                // A caller-supplied profile name overrides the name from the QR content for every
                // profile entry.
                if (!string.IsNullOrEmpty(customProfilename))
                {
                    customName = customProfilename;
                }
                if (item.Servers.Count > 0)
                {
                    // A first server with no register type but with a SIP id is treated as a login
                    // profile.
                    activatedType = item.Servers[0].TypeRegister;
                    if (activatedType == RegisterActivatedType.None && !string.IsNullOrEmpty(item.Servers[0].SipId))
                    {
                        activatedType = RegisterActivatedType.Login;
                    }
                    foreach (var serverItem in item.Servers)
                    {
                        // The lookup uses customName, so an override name also decides which
                        // stored profile is searched and updated.
                        var serverItemExists = RedundancyConnection.GetServerInfoByName(serverItem.Name, customName);
                        // Entries whose address has fewer than 3 characters after ReplaceIp are
                        // skipped.
                        if (ReplaceIp(serverItem.IP).Length >= 3)
                        {
                            // A matching server keeps its stored object; address, port, register
                            // type and the used flag are copied over from the scanned entry.
                            if (serverItemExists != null)
                            {
                                serverItemExists.IP = serverItem.IP;
                                serverItemExists.Port = serverItem.Port;
                                serverItemExists.TypeRegister = serverItem.TypeRegister;
                                serverItemExists.Used = serverItem.Used;
                                // An existing server keeps its SIP id and password when the
                                // scanned entry leaves them empty.
                                if (!string.IsNullOrEmpty(serverItem.SipId))
                                {
                                    serverItemExists.SipId = serverItem.SipId;
                                    serverItemExists.UseDefaultCredentials = serverItem.UseDefaultCredentials;
                                }
                                if (!string.IsNullOrEmpty(serverItem.Password))
                                {
                                    serverItemExists.Password = serverItem.Password;
                                }
                                // The server is removed and inserted again so it moves to the
                                // scanned Position.
                                RedundancyConnection.RemoveServer(serverItem.Name, customName);
                                RedundancyConnection.InsertValue(serverItemExists, serverItem.Position, customName);
                            }
                            else
                            {
                                // A server not yet stored under this profile is inserted as
                                // scanned, at its own Position.
                                RedundancyConnection.InsertValue(serverItem, serverItem.Position, customName);
                            }

                            // Saved after each accepted server, so a profile with three accepted
                            // servers is saved three times.
                            SaveProfile(customName);
                        }
                    }
                    // result becomes true for any profile with at least one server, even when
                    // every entry failed the length filter above.
                    result = true;
                }
            }
            // customName holds the name of the last profile processed. That profile becomes active
            // when choose is set.
            if (choose)
            {
                RedundancyConnection.ActiveProfileName = customName;
                RedundancyConnection.ValidateActiveServer();
            }
            return result;
        }

        // Content without any accepted marker returns false, with activatedType still None.
        return result;

    }
    /// <summary>
    /// Marks the controller uninitialised, so a later Init(false) runs again, and assigns null to
    /// the wrappers listed below; each null detaches the handler its setter had stored.
    /// </summary>
    protected void UnregisterEventBase()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.MainControllerInited = false;
            AddLogAction = null;
            OnRegisterFailureAction = null;
            AddDispatcherAction = null;
            AddRadioAction = null;
            AddGroupAction = null;
            UpdateHomeGroup = null;
            UnregisterAction = null;
            ReconnectToServerAction = null;
            StartRemovedMonitorAction = null;
            LocationRequestAction = null;
            ClearHistoryMessageAction = null;
            RemoveChatIDAction = null;
            AlarmAction = null;
            RemovedGroupAction = null;
            OnRegisterSuccessAction = null;
            WaiteCallAlertStateAction = null;
            RefreshRegisterAction = null;
            PTTHardButtonEvent = null;
            OnInviteClosedAction = null;
            SaveMessageAction = null;
            SaveMessagesAction = null;
            SaveChatAction = null;
            SendRemoveMessagesAction = null;
            SaveAttachesStateAction = null;
            NotificationShowMessageAction = null;
            NotificationShowRecentAction = null;
            NewTaskAction = null;
            SaveRttAction = null;
            ChangedTaskAction = null;
        });
    }
    /// <summary>
    /// Clears ServerWaiteState so WaiteConnect may reconnect, then stops and disposes the timer.
    /// The field is set to null after the wrapper.
    /// </summary>
    protected void TimerReconnectServerStop()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            AppData.ServerWaiteState = false;
            _timerReconnectServer?.Change(-1, -1);
            _timerReconnectServer?.Dispose();
        });
        _timerReconnectServer = null;
    }
    /// <summary>
    /// The timer fires once at once and then every 120 s. Each tick clears ServerWaiteState, which
    /// WaiteConnect checks before reconnecting.
    /// </summary>
    protected void TimerReconnectServer()
    {
        // Stopping first keeps at most one reconnect-server timer alive and resets the flag before
        // it is set again.
        TryCatchMethod.ActionTryCatch(() =>
        {
            TimerReconnectServerStop();
            AppData.ServerWaiteState = true;
            _timerReconnectServer = new Timer(obj =>
            {
                AppData.ServerWaiteState = false;
            }, null, 0, 120000);
        });
    }
    public virtual void RemoveChat(string id)
    {

    }
    public virtual void ClearMessageHistory()
    {

    }
    public virtual void LocationRequestServer()
    {

    }
    /// <summary>
    /// Hooks the connection, registration, alarm, PTT and chat handlers and marks the controller
    /// initialised. ExitToLogin undoes this through UnregisterEventBase.
    /// </summary>
    protected void InitEventBase()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.MainControllerInited = true;
            UpdateHomeGroup = UpdateHome;
            OnRegisterFailureAction = OnRegisterFailure;
            // Radio, dispatcher and group additions all go to AddNewInfo, which branches on the
            // key's TypeUser.
            AddRadioAction = AddNewInfo;
            AddLogAction = AddLog;
            AddDispatcherAction = AddNewInfo;
            AddGroupAction = AddNewInfo;
            // On an unregister event the reconnect-server timer is armed first, then a full
            // reconnect is requested.
            UnregisterAction = () =>
            {
                TimerReconnectServer();
                Reconnect(true);
            };
            // A reconnect request waits StartReconnect's default 3 s and then reconnects fully,
            // with the problem indicator shown meanwhile.
            ReconnectToServerAction = () =>
            {
                StartReconnect(true);
            };
            ClearHistoryMessageAction = ClearMessageHistory;
            RemoveChatIDAction = RemoveChat;
            LocationRequestAction = LocationRequestServer;
            StartRemovedMonitorAction = StartRemovedMonitor;
            AlarmAction = AddAlarm;
            RemovedGroupAction = RemovedGroup;
            OnRegisterSuccessAction = OnRegisterSuccess;
            WaiteCallAlertStateAction = CallAlertAnswer;
            WaiteAlarmTypeStateAction = AlarmTypeAnswer;
            RefreshRegisterAction = RefreshRegisterEvent;
            // The two SaveMessage overloads are picked by delegate type: one message id for
            // SaveMessageAction, a list of ids for SaveMessagesAction.
            SaveMessageAction = SaveMessage;
            SaveMessagesAction = SaveMessage;
            RemoveMessageAction = RemoveMessage;
            SendRemoveMessagesAction = SendRemovedMessage;
            SaveChatAction = SaveChat;
            // Bound to the two-argument OpenHome, which drops the PTT mode and passes only the
            // press state.
            PTTHardButtonEvent = OpenHome;
            OnInviteClosedAction = OnInviteClosedEvent;
            InviteFailure = InviteFailureEvent;
            SaveAttachesStateAction = SaveAttathesState;
            NotificationShowMessageAction = ShowMessageNotification;
            NotificationShowRecentAction = ShowRecentNotification;
            NewTaskAction = NewTask;
            SaveRttAction = SaveRtt;
            ChangedTaskAction = ChangedTask;
        });
    }
    /// <summary>
    /// A removed group is rejected with all set to true.
    /// </summary>
    void RemovedGroup(MessageKeyType messageKeyType)
    {
        RejectGroup(messageKeyType, true);
    }
    /// <summary>
    /// A delivered type-5 answer (ReportIncident in SendTypeAlarm) marks the client as waiting for
    /// a dispatcher.
    /// </summary>
    void AlarmTypeAnswer(bool state, int type, string actionName, int code, MessageKeyType messageKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (type == 5 & state)
            {
                AppData.RTTWaiteDispatcher = true;
            }
            // Forwards with answer set to true, so the protected overload treats this as a real
            // server answer and AlarmNotification can show it.
            AlarmTypeAnswer(state, type, true, actionName, code, messageKey);
        });
    }
    /// <summary>
    /// Shows the delivery result when the server answered with success, or when show forces it. The
    /// text is the quoted caption followed by the result, for example "\"Fire\" Alarm has been
    /// delivered". DND and low-battery events return before any toast.
    /// </summary>
    public void AlarmNotification(int type, bool answer, bool state, bool show = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Nothing is shown for an undelivered answer unless show is set, because with show
            // false both answer and state must be true.
            if ((answer && state) || show)
            {
                var data = "\"";
                var button = string.Empty;
                // Entry used for the recent-call records below; it has an empty name and the Alarm
                // user type.
                MessageKeyType messageKeyType = new MessageKeyType()
                {
                    UserName = string.Empty,
                    TypeUser = TypeSwich.Alarm
                };
                // если нажали аларм
                switch ((SendingType)type)
                {
                    // Alarm-type events switch the alarm indicator on before their specific
                    // handling.
                    case SendingType.Alarm:
                    // Reached only inside the show condition above, so these five types switch the
                    // alarm indicator on either for a delivered answer or when show forces the
                    // notification.
                    case SendingType.ChekInTimer:
                    case SendingType.NoMovements:
                    case SendingType.Mandown:
                    case SendingType.Shake:
                        EventManager.AlarmChanged?.Invoke(true);
                        break;
                    default:
                        break;
                }
                // конец если нажали аларм
                switch ((SendingType)type)
                {
                    // A server-provided caption replaces the localized default. ReplaceText then
                    // collapses it to a single line.
                    case SendingType.ReportIncident:
                        button = string.IsNullOrEmpty(AppData.CurrentRegisterService.ReportCaption) ? Localize.CurrentLanguage.ReportIncident : AppData.CurrentRegisterService.ReportCaption;
                        button = ReplaceText(button);
                        break;
                    case SendingType.FirstAid:
                        button = string.IsNullOrEmpty(AppData.CurrentRegisterService.FirstAidCaption) ? Localize.CurrentLanguage.FirstAID : AppData.CurrentRegisterService.FirstAidCaption;
                        button = ReplaceText(button);
                        break;
                    case SendingType.Firefighters:
                        button = string.IsNullOrEmpty(AppData.CurrentRegisterService.FireCaption) ? Localize.CurrentLanguage.Firefighters : AppData.CurrentRegisterService.FireCaption;
                        button = ReplaceText(button);
                        break;
                    case SendingType.Emergency:
                        button = string.IsNullOrEmpty(AppData.CurrentRegisterService.EmergancyCaption) ? Localize.CurrentLanguage.Emergency : AppData.CurrentRegisterService.EmergancyCaption;
                        button = ReplaceText(button);
                        break;
                    case SendingType.Police:
                        button = string.IsNullOrEmpty(AppData.CurrentRegisterService.PoliceCaption) ? Localize.CurrentLanguage.Police : AppData.CurrentRegisterService.PoliceCaption;
                        button = ReplaceText(button);
                        break;
                    case SendingType.ChekInTimer:
                        // The recent-call kind follows state: CallsEventType.error when state is
                        // true, incoming when it is false.
                        AddRecentCall(messageKeyType, state ? CallsEventType.error : CallsEventType.incoming, RecentCallsEnum.lw);
                        button = ReplaceText(Localize.CurrentLanguage.LoneWorker);
                        break;
                    case SendingType.Shake:
                        AddRecentCall(messageKeyType, state ? CallsEventType.error : CallsEventType.incoming, RecentCallsEnum.shake);
                        button = ReplaceText(Localize.CurrentLanguage.Shake);
                        break;
                    case SendingType.NoMovements:
                        AddRecentCall(messageKeyType, state ? CallsEventType.error : CallsEventType.incoming, RecentCallsEnum.nomovements);
                        button = ReplaceText(Localize.CurrentLanguage.Menu_NoMovements);
                        break;
                    case SendingType.Mandown:
                        AddRecentCall(messageKeyType, state ? CallsEventType.error : CallsEventType.incoming, RecentCallsEnum.mandown);
                        button = ReplaceText(Localize.CurrentLanguage.ManDown);
                        break;
                    // Alarm records history but sets no caption, so the toast receives an empty
                    // title.
                    case SendingType.Alarm:
                        AddRecentCall(messageKeyType, state ? CallsEventType.error : CallsEventType.incoming, RecentCallsEnum.alarm);
                        break;
                    // These return after the first switch, so DND and low-battery answers produce
                    // neither toast nor notification.
                    case SendingType.DNDStart:
                        return;
                    case SendingType.DNDStop:
                        return;
                    case SendingType.LowBattery:
                        return;
                    default:
                        break;
                }
                // Example: caption "Fire" makes data "\"Fire\" " before the result text is
                // appended.
                if (!string.IsNullOrEmpty(button))
                {
                    data += button + "\" ";
                }


                var message = state ? Localize.CurrentLanguage.AlarmMessage_AlarmHasBeenDelivered : Localize.CurrentLanguage.AlarmMessage_NotBeingDelivered;
                data += message;
                // Only a FirstAid result triggers AlarmDelivered.
                if (type == (int)SendingType.FirstAid)
                {
                    AlarmDelivered();
                }
                // The toast gets the caption and the result text separately; the notification
                // below gets the combined string.
                ShowToast(button, message);

                ShowAlarmNotification(data, (SendingType)type);
            }
        });
    }
    protected virtual void AlarmDelivered()
    {

    }
    /// <summary>
    /// Turns control characters into spaces, collapses runs of spaces and trims. For example,
    /// "A\r\n  B\t" becomes "A B". Null or empty input is returned unchanged.
    /// </summary>
    public static string ReplaceText(string clearText)
    {
        try
        {
            if (!string.IsNullOrEmpty(clearText))
            {
                clearText = clearText.Replace("\r", " ");
                clearText = clearText.Replace("\n", " ");
                clearText = clearText.Replace("\t", " ");
                clearText = clearText.Replace("\u0001", " ");
                // Each pass halves every run of spaces, so four spaces become two and then one.
                // The loop ends once no double space is left.
                while (clearText.Contains("  "))
                {
                    clearText = clearText.Replace("  ", " ");
                }
                clearText = clearText.Trim();
            }
            return clearText;
        }
        catch
        {
            // Any exception returns an empty string instead of the input.
            return string.Empty;
        }
    }
    /// <summary>
    /// Handles a delivery answer. state=false means not delivered, and the event is sent again
    /// through SendWaitAlarm. A delivered alarm first clears the pending-alert UI for the panic
    /// types.
    /// </summary>
    protected void AlarmTypeAnswer(bool state, int type, bool answer, string typeEvent, int code = 0, MessageKeyType messageKey = null)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The NoAlert step has its own wrapper, so an exception there does not keep the switch
            // below from running.
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Both flags must hold; a delivered state without a real answer does not clear the
                // pending alert.
                if (state & answer)
                {
                    var sendType = (SendingType)type;
                    switch (sendType)
                    {
                        case SendingType.Alarm:
                        case SendingType.FirstAid:
                        case SendingType.Firefighters:
                        case SendingType.Emergency:
                        case SendingType.Police:
                        case SendingType.Mandown:
                            NoAlert(sendType);
                            break;
                        default:
                            break;
                    }
                }
            });

            // Case order does not matter in a C# switch; default is taken only when no other label
            // matches.
            switch ((SendingType)type)
            {
                // Общие
                case SendingType.CallAlert: // Исходящий  звонок  RTT
                    if (state)
                    {
                        // Servers below protocol 24 give no separate "sent" step, so a delivered
                        // call alert is treated as accepted at once.
                        if (AppData.CurrentProtocolVersion < 24)
                        {
                            WaiteCallAlertState(RttStatus.Accepted, messageKey, string.Empty);
                        }
                        else
                        {
                            WaiteCallAlertState(RttStatus.Sended, messageKey, string.Empty);
                        }
                    }
                    else
                    {
                        // A 603 answer is final and shown as not delivered. Any other failure
                        // sends the call alert again.
                        if (code == 603)
                        {
                            WaiteCallAlertState(RttStatus.NotDelevered, messageKey, string.Empty);
                        }
                        else
                        {
                            // RejectOutgoingCall is the method that builds and sends the
                            // call-alert body, so it is the step that gets retried.
                            SendWaitAlarm(() => RejectOutgoingCall(messageKey), SendingType.CallAlert);
                        }
                    }
                    break;
                // The event types from here on share one pattern: a failed answer schedules a
                // resend of the same type through SendWaitAlarm, and AlarmNotification is then
                // called, which shows text only for a delivered answer.
                case SendingType.FirstAid: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.FirstAid);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.Emergency: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.Emergency);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.DNDStart: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.DNDStart);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.DNDStop: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.DNDStop);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.Firefighters: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.Firefighters);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.Police: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.Police);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.ChekInTimer:// Send 
                    // A failed lone-worker event is sent again only for actions the server allows.
                    // The retry is tracked under the matching ChekInTimer subtype. Only "alarm"
                    // carries the configured time and shows a notification.
                    if (!state)
                    {
                        // Start is the default subtype for an action that matches none of the
                        // cases below.
                        var sendTypeLW = SendingType.ChekInTimerStart;
                        switch (typeEvent)
                        {
                            case "alarm":
                                sendTypeLW = SendingType.ChekInTimerAlarm;
                                // The "alarm" retry is gated by LWStart, the same flag as "start".
                                if (!AppData.CurrentRegisterService.LWStart) return;
                                break;
                            case "stop":
                                sendTypeLW = SendingType.ChekInTimerStop;
                                if (!AppData.CurrentRegisterService.LWStop) return;
                                break;
                            case "reset":
                                sendTypeLW = SendingType.ChekInTimerReset;
                                if (!AppData.CurrentRegisterService.LWReset) return;
                                break;
                            case "start":
                                sendTypeLW = SendingType.ChekInTimerStart;
                                if (!AppData.CurrentRegisterService.LWStart) return;
                                break;
                            // An unknown action keeps the Start subtype and is retried without any
                            // flag check.
                            default:
                                break;
                        }
                        // val is GetTimeLW for "alarm" and 0 otherwise; SendTypeAlarm adds an
                        // interval line only when val is above 0.
                        SendWaitAlarm(() => SendTypeAlarm((SendingType)type, typeEvent, typeEvent == "alarm" ? GetTimeLW : 0), sendTypeLW);
                    }
                    // Runs for delivered and failed answers alike; AlarmNotification itself shows
                    // only a delivered one.
                    if (typeEvent == "alarm")
                    {
                        AlarmNotification(type, answer, state);
                    }
                    break;
                // Location answers need no handling here; the send state was recorded by
                // SendLocationMessage.
                case SendingType.Location:
                    break;
                default:
                    break;
                case SendingType.Alarm:
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.Alarm);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.Shake:
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.Shake);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.LowBattery:
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.LowBattery);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.NoMovements:
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.NoMovements);
                    AlarmNotification(type, answer, state);
                    break;
                case SendingType.Mandown: // Send 
                    if (!state) SendWaitAlarm(() => SendTypeAlarm((SendingType)type), SendingType.Mandown);
                    AlarmNotification(type, answer, state);
                    break;
                // Answers for these types are ignored here.
                case SendingType.PTT:
                case SendingType.Upload:
                case SendingType.Download:
                case SendingType.AttachState:
                case SendingType.Check:
                case SendingType.Register:
                case SendingType.Job:
                case SendingType.Option:
                case SendingType.ReportIncident:
                case SendingType.ChekInTimerStart:
                case SendingType.ChekInTimerReset:
                case SendingType.ChekInTimerStop:
                case SendingType.ChekInTimerAlarm:
                case SendingType.NFC:
                    break;
            }
        });
    }
    public void SetDND(bool state)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // true sends DNDStart and false DNDStop. SendTypeAlarm returns true without sending
            // both when the DND service is off or the protocol is below 19.
            var type = state ? SendingType.DNDStart : SendingType.DNDStop;
            SendWaitAlarm(() => SendTypeAlarm(type), type);
        });
    }
    public void OpenHome(bool state, PTTModeType modeType)
    {
        // modeType is dropped; only the press state reaches the main overload, with force left
        // false.
        OpenHome(state);
    }
    /// <summary>
    /// Hardware PTT toggles the home group (or the currently selected group). A press opens PTT
    /// only when group calls are allowed, PTT is not already open and no alarm or call window is on
    /// top, unless force is set. A release only counts after a press that this method handled.
    /// Locked or unavailable groups play the end tone and reset the press state.
    /// </summary>
    public void OpenHome(bool state, bool force = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.CurrentRegisterService.GroupCalls) return;
            // Recorded before any check below, so OpenPttWindowsEvent replays the latest press
            // even when this call returns early.
            pttstate = state;
            if (AppData.IncomingCallLocked)
            {
                PlayEnd();
                return;
            }
            // Nothing here reacts while the PTT window is already open.
            if (AppData.PTTData.PttOpened) return;
            if (!force)
            {
                if (AppData.AlarmSourse.CurrentWindow == TypeWindow.Alarm
                  || AppData.AlarmSourse.CurrentWindow == TypeWindow.AlertCall
                  || AppData.AlarmSourse.CurrentWindow == TypeWindow.DuplexCall
                  || AppData.AlarmSourse.CurrentWindow == TypeWindow.VideoCall)
                {
                    return;
                }
            }
            // A release with no handled press before it is dropped without any sound.
            if (!state && !_openHomeClick) return;
            // When the home group state check fails, the end tone plays and the press flag is
            // cleared.
            if (!AppData.GetHomeGroupState())
            {
                PlayEnd();
                _openHomeClick = false;
                return;
            }
            // A release after a handled press plays the end tone and ends the press.
            if (!state && _openHomeClick)
            {
                PlayEnd();
                _openHomeClick = false;
                return;
            }
            // A group selected in the group controller takes priority over the home group.
            var key = !string.IsNullOrEmpty(GroupControllerBase.UniqueKey) ? GroupControllerBase.UniqueKey : AppData.HomeGroup;
            if (state && AppData.LockedStateGroup(key))
            {
                PlayEnd();
                _openHomeClick = false;
                return;
            }
            var item = AppData.GroupList[key];
            // Flags the open as coming from the hardware button before OpenPTT runs.
            PTTControllerBase.PTTHardClick = true;
            _openHomeClick = state;
            if (state)
            {
                OpenPTT(item);

                // The PTT-opened handler re-sends the latest press state once the window is open,
                // then unhooks itself.
                PTTBOXOpenedAction = OpenPttWindowsEvent;
            }
        });
    }
    public void OpenPTT(RadioType groupInfo)
    {
        // SipId is turned into a string by concatenating it with "". userOpen is true, so the
        // user-open path in the protected overload resolves the session.
        OpenPTT("" + groupInfo.SipId, true, groupInfo.TargetSystem, TypeSwich.Group, groupInfo.UserName);
    }
    void OpenPttWindowsEvent(bool state)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Only an opened notification (true) replays the press state; false leaves this
            // handler attached for the next notification.
            if (state)
            {
                EventManager.PTTHardButtonEvent?.Invoke(pttstate, PTTModeType.PressRelease);
                PTTBOXOpenedAction = null;
            }
        });
    }
    public string GetBeaconName(string Major, string Minor)
    {
        // Beacons are keyed as "Major.Minor", for example "10" and "3" give "10.3".
        var id = Major + "." + Minor;
        string name = "";
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.BeaconRegisterList.ContainsKey(id))
            {
                name = AppData.BeaconRegisterList[id].Name;
            }
            // An unknown beacon and a stored beacon with an empty name both fall back to the
            // localized default name.
            if (string.IsNullOrEmpty(name))
            {
                name = Localize.CurrentLanguage.BeaconDefautName;
            }
        });
        return name;
    }
    void UnavaibleAtTheMoment()
    {
        var message = Localize.CurrentLanguage.PTTUnavailableAtTheMoment;
        ShowDialogOk(message);
    }
    public void OpenPTT(CallMode mode)
    {
        var id = "0";
        // With userOpen false the listener path runs; the "0" id only feeds the key that is built,
        // and the given call mode is stored.
        OpenPTT(id, false, mode: mode);
    }
    /// <summary>
    /// userOpen=false is an incoming talk, which opens PTT in listener mode. For user-opened groups
    /// the session follows the group state: a connected group reuses its session, while a
    /// connecting group is rejected and restarted (-1).
    /// </summary>
    protected void OpenPTT(string id, bool userOpen, string targetSystem = "", TypeSwich type = TypeSwich.Radio, string userName = "", string uniqueKey = "", bool error = false, CallMode mode = CallMode.ptt)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Dispatchers recognised as the system dispatcher are handled as TrbonetSystem from
            // here on.
            if (type == TypeSwich.Dispatcher)
            {
                if (AppData.SystemDispatcher(new MessageKeyType
                {
                    UniqueKey = uniqueKey,
                    TypeUser = type
                }))
                {
                    type = TypeSwich.TrbonetSystem;
                }
            }
            AppData.PTTData.CloseAutomaticPTT = false;
            // A caller-supplied key wins; otherwise the key is built from id and target system.
            if (string.IsNullOrEmpty(uniqueKey))
            {
                uniqueKey = CustomizeData.CreateGroupKey(id, targetSystem);
            }
            // Stored before either path, so listener and user-opened sessions both carry the mode.
            AppData.PTTData.CurrentMode = mode;
            if (!userOpen)
            {

                // The listener path sets no session and no source. It plays the incoming tone,
                // enables the client and disconnects the task group.
                AppData.PTTData.CurrentStateButton = ButtonTypeState.Listener;
                PlayIncomingTalk();
                EnableClient();
                DisconnectTaskGroup();
            }
            else
            {
                AppData.PTTData.CurrentStateButton = ButtonTypeState.None;
                var server = "";
                var userKey = new MessageKeyType
                {
                    UniqueKey = uniqueKey,
                    UserName = userName,
                    TypeUser = type
                };
                // The name is replaced by the one known for the key, so an unknown key leaves it
                // empty and leads into the checks below.
                userName = AppData.GetExistUserName(userKey);
                userKey.UserName = userName;
                // When no name is known and error is set, a missing group or dispatcher shows
                // "unavailable" instead of opening.
                if (string.IsNullOrEmpty(userName))
                {
                    switch (type)
                    {
                        case TypeSwich.Group:
                            if (AppData.GroupList.ContainsKey(uniqueKey))
                            {
                                server = AppData.GroupList[uniqueKey].ServerName;
                            }
                            else if (error)
                            {
                                UnavaibleAtTheMoment();
                                return;
                            }
                            break;
                        case TypeSwich.Dispatcher:
                            if (!AppData.DispatcherList.ContainsKey(uniqueKey) && error)
                            {
                                UnavaibleAtTheMoment();
                                return;
                            }
                            break;
                        case TypeSwich.TrbonetSystem:
                            if (!AppData.DispatcherList.ContainsKey(uniqueKey) && error)
                            {
                                UnavaibleAtTheMoment();
                                return;
                            }
                            break;
                    }
                }
                // A non-group target ends any task-group connection. Group opens instead pick a
                // session and disconnect all others.
                if (type != TypeSwich.Group)
                {
                    DisconnectTaskGroup();
                }
                else
                {
                    if (AppData.GroupList.ContainsKey(uniqueKey))
                    {
                        var state = AppData.StateGroup(uniqueKey);
                        switch (state)
                        {
                            case GroupConnectionState.Connected:
                                // A connected group reuses its existing session id from
                                // GetCallSettings.
                                AppData.PTTData.PTTSessionId = GetCallSettings(uniqueKey);
                                break;
                            case GroupConnectionState.Connection:// дожидаемся
                                // A group still connecting is rejected with all set, and its
                                // session is started over from -1.
                                RejectGroup(userKey, true);
                                AppData.PTTData.PTTSessionId = -1;
                                AppData.MakeCallPTT = false;
                                break;
                            case GroupConnectionState.Disconnected:// присоединяемся
                                AppData.PTTData.PTTSessionId = -1;
                                AppData.MakeCallPTT = false;
                                break;
                            default:
                                break;
                        }

                    }
                    // Runs even for a group missing from GroupList, with whatever session id is
                    // current.
                    DisconnectAnother(AppData.PTTData.PTTSessionId);
                }
                // The server name is filled only when the group was found in the empty-name branch
                // above; otherwise it stays empty.
                AppData.PttExtentionSourse = new SourseConnect()
                {
                    CurrentType = type,
                    Name = userName,
                    UniqueKey = uniqueKey,
                    ServerName = server,
                };

            }
            // Both paths end by opening the PTT window.
            OpenPTTWindow();
        });
    }
    /// <summary>
    /// Checks run in order: location permission, background permission, location switched on. The
    /// first failure sets an error sentence and returns false.
    /// </summary>
    public bool GetLocationState(ref string nmeaGPRMC)
    {
        // Cleared first, so a passing check leaves the caller with an empty string.
        nmeaGPRMC = string.Empty;
        if (LocationPermitDenie)
        {
            nmeaGPRMC = LocationConvertor.ParseError("0x02", "Permission Denie: Location");
            return false;
        }
        else if (LocationInBgPermitDenie)
        {
            nmeaGPRMC = LocationConvertor.ParseError("0x02", "Permission Denie: Location in Backgroung");
            return false;
        }
        else if (!LocationEnabled)
        {
            nmeaGPRMC = LocationConvertor.ParseError("0x02", "Location Off");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns "nmea=&lt;payload&gt;\r\n". Permission or settings problems give an error payload
    /// from GetLocationState. A missing fix, or one that is neither new nor a duplicate, gives
    /// error "0x0F". Protocol 18 and up uses the TRBO format, older servers GPRMC. GPSON follows
    /// the outcome.
    /// </summary>
    public string GetLocationGpsMessage(GeoPosition location)
    {
        var message = string.Empty;
        //validate location
        if (!GetLocationState(ref message))
        {
            AppData.GPSON = false;
        }
        else if (location == null || (!location.NewLocation && !location.DublicateLocation))
        {
            AppData.GPSON = false;
            message = LocationConvertor.ParseError("0x0F", "No Data");
        }
        else
        {
            AppData.GPSON = true;
            // For protocol 18 or later the result is "nmea=" followed by the TRBO payload and
            // "\r\n"; older servers get the GPRMC payload in the same wrapping.
            if (AppData.CurrentProtocolVersion >= 18)
            {
                message = LocationConvertor.ParseTRBOGPS(location);
            }
            else
            {
                message = LocationConvertor.ParseGPRMC(location);
            }
        }
        return "nmea=" + message + "\r\n";
    }
    /// <summary>
    /// Empty when the location service is off. In power-saving mode a fixed error sentence is sent
    /// instead of a position.
    /// </summary>
    public string GetGPSMessage
    {
        get
        {
            if (!AppData.CurrentRegisterService.Location)
            {
                return string.Empty;
            }
            var nmeaGPRMC = string.Empty;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The error sentence is wrapped the same way GetLocationGpsMessage wraps its
                // output, so callers always get the "nmea=...\r\n" form.
                if (NOGPSMode)
                {
                    nmeaGPRMC = LocationConvertor.ParseError("0x02", "Power saving \"No location and GPS\"");
                    AppData.GPSON = false;
                    nmeaGPRMC = "nmea=" + nmeaGPRMC + "\r\n";
                    return;
                }
                nmeaGPRMC = GetLocationGpsMessage(AppData.CurrentPosition);
            });
            return nmeaGPRMC;
        }
    }
    public bool SendLocationRequest(GeoPosition position)
    {
        // Builds the nmea line for the given position, appends the beacon and sends it with
        // user=true, so the reason line reads "immediate".
        var message = GetLocationGpsMessage(position);
        message += GetBeacon;
        return SendLocationMessage(message, true);
    }
    /// <summary>
    /// Prefixes the payload with "extention=locationInfo" and reason "immediate" for user requests
    /// or "periodic" otherwise. Battery text is appended when the low-battery service is on. The
    /// send code is stored for matching the delivery answer.
    /// </summary>
    public bool SendLocationMessage(string message, bool user = false)
    {
        var result = false;

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(message))
            {
                result = false;
                return;
            }
            // Example: a periodic call with payload P sends
            // "extention=locationInfo\r\nreason=periodic\r\nP", plus the battery text when the
            // low-battery service is on.
            string timerType = user ? "immediate" : "periodic";
            if (!string.IsNullOrEmpty(message))
            {
                message = "extention=locationInfo\r\n" + "reason=" + timerType + "\r\n" + message;
            }
            if (AppData.CurrentRegisterService.LowBattery)
            {
                message = message + BatteryStateInfo.MessageBattery;
            }
            var extentionValue = string.Empty;
            // Goes to "sip:" + AppData.Adress through the short overload.
            var extentionCode = SendMessageOutDialog(message, ref extentionValue);
            if (extentionCode < 0)
            {
                // The battery text is reset on failure so the next message builds it again.
                BatteryStateInfo.ResetMessage();
                result = false;
                return;
            }
            // If the code is already tracked, the first entry is kept and this send is not
            // recorded again.
            if (!AppData.MessageSendingState.ContainsKey((Int64)extentionCode))
            {
                AppData.MessageSendingState.Add((Int64)extentionCode, new MessageSendingStateType
                {
                    ExtensionValue = extentionValue,
                    RequestId = GetRequestID(),
                    CurrentTypeMessage = SendingType.Location
                });
            }
            result = true;
        });
        return result;
    }
    /// <summary>
    /// Returns true even when the location service is off or the send fails. Only an exception
    /// gives false. After a successful send the stored fix is marked as no longer new, so the same
    /// fix is not reported as new again.
    /// </summary>
    public bool SendLocationAlarm(string beacon = "", bool user = false)
    {

        try
        {
            if (!AppData.CurrentRegisterService.Location)
            {
                return true;
            }
            string GPSMessage = GetGPSMessage;
            GPSMessage += beacon;
            // A failed send also returns true, but skips marking the fix below.
            if (!SendLocationMessage(GPSMessage, user))
            {
                return true;
            }
            // The fix is marked only after a successful send, with the timestamp set to the
            // current UTC time.
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentPosition != null)
                {
                    AppData.CurrentPosition.NewLocation = false;
                    AppData.CurrentPosition.Timestamp = DateTime.UtcNow;
                }
            });
            return true;
        }
        catch
        {
            return false;
        }

    }
    /// <summary>
    /// Sends nothing unless registered, initialized and the location service is on. Both the last
    /// location and the last beacon must be older than the interval; for example, with a 30000 ms
    /// interval a send 20 s after the last beacon is skipped. The beacon is attached only when its
    /// own indoor interval has also passed. Emergency intervals apply while an alarm is active.
    /// </summary>
    public void SendLocation()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPRegistered || !AppData.SIPInitialized || !AppData.CurrentRegisterService.Location)
            {
                return;
            }
            Int64 dateCur = AppData.CurrentTimeMillis;
            // Both intervals switch to their emergency values while AlarmActivated is set;
            // SendTypeAlarm sets that flag after a successful alarm send.
            Int64 diff = (AppData.AlarmActivated ? AppData.TimeEmergencyLocation : AppData.TimeLocation);
            if (dateCur - AppData.TimeSendBeacon < diff || dateCur - AppData.TimeSendLocation < diff)
            {
                return;
            }
            // Stored before sending, so even a failed send waits a full interval before the next
            // attempt.
            AppData.TimeSendLocation = dateCur;
            var beacon = string.Empty;
            var diffSend = (AppData.AlarmActivated ? AppData.TimeIndoorEmergency : AppData.TimeIndoor);
            // Example: location interval 30000 ms, indoor interval 60000 ms, last beacon 40 s ago:
            // the location is sent, but without a beacon, because 40 s is below 60 s.
            if (dateCur - AppData.TimeSendBeacon >= diffSend)
            {
                beacon = GetBeacon;
                AppData.TimeSendBeacon = dateCur;
            }
            // SendLocationAlarm adds the location lines itself; only the beacon text is passed.
            SendLocationAlarm(beacon);
        });
    }
    /// <summary>
    /// The base only sets GPSON, inside a wrapper; derived classes can extend it.
    /// </summary>
    protected virtual void SetGPSON()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.GPSON = true;
        });
    }
    /// <summary>
    /// Alarm sources mark the radio as alarmed and refresh its row. Other sources open the call
    /// alert instead.
    /// </summary>
    protected void AddAlarm(SourseConnect sourse)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var messageKey = new MessageKeyType()
            {
                UniqueKey = sourse.UniqueKey,
                TypeUser = sourse.CurrentType,
                UserName = sourse.Name
            };
            // Stored first, so ShowAlarmWindow and ShowCallAlertWindow, called below without an
            // argument, use this source.
            AlarmAlertSource = sourse;
            if (sourse.CurrentWindow == TypeWindow.Alarm)
            {
                if (AppData.RadioList.ContainsKey(sourse.UniqueKey))
                {
                    // The row's update index is bumped before AddRadioActionList is raised with
                    // the key.
                    AppData.RadioList[sourse.UniqueKey].IndexUpdate++;
                    AppData.RadioList[sourse.UniqueKey].Alarm = true;
                    EventManager.AddRadioActionList?.Invoke(new List<string> { messageKey.UniqueKey });
                }

                ShowAlarmWindow();
                ShowAlarmNotification(messageKey, sourse.Name);
            }
            else
            {
                ShowCallAlertWindow();
                ShowCallAlertNotification(messageKey, sourse.Name);
            }
        });
    }
    /// <summary>
    /// Latest alarm or alert source. ShowAlarmWindow and ShowCallAlertWindow read it when called
    /// without an argument, and replace it when given a new source.
    /// </summary>
    public SourseConnect AlarmAlertSource
    {
        get
        {
            return _alarmAlertSource;
        }
        set
        {
            _alarmAlertSource = value;
        }
    }
    private SourseConnect _alarmAlertSource;
    /// <summary>
    /// -1 means no session and is ignored.
    /// </summary>
    public void HangUpCallBySessionId(Int64 sessionId)
    {
        if (sessionId == -1) return;
        // The hang-up itself runs through OnMainThread.
        OnMainThread(() =>
        {
            HangUp(sessionId);
        });
    }
    /// <summary>
    /// Example for man-down: "extention=alarm\r\nalarmType=mandown\r\n" followed by the GPS lines,
    /// the beacon and "\r\n". Low battery gets no location, only a closing "\r\n".
    /// </summary>
    string GetTypeAlarmMessage(AlarmEventType alarm)
    {
        var message = "extention=alarm";
        TryCatchMethod.ActionTryCatch(() =>
        {
            message += "\r\n";
            message += "alarmType=";
            switch (alarm)
            {
                case AlarmEventType.Alarm:
                    message += "alarm";
                    break;
                case AlarmEventType.ManDown:
                    message += "mandown";
                    break;
                case AlarmEventType.NoMovements:
                    message += "nomovement";
                    break;
                case AlarmEventType.Shake:
                    message += "shake";
                    break;
                case AlarmEventType.LowBattery:
                    message += "lowBattery";
                    break;
                // Unknown alarm kinds are sent as "alarm".
                default:
                    message += "alarm";
                    break;
            }
            if (alarm != AlarmEventType.LowBattery) // отдельный ивент только статус АКБ
            {
                message += "\r\n";
                message += GetGPSMessage;
                message += GetBeacon;
            }
            message += "\r\n";
        });
        return message;

    }
    /// <summary>
    /// Builds an "extention=event" body for the given type. When the matching service is disabled,
    /// the method returns true without sending. The same happens for DND below protocol 19. It
    /// returns false only when the send fails or throws.
    /// </summary>
    public bool SendTypeAlarm(SendingType type, string action = "", int val = 0, MessageKeyType messageKey = null)
    {
        try
        {
            // Default header; the motion and alarm types below replace it with the body built by
            // GetTypeAlarmMessage.
            var message = "extention=event\r\n";
            var button = string.Empty;
            // The default eventType is "key". The four panic buttons, ReportIncident and Location
            // keep it.
            var buttonKey = "key";
            var buttonVal = 0;
            var addLocation = false;
            var alarm = false;
            // Example: FirstAid with the service on at protocol 30 builds
            // "extention=event\r\neventType=key\r\nkey=i:1;t:ALARM_AID\r\n", then the GPS lines
            // and, when enabled, the battery text.
            switch (type)
            {
                case SendingType.FirstAid:
                    if (!AppData.CurrentRegisterService.FirstAid)
                    {
                        AlarmNotDelevered(type);
                        return true;
                    }
                    else
                    {
                        // The panic buttons and ReportIncident use values 1 to 5, which go into
                        // the key line together with the button text.
                        button = "ALARM_AID";
                        buttonVal = 1;
                        VibrateAlarm();
                        alarm = true;
                    }
                    break;
                case SendingType.Emergency:
                    if (!AppData.CurrentRegisterService.Emergancy)
                    {
                        AlarmNotDelevered(type);
                        return true;
                    }
                    else
                    {
                        button = "ALARM_EMG";
                        buttonVal = 2;
                        VibrateAlarm();
                        alarm = true;
                    }
                    break;
                case SendingType.Firefighters:
                    if (!AppData.CurrentRegisterService.Fire)
                    {
                        AlarmNotDelevered(type);
                        return true;
                    }
                    else
                    {
                        button = "ALARM_FIRE";
                        buttonVal = 3;
                        VibrateAlarm();
                        alarm = true;
                    }
                    break;
                case SendingType.Police:
                    if (!AppData.CurrentRegisterService.Police)
                    {
                        AlarmNotDelevered(type);
                        return true;
                    }
                    else
                    {
                        button = "ALARM_POLICE";
                        buttonVal = 4;
                        VibrateAlarm();
                        alarm = true;
                    }
                    break;
                case SendingType.ReportIncident:
                    if (!AppData.CurrentRegisterService.ReportIncident)
                    {
                        AlarmNotDelevered(type);
                        return true;
                    }
                    else
                    {
                        button = "INFO_WITH_ATTACH";
                        buttonVal = 5;
                        VibrateAlarm();
                        alarm = true;
                    }
                    break;
                // Lone-worker: without the LW service, or when the alarm action is not fully
                // supported by the server flags, an "alarm" is only shown locally (type 17) and
                // marked active, not sent. A "start" without LWStart sends nothing.
                case SendingType.ChekInTimer:
                    if (!AppData.CurrentRegisterService.LW)
                    {
                        if (action.Equals("alarm"))
                        {
                            AlarmNotification(17, true, true);
                            AppData.AlarmActivated = true;
                        }
                        return true;
                    }
                    if (action.Equals("alarm"))
                    {
                        // Example: LWStart on, LWStop off and LWReset on sends the alarm. With
                        // LWStart on but both LWStop and LWReset off, the alarm is only shown
                        // locally and marked active.
                        if ((!AppData.CurrentRegisterService.LWStop && !AppData.CurrentRegisterService.LWReset) ||
                            !AppData.CurrentRegisterService.LWStart)
                        {
                            AlarmNotification(17, true, true);
                            AppData.AlarmActivated = true;
                            return true;
                        }
                        else
                        {
                            alarm = true;
                        }
                    }
                    else if (action.Equals("start"))
                    {
                        if (!AppData.CurrentRegisterService.LWStart)
                        {
                            return true;
                        }
                    }
                    // The space inside this button text is kept as sent to the server.
                    button = "ALARM_ LONEWORKER";
                    // buttonVal stays 0, so no key line is added; the body carries
                    // eventType=loneworker and the action line.
                    buttonKey = "loneworker";
                    VibrateAlarm();
                    break;
                case SendingType.DNDStart:
                    if (!AppData.CurrentRegisterService.DND || AppData.CurrentProtocolVersion < 19)
                    {
                        return true;
                    }
                    button = string.Empty;
                    buttonKey = "nodisturb";
                    // DND bodies carry eventType=nodisturb and action=start or action=stop, with
                    // no key line.
                    action = "start";
                    break;
                case SendingType.DNDStop:
                    if (!AppData.CurrentRegisterService.DND || AppData.CurrentProtocolVersion < 19)
                    {
                        return true;
                    }
                    button = string.Empty;
                    buttonKey = "nodisturb";
                    action = "stop";
                    break;
                // Location keeps the default event type and then gets only the GPS lines.
                case SendingType.Location:
                    if (!AppData.CurrentRegisterService.Location)
                    {
                        return true;
                    }
                    break;
                // These motion and alarm types are sent even when the service is off; the user is
                // only told it was not delivered. Their body comes from GetTypeAlarmMessage, which
                // already holds location and beacon, so addLocation stops GPS from being appended
                // a second time.
                case SendingType.Mandown:
                    if (!AppData.CurrentRegisterService.ManDown)
                    {
                        AlarmNotDelevered(type);
                    }
                    else
                    {
                        alarm = true;
                    }
                    addLocation = true;
                    message = GetTypeAlarmMessage(AlarmEventType.ManDown);
                    // With buttonKey empty no eventType line is added; the alarmType line in the
                    // body identifies the event.
                    buttonKey = string.Empty;
                    VibrateAlarm();
                    break;
                case SendingType.Alarm:
                    if (!AppData.CurrentRegisterService.Alarm)
                    {
                        AlarmNotDelevered(type);
                    }
                    else
                    {
                        alarm = true;
                    }
                    addLocation = true;
                    message = GetTypeAlarmMessage(AlarmEventType.Alarm);
                    buttonKey = string.Empty;
                    break;
                case SendingType.NoMovements:
                    if (!AppData.CurrentRegisterService.NoMovements)
                    {
                        AlarmNotDelevered(type);
                    }
                    else
                    {
                        alarm = true;
                    }
                    addLocation = true;
                    message = GetTypeAlarmMessage(AlarmEventType.NoMovements);
                    buttonKey = string.Empty;
                    VibrateAlarm();
                    break;
                case SendingType.Shake:
                    if (!AppData.CurrentRegisterService.Shake)
                    {
                        AlarmNotDelevered(type);
                    }
                    else
                    {
                        alarm = true;
                    }
                    addLocation = true;
                    message = GetTypeAlarmMessage(AlarmEventType.Shake);
                    buttonKey = string.Empty;
                    VibrateAlarm();
                    break;
                // Sent even when the service is off, with eventType=battery.
                case SendingType.LowBattery:
                    if (!AppData.CurrentRegisterService.LowBattery)
                    {
                        AlarmNotDelevered(type);
                    }
                    buttonKey = "battery";
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(buttonKey))
            {
                message += "eventType=" + buttonKey + "\r\n";
            }
            // Protocol 30 and up uses "key=i:3;t:ALARM_FIRE". Older servers get "key=3
            // ALARM_FIRE".
            if (buttonVal > 0)
            {
                if (AppData.CurrentProtocolVersion >= 30)
                {
                    message += "key=i:" + buttonVal.ToString() + ";t:" + button + "\r\n";
                }
                else
                {
                    message += "key=" + buttonVal.ToString() + " " + button + "\r\n";
                }
            }
            // The lone-worker interval is sent in seconds. A non-negative time left is sent as is.
            // Otherwise the configured minutes are converted, for example 5 gives "interval=300".
            if (type == SendingType.ChekInTimer && val > 0)
            {
                if (GetLWTimeLeft >= 0)
                {
                    message += "interval=" + GetLWTimeLeft.ToString() + "\r\n";
                }
                else
                {
                    message += "interval=" + (val * 60).ToString() + "\r\n";
                }
            }
            // Example: DNDStart at protocol 19 or later yields
            // "extention=event\r\neventType=nodisturb\r\naction=start\r\n" before the GPS and
            // battery lines.
            if (!string.IsNullOrEmpty(action))
            {
                message += "action=" + action + "\r\n";
            }
            // A low-battery event with no battery text is not sent. It is reported as delivered
            // straight away, so the waiting state is released.
            if (type == SendingType.LowBattery)
            {
                string batteryState = BatteryStateInfo.MessageBattery;
                if (string.IsNullOrEmpty(batteryState))
                {
                    // Raised with state true and code 0, which the answer handlers treat as
                    // delivered.
                    EventManager.WaiteAlarmTypeState?.Invoke(true, (int)type, action, 0, messageKey);
                    return true;
                }
                message += batteryState;
            }
            else
            {
                if (!addLocation)
                {
                    string resultGPS = GetGPSMessage;
                    if (!string.IsNullOrEmpty(resultGPS))
                    {
                        message += resultGPS;
                    }
                }
                // Other types get the battery text only when the low-battery service is on.
                if (AppData.CurrentRegisterService.LowBattery)
                {
                    message += BatteryStateInfo.MessageBattery;
                }
            }

            // Extension headers left by an earlier INVITE or OPTIONS are cleared so they are not
            // attached to this message.
            ClearAddExtensionHeaders();
            var extentionValue = string.Empty;
            var extentionCode = SendMessageOutDialog(message, ref extentionValue);
            // The battery text is reset on failure so the next message builds it again.
            if (extentionCode < 0)
            {
                BatteryStateInfo.ResetMessage();
                return false;
            }
            // The alarm flag is set only after a successful send. It makes SendLocation use the
            // emergency intervals.
            if (alarm)
            {
                AppData.AlarmActivated = true;
                EventManager.AlarmChanged?.Invoke(true);
            }
            // The request id is taken only after a successful send and stored with the code.
            var request = GetRequestID();
            // The send code is the key used to match the server's delivery answer to this event.
            if (!AppData.MessageSendingState.ContainsKey((Int64)extentionCode))
            {
                AppData.MessageSendingState.Add((Int64)extentionCode, new MessageSendingStateType
                {
                    ExtensionValue = extentionValue,
                    CurrentTypeMessage = type,
                    MessageKeyId = new MessageKeyType(),
                    RequestId = request,
                    ActionName = action,
                });
            }
            return true;

        }
        catch
        {
            // Any exception while building or sending returns false.
            return false;
        }
    }
    /// <summary>
    /// Empty here; CheckAllServers binds it to the StopAllOptionsAction event.
    /// </summary>
    protected void StopAllOptions()
    {

    }
    /// <summary>
    /// Sends OPTIONS only to servers that are enabled, not yet online and not already waiting for
    /// an answer. Each gets the CSeq "&lt;n&gt; OPTIONS" with n = list index + 1, for example "2
    /// OPTIONS" for the second server. The header is added, or modified when it already exists. A
    /// server is marked as waiting only if the send returned a non-negative code.
    /// </summary>
    protected void SendAllOptions()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // When the list is empty nothing is sent and no headers are cleared.
            List<IpsType> optionsList = RedundancyConnection.GetOptionList();
            if (optionsList.Count == 0)
                return;
            // Cleared once before the loop, so only the CSeq header set below goes with each
            // OPTIONS request.
            ClearAddExtensionHeaders();
            for (int I = 0; I < optionsList.Count; I++)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    var items = optionsList[I];
                    if (!items.Used || items.Online || items.WaiteAnswer)
                    {
                        return;
                    }

                    // The target has the form "sip:<address>:<port>", with the address formatted
                    // by GetAddress.
                    string address = GetAddress(items.IP, true) + ":" + items.Port.ToString();

                    var sendurl = "sip:" + address;

                    string method = "OPTIONS";
                    string headerVal = (I + 1).ToString() + " " + method;
                    // Uses session -1, like every header call in this class.
                    if (AddExtensionHeader(-1, method, "CSeq", headerVal) < 0)
                    {
                        ModifyHeaderValue(-1, method, "CSeq", headerVal);
                    }
                    if (SendOptions(sendurl, "Connection state") >= 0)
                    {
                        RedundancyConnection.SetWaiteAnswerState(items.Name);
                    }
                });

            }
        });
    }
    /// <summary>
    /// Stops the register-answer timer and the redundancy timers before the OPTIONS round starts,
    /// so a pending timeout cannot fire during server selection.
    /// </summary>
    protected void CheckAllServers()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopWaiteServerAnswer();
            // The OPTIONS hooks are attached before RedundancyConnection starts its wait timer, so
            // the events it raises reach SendAllOptions and StopAllOptions.
            SendAllOptionsAction = SendAllOptions;
            StopAllOptionsAction = StopAllOptions;
            RedundancyConnection.StartTimerWaiteOptions();
        });
    }
    public void SendAlarm()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (HideAlarmButton)
            {
                return;
            }
            SendWaitAlarm(() => SendTypeAlarm(SendingType.Alarm), SendingType.Alarm);
        });
    }
    /// <summary>
    /// The location and battery lines are appended to the call alert address text before sending.
    /// WaiteRTT records the target before the send.
    /// </summary>
    public bool RejectOutgoingCall(MessageKeyType user)
    {
        bool val = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            string toSip = AppData.GetAddressCallAlert(user);
            AppData.WaiteRTT = user;
            string GPSMessage = GetGPSMessage;
            if (!string.IsNullOrEmpty(GPSMessage))
                toSip += GPSMessage;
            // The battery text is appended only when the low-battery service is on.
            if (AppData.CurrentRegisterService.LowBattery)
            {
                toSip = toSip + BatteryStateInfo.MessageBattery;
            }
            // Headers left from earlier INVITE or OPTIONS calls are cleared before this message is
            // sent.
            ClearAddExtensionHeaders();
            string extention = string.Empty;
            var resultExt = SendMessageOutDialog(toSip, ref extention);
            // The request id is read before the result is checked, so a failed send still uses
            // one.
            var request = GetRequestID();
            Int64 extentionCode = resultExt;
            if (resultExt < 0)
            {
                BatteryStateInfo.ResetMessage();
                val = false;
                return;
            }
            // Stored with the target key, so the call-alert answer can be tied back to the user.
            if (!AppData.MessageSendingState.ContainsKey(extentionCode))
            {
                AppData.MessageSendingState.Add(extentionCode, new MessageSendingStateType
                {
                    CurrentTypeMessage = SendingType.CallAlert,
                    MessageKeyId = user,
                    RequestId = request,
                    ExtensionValue = extention,
                });
            }
            val = true;
        });
        return val;
    }
    public void RegisterEventServer(RegisterServerType registerInfo)
    {
        // 408 is the code handed to ConnectionTimeOut when the reply is null.
        RegisterEventServer(registerInfo, 408);
    }
    /// <summary>
    /// A non-null reply without registerServices is ignored, and the answer timer keeps running. A
    /// null reply means no answer in time (see StartWaiteServerAnswer) and is treated as a
    /// connection failure with the given code, 408 by default.
    /// </summary>
    public virtual void RegisterEventServer(RegisterServerType registerInfo, int error)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (registerInfo != null && registerInfo.registerServices == null)
            {

                return;
            }
            // The handler is detached first, so a duplicate register reply is not processed twice.
            RegisterEvent = null;
            // Stopping the answer timer also stops the redundancy timers (see
            // StopWaiteServerAnswer).
            StopWaiteServerAnswer();
            if (registerInfo == null)
            {
                ConnectionTimeOut(error);
                return;
            }
            // Location and indoor intervals from the server drive the throttling in SendLocation.
            // They must be stored before any location is sent under the new registration.
            AppData.TimeLocation = registerInfo.registerlocationInterval;
            AppData.TimeEmergencyLocation = registerInfo.locationEmergencyInterval;
            AppData.CurrentProtocolVersion = registerInfo.ProtocolVersion;
            if (registerInfo.ProtocolVersion < AppData.CurrentProtocolVersion)
            {
                ConnectFailure(registerInfo.ProtocolVersion);
                return;
            }
            // Defaults used if the default target cannot be parsed: id "0", dispatcher type, empty
            // name and empty dispatcher id.
            var id = "0";
            var name = string.Empty;
            var dispId = string.Empty;
            var type = TypeSwich.Dispatcher;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The default target is parsed into id, type, name and dispatcher id. When it is a
                // group, the target system name and the user name fill each other in: an empty
                // DefaultTargetSystem takes the name, otherwise the system name replaces the user
                // name.
                ParseInfo.ParseSourse(registerInfo.DefaultTarget, ref id, ref type, ref name, ref dispId);

                AppData.AllUserKey = new MessageKeyType()
                {
                    UniqueKey = id,
                    UserName = name,
                    TypeUser = type,
                    DispId = dispId
                };
                if (type == TypeSwich.Group)
                {
                    if (string.IsNullOrEmpty(registerInfo.DefaultTargetSystem))
                    {
                        registerInfo.DefaultTargetSystem = name;
                    }
                    else
                    {
                        AppData.AllUserKey.UserName = registerInfo.DefaultTargetSystem;
                    }
                }

            });
            AppData.SetServerHomeGoup(registerInfo);
            // A successful register clears the retry counters used by WaiteMessageRegister and the
            // SIP re-register logic.
            _countReconnect = 0;
            AppData.SIPReRegisterCount = 0;
            // Marks that register data arrived for this registration.
            AppData.SIPRegisterData = true;
            AppData.TimeIndoor = registerInfo.indoorInterval;
            AppData.TimeIndoorEmergency = registerInfo.indoorEmergencyInterval;
            AppData.CountBeacon = registerInfo.beaconCount;
            // Hook for the platform to apply video quality once registered; empty in the base.
            SetVideoQuality();
            // Beacon data is refreshed only when the location type actually changed.
            if (AppData.CurrentLocationType != registerInfo.currentLocationType)
            {
                AppData.CurrentLocationType = registerInfo.currentLocationType;
                ParseInfo.RefreshAllBeaconsRadio();
            }
            // From protocol 11 the server is asked for the state of pending attachments.
            // Attachments this client sent itself are skipped.
            if (AppData.CurrentProtocolVersion >= 11 && AppData.MessagesAttachState.Count > 0)
            {
                var list = new List<string>();
                foreach (var pair in AppData.MessagesAttachState)
                {
                    if (pair.Value.ISender) continue;
                    list.Add(pair.Key);
                }
                // GetAttachState applies its own gate: it sends only while AttachCheck is set and
                // the protocol is below 28.
                GetAttachState(list);
            }
            if (AppData.CurrentProtocolVersion >= 12)
            {
                AppData.AttachCheck = true;
            }
            // Logs success, marks the internet connection as up, starts the redundancy priority
            // wait and hides the user-disabled dialog.
            ConnectOk();
            // Only non-mobile apps receive their alarm buttons from the server. The mobile client
            // keeps its own buttons and only stops the lone-worker timer when the service lacks
            // LW.
            if (AppData.CurrentApp != AppType.MobileClient)
            {
                ParseButtons(registerInfo.buttons);
            }
            if (AppData.CurrentApp == AppType.MobileClient)
            {
                if (!AppData.CurrentRegisterService.LW)
                {
                    // The literal 00 is simply 0.
                    EventManager.LWAction?.Invoke(00, LWStateType.Stop);
                }
            }
            // A do-not-disturb state that was active before reconnecting is sent again so the
            // server learns of it.
            if (AppData.DontDist)
            {
                // DontDist is true here, so SetDND resends DNDStart.
                SetDND(AppData.DontDist);
            }
        });
    }
    public virtual void SetVideoQuality()
    {

    }
    public void GetAttachState(List<string> attaches)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Nothing is sent unless attachment checks are on and the protocol is below 28.
            if (!AppData.AttachCheck || AppData.CurrentProtocolVersion >= 28) return;
            // Example: ids "a1" and "a2" give "extention=check\r\nattach=a1\r\nattach=a2\r\n"; an
            // empty list sends only the first line.
            var message = "extention=check\r\n";
            foreach (var attach in attaches)
            {
                var extAttach = "attach=" + attach + "\r\n";
                message += extAttach;
            }
            var extentionValue = string.Empty;
            SendMessageOutDialog(message, ref extentionValue);
        });
    }
    /// <summary>
    /// Prepares the INVITE headers: extension type, target, optional target system, and a callMode
    /// of "duplex" for duplex and video or "monitor" for monitors. Group calls also start with
    /// pttState OFF.
    /// </summary>
    public void CreateInviteExtension(MessageKeyType userKey, string targetSystem = "", CallMode mode = CallMode.ptt)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Reset so an invite with no callMode leaves no handle from an earlier call.
            _extDuplex = -1;
            string method = "INVITE";
            _extVoiceCall = ExtensionHeader(-1, method, "mobile-extention.extention", "voiceCall");
            // targetSystem is passed by reference and may be filled in by GetAddress, which is why
            // it is tested afterwards.
            string address = AppData.GetAddress(userKey, ref targetSystem, mode);
            _extVoiceTarget = ExtensionHeader(-1, method, "mobile-extention.target", address);
            if (!string.IsNullOrEmpty(targetSystem))
                _extVoiceTargetSystem = ExtensionHeader(-1, method, "mobile-extention.targetSystem", targetSystem);
            if (mode == CallMode.duplex || mode == CallMode.videoCall)
            {
                _extDuplex = ExtensionHeader(-1, method, "mobile-extention.callMode", "duplex");
            }
            else if (mode == CallMode.audioMonitor || mode == CallMode.videoMonitor)
            {
                _extDuplex = ExtensionHeader(-1, method, "mobile-extention.callMode", "monitor");
            }
            // Only group invites get the initial pttState header.
            if (userKey.TypeUser == TypeSwich.Group)
            {
                InviteExtensionGroup();
            }
        });
    }
    protected virtual void InviteExtensionGroup()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string method = "INVITE";
            // The handle is kept in _extPTTState; ExtensionHeader adds the header or modifies an
            // existing one.
            _extPTTState = ExtensionHeader(-1, method, "mobile-extention.pttState", "OFF");
        });
    }

    /// <summary>
    /// After reconnecting, the home group and every subscribed group that is still registered are
    /// connected again. Groups that became unregistered are collected and then dropped from the
    /// subscriptions.
    /// </summary>
    void ConnectionRestored()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var removeInfo = new List<string>();
            if (!string.IsNullOrEmpty(AppData.HomeGroup))
            {
                if (AppData.GroupList.ContainsKey(AppData.HomeGroup))
                {
                    if (AppData.GroupList[AppData.HomeGroup].State != RadioState.Unregister)
                    {
                        MessageKeyType messageKey = new MessageKeyType
                        {
                            UniqueKey = AppData.HomeGroup,
                            TypeUser = TypeSwich.Group,
                            UserName = AppData.GroupList[AppData.HomeGroup].UserName,
                            HomeGroup = true
                        };
                        ConnectionGroup(messageKey);
                    }
                }
            }
            // Each subscribed group that is still known and registered is reconnected, its update
            // index bumped and AddGroupActionList raised with its key.
            foreach (var uniqueKey in AppData.GroupActiveSubscribe.Keys)
            {
                if (AppData.GroupList.ContainsKey(uniqueKey))
                {
                    if (AppData.GroupList[uniqueKey].State != RadioState.Unregister)
                    {
                        MessageKeyType messageKey = new MessageKeyType
                        {
                            UniqueKey = uniqueKey,
                            TypeUser = TypeSwich.Group,
                            UserName = AppData.GroupList[uniqueKey].UserName
                        };
                        ConnectionGroup(messageKey);
                        if (AppData.GroupList.ContainsKey(uniqueKey))
                        {
                            AppData.GroupList[uniqueKey].IndexUpdate++;
                        }
                        EventManager.AddGroupActionList?.Invoke(new List<string> { uniqueKey });
                    }
                    else
                    {
                        // An unregistered group is also dropped from the pending load
                        // subscriptions.
                        if (AppData.GroupLoadSubscribe.Contains(uniqueKey))
                        {
                            AppData.GroupLoadSubscribe.Remove(uniqueKey);
                        }
                        removeInfo.Add(uniqueKey);
                    }
                }
            }
            // Removals are applied only after the loop over GroupActiveSubscribe.Keys has
            // finished.
            foreach (var uniqueKey in removeInfo)
            {
                GroupSubscribeType groupSubscribeType;
                AppData.GroupActiveSubscribe.TryRemove(uniqueKey, out groupSubscribeType);
            }
        });
    }
    /// <summary>
    /// For groups, this reconnects the home group and any pending subscription when still
    /// registered, and drops pending subscriptions to unregistered groups. It then updates the chat
    /// header when the name, icon, target system or server changed. An empty icon keeps the old
    /// one.
    /// </summary>
    protected void AddNewInfo(MessageKeyType userKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // A null key does nothing.
            if (userKey == null) return;
            // The chat id is resolved from the key as passed in, before the group handling can set
            // its HomeGroup flag.
            var chatId = AppData.GetChatID(userKey);
            switch (userKey.TypeUser)
            {
                case TypeSwich.Group:
                    if (AppData.HomeGroup == userKey.UniqueKey && AppData.GroupList.ContainsKey(userKey.UniqueKey) && AppData.GroupList[userKey.UniqueKey].State != RadioState.Unregister)
                    {
                        userKey.HomeGroup = true;
                        ConnectionGroup(userKey);
                    }
                    // A pending subscription is connected only when GroupControllerBase allows it
                    // and the group is known and registered. Otherwise the active subscription is
                    // removed, and the pending one as well when the group is missing or
                    // unregistered.
                    if (AppData.GroupLoadSubscribe.Contains(userKey.UniqueKey))
                    {
                        if (GroupControllerBase.AvailableConnection(userKey.UniqueKey) && AppData.GroupList.ContainsKey(userKey.UniqueKey) && AppData.GroupList[userKey.UniqueKey].State != RadioState.Unregister)
                        {
                            userKey.HomeGroup = false;
                            ConnectionGroup(userKey);
                        }
                        else
                        {
                            GroupSubscribeType groupSubscribeType;
                            AppData.GroupActiveSubscribe.TryRemove(userKey.UniqueKey, out groupSubscribeType);
                            if (AppData.GroupLoadSubscribe.Contains(userKey.UniqueKey))
                            {
                                if (!AppData.GroupList.ContainsKey(userKey.UniqueKey) || AppData.GroupList[userKey.UniqueKey].State == RadioState.Unregister)
                                {
                                    AppData.GroupLoadSubscribe.Remove(userKey.UniqueKey);
                                }
                            }
                        }
                    }
                    break;
            }
            var userName = AppData.GetExistUserName(userKey);
            var userIco = "";
            var target = "";
            var server = "";
            // A key with no unique key ends here, after any group connection above.
            if (string.IsNullOrEmpty(userKey.UniqueKey)) return;
            switch (userKey.TypeUser)
            {
                case TypeSwich.Dispatcher:
                    if (!AppData.DispatcherList.ContainsKey(userKey.UniqueKey))
                        return;
                    userIco = AppData.DispatcherList[userKey.UniqueKey].IcoPath;
                    break;
                case TypeSwich.TrbonetSystem:
                    if (!AppData.DispatcherList.ContainsKey(userKey.UniqueKey))
                        return;
                    userIco = AppData.DispatcherList[userKey.UniqueKey].IcoPath;
                    break;
                case TypeSwich.Radio:
                    if (!AppData.RadioList.ContainsKey(userKey.UniqueKey))
                        return;
                    userIco = AppData.RadioList[userKey.UniqueKey].IcoPath;
                    break;
                case TypeSwich.Group:
                    if (!AppData.GroupList.ContainsKey(userKey.UniqueKey))
                        return;
                    userIco = AppData.GroupList[userKey.UniqueKey].IcoPath;
                    target = AppData.GroupList[userKey.UniqueKey].TargetSystem;
                    server = AppData.GroupList[userKey.UniqueKey].ServerName;
                    break;
            }
            // Unknown chats are not created here; only an existing chat header is updated.
            var chatInfo = AppData.GetChat(chatId);
            if (chatInfo != null)
            {
                // Target and server are compared only when non-empty, but when any value differs
                // both are copied as they are, empty or not.
                if (chatInfo.Mkt.UserName != userName || chatInfo.UserIco != userIco || (!string.IsNullOrEmpty(target) && chatInfo.TargetSystem != target) || (!string.IsNullOrEmpty(server) && chatInfo.ServerName != server))
                {
                    chatInfo.Mkt.UserName = userName;
                    chatInfo.TargetSystem = target;
                    chatInfo.ServerName = server;
                    if (!string.IsNullOrEmpty(userIco))
                    {
                        chatInfo.UserIco = userIco;
                    }
                }
            }
        });
    }
    /// <summary>
    /// A session is refreshed as video only when video calls are enabled and the invite was
    /// recorded as a video call.
    /// </summary>
    public void RefreshUpCallBySessionId(Int64 sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // -1 means no session, so nothing is refreshed.
            if (sessionId == -1) return;
            bool videoCall = false;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.CurrentRegisterService.PrivateVideoCall && ParseInfo.ListInviteInfo.ContainsKey(sessionId))
                {
                    videoCall = ParseInfo.ListInviteInfo[sessionId].CurrentMode == CallMode.videoCall;
                }
            });
            // Audio is requested on every refresh; videoCall stays false unless the check above
            // finds a recorded video invite.
            UpdateCall(sessionId, true, videoCall);
        });
    }
    /// <summary>
    /// Silent mode, or an explicit missing flag, records a missed event. Otherwise it is recorded
    /// as an error entry.
    /// </summary>
    void AddRecentAlarm(SourseConnect alertInfo, bool missing = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Example: an alert replaced by a newer one is passed missing=true and recorded as
            // missing; a newly shown alert outside silent mode is recorded as error.
            var type3 = missing || AppData.SilentMode ? CallsEventType.missing : CallsEventType.error;
            if (type3 == CallsEventType.incoming) return;
            var mkt = new MessageKeyType
            {
                TypeUser = alertInfo.CurrentType,
                UniqueKey = alertInfo.UniqueKey,
                UserName = alertInfo.Name
            };
            // Alert, duplex and video windows are all recorded under the rtt category; other
            // windows record nothing.
            switch (alertInfo.CurrentWindow)
            {
                case TypeWindow.Alarm:
                    AddRecentCall(mkt, type3, RecentCallsEnum.alarm);
                    break;
                case TypeWindow.AlertCall:
                    AddRecentCall(mkt, type3, RecentCallsEnum.rtt);
                    break;
                case TypeWindow.DuplexCall:
                    AddRecentCall(mkt, type3, RecentCallsEnum.rtt);
                    break;
                case TypeWindow.VideoCall:
                    AddRecentCall(mkt, type3, RecentCallsEnum.rtt);
                    break;
                default:
                    break;
            }
        });
    }
    public virtual void ShowLWWindow(SourseConnect sourse)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The previous source is recorded as missed before AlarmSourse is replaced; then the
            // window event is raised and the alarm sound stopped.
            AddedMissing();
            AppData.AlarmSourse = sourse;
            EventManager.AlarmAlertWindowOpend?.Invoke();
            AlarmStop();
        });
    }
    public virtual void ShowDuplexWindow(SourseConnect sourse)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AddedMissing();
            AppData.AlarmSourse = sourse;
            EventManager.AlarmAlertWindowOpend?.Invoke();
            AlarmStop();
            // Same steps as ShowLWWindow, plus the active group is deactivated.
            DeactivateGroup();
        });
    }
    /// <summary>
    /// ShowCallAlertWindow takes over the screen only while this is true.
    /// </summary>
    public virtual bool ShowOnTop => true;
    /// <summary>
    /// Only the mobile client shows call alerts. An alert from the source already on screen is
    /// ignored unless in silent mode. Before the radio lists are loaded, the alert is only flagged
    /// for later.
    /// </summary>
    public virtual void ShowCallAlertWindow(SourseConnect alertInfo = null)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentApp != AppType.MobileClient)
                return;
            // A null argument reuses the stored AlarmAlertSource.
            if (alertInfo != null)
            {
                if (AppData.AlarmSourse.UniqueKey == alertInfo.UniqueKey && AppData.AlarmSourse.CurrentType == alertInfo.CurrentType && !AppData.SilentMode)
                {
                    return;
                }
                AlarmAlertSource = alertInfo;
            }
            // The type change below is made on the stored source object itself.
            if (AlarmAlertSource.CurrentType == TypeSwich.Dispatcher)
            {
                if (AppData.SystemDispatcher(new MessageKeyType
                {
                    TypeUser = AlarmAlertSource.CurrentType,
                    UniqueKey = AlarmAlertSource.UniqueKey
                }))
                {
                    AlarmAlertSource.CurrentType = TypeSwich.TrbonetSystem;
                }
            }
            // Until the radio lists are loaded the alert is only flagged, with its source already
            // stored above.
            if (!AppData.RadioInited)
            {
                AppData.ShowCallAlert = true;
                return;
            }
            // The alert takes over the screen only when no PTT session is active. Any alert or
            // call already on screen is logged as missed and hung up first.
            if (ShowOnTop && AppData.PTTData.PTTSessionId == -1)
            {
                // An alarm window already on screen stays when the alert is shown again without an
                // argument; a new alert replaces it.
                if (AppData.AlarmSourse.CurrentWindow != TypeWindow.Alarm || alertInfo != null)
                {
                    // In silent mode the code falls through to the missed-alert path at the end.
                    if (!AppData.SilentMode)
                    {
                        switch (AppData.AlarmSourse.CurrentWindow)
                        {
                            case TypeWindow.AlertCall:
                                ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                                AddRecentAlarm(AppData.AlarmSourse, true);
                                HangUpCallBySessionId(AppData.AlarmSourse.SessionId);
                                break;
                            case TypeWindow.DuplexCall:
                                ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                                AddRecentAlarm(AppData.AlarmSourse, true);
                                HangUpCallBySessionId(AppData.AlarmSourse.SessionId);
                                break;
                            case TypeWindow.VideoCall:
                                ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                                AddRecentAlarm(AppData.AlarmSourse, true);
                                HangUpCallBySessionId(AppData.AlarmSourse.SessionId);
                                break;
                            default:
                                break;
                        }
                        AppData.AlarmSourse = AlarmAlertSource;
                        EventManager.AlarmAlertWindowOpend?.Invoke();
                        AlarmStop();
                        // The new alert is recorded with the error kind, since silent mode is off
                        // on this path.
                        AddRecentAlarm(AppData.AlarmSourse);
                        DeactivateGroup();
                        AlarmAlertWindow();
                        PlayCallAlert();
                        // Returning here skips the missed-alert path below.
                        return;
                    }
                }
            }
            // When the alert cannot be shown it is stored as a missed alert.
            ParseInfo.WriteAlertMessage(AlarmAlertSource);
            AddRecentAlarm(AlarmAlertSource, true);
        });
    }
    public virtual string SipValue => RedundancyConnection.SipValue;
    /// <summary>
    /// AppData.Adress set here is the target of every later SendMessageOutDialog(message, ...) call
    /// ("sip:" + Adress).
    /// </summary>
    public void MessageRegister()
    {
        // The whole register step runs on the main thread.
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The 15 s answer timer is armed before the body is built, so a failure before
                // sending still ends in a timeout.
                StartWaiteServerAnswer();
                string ipv4Ipv6 = GetAddress(RedundancyConnection.IpAdressValue, true);
                string sipValue = SipValue;
                int port = RedundancyConnection.PortValue;
                var toSip = "<sip:" + sipValue + "@" + ipv4Ipv6 + ":" + port.ToString() + ">";
                // For example, SIP user "u", host "h" and port 5060 give Adress "u@h:5060".
                AppData.Adress = sipValue + "@" + ipv4Ipv6 + ":" + port.ToString();
                MessageRegisterContent(ipv4Ipv6, port);
            });
        });
    }
    /// <summary>
    /// Platform and device details for the description line sent from protocol 27; empty values are
    /// left out of it.
    /// </summary>
    protected virtual bool PlatformAndroid => true;
    protected virtual string OsVersion => string.Empty;
    protected virtual string ModelName => string.Empty;
    protected virtual string DeviceName => string.Empty;
    protected virtual string DeviceUUID => string.Empty;
    /// <summary>
    /// Builds the register body as CRLF-separated "name=value" lines and sends it as a forced
    /// out-of-dialog message. The order is: extention, protocolVersion, services, optional
    /// capabilities, description (protocol 27 and up), legacy radio lines (below 21, not on watch),
    /// endpoint, loadData, then location and battery (not on watch). A trailing blank line ends the
    /// body.
    /// </summary>
    protected virtual void MessageRegisterContent(string ipv4Ipv6, int port)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Resets sequence history and header state so that headers left from an earlier
            // attempt are not sent with this register.
            CseqHistory.ClearAll();
            RegisterEvent = null;
            // Any register error for this attempt is routed to SetProtocol, which takes the
            // version the server reports and calls MessageRegister again with it.
            RegisterErrorEvent = SetProtocol;
            AppData.IndexOverrideData++;
            ClearAddExtensionHeaders();
            ClearModifyHeaders();
            // From protocol 9 the client asks for manual data loading. Earlier servers only get
            // "Auto".
            var loadDate = AppData.CurrentProtocolVersion >= 9 ? "loadData = Manual" : "loadData = Auto";
            // The first two lines name the extension and the protocol, for example
            // "extention=register\r\nprotocolVersion=30\r\n".
            var conteiner = "extention=register\r\n" +
            "protocolVersion=" + AppData.CurrentProtocolVersion + "\r\n";

            conteiner += RegisterServices + "\r\n";
            conteiner += VoiceServices + "\r\n";
            if (!string.IsNullOrEmpty(Capabilities))
            {
                conteiner += Capabilities + "\r\n";
            }
            if (AppData.CurrentProtocolVersion >= 27)
            {
                conteiner += "description=";
                var osPlatform = PlatformAndroid ? "Android" : "iOS";
                conteiner += "p:" + osPlatform + ";";
                if (!string.IsNullOrEmpty(OsVersion))
                {
                    conteiner += "v:" + OsVersion + ";";
                }
                if (!string.IsNullOrEmpty(DeviceUUID))
                {
                    conteiner += "u:" + DeviceUUID + ";";
                }
                if (!string.IsNullOrEmpty(ModelName))
                {
                    conteiner += "m:" + "\"" + ModelName + "\";";
                }
                if (!string.IsNullOrEmpty(DeviceName))
                {
                    conteiner += "n:" + "\"" + DeviceName + "\";";
                }
                conteiner += "\r\n";
            }
            if (AppData.CurrentApp != AppType.WatchClient && AppData.CurrentProtocolVersion < 21)
            {
                conteiner += "radioRange=*\r\n" + "inviteMode=SipCompatibility\r\n";
            }
            // Example: host "h" and port 5060 at protocol 9 or later give
            // "endpoint=h:5060\r\nloadData = Manual\r\n"; the load line keeps its spaces around
            // "=".
            conteiner += "endpoint=" + ipv4Ipv6 + ":" + port.ToString() + "\r\n" + loadDate + "\r\n";
            if (AppData.CurrentApp != AppType.WatchClient)
            {
                var resultGPS = GetGPSMessage;
                if (!string.IsNullOrEmpty(resultGPS))
                {
                    conteiner += resultGPS;
                }
                // Here the battery text is appended regardless of the low-battery service flag.
                conteiner += BatteryStateInfo.MessageBattery;
            }
            // The final CRLF leaves a blank line that ends the body.
            conteiner += "\r\n";
            // This check runs after the body is built but before anything is sent. A version below
            // the minimum resets to the maximum for the next try and reports an unsupported
            // protocol (code 0) instead of sending.
            if (AppData.CurrentProtocolVersion < AppData.MinProtocolVersion)
            {
                AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
                ConnectFailure(0);
                return;
            }
            // The register handler is attached only just before sending, so a reply can only be
            // matched to a body that was actually sent.
            RegisterEvent = RegisterEventServer;
            var extentionValue = string.Empty;
            var extentionCode = SendMessageOutDialog(conteiner, ref extentionValue, true);
            // The watch body carries no battery text, so only the other apps reset it on failure.
            if (AppData.CurrentApp != AppType.WatchClient && extentionCode < 0)
            {
                BatteryStateInfo.ResetMessage();
            }
            // Add (not ContainsKey plus Add) is used here. A second entry with the same code
            // throws inside the try wrapper, and RemoveToken below is then skipped.
            AppData.MessageSendingState.Add(extentionCode, new MessageSendingStateType
            {
                ExtensionValue = extentionValue,
                RequestId = 0,
                CurrentTypeMessage = SendingType.Register,
                MessageKeyId = new MessageKeyType()
            });
            // The Push-Info header added for this register is dropped once the message is queued,
            // so later messages do not carry it.
            RemoveToken();
        });
    }
    /// <summary>
    /// Before the radio lists are loaded the alarm's source is kept and the alarm is only flagged. In silent mode it is logged as
    /// missed and the window state is cleared, with no sound.
    /// </summary>
    public virtual void ShowAlarmWindow(SourseConnect alertInfo = null)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.RadioInited)
            {
                if (alertInfo != null)
                    AlarmAlertSource = alertInfo;
                AppData.ShowAlarm = true;
                return;
            }
            if (alertInfo != null)
            {
                if (AppData.AlarmSourse.UniqueKey == alertInfo.UniqueKey && AppData.AlarmSourse.CurrentType == alertInfo.CurrentType && !AppData.SilentMode)
                {
                    return;
                }
                AlarmAlertSource = alertInfo;
            }
            // Whatever alarm or alert is on screen is recorded as missed before the source is
            // replaced.
            AddedMissing();
            AppData.AlarmSourse = AlarmAlertSource;
            if (AppData.SilentMode)
            {
                ParseInfo.WriteAlarmMessage(AppData.AlarmSourse);
                AddRecentAlarm(AppData.AlarmSourse, true);
                // Clearing the window means a later AddedMissing does not record this alarm a
                // second time.
                AppData.AlarmSourse.CurrentWindow = TypeWindow.None;
                return;
            }
            // Order: call-alert sound stopped, group deactivated, alarm window shown, then the
            // alarm sound played.
            CallAlertStop();
            DeactivateGroup();
            AlarmAlertWindow();
            PlayAlarm();
        });
    }
    /// <summary>
    /// Records an alarm or alert that is still on screen as missed before it is replaced.
    /// </summary>
    protected void AddedMissing()
    {
        // Duplex and video windows are not recorded here; ShowCallAlertWindow handles those
        // itself.
        switch (AppData.AlarmSourse.CurrentWindow)
        {
            case TypeWindow.Alarm:
                ParseInfo.WriteAlarmMessage(AppData.AlarmSourse);
                AddRecentAlarm(AppData.AlarmSourse, true);
                break;
            case TypeWindow.AlertCall:
                ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
                AddRecentAlarm(AppData.AlarmSourse, true);
                break;
            case TypeWindow.PTT:
            case TypeWindow.None:
            default:
                break;
        }
    }
    /// <summary>
    /// This reads CSeqInt, so every use of this property advances the counter, for example "7
    /// MESSAGE" and then "8 MESSAGE".
    /// </summary>
    protected string GetExtensionMessageValue => CSeqInt.ToString() + " MESSAGE";
    /// <summary>
    /// Tries to add the header and falls back to modifying it when adding fails, for example
    /// because it already exists.
    /// </summary>
    public long ExtensionHeader(Int64 sessionId, string methodName, string extension, string valueExt)
    {

        Int64 result = AddExtensionHeader(sessionId, methodName, extension, valueExt);
        if (result < 0)
        {
            result = ModifyHeaderValue(sessionId, methodName, extension, valueExt);
        }
        return result;
    }

    /// <summary>
    /// Handles of the INVITE headers set by CreateInviteExtension and InviteExtensionGroup; -1
    /// means not set.
    /// </summary>
    public Int64 _extDuplex = -1;
    public Int64 _extVoiceCall = -1;
    public Int64 _extVoiceTarget = -1;
    public Int64 _extVoiceTargetSystem = -1;
    public Int64 _extPTTState = -1;
    /// <summary>
    /// SIP user of the last connection. ConnectionToServerCompleted compares it, ignoring case, to
    /// detect an account change; ClearAllData empties it.
    /// </summary>
    protected string _lastUser = string.Empty;
    /// <summary>
    /// Handle of the Push-Info header added by AddedToken. RemoveToken passes it to
    /// RemoveHeaderValue and sets it back to -1.
    /// </summary>
    protected long _headerHash = -1;
    /// <summary>
    /// Resets CSeq so the next message after re-registering uses 2. The protocol is reset to the
    /// maximum only on a full unregister.
    /// </summary>
    public virtual void Unregister(bool unregisterService = true)
    {
        CSeqInt = 1;
        ConnectionRestoredAction = null;
        // Assigning null clears every ConnectionProblem handler at once, not only one set by this
        // class.
        EventManager.ConnectionProblem = null;
        RegisterEvent = null;
        // With unregisterService false, the protocol version and the Voice flag keep their current
        // values.
        if (unregisterService)
        {
            AppData.CurrentProtocolVersion = AppData.MaxProtocolVersion;
            AppData.CurrentRegisterService.Voice = false;
        }
    }
    /// <summary>
    /// Reschedules itself every 24 hours (86400000 ms).
    /// </summary>
    protected virtual void RemoveLog(bool clear)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopRemoveLog();
            // Each tick calls RemoveLog again on the main thread, which stops this timer and arms
            // the next one; the base adds no log work of its own.
            _timerRemoveLog = new Timer(obj =>
            {
                OnMainThread(() =>
                {
                    RemoveLog(false);
                });
            }, null, 86400000, -1);
        });
    }
    public void StopRemoveLog()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerRemoveLog?.Change(-1, -1);
            _timerRemoveLog?.Dispose();
        });
        _timerRemoveLog = null;
    }
    protected void StartRemovedMonitor(MessageKeyType userKey, CallMode callMode)
    {
        StartRemovedMonitor(userKey, false, callMode);
    }
    public virtual void StartRemovedMonitor(MessageKeyType userKey, bool force, CallMode callMode)
    {
        // Records the monitor call mode, then prepares the INVITE headers; CreateInviteExtension
        // writes callMode=monitor for the two monitor modes.
        AppData.MonitorType = callMode;
        CreateInviteExtension(userKey, "", callMode);
    }
    protected virtual void ClearAllData(string sipID = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Call state is reset before the platform voice data and all cached lists are cleared.
            AppData.PTTData.PTTSessionId = -1;
            AppData.DuplexAndVideo = false;
            AppData.MakeCallPTT = false;
            AppData.MonitorSessionId = -1;
            _lastUser = string.Empty;
            ClearVoice();
            ClearData();
        });

    }
    public virtual void ClearData()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.ClearDataRadio(true);
            AppData.ClearDataGroup(true);
            AppData.ClearDataDispatchers(true);
            AppData.ClearDataUnknown(true);
            AppData.GroupActiveSubscribe.Clear();
            AppData.ClearMerssages();
            AppData.Tasks.Clear();
            AppData.MessageIdChatId.Clear();
            // Once MessageSendingState is cleared, answers to earlier sends no longer match any
            // entry.
            AppData.MessageSendingState.Clear();
            AppData.TaskStatusList.Clear();
            AppData.BeaconsRegisterUUIDList.Clear();
            AppData.BeaconRegisterList.Clear();
            ParseInfo.ClearAll();
        });
    }
    /// <summary>
    /// One-shot 10 s check: a full reconnect only if still registered by then.
    /// </summary>
    public void CheckServerTimerStart()
    {
        // Any pending check is stopped first, so at most one check is armed.
        CheckServerTimerStop();
        AddLog("CheckServer Timer Start", LogsState.Diagnostic);
        TryCatchMethod.ActionTryCatch(() =>
        {
            _checkServerTimer = new Timer(obj =>
            {
                OnMainThread(() =>
                {
                    if (AppData.SIPRegistered)
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            Reconnect(true);
                        });

                    }
                });
            }, null, 10000, -1);
        });
    }
    public void CheckServerTimerStop()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _checkServerTimer?.Change(-1, -1);
            _checkServerTimer?.Dispose();
        });
        _checkServerTimer = null;
    }
    public virtual void CancelRegister()
    {
    }
    /// <summary>
    /// While the login screen is active, failures go to the UI. Otherwise 408 (timeout) triggers a
    /// delayed reconnect. When TLS is not fixed by the user and the profile is currently using TLS,
    /// the profile is saved with TLS off and retried after 3 s. Other 408 cases wait 45 s. Any
    /// other code retries after 3 s.
    /// </summary>
    protected void ConnectionFailure(int errorCode)
    {
        OnMainThread(() =>
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.LoginActive)
                {
                    if (errorCode == 408)
                    {
                        // The pending register is cancelled before any reconnect is scheduled.
                        CancelRegister();
                        if (!AppData.TLSEnable.HasValue && RedundancyConnection.TLSState)
                        {
                            // Saves the active profile at its current server index with TLS set to
                            // false before the quick retry.
                            SaveProfileType(false, RedundancyConnection.ActiveProfileName, RedundancyConnection.IndexServer);
                            ConnectorReconnect(3000);
                        }
                        else
                        {
                            ConnectorReconnect(45000);
                        }
                    }
                    else
                    {
                        // Example: code 500 schedules a reconnect after 3 s.
                        ConnectorReconnect(3000);
                    }
                }
                else
                {
                    // While the login screen is active, no reconnect is scheduled; the UI gets the
                    // code instead.
                    EventManager.OnRegisterFailure?.Invoke("", errorCode, "");
                }
            });
        });
    }
    /// <summary>
    /// Only "1" keeps its own code. Every other string, including "0", is treated as a 408 timeout.
    /// </summary>
    public void ConnectionFailure(string errorCode)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var code = errorCode == "1" ? 1 : 408;
            ConnectionFailure(code);
        });
    }
    /// <summary>
    /// Address resolution is done only while not registered. GetAddress returning "0" or "1" is a
    /// failure: it is passed to ConnectionFailure, and false stops the caller.
    /// </summary>
    protected virtual bool SetUser(string domain, out string serverIp, Action action)
    {
        // Initialised with the domain, so the registered path returns it unchanged.
        serverIp = domain;
        if (!AppData.SIPRegistered)
        {
            serverIp = domain;
            serverIp = GetAddress(serverIp);
            if (serverIp == "0" || serverIp == "1")
            {
                ConnectionFailure(serverIp);
                return false;
            }
            AddLog("Server ip address:" + serverIp, LogsState.Diagnostic);
            return true;
        }
        return true;
    }
    protected void ResetUser()
    {
        // The old user's data is cleared, the radio view opened, and only then the new user
        // recorded.
        ClearAllData(_lastUser);
        OpenRadio();
        _lastUser = RedundancyConnection.SipValue;
    }
    public virtual void OpenRadio()
    {
    }
    public virtual void OpenUserList()
    {
    }
    /// <summary>
    /// When the SIP user differs from the previous one, ignoring case, all cached data is cleared
    /// before registering, so lists from the old account are not shown. The register is then
    /// started with expiry 180 and 2 retries.
    /// </summary>
    protected void ConnectionToServerCompleted(string addres)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _countSetUser = 0;
            string serverIp;
            if (!SetUser(addres, out serverIp, () =>
            {
                ConnectionToServerCompleted(addres);
            }))
            {
                return;
            }
            _countSetUser = 0;
            // No reset happens while _lastUser is still empty.
            if (!string.IsNullOrEmpty(_lastUser) && !_lastUser.Equals(RedundancyConnection.SipValue, StringComparison.OrdinalIgnoreCase))
            {
                ResetUser();
            }
            _lastUser = RedundancyConnection.SipValue;
            // The 15 s answer timer starts before RegisterServer, so a silent server is reported
            // as a timeout.
            StartWaiteServerAnswer();
            RegisterServer(180, 2);
        });
    }
    protected void StopWaiteSetUser()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _waiteRemovedUser?.Change(-1, -1);
            _waiteRemovedUser?.Dispose();
        });
        _waiteRemovedUser = null;
    }
    /// <summary>
    /// Clears the user flag, then runs the given step on the main thread after a one-shot 500 ms
    /// delay. It does nothing before SIP is initialized.
    /// </summary>
    protected void WaiteSetUser(string address, Action method)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPInitialized) return;
            // The user flag is cleared and any previous delayed step cancelled before the new one
            // is scheduled.
            RemovedUser();
            StopWaiteSetUser();
            _waiteRemovedUser = new Timer(obj =>
            {
                OnMainThread(method);
            }, null, 500, -1);

        });
    }
    /// <summary>
    /// With more than one enabled server, every server is probed with OPTIONS (CheckAllServers) and
    /// one is chosen from the answers. With a single server the connect event is raised directly.
    /// The ConnectToServer handler set here is cleared again in RegisterServer.
    /// </summary>
    public virtual void ConnectionAction(string domain)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Any conference is destroyed before a new connection is prepared.
            DestroyConference();
            // This handler answers the ConnectToServer event with a chosen address: it resets the
            // counter, waits 500 ms and then completes the connection.
            ConnectToServerAction = (address) =>
            {
                _countSetUser = 0;
                WaiteSetUser(address, () =>
                {
                    ConnectionToServerCompleted(address);
                });
            };
            if (RedundancyConnection.GetEnabledServers > 1)
            {
                WaiteSetUser(domain, () =>
                {
                    string serverIp;
                    if (SetUser(domain, out serverIp, () =>
                    {
                        ConnectionAction(domain);
                    }))
                    {
                        CheckAllServers();
                    }
                });
            }
            else
            {
                // With one server the event raised here reaches the handler set just above.
                EventManager.ConnectToServer?.Invoke(domain);
            }

        });
    }
    /// <summary>
    /// Arms a one-shot 15 s timer. If no register reply arrives by then, RegisterEventServer(null)
    /// runs on the main thread and is handled as a timeout.
    /// </summary>
    public void StartWaiteServerAnswer()
    {
        // The previous answer timer and the redundancy timers are stopped before the new one is
        // armed.
        StopWaiteServerAnswer();
        TryCatchMethod.ActionTryCatch(() =>
        {
            _waiteServerAnswer = new Timer(obj =>
            {
                OnMainThread(() =>
                {
                    RegisterEventServer(null);
                });
            }, null, 15000, -1);
        });
    }
    /// <summary>
    /// The removal list is stored only when the send returned a positive code, so the server answer
    /// for that code can be matched to it.
    /// </summary>
    void EventMessageRemove(Dictionary<int, int> removeList, Int64 extentionVal)
    {
        // An empty list does nothing.
        if (removeList.Count == 0) return;
        // The local removal list is saved even when the send failed.
        SaveRemoveMessages();
        if (extentionVal > 0)
        {
            var writeQueue = new MessageSendingStateType
            {
                ExtensionValue = extentionVal.ToString(),
                RequestId = 0,
                CurrentTypeMessage = SendingType.RemoveMessage
            };
            foreach (var item in removeList)
            {
                // Each chat id is copied with its message id, so the entry records exactly what
                // this request removed.
                writeQueue.RemoveMessages.Add(item.Key, item.Value);
            }
            AppData.MessageSendingState.Add(extentionVal, writeQueue);
        }
    }
    public void SendRemovedMessage()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentProtocolVersion >= 28)
            {
                SendRemovedMessage(AppData.RemoveMessages);
            }
        });
    }
    public virtual void SendRemovedMessage(Dictionary<int, int> removeList)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.CurrentProtocolVersion >= 28)
            {
                var extentionValue = "";
                if (removeList.Count == 0) return;
                // Example: entry 12 with value 40 gives
                // "extention=registerChanged\r\nregisterChat=i:12;am:40\r\n"; one registerChat
                // line is added per entry.
                var text = "extention=registerChanged\r\n";
                foreach (var item in removeList)
                {
                    text += GetRemoveChatInfo(item.Key.ToString(), item.Value);
                }
                Int64 extentionVal = SendMessageOutDialog(text, ref extentionValue);
                EventMessageRemove(removeList, extentionVal);
            }
        });
    }
    protected virtual void SaveRemoveMessages()
    {
    }
    public virtual void ConnectOk()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            AppData.InternetConnection = true;
            var message = "(Register data) Status:200";
            AddLog(message, LogsState.OK);
            RedundancyConnection.StartWaitePriority();
            HideUserDisabledDialog();
        });
    }
    public virtual void ConnectFailure(Int64 protocolVersion)
    {
        var text = "";
        // 0 is the code used when the version is below the minimum or the register retries ran
        // out.
        if (protocolVersion == 0)
        {
            text = "Current protocol version is not supported";
        }
        else
        {
            // Example: current 30 and server 27 give "Current protocol version:30  Server protocol
            // version:27", with two spaces between the parts.
            text = "Current protocol version:" + AppData.CurrentProtocolVersion.ToString() + "  Server protocol version:" + protocolVersion.ToString();
        }
        AddLog(text, LogsState.Diagnostic);
    }
    public void ConnectionTimeOut(int error)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var text = "Connection time out";
            AddLog(text, LogsState.Diagnostic);
            ConnectionFailure(error);
        });
    }
    public virtual void OnRegisterSuccess(string statusText, int statusCode, string sipMessage)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string text = "(Register success) Status:" + statusCode.ToString() + " " + statusText;
            AddLog(text, LogsState.OK);
            // The restoration handler is attached only after a successful register, so groups are
            // reconnected under a valid registration.
            ConnectionRestoredAction = ConnectionRestored;
            RedundancyConnection.StartWaitePriority();
        });
    }
    public virtual void SaveProfileType(bool tls, string profile = "", int index = -1)
    {

    }
    public virtual void OnRegisterFailure(string statusText, int statusCode, string sipMessage)
    {
        var text = "(Register failure) Status:" + statusCode.ToString() + " " + statusText;
        AddLog(text, LogsState.Diagnostic);
        // Stopping the answer timer keeps the 15 s timeout from reporting a second failure.
        StopWaiteServerAnswer();
    }
    /// <summary>
    /// More than 200 entries in memory triggers SaveLog before the new one is added. Exceptions are
    /// swallowed so logging never breaks the caller.
    /// </summary>
    public virtual void AddLog(string message, LogsState state)
    {
        try
        {
            // Empty messages and disabled levels return before anything is counted or saved.
            if (string.IsNullOrEmpty(message) || !LogEnable(state)) return;

            // The test is greater than 200, so SaveLog first runs when 201 entries are already
            // held.
            if (AppData.LogsInfo.Count > 200)
            {
                SaveLog();
            }
            message = message.Trim();
            var log = new LogsType()
            {
                Date = GetDataTimeNowStr(),
                Message = message,
                State = state,
            };
            // Listeners receive the entry before it is stored in LogsInfo.
            EventManager.NewLog?.Invoke(log);
            AppData.LogsInfo.Add(log);
        }
        catch
        {

        }
    }
    /// <summary>
    /// Tags with '-' and with '_' are listed separately because input is only lowercased, not
    /// normalised.
    /// </summary>
    public string GetLocalizeFull(string lang)
    {
        var result = string.Empty;
        switch (lang.ToLower())
        {
            // A Cyrillic spelling also maps to "ru".
            case "ру":
                result = "ru";
                break;
            case "ru":
                result = "ru";
                break;
            case "fr":
                result = "fr";
                break;
            case "fr_fr":
                result = "fr";
                break;
            case "pt":
                result = "pt";
                break;
            case "pt_pt":
                result = "pt";
                break;
            case "pt_br":
                result = "pt";
                break;
            case "es":
                result = "es";
                break;
            case "es_es":
                result = "es";
                break;
            case "ja":
                result = "ja";
                break;
            case "ja_ja":
                result = "ja";
                break;
            case "tr":
                result = "tr";
                break;
            case "tr_tr":
                result = "tr";
                break;
            case "zh-tw":
                result = "ch";
                break;
            case "zh_hk":
                result = "ch";
                break;
            case "zh_mo":
                result = "ch";
                break;
            case "zh-cn":
                result = "ch_simple";
                break;
            case "zh":
                result = "ch_simple";
                break;
            case "ch_simple":
                result = "ch_simple";
                break;
            case "ch":
                result = "ch_simple";
                break;
        }
        return result;
    }
    /// <summary>
    /// Tries the full tag first, then its first two letters. For example, "pt_BR" maps to "pt",
    /// while "de_DE" maps to "de", is not found, and falls back to "en".
    /// </summary>
    public virtual string GetLocalize(string lang = "en")
    {
        var reslang = "";
        TryCatchMethod.ActionTryCatch(() =>
        {
            reslang = GetLocalizeFull(lang);
            // Example: "fr_CA" is not listed, so its first two letters "fr" are tried next and
            // give "fr".
            if (string.IsNullOrEmpty(reslang) && lang.Length > 2)
            {
                lang = lang.Substring(0, 2).ToLowerInvariant();
                reslang = GetLocalizeFull(lang);
            }
            if (string.IsNullOrEmpty(reslang))
            {
                reslang = "en";
            }
        });
        return reslang;
    }
    /// <summary>
    /// With force=false a second Init is skipped once the controller is marked initialised.
    /// </summary>
    public void Init(bool force = true)
    {
        if (!force && AppData.MainControllerInited) return;
        // The base handlers are hooked before the controller handlers.
        InitEventBase();
        InitEventControllers();
    }
    /// <summary>
    /// 0 means no token, so a token whose hash is 0 is moved to 1. The server can then tell "no
    /// token" apart from "a token".
    /// </summary>
    public int HashValue
    {
        get
        {
            var hash = 0;
            if (string.IsNullOrEmpty(Token))
            {
                hash = 0;
            }
            else
            {
                hash = GetHash.StringToUint(Token);
                // for not send empty hash and no-token hash on server
                if (hash == 0)
                {
                    hash = 1;
                }
            }
            return hash;
        }
    }
    protected void StopWaiteConnect()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerWaiteConnect?.Change(-1, -1);
            _timerWaiteConnect?.Dispose();
        });
        _timerWaiteConnect = null;
    }
    /// <summary>
    /// Polls every 5 s until a connection is available and the server wait flag is clear, then
    /// reconnects once.
    /// </summary>
    public void WaiteConnect()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopWaiteConnect();
            _timerWaiteConnect = new Timer(obj =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {

                    if (AvailableConnection && !AppData.ServerWaiteState)
                    {
                        OnMainThread(() =>
                        {
                            Reconnect(true);
                        });

                    }
                    else
                    {
                        // Calling WaiteConnect again stops this timer and arms a new 5 s one.
                        WaiteConnect();
                    }
                });
            }, null, 5000, -1);
        });
    }
    /// <summary>
    /// Only runs for an account that needs registering. The request has the form
    /// "TRBOSOS;&lt;TYPE&gt;;&lt;value&gt;", where Phone maps to SMS and unknown types fall back to
    /// EMAIL.
    /// </summary>
    protected void AddedRegisterUser()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.RegisterInfo.Register)
            {
                return;
            }
            var code = GetRegisterCode;
            // The code sent is kept in SendRegister as well.
            AppData.RegisterInfo.SendRegister = code;
            var type = string.Empty;
            switch (AppData.RegisterInfo.CurrentRegisteType)
            {
                case RegisterActivatedType.Audio:
                    type = "AUDIO";
                    break;
                case RegisterActivatedType.EMail:
                    type = "EMAIL";
                    break;
                case RegisterActivatedType.Phone:
                    type = "SMS";
                    break;
                default:
                    type = "EMAIL";
                    break;
            }
            var request = "TRBOSOS;" + type + ";" + SipValueToEmail;
            // Both headers are attached to REGISTER with session -1.
            AddExtensionHeader(-1, "REGISTER", "registerRequest", request);
            AddExtensionHeader(-1, "REGISTER", "registerCode", code);
        });

    }
    /// <summary>
    /// With a token and a MESSAGE request, the hash is also updated on the REGISTER header. The
    /// full Push-Info adds provider and device id. Otherwise only the hash is sent. The header
    /// handle is kept so RemoveToken can drop it.
    /// </summary>
    protected void AddedToken(string method)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var headerText = string.Empty;

            // Each read of HashValue hashes the token again.
            if (HashValue < 0)
            {
                headerText = "hash=1;";
                headerText += "errorCode=" + 400 + ";";
                headerText += "errorText=”NO GPS" + ";";
            }
            else if (HashValue != 0 && AddedDeviceToken && method == "MESSAGE")
            {
                // Example: hash 1234, provider "P" and token "t" give
                // "hash=1234;provider=P;deviceId=\"t\";", while the REGISTER header is set to
                // "hash=1234".
                headerText = "hash=" + HashValue;
                ModifyHeaderValue(-1, "REGISTER", "Push-Info", headerText);
                headerText += ";";

                headerText += "provider=" + Provider + ";";
                headerText += "deviceId=" + "\"" + Token + "\"" + ";";
            }
            else
            {
                headerText = "hash=" + HashValue.ToString();
            }
            // The returned handle replaces any earlier one in _headerHash.
            _headerHash = AddExtensionHeader(-1, method, "Push-Info", headerText);
        });
    }
    public void RemoveToken()
    {
        RemoveHeaderValue(_headerHash);
        _headerHash = -1;
    }
    /// <summary>
    /// Uses the protocol version the server reported in an error reply and registers again with it.
    /// A null reply is ignored.
    /// </summary>
    protected void SetProtocol(RegisterServerType registerInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            if (registerInfo == null) return;
            AppData.CurrentProtocolVersion = (int)registerInfo.ProtocolVersion;
            MessageRegister();
        });
    }
    /// <summary>
    /// Retries the register every 2 s. After more than 90 attempts, about 180 s, it stops
    /// rescheduling and reports an unsupported protocol instead.
    /// </summary>
    public void WaiteMessageRegister()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Counted before the limit check, so the 91st consecutive call reports the failure
            // instead of rescheduling.
            _countReconnect++;
            if (_countReconnect > 90)
            {
                ConnectFailure(0);
            }
            else
            {
                StopWaiteMessageRegister();
                _waiteMessageRegister = new Timer(obj =>
                {
                    OnMainThread(MessageRegister);
                }, null, 2000, -1);
            }
        });
    }
    public void StopWaiteServerAnswer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _waiteServerAnswer?.Change(-1, -1);
            _waiteServerAnswer?.Dispose();
        });
        _waiteServerAnswer = null;
        // The redundancy timers stop together with the answer timer.
        RedundancyConnection.StopTimers();
    }
    public virtual void ExitToLogin()
    {
        AppData.RTTWaiteDispatcher = false;
        UnregisterEventBase();
        // Each stop has its own wrapper, so one failure does not skip the following stops.
        TryCatchMethod.ActionTryCatch(() => TimerReconnectServerStop());
        TryCatchMethod.ActionTryCatch(() => StopWaiteServerAnswer());
        TryCatchMethod.ActionTryCatch(() => StopWaiteConnect());
    }
    protected void StopTimerReconnect()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerReconnect?.Change(-1, -1);
            _timerReconnect?.Dispose();
        });
        _timerReconnect = null;
    }
    public void StartReconnect(bool full, int time = 3000)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerReconnect();
            _timerReconnect = new Timer(obj =>
            {
                OnMainThread(() =>
                {
                    Reconnect(full);
                });
            }, null, time, -1);
            // The problem indicator is shown at once, before the reconnect fires.
            InternetProblemShow(true);
        });
    }
    public void StopWaiteMessageRegister()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _waiteMessageRegister?.Change(-1, -1);
            _waiteMessageRegister?.Dispose();
        });
        _waiteMessageRegister = null;
    }
    protected void StopRefreshRegister()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {

            _timerRefreshRegister?.Change(-1, -1);
            _timerRefreshRegister?.Dispose();
        });
        _timerRefreshRegister = null;
    }
    /// <summary>
    /// The one-shot 1 s timer is cleared in its own callback, so each refresh needs a new call.
    /// Without registration it falls back to WaiteConnect.
    /// </summary>
    public void StartRefreshRegister()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPRegistered || !AppData.SIPInitialized)
            {
                WaiteConnect();
                return;
            }
            // A call while a refresh is pending does nothing, so calls within that second collapse
            // into one refresh.
            if (_timerRefreshRegister == null)
            {
                _timerRefreshRegister = new Timer(obj =>
                {
                    StopRefreshRegister();
                    OnMainThread(RefreshRegisterServer);
                }, null, 1000, -1);
            }
        });
    }
    public virtual void RegisterServer(int expires, int retryTimes)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The connect handler set by ConnectionAction is dropped, the redundancy timers are
            // stopped, and the register-user headers are added.
            ConnectToServerAction = null;
            RedundancyConnection.StopTimers();
            AddedRegisterUser();
        });
    }
    protected void StopAutoSaveLog()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerLog?.Change(-1, -1);
            _timerLog?.Dispose();
        });
        _timerLog = null;

    }
    /// <summary>
    /// Saves the log at once and then every 120 s.
    /// </summary>
    protected void AutoSaveLog()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopAutoSaveLog();
            _timerLog = new Timer(obj =>
            {
                OnMainThread(SaveLog);
            }, null, 0, 120000);
        });
    }
    protected void StopConnection()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _threadConnection?.Change(-1, -1);
            _threadConnection?.Dispose();
        });
        _threadConnection = null;
    }
    protected virtual void RemovedUser()
    {
        UserSetting = false;
    }
    /// <summary>
    /// Waits 2 s before connecting. If no connection is available by then, this is reported through
    /// the string overload, which maps to code 408.
    /// </summary>
    public virtual void ConnectToServer(string serverIp)
    {
        StopConnection();
        RemovedUser();
        // Each call replaces the previous pending connection timer.
        _threadConnection = new Timer(obj =>
        {
            OnMainThread(() =>
            {
                if (!AvailableConnection)
                {
                    ConnectionFailure(serverIp);
                }
                else
                {
                    ConnectionAction(serverIp);
                }
            });
        }, null, 2000, -1);
    }
    protected void CallAlertAnswer(RttStatus status, MessageKeyType messageKey, string reason)
    {
        WaiteCallAlertState(status, messageKey, reason);
    }
    /// <summary>
    /// Returns the status text. Rejected, not-delivered and delivered states also add a
    /// call-history entry.
    /// </summary>
    public virtual string WaiteCallAlertState(RttStatus success, MessageKeyType messageKey, string reason)
    {
        string text = string.Empty;
        switch (success)
        {
            case RttStatus.Sended:
                text = Localize.CurrentLanguage.Sent;
                break;
            // Queued gives no text and no history entry.
            case RttStatus.Queued:
                text = string.Empty;
                break;
            case RttStatus.Rejected:
                text = Localize.CurrentLanguage.TaskState_Rejected;
                AddRecentCall(messageKey, CallsEventType.rejected, RecentCallsEnum.rtt);
                break;
            case RttStatus.NotDelevered:
                text = Localize.CurrentLanguage.NotDelivered;
                AddRecentCall(messageKey, CallsEventType.error, RecentCallsEnum.rtt);
                break;
            // Accepted and any other status land here and are recorded as outgoing.
            default:
                text = Localize.CurrentLanguage.Text_Delivered;
                AddRecentCall(messageKey, CallsEventType.outgoing, RecentCallsEnum.rtt);
                break;
        }
        return text;
    }
    /// <summary>
    /// Each of these static setters unhooks the handler it stored before hooking the new one, so a
    /// handler is never added to an EventManager event twice. Passing null only unhooks. The
    /// backing fields are static, so every instance shares one subscription per event.
    /// </summary>
    protected static Action<long> ReceiveRTPAction
    {
        // The old handler is detached before the new one is attached and stored, and a null value
        // only detaches.
        set
        {
            if (_receiveRTPAction != null)
            {
                EventManager.ReceiveRTP -= _receiveRTPAction;
            }
            if (value != null)
            {
                EventManager.ReceiveRTP += value;
            }
            _receiveRTPAction = value;
        }
    }
    protected static Action CheckActiveTaskAction
    {
        set
        {
            if (_checkActiveTaskAction != null)
            {
                EventManager.CheckActiveTask -= _checkActiveTaskAction;
            }
            if (value != null)
            {
                EventManager.CheckActiveTask += value;
            }
            _checkActiveTaskAction = value;
        }
    }
    protected static Action PlayEndAction
    {
        set
        {
            if (_playEndAction != null)
            {
                EventManager.PlayEnd -= _playEndAction;
            }
            if (value != null)
            {
                EventManager.PlayEnd += value;
            }
            _playEndAction = value;
        }
    }
    protected static Action<string, int, bool> SaveProfileAction
    {
        set
        {
            if (_savePtofileAction != null)
            {
                EventManager.SavePtofile -= _savePtofileAction;
            }
            if (value != null)
            {
                EventManager.SavePtofile += value;
            }
            _savePtofileAction = value;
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
    protected static Action ReconnectAction
    {
        set
        {
            if (_reconnectAction != null)
            {
                EventManager.ReconnectEvent -= _reconnectAction;
            }
            if (value != null)
            {
                EventManager.ReconnectEvent += value;
            }
            _reconnectAction = value;
        }
    }
    protected static Action ClearHistoryMessageAction
    {
        set
        {
            if (_clearHistoryMessageAction != null)
            {
                EventManager.RegisterDataCompleted -= _clearHistoryMessageAction;
            }
            if (value != null)
            {
                EventManager.RegisterDataCompleted += value;
            }
            _clearHistoryMessageAction = value;
        }
    }
    /// <summary>
    /// This is the only per-instance wrapper. Its backing field is not static, so each instance
    /// tracks its own RemoveChat subscription.
    /// </summary>
    protected Action<string> RemoveChatIDAction
    {
        set
        {
            if (_removeChatIDAction != null)
            {
                EventManager.RemoveChat -= _removeChatIDAction;
            }
            if (value != null)
            {
                EventManager.RemoveChat += value;
            }
            _removeChatIDAction = value;
        }
    }
    protected static Action LocationRequestAction
    {
        set
        {
            if (_locationRequestAction != null)
            {
                EventManager.LocationRequest -= _locationRequestAction;
            }
            if (value != null)
            {
                EventManager.LocationRequest += value;
            }
            _locationRequestAction = value;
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
    protected static Action<string, string, int, string, TypeSwich, string, int, bool> ShowLocalPushAction
    {
        set
        {
            if (_showLocalPushAction != null)
            {
                EventManager.LocalPush -= _showLocalPushAction;
            }
            if (value != null)
            {
                EventManager.LocalPush += value;
            }
            _showLocalPushAction = value;
        }
    }
    /// <summary>
    /// Unregister, RegisterEventServer and MessageRegisterContent set this to null;
    /// MessageRegisterContent attaches RegisterEventServer only just before sending.
    /// </summary>
    public static Action<RegisterServerType> RegisterEvent
    {
        set
        {
            if (_registerEvent != null)
            {
                EventManager.RegisterEvent -= _registerEvent;
            }
            if (value != null)
            {
                EventManager.RegisterEvent += value;
            }
            _registerEvent = value;
        }
    }
    /// <summary>
    /// Set by ConnectionAction and cleared by RegisterServer.
    /// </summary>
    protected static Action<string> ConnectToServerAction
    {
        set
        {
            if (_connectToServer != null)
            {
                EventManager.ConnectToServer -= _connectToServer;
            }
            if (value != null)
            {
                EventManager.ConnectToServer += value;
            }
            _connectToServer = value;
        }
    }
    protected static Action SendAllOptionsAction
    {
        set
        {
            if (_sendAllOptionsAction != null)
            {
                EventManager.SendAllOptions -= _sendAllOptionsAction;
            }
            if (value != null)
            {
                EventManager.SendAllOptions += value;
            }
            _sendAllOptionsAction = value;
        }
    }
    protected static Action StopAllOptionsAction
    {
        set
        {
            if (_stopAllOptionsAction != null)
            {
                EventManager.StopAllOptionsAction -= _stopAllOptionsAction;
            }
            if (value != null)
            {
                EventManager.StopAllOptionsAction += value;
            }
            _stopAllOptionsAction = value;
        }
    }
    /// <summary>
    /// MessageRegisterContent binds SetProtocol here on every register attempt.
    /// </summary>
    protected static Action<RegisterServerType> RegisterErrorEvent
    {
        set
        {
            if (_registerErrorEvent != null)
            {
                EventManager.RegisterErrorEvent -= _registerErrorEvent;
            }
            if (value != null)
            {
                EventManager.RegisterErrorEvent += value;
            }
            _registerErrorEvent = value;
        }
    }
    /// <summary>
    /// Bound in OnRegisterSuccess and cleared in Unregister.
    /// </summary>
    protected static Action ConnectionRestoredAction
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
    protected static Action RemapBleAction
    {
        set
        {
            if (_remapBleAction != null)
            {
                EventManager.RemapBle -= _remapBleAction;
            }
            if (value != null)
            {
                EventManager.RemapBle += value;
            }
            _remapBleAction = value;
        }
    }
    protected static Action<ChangeRingtoneType> ChangeRingtoneAction
    {
        set
        {
            if (_changeRingtoneAction != null)
            {
                EventManager.ChangeRingtone -= _changeRingtoneAction;
            }
            if (value != null)
            {
                EventManager.ChangeRingtone += value;
            }
            _changeRingtoneAction = value;
        }
    }
    protected static Action ChangeKeyCodeAction
    {
        set
        {
            if (_changeKeyCode != null)
            {
                EventManager.ChangeKeyCode -= _changeKeyCode;
            }
            if (value != null)
            {
                EventManager.ChangeKeyCode += value;
            }
            _changeKeyCode = value;
        }
    }
    protected static Action ShowQrSettingsAction
    {
        set
        {
            if (_showQrSettingsAction != null)
            {
                EventManager.ShowQrSettings -= _showQrSettingsAction;
            }
            if (value != null)
            {
                EventManager.ShowQrSettings += value;
            }
            _showQrSettingsAction = value;
        }
    }
    protected static Action<bool> SaveSettingsAction
    {
        set
        {
            if (_saveSettingsAction != null)
            {
                EventManager.SaveSettings -= _saveSettingsAction;
            }
            if (value != null)
            {
                EventManager.SaveSettings += value;
            }
            _saveSettingsAction = value;
        }
    }
    protected static Action LoadSettingssAction
    {
        set
        {
            if (_loadSettingssAction != null)
            {
                EventManager.LoadSettings -= _loadSettingssAction;
            }
            if (value != null)
            {
                EventManager.LoadSettings += value;
            }
            _loadSettingssAction = value;
        }
    }
    protected static Action UserDisabled
    {
        set
        {
            if (_userDisabled != null)
            {
                EventManager.UserDisabled -= _userDisabled;
            }
            if (value != null)
            {
                EventManager.UserDisabled += value;
            }
            _userDisabled = value;
        }
    }
    protected static Action ScanQRSettingsAction
    {
        set
        {
            if (_scanQRSettingsAction != null)
            {
                EventManager.ScanQRSettings -= _scanQRSettingsAction;
            }
            if (value != null)
            {
                EventManager.ScanQRSettings += value;
            }
            _scanQRSettingsAction = value;
        }
    }
    protected static Action DeviceInfoAction
    {
        set
        {
            if (_deviceInfoAction != null)
            {
                EventManager.DeviceInfo -= _deviceInfoAction;
            }
            if (value != null)
            {
                EventManager.DeviceInfo += value;
            }
            _deviceInfoAction = value;
        }
    }
    protected static Action SaveLogAction
    {
        set
        {
            if (_saveLogAction != null)
            {
                EventManager.SaveLog -= _saveLogAction;
            }
            if (value != null)
            {
                EventManager.SaveLog += value;
            }
            _saveLogAction = value;
        }
    }
    protected static Action SendLogAction
    {
        set
        {
            if (_sendLogAction != null)
            {
                EventManager.SendLogs -= _sendLogAction;
            }
            if (value != null)
            {
                EventManager.SendLogs += value;
            }
            _sendLogAction = value;
        }
    }
    protected static Action<string, int, string> OnRegisterFailureAction
    {
        set
        {
            if (_onRegisterFailure != null)
            {
                EventManager.OnRegisterFailure -= _onRegisterFailure;
            }
            if (value != null)
            {
                EventManager.OnRegisterFailure += value;
            }
            _onRegisterFailure = value;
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
    protected static Action<string, LogsState> AddLogAction
    {
        set
        {
            if (_addLog != null)
            {
                EventManager.AddLog -= _addLog;
            }
            if (value != null)
            {
                EventManager.AddLog += value;
            }
            _addLog = value;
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
    protected static Action UpdateHomeGroup
    {
        set
        {
            if (_updateHomeGroup != null)
            {
                EventManager.UpdateHomeGroup -= _updateHomeGroup;
            }
            if (value != null)
            {
                EventManager.UpdateHomeGroup += value;
            }
            _updateHomeGroup = value;
        }
    }
    protected static Action UnregisterAction
    {
        set
        {
            if (_unregisterAction != null)
            {
                EventManager.UnregisterAction -= _unregisterAction;
            }
            if (value != null)
            {
                EventManager.UnregisterAction += value;
            }
            _unregisterAction = value;
        }
    }
    protected static Action ReconnectToServerAction
    {
        set
        {
            if (_reconnectToServerAction != null)
            {
                EventManager.ReconnectToServerAction -= _reconnectToServerAction;
            }
            if (value != null)
            {
                EventManager.ReconnectToServerAction += value;
            }
            _reconnectToServerAction = value;
        }
    }
    protected static Action<MessageKeyType, CallMode> StartRemovedMonitorAction
    {
        set
        {
            if (_startRemovedMonitor != null)
            {
                EventManager.StartRemovedMonitor -= _startRemovedMonitor;
            }
            if (value != null)
            {
                EventManager.StartRemovedMonitor += value;
            }
            _startRemovedMonitor = value;
        }
    }
    protected static Action<SourseConnect> AlarmAction
    {
        set
        {
            if (_alarmAction != null)
            {
                EventManager.AlarmAction -= _alarmAction;
            }
            if (value != null)
            {
                EventManager.AlarmAction += value;
            }
            _alarmAction = value;
        }
    }
    protected static Action<MessageKeyType> RemovedGroupAction
    {
        set
        {
            if (_removedGroupAction != null)
            {
                EventManager.RejectGroup -= _removedGroupAction;
            }
            if (value != null)
            {
                EventManager.RejectGroup += value;
            }
            _removedGroupAction = value;
        }
    }
    protected static Action<string, int, string> OnRegisterSuccessAction
    {
        set
        {
            if (_onRegisterSuccessAction != null)
            {
                EventManager.OnRegisterSuccess -= _onRegisterSuccessAction;
            }
            if (value != null)
            {
                EventManager.OnRegisterSuccess += value;
            }
            _onRegisterSuccessAction = value;
        }
    }
    /// <summary>
    /// Carries delivery answers to AlarmTypeAnswer; SendTypeAlarm also raises the event itself for
    /// a low-battery event with no battery text.
    /// </summary>
    protected static Action<bool, int, string, int, MessageKeyType> WaiteAlarmTypeStateAction
    {
        set
        {
            if (_waiteAlarmTypeState != null)
            {
                EventManager.WaiteAlarmTypeState -= _waiteAlarmTypeState;
            }
            if (value != null)
            {
                EventManager.WaiteAlarmTypeState += value;
            }
            _waiteAlarmTypeState = value;
        }
    }
    protected static Action<RttStatus, MessageKeyType, string> WaiteCallAlertStateAction
    {
        set
        {
            if (_waiteCallAlertStateAction != null)
            {
                EventManager.WaiteCallAlertState -= _waiteCallAlertStateAction;
            }
            if (value != null)
            {
                EventManager.WaiteCallAlertState += value;
            }
            _waiteCallAlertStateAction = value;
        }
    }
    protected static Action RefreshRegisterAction
    {
        set
        {
            if (_refreshRegisterAction != null)
            {
                EventManager.RefreshRegister -= _refreshRegisterAction;
            }
            if (value != null)
            {
                EventManager.RefreshRegister += value;
            }
            _refreshRegisterAction = value;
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
    protected static Action<string> SaveChatAction
    {
        set
        {
            if (_saveChat != null)
            {
                EventManager.SaveChat -= _saveChat;
            }
            if (value != null)
            {
                EventManager.SaveChat += value;
            }
            _saveChat = value;
        }
    }
    protected static Action<string, string> RemoveMessageAction
    {
        set
        {
            if (_removeMessageAction != null)
            {
                EventManager.RemoveMessage -= _removeMessageAction;
            }
            if (value != null)
            {
                EventManager.RemoveMessage += value;
            }
            _removeMessageAction = value;
        }
    }
    protected static Action<string, string> SaveMessageAction
    {
        set
        {
            if (_saveMessageAction != null)
            {
                EventManager.SaveMessage -= _saveMessageAction;
            }
            if (value != null)
            {
                EventManager.SaveMessage += value;
            }
            _saveMessageAction = value;
        }
    }
    protected static Action<string, List<string>> SaveMessagesAction
    {
        set
        {
            if (_saveMessagesAction != null)
            {
                EventManager.SaveMessages -= _saveMessagesAction;
            }
            if (value != null)
            {
                EventManager.SaveMessages += value;
            }
            _saveMessagesAction = value;
        }
    }
    protected static Action SendRemoveMessagesAction
    {
        set
        {
            if (_sendRemoveMessagesAction != null)
            {
                EventManager.SendRemoveMessages -= _sendRemoveMessagesAction;
            }
            if (value != null)
            {
                EventManager.SendRemoveMessages += value;
            }
            _sendRemoveMessagesAction = value;
        }
    }
    protected static Action<string> SaveAttachesStateAction
    {
        set
        {
            if (_saveAttachesStateAction != null)
            {
                EventManager.SaveAttachesState -= _saveAttachesStateAction;
            }
            if (value != null)
            {
                EventManager.SaveAttachesState += value;
            }
            _saveAttachesStateAction = value;
        }
    }
    protected static Action<MessageKeyType, string, TypeNotify> NotificationShowRecentAction
    {
        set
        {
            if (_notificationShowRecentAction != null)
            {
                EventManager.NotificationRecent -= _notificationShowRecentAction;
            }
            if (value != null)
            {
                EventManager.NotificationRecent += value;
            }
            _notificationShowRecentAction = value;
        }
    }
    protected static Action<MessageKeyType, string, MessageType, string> NotificationShowMessageAction
    {
        set
        {
            if (_notificationShowMessageAction != null)
            {
                EventManager.NotificationShowMessage -= _notificationShowMessageAction;
            }
            if (value != null)
            {
                EventManager.NotificationShowMessage += value;
            }
            _notificationShowMessageAction = value;
        }
    }
    protected static Action SaveRttAction
    {
        set
        {
            if (_saveRttAction != null)
            {
                EventManager.SaveRtt -= _saveRttAction;
            }
            if (value != null)
            {
                EventManager.SaveRtt += value;
            }
            _saveRttAction = value;
        }
    }
    protected static Action<string, string> NewTaskAction
    {
        set
        {
            if (_newTaskAction != null)
            {
                EventManager.NewTask -= _newTaskAction;
            }
            if (value != null)
            {
                EventManager.NewTask += value;
            }
            _newTaskAction = value;
        }
    }
    protected static Action<string, string> ChangedTaskAction
    {
        set
        {
            if (_changedTaskAction != null)
            {
                EventManager.ChangedTask -= _changedTaskAction;
            }
            if (value != null)
            {
                EventManager.ChangedTask += value;
            }
            _changedTaskAction = value;
        }
    }
    /// <summary>
    /// Set by OpenHome on a press and cleared by OpenPttWindowsEvent once the window opens.
    /// </summary>
    protected static Action<bool> PTTBOXOpenedAction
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
    public bool RTTClick()
    {
        var result = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            MessageKeyType mkt = null;
            // An open PTT session's target takes priority over the home group.
            if (AppData.PTTData.PttOpened)
            {
                mkt = AppData.GetPttMKT;
            }
            else if (!string.IsNullOrEmpty(AppData.HomeGroup) && AppData.GroupList.ContainsKey(AppData.HomeGroup))
            {
                mkt = new MessageKeyType
                {
                    UniqueKey = AppData.HomeGroup,
                    TypeUser = TypeSwich.Group,
                    UserName = AppData.GroupList[AppData.HomeGroup].UserName,
                    HomeGroup = false
                };
            }
            // Returns true only when the call alert was handed to SendCallAlert.
            if (mkt != null && AppData.HasRTT(mkt, false))
            {
                SendCallAlert(mkt, false);
                result = true;
            }
            else
            {
                // The error sound plays when there is no target or the target cannot take call
                // alerts.
                PlayErrorNotify();
            }
        });
        return result;
    }
    public void OpenPTT(MessageKeyType item)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Radios skip the unregistered check.
            if (item.TypeUser != TypeSwich.Radio && AppData.UnregisterStateByID(item.TypeUser, item.UniqueKey))
            {
                ShowDialogOk(Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
                return;
            }
            // error=true makes a missing group or dispatcher show the unavailable dialog instead
            // of opening.
            if (AppData.HasPtt(item))
            {
                OpenPTT("", true, "", item.TypeUser, item.UserName, item.UniqueKey, true);
            }
        });
    }
    public void OpenIncomingCall(MessageKeyType item, CallMode callMode)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // userOpen false runs the listener path with the given call mode.
            OpenPTT("", false, "", item.TypeUser, item.UserName, item.UniqueKey, true, mode: callMode);
        });
    }
    protected virtual void StopGroup()
    {
    }
    public void OpenCall(MessageKeyType item, bool video = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.UnregisterStateByID(item.TypeUser, item.UniqueKey))
            {
                ShowDialogOk(Localize.CurrentLanguage.Task_SorryThisActionIsUnavailable);
                return;
            }
            // Group activity is stopped before the call starts.
            StopGroup();
            // Do-not-disturb is cancelled for audio calls only.
            if (AppData.DontDist && !video)
            {
                CancelDND();
            }
            // Example: a radio target needs InitializeCall and PrivateFullDuplexCalls, while a SIP
            // target needs only PhoneCalls.
            if ((AppData.CurrentRegisterService.InitializeCall && AppData.CurrentRegisterService.PrivateFullDuplexCalls && item.TypeUser != TypeSwich.Sip) ||
                (AppData.CurrentRegisterService.PhoneCalls && item.TypeUser == TypeSwich.Sip))
            {
                OpenPTT("", true, "", item.TypeUser, item.UserName, item.UniqueKey, true, mode: video ? CallMode.videoCall : CallMode.duplex);
            }
        });
    }
    public void OpenMessage(MessageKeyType item)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.HasMessage(item))
            {
                // The chat id is stored before the message window opens.
                AppData.ChatControllerData.ChatId = AppData.FindChatId(item, true);
                OpenMessageWindows();
            }
        });
    }
    public void SendCallAlert(MessageKeyType messageKeyType, bool ptt = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (AppData.HasRTT(messageKeyType, ptt))
                SendWaitAlarm(() => RejectOutgoingCall(messageKeyType), SendingType.CallAlert);
            else
                PlayErrorNotify();
        });
    }
    protected virtual void OpenMessageWindows()
    {

    }
    protected virtual void HideCallAlertDialog()
    {

    }
    public virtual void OpenRTT(MessageKeyType item)
    {

    }
    /// <summary>
    /// The body is "registerChat=i:&lt;chat&gt;;a:y" or "a:n". Below protocol 28 nothing is sent
    /// and 0 is returned.
    /// </summary>
    public Int64 SetChatArchive(bool state, string chatId)
    {
        Int64 result = 0;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            var extentionValue = "";
            var text = "extention=registerChanged\r\n";
            text += "registerChat";
            text += "=";
            text += "i:" + chatId;
            text += ";";
            text += "a:";
            // Example: chat "7" with state false gives
            // "extention=registerChanged\r\nregisterChat=i:7;a:n\r\n".
            text += state ? "y" : "n\r\n";
            result = SendMessageOutDialog(text, ref extentionValue);
        }
        return result;
    }
    public Int64 SetChatMute(bool state, string chatId)
    {
        Int64 result = 0;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            var extentionValue = "";
            var text = "extention=registerChanged\r\n";
            text += "registerChat";
            text += "=";
            text += "i:" + chatId;
            text += ";";
            // Same layout as SetChatArchive, with the field "mu:".
            text += "mu:";
            text += state ? "y" : "n\r\n";
            result = SendMessageOutDialog(text, ref extentionValue);
        }
        return result;
    }

    /// <summary>
    /// The value after "p:" is 0 for unpinned or the pin position otherwise.
    /// </summary>
    public Int64 SetChatPin(int state, string chatId)
    {
        // Example: state 2 gives "registerChat=i:<chat>;p:2\r\n" after the extension line.
        Int64 result = 0;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            var extentionValue = "";
            var text = "extention=registerChanged\r\n";
            text += "registerChat";
            text += "=";
            text += "i:" + chatId;
            text += ";";
            text += "p:";
            text += state == 0 ? "0" : state.ToString() + "\r\n";
            result = SendMessageOutDialog(text, ref extentionValue);
        }
        return result;
    }
    /// <summary>
    /// Returns an empty string below protocol 28. RemoveChat then returns 1 without sending.
    /// </summary>
    protected string GetRemoveChatInfo(string chatId, int lmId)
    {
        var result = string.Empty;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            result += "registerChat";
            result += "=";
            result += "i:" + chatId;
            result += ";";
            result += "am:";
            result += lmId.ToString() + "\r\n";
        }
        return result;
    }
    public Int64 RemoveChat(string chatId, int lmId)
    {
        // Starts at 1, so older protocols report success without sending.
        Int64 result = 1;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            var extentionValue = "";
            var text = GetRemoveChatInfo(chatId, lmId);
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            text = "extention=registerChanged\r\n" + text;
            result = SendMessageOutDialog(text, ref extentionValue);
        }
        return result;
    }
    /// <summary>
    /// One-shot 2 s batch timer; null while no batch is pending.
    /// </summary>
    Timer _timerNotify;
    /// <summary>
    /// Pending read notices, message id mapped to its chat id; SendMessageState skips ids already
    /// present.
    /// </summary>
    Dictionary<string, string> MessageIds = new Dictionary<string, string>();
    /// <summary>
    /// From protocol 28, read notices are batched by a one-shot 2 s timer, and no second timer is
    /// started while one is pending. Older protocols process them at once.
    /// </summary>
    protected void StartTimerNotify()
    {
        if (MessageIds.Count == 0)
            return;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            if (_timerNotify == null)
            {
                _timerNotify = new Timer(obj =>
                {
                    SendMessageNotify();
                }, null, 2000, -1);
            }
        }
        else
        {
            SendMessageNotify();
        }
    }
    /// <summary>
    /// Compared with the running count, so the 31st id ends a batch.
    /// </summary>
    static int MaxSendCount = 30;
    /// <summary>
    /// Sends at most 31 message ids per request as a comma list. The remaining ids are picked up by
    /// the restart at the end. Below protocol 28 nothing is sent, and the code stays 1, so the
    /// messages are only marked read locally.
    /// </summary>
    public void SendMessageNotify()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string cimmaText = string.Empty;
            var count = 0;
            var listIds = new List<string>();
            foreach (var item in MessageIds.Keys)
            {
                cimmaText += item;
                listIds.Add(item);
                count++;
                // Example: with 40 pending ids, 31 are added before the loop stops, and the
                // remaining 9 wait for the restart below.
                if (count > MaxSendCount)
                {
                    break;
                }
                // A comma follows each id except the last pending one.
                if (count < MessageIds.Count)
                {
                    cimmaText += ",";
                }
            }
            Int64 extentionCode = 1;
            if (AppData.CurrentProtocolVersion >= 28)
            {
                var text = "extention=textMessageNotify\r\n";
                text += "notify=messageState\r\n";
                text += "messageId=" + cimmaText + "\r\n";
                text += "requestId=" + GetRequestID().ToString() + "\r\n";
                text += "state=Readed\r\n";
                var extentionValue = string.Empty;
                extentionCode = SendMessageOutDialog(text, ref extentionValue);
            }
            // Only a positive code counts as success here.
            if (extentionCode > 0)
            {
                string chatId = "";
                string lastChatId = "";
                // Each id is removed from the pending map and its chat's unread count is lowered.
                // UpdateChatID is raised once each time the chat changes and once for the last
                // chat, not once per message.
                foreach (var messageID in listIds)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        chatId = MessageIds[messageID];
                        MessageIds.Remove(messageID);
                        var mkt = AppData.GetChat(chatId);
                        if (mkt == null) return;
                        mkt.CountNewMessage--;
                        var message = mkt.GetMessage(messageID);
                        message.MessageState = MessageState.Read;
                        mkt.AddMessage(messageID, message, true);
                        EventManager.SaveMessage?.Invoke(chatId, messageID);
                        if (!string.IsNullOrEmpty(lastChatId) && !chatId.Equals(lastChatId))
                        {
                            EventManager.UpdateChatID?.Invoke(string.Empty, lastChatId);
                            lastChatId = string.Empty;
                        }
                        lastChatId = chatId;
                        EventManager.FileAsk?.Invoke(chatId, messageID);
                    });
                }
                if (!string.IsNullOrEmpty(lastChatId))
                {
                    EventManager.UpdateChatID?.Invoke(string.Empty, lastChatId);
                }
                // The timer is stopped first, so StartTimerNotify can arm a fresh one for the ids
                // that remain.
                StopTimerNotify();
                if (MessageIds.Count > 0)
                {
                    StartTimerNotify();
                }
            }
            else
            {
                // On failure the ids stay pending until the next SendMessageState call restarts
                // the timer.
                StopTimerNotify();
            }
        });
    }
    protected void StopTimerNotify()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timerNotify?.Change(-1, -1);
            _timerNotify?.Dispose();
            // Nulled inside the wrapper, which lets StartTimerNotify arm a new timer.
            _timerNotify = null;
        });
    }
    /// <summary>
    /// Sends one wildcard read notice for the whole chat. It does nothing, and returns 1, when the
    /// chat is unknown or has no unread messages. The local counters are cleared only after a
    /// successful send.
    /// </summary>
    public Int64 ReadAll(string chatId)
    {
        Int64 result = 1;
        if (AppData.CurrentProtocolVersion >= 28)
        {
            var mkt = AppData.GetChat(chatId);
            if (mkt == null || mkt.CountNewMessage == 0) { return result; }
            var text = "extention=textMessageNotify\r\n";
            text += "notify=messageState\r\n";
            text += "messageId=*\r\n";
            text += "chatId=" + chatId + "\r\n";
            text += "state=Readed\r\n";
            text += "requestId=" + GetRequestID().ToString() + "\r\n";
            var extentionValue = string.Empty;
            result = SendMessageOutDialog(text, ref extentionValue);
            // A non-negative code counts as success here.
            if (result >= 0)
            {
                mkt.CountNewMessage = 0;
                mkt.ReadAll();
            }
        }

        return result;
    }

    /// <summary>
    /// Duplicate message ids are ignored, so each id is reported only once.
    /// </summary>
    public void SendMessageState(string chatId, List<string> messageIds)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            foreach (var mesageId in messageIds)
            {
                if (!MessageIds.ContainsKey(mesageId))
                    MessageIds.Add(mesageId, chatId);
            }
            StartTimerNotify();
        });
    }
    #region Settings QR
    /// <summary>
    /// Settings lines have the form "&lt;numeric key&gt;=&lt;value&gt;\n". For example, a key whose
    /// enum value is 12 and the value "5" gives "12=5\n".
    /// </summary>
    public static string GetStr(SettingsValues key, SettingsValues values)
    {
        // The value is written as the enum member name through ToString, while the key is written
        // as its number.
        return (int)key + "=" + values.ToString() + '\n';
    }
    public static string GetStr(SettingsValues key, int values)
    {
        return (int)key + "=" + values.ToString() + '\n';
    }
    public static string GetStr(SettingsValues key, string values)
    {
        return (int)key + "=" + values + '\n';
    }
    /// <summary>
    /// The line is split on every '='. Key and value are the first two pieces, trimmed, so in
    /// "3=a=b" the value is "a". A line with no '=' has no second piece and throws.
    /// </summary>
    public static void ParceSettings(string input, out string key, out string val)
    {
        // Example: "4 = on" gives key "4" and value "on" after trimming.
        string[] data = input.Split('=');
        key = data[0].Trim();
        val = data[1].Trim();
    }
    #endregion
    /// <summary>
    /// Current camera id; CameraClick switches it between the ids from GetCamID.
    /// </summary>
    public int DeviceId = 1;
    public virtual int GetDeviceIDCount => 2;
    protected virtual void CameraClickAction(long sessionId)
    {
    }
    public virtual void SetCameraToFace()
    {
        DeviceId = GetFaceID();
    }
    public int GetFaceID()
    {
        return GetCamID(false);
    }
    public int GetBackID()
    {
        return GetCamID(true);
    }
    /// <summary>
    /// The base -1 is turned into 0 by CameraClick.
    /// </summary>
    public virtual int GetCamID(bool back)
    {
        return -1;
    }
    /// <summary>
    /// Switches between the front and back camera ids. A negative id from the platform becomes 0.
    /// </summary>
    public virtual bool CameraClick(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var newIndex = GetFaceID();
            // Example: front id 1 and back id 0: DeviceId 1 becomes 0, and DeviceId 0 becomes 1.
            if (DeviceId == newIndex)
            {
                newIndex = GetBackID();
            }
            DeviceId = newIndex;
            if (DeviceId < 0) DeviceId = 0;
        });
        return true;
    }
    protected DateTime _lastClickChangeCam = AppData.DataTimeNow;
    /// <summary>
    /// Each change steps the quality LD → SD → HD → LD. Other values change nothing.
    /// </summary>
    public virtual void SetCamSize(MessageKeyType mkt, StreamVideoQualityType actualStreamVideo, bool changeIndex = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // changeIndex false changes nothing.
            if (changeIndex)
            {
                switch (actualStreamVideo)
                {
                    case StreamVideoQualityType.LD:
                        SetStreamVideoValue(mkt, StreamVideoQualityType.SD);
                        break;
                    case StreamVideoQualityType.SD:
                        SetStreamVideoValue(mkt, StreamVideoQualityType.HD);
                        break;
                    case StreamVideoQualityType.HD:
                        SetStreamVideoValue(mkt, StreamVideoQualityType.LD);
                        break;
                    default:
                        return;
                }
            }
        });
    }
    public virtual void ChangeSessionVideoQuality(StreamVideoQualityType streamVideoQualityType, bool profile, long sessionId)
    {

    }
    /// <summary>
    /// Known lists are updated in place. Unknown users are added or updated in UnknownList. none is
    /// ignored.
    /// </summary>
    public virtual void SetStreamVideoValue(MessageKeyType mkt, StreamVideoQualityType value)
    {
        StreamVideoQualityType streamVideoValue = value;
        if (streamVideoValue == StreamVideoQualityType.none) return;
        TryCatchMethod.ActionTryCatch(() =>
        {
            var uniqueKey = mkt.UniqueKey;
            switch (mkt.TypeUser)
            {
                case TypeSwich.Dispatcher:
                    AppData.DispatcherList[uniqueKey].StreamVideoQuality = streamVideoValue;
                    break;
                case TypeSwich.TrbonetSystem:
                    AppData.DispatcherList[uniqueKey].StreamVideoQuality = streamVideoValue;
                    break;
                case TypeSwich.Radio:
                    AppData.RadioList[uniqueKey].StreamVideoQuality = streamVideoValue;
                    break;
                case TypeSwich.Group:
                    AppData.GroupList[uniqueKey].StreamVideoQuality = streamVideoValue;
                    break;
                default:
                    var radioType = new RadioType() { UserName = mkt.UserName, StreamVideoQuality = streamVideoValue };
                    // A new entry is added with the name and quality; an existing entry only gets
                    // its quality changed and keeps its name.
                    AppData.UnknownList.AddOrUpdate(uniqueKey, radioType,
                         (exKey, valueUnknown) =>
                         {
                             valueUnknown.StreamVideoQuality = streamVideoValue;
                             return valueUnknown;
                         });
                    break;

            }
        });
    }
    // Get
    public virtual StreamVideoQualityType GetStreamVideoValue(MessageKeyType mkt)
    {
        // none stays the result when the user is not in the matching list.
        StreamVideoQualityType streamVideoValue = StreamVideoQualityType.none;
        var uniqueKey = mkt.UniqueKey;
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (mkt.TypeUser)
            {
                case TypeSwich.Dispatcher:
                    if (!AppData.DispatcherList.ContainsKey(uniqueKey)) return;
                    streamVideoValue = AppData.DispatcherList[uniqueKey].StreamVideoQuality;
                    break;
                case TypeSwich.TrbonetSystem:
                    if (!AppData.DispatcherList.ContainsKey(uniqueKey)) return;
                    streamVideoValue = AppData.DispatcherList[uniqueKey].StreamVideoQuality;
                    break;
                case TypeSwich.Radio:
                    if (!AppData.RadioList.ContainsKey(uniqueKey)) return;
                    streamVideoValue = AppData.RadioList[uniqueKey].StreamVideoQuality;
                    break;
                case TypeSwich.Group:
                    if (!AppData.GroupList.ContainsKey(uniqueKey)) return;
                    streamVideoValue = AppData.GroupList[uniqueKey].StreamVideoQuality;
                    break;
                default:
                    if (AppData.UnknownList.ContainsKey(uniqueKey))
                        streamVideoValue = AppData.UnknownList[uniqueKey].StreamVideoQuality;
                    break;
            }
        });
        return streamVideoValue;
    }
}
