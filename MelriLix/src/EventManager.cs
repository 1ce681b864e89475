/*
 * Serves as an app-wide hub of named callbacks. Each public static Action field is a delegate slot
 * that one part of the app fills with handlers and another invokes with the listed argument types.
 * These are plain fields, not C# events, so any code can invoke them, replace every handler with
 * =, or clear them. Invoking a slot that holds no handler throws NullReferenceException, so
 * callers need a null check or ?.Invoke. RemoveAllAction empties only some slots, and the rest
 * keep whatever handlers were attached.
 */
using System;
using System.Collections.Generic;

public class EventManager
{
    /// <summary>
    /// Handlers are combined with += and removed with -=. A plain assignment drops every handler
    /// that other parts of the app attached.
    /// </summary>
    public static Action RegisterDataCompleted;
    public static Action<bool> AudioDeviceConnected;
    public static Action<bool,string> PlayerPlayState;
    public static Action<string,int> OnReceiveSPPEvent;
    public static Action<string,int> OnReceiveServiceEvent;
    public static Action<int,string> OnReceiveDataBattery;
    public static Action<string> OnWatchSystems;
    public static Action<string> OnWatchStatistics;
    public static Action<string> OnWatchAlarms;
    /// <summary>
    /// OnRegisterFailure and OnRegisterSuccess have the same (string, int, string) shape, so a
    /// method with that signature fits either slot and the compiler cannot catch a mix-up.
    /// </summary>
    public static Action<string,int,string> OnRegisterFailure;
    public static Action<string,int,string> OnRegisterSuccess;
    public static Action ConnectionProblem;
    public static Action LocationRequest;
    public static Action<long> ReceiveRTP;
    public static Action CheckActiveTask;
    public static Action<string,LWStateType> LWTick;
    public static Action<bool> VolumeEvent;
    public static Action<bool> ChannelEvent;
    public static Action RTTEvent;
    public static Action PlayBackRecordsEvent;
    public static Action<SignalType,GsmType> GsmSignal;
    public static Action<SignalType> WifiSignal;
    public static Action ConnectionRestored;
    public static Action UnregisterAction;
    public static Action ReconnectToServerAction;
    public static Action<string, int, bool> SavePtofile;
    public static Action<string> ProfileNameChanged;
    public static Action<string> ConnectToServer;
    public static Action  SendAllOptions;
    public static Action  StopAllOptionsAction;
    public static Action ReconnectEvent;
    public static Action UpdateNightMode;
    public static Action UpdateSortedGroup;
    public static Action Check;
    public static Action  SendLogs;
    public static Action SaveLog;
    public static Action  DeviceInfo;
    public static Action ShowQrSettings;
    public static Action<bool> SaveSettings;
    public static Action LoadSettings;
    public static Action ScanQRSettings;
    public static Action OpenSettings;
    public static Action ChangeKeyCode;
    public static Action<ChangeRingtoneType> ChangeRingtone;
    public static Action RemapBle;
    public static Action<string> SPPButtonClick;
    public static Action<int, int> BleButtonClick;
    public static Action<int> BatteryEvent;
    public static Action<int> BatteryLevel;
    /// <summary>
    /// The parameters of multi-argument slots such as this eight-argument one are unnamed, so
    /// publisher and subscribers must agree on the meaning of each position. Swapping two string or
    /// int arguments still compiles.
    /// </summary>
    public static Action<string, string, int, string, TypeSwich,string, int, bool> LocalPush;
    public static Action<string> RegisterUserSuccess;
    public static Action UserDisabled;
    public static Action  VolumeClick;
    public static Action  HomeKey;
    public static Action  RecentApp;
    public static Action<bool> MediaSessionStateChanged;
    public static Action  AddRecentCalls;
    public static Action OpenApp;
    public static Action  PowerOn;
    public static Action<long> ExpiredTime;
    public static Action PlayEnd;
    public static Action Vibrate;
    
    public static Action<AlarmEventType> PlayFail;
    public static Action<AlarmEventType> CancelAlarmEvent;
    public static Action<string> TalkStateEvent;
    public static Action<string,string> PTTInfoEvent;
    public static Action<DataSessionType,string,OpenFileResultType> AddDataDownloadAction;
    public static Action<bool> AlarmChanged;
    public static Action<RegisterServerType> RegisterEvent;
    public static Action<RegisterServerType> ConfigChanged;
    public static Action<RegisterServerType> RegisterErrorEvent;
    public static Action<string, string> EventAlarm;
    /// <summary>
    /// When several handlers are attached, they run in the order they were added. If one throws,
    /// the ones after it do not run for that call.
    /// </summary>
    public static Action<string,string,MessageKeyType> EventUserAlarm;
    public static Action InternetProblemHide;
    public static Action<string,string> HomeNotificationInfoEvent;
    public static Action<string> HomeNotificationEvent;
    public static Action<string, string> GroupInfoEvent;
    public static Action<string, string, string> WriteUserInfo;
    public static Action<string, string, string> UpdateMessageID;
    public static Action<string, string> UpdateChatID;
    public static Action<string> RemoveChat;
    public static Action<long,string, int> InviteFailure;
    public static Action<long> OnInviteIncomingEvent;
    public static Action<long> InviteConnected;
    public static Action<string,LogsState> AddLog;
    public static Action<MessageKeyType> AddDispatcherAction;
    public static Action<MessageKeyType> AddRadioAction;
    public static Action<MessageKeyType> AddGroupAction;
    public static Action<MessageKeyType> RejectGroup;

    public static Action<int> SetHomeGroupChannel;
    
    public static Action<int,string> QueuedNumber;
    
    public static Action SaveRtt;

    /// <summary>
    /// The List variants pass the list reference, so a handler that changes the list changes it for
    /// later handlers and for the caller.
    /// </summary>
    public static Action<List<string>> AddGroupActionList;
    public static Action<List<string>> AddRadioActionList;
    public static Action<List<string>> AddDispatcherActionList;
    public static Action<bool, int, string, int, MessageKeyType> WaiteAlarmTypeState;
    public static Action SaveRemoveMessages;
    public static Action<MessageKeyType, CallMode> StartRemovedMonitor;
    public static Action<SourseConnect> AlarmAction;
    public static Action<RttStatus, MessageKeyType,string> WaiteCallAlertState;
    public static Action RefreshRegister;
    /// <summary>
    /// The List&lt;int&gt; argument is also shared by reference with every handler.
    /// </summary>
    public static Action<string,List<int>,string> NewMessageRange;
    public static Action<string,string> NewMessage;
    
    public static Action<bool, PTTModeType> PTTHardButtonEvent;
    public static Action<long> OnInviteClosedEvent;
    public static Action<long,long,string,int> OnSendMessageFailureEvent;
    public static Action<long,long> OnSendMessageSuccessEvent;
    public static Action<string,string> SaveMessage;
    public static Action<string,List<string>> SaveMessages;
    public static Action<string,string> RemoveMessage;
    public static Action SendRemoveMessages;
    public static Action<string> SaveChat;
    public static Action<string> SaveAttachesState;
    public static Action<MessageKeyType, string, MessageType, string> NotificationShowMessage;
    public static Action<MessageKeyType, string,TypeNotify> NotificationRecent;
    public static Action<string, string> NewTask;
    public static Action<string, string> ChangedTask;
    public static Action<bool> PTTBOXOpened;
    public static Action AlarmClosed;
    public static Action ReachabilityChanged;
    public static Action WarningTrbo;
    public static Action DidEnterBackground;
    public static Action VolumeChanged;
    public static Action OpenPttWindowEvent;
    public static Action NewJobStatus;
    public static Action ButtonBackClick;
    public static Action ButtonAcceptClick;
    public static Action ButtonCloseClick;
    public static Action SOSHardButtonEvent;
    public static Action<OpenFileResultType> RecorderEvent;
    public static Action<MessageKeyType> DuplexAnsweredCall;
    /// <summary>
    /// Five positional arguments, two of them long, make the order between invoker and handlers
    /// easy to confuse.
    /// </summary>
    public static Action<VoiceCallType, MessageKeyType, long, long, bool> VoiceCallEvent;
    public static Action  AlarmAlertWindowOpend;
    public static Action<PhoneCall> PhoneCallEvent;
    public static Action<StreamVideoQualityType,bool, long> ChangeSessionVideoQuality;
    public static Action<long> ChangeSessionCamera;

    public static Action<string, bool> BeaconUIDEvent;
    public static Action<BeaconHardware, bool> BeaconState;
    public static Action<bool> LocationModule;

    public static Action BeaconServiceConnect;
    
    public static Action<string> UpdateBeacon;

    public static Action UpdateLanguage;
    public static Action<string> UploadUpdateState;
    public static Action<MessageKeyType> UpdateMessageInfo;

    public static Action<string,long> OutputCallID;
    public static Action<List<OpenFileResultType>> ActivityResultOk;
    public static Action ActivityResultCancel;
    public static Action UpdateStateNotify;
    
    public static Action<TaskType,bool> OnSendJobEvent;
    public static Action<LogsType> NewLog;
    public static Action<bool> ShowLog;
    public static Action UpdateNavBar;
    public static Action<bool> MicPermision;
    public static Action<string> MessageTrying;
    public static Action<string> RepeatSession;
    /// <summary>
    /// OpendSession through CloseSession carry session data by position. The LostDataType lists and
    /// the byte array are passed by reference, not copied.
    /// </summary>
    public static Action<string, string, string, string, int> OpendSession;
    public static Action<string, List<LostDataType>> UploadSession;
    public static Action<string, List<LostDataType>, long, uint> FinishSession;
    public static Action<string,string> CanceledSession;
    public static Action<string, byte[]> CloseSession;
    public static Action DontDisturbState;
    public static Action<int,LWStateType> LWAction;
    public static Action ManDownState;
    public static Action ShakeState;
    public static Action UpdateTable;
    public static Action NoMovementsState;
    public static Action GPSAction;
    public static Action<string, FileStateType> UploadDownloadEvent;
    public static Action<string, string, string> AlarmInfoEvent;
    public static Action<int> ChannelChangedEvent;
    public static Action ShowAppOnLockScreenyChanged;
    public static Action<bool> CamPermision;
    public static Action UpdateCountersTask;
    public static Action KeycodeSure;
    public static Action<bool> LocationPermissionAction;
    public static Action<string, string, long,string,int> DownloadSession;
    public static Action UpdateHomeGroup;
    public static Action<string> UpdateListener;
    public static Action<string,string> FileAsk;
    public static Action<string,string> MessageAsk;
    public static Action<string> UploadUpdateNotification;
    /// <summary>
    /// Sets the listed slots to null, dropping all their handlers at once. Slots not named here,
    /// such as RegisterDataCompleted, LocalPush or the session slots, keep their handlers. After
    /// this, invoking a cleared slot without a null check throws.
    /// </summary>
    public static void RemoveAllAction()
    {
        VolumeChanged=null;
        RefreshRegister=null;
        DidEnterBackground = null;
        OpenPttWindowEvent = null;
        NewTask = null;
        ChangedTask = null;
        NewJobStatus = null;
        NewMessage = null;


        // The single-item add actions and their List variants below are cleared together, so
        // neither kind keeps handlers.
        RejectGroup = null;
        AddGroupAction = null;
        AddRadioAction = null;
        AddDispatcherAction = null;
        StartRemovedMonitor = null;

        AddRadioActionList = null;
        AddGroupActionList = null;
        AddDispatcherActionList = null;

        AlarmAction = null;
        PTTHardButtonEvent = null;
        SOSHardButtonEvent = null;

        NotificationShowMessage = null;
        WarningTrbo = null;   

        WaiteCallAlertState = null;

        // After clearing, call and message results raised later reach no handler until new
        // handlers are attached.
        OnInviteClosedEvent = null;
        InviteFailure = null;
        OnSendMessageSuccessEvent = null;
        VoiceCallEvent = null;
        OnSendMessageFailureEvent = null;
        OnInviteIncomingEvent = null;         
        InviteConnected = null;
        PhoneCallEvent = null;
        AlarmAlertWindowOpend = null;

        ConnectionProblem = null;
        ConnectionRestored = null;

        // A slot added to this class is reset here only if a line for it is added to this method.
        UpdateLanguage = null;
        UpdateMessageInfo = null;

        OutputCallID = null;
        ActivityResultOk = null;
        ActivityResultCancel = null;
        ConfigChanged = null;

        OnSendJobEvent = null;
        NewLog = null;
        ShowLog = null;
        UpdateNavBar = null;

        MicPermision = null;

        UpdateHomeGroup = null;
        UpdateListener = null;

    }
}
