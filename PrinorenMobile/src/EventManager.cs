/*
 * A static hub of Action delegates that lets parts of the app publish and subscribe to events such
 * as registration, invites, messages, alarms, jobs, beacons, file sessions and permission changes
 * without referencing each other. Subscribers attach with += and raisers invoke the field; because
 * the fields are static, every subscriber is shared app-wide and stays attached until removed.
 * RemoveAllAction resets only part of them to null. The file also holds small data classes for
 * opened files, message attachments and log entries.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Each field is a public static delegate, not an event, so any code can invoke it or overwrite it
/// with =, which drops every other subscriber; invoking one that is null throws
/// NullReferenceException, so raisers must check it or use ?.Invoke.
/// </summary>
public class EventManager
{
    public static Action<string, int, string> OnRegisterFailure;
    public static Action<string, int, string> OnRegisterSuccess;

    public static Action ConnectionProblem;
    public static Action ConnectionRestored;

    public static Action UnregisterAction;
    public static Action ReconnectEvent;

    public static Action<RegisterServerType> RegisterEvent;

    public static Action<RegisterServerType> ConfigChanged;
    public static Action<RegisterServerType> RegisterErrorEvent;

    public static Action<long, string, int> InviteFailure;
    public static Action OnInviteIncomingEvent;
    public static Action<long> InviteConnected;

    public static Action<MessageKeyType> AddDispatcherAction;
    public static Action<MessageKeyType> AddRadioAction;
    public static Action<MessageKeyType> AddGroupAction;
    public static Action<MessageKeyType> RemovedGroupAction;
    public static Action<List<string>> AddGroupActionList;
    public static Action<List<string>> AddRadioActionList;
    public static Action<List<string>> AddDispatcherActionList;
    public static Action<MessageKeyType> StartRemovedMonitor;

    /// <summary>
    /// AlarmAction and CallAlertAction share one seven-parameter signature, so a single handler
    /// method can be attached to both.
    /// </summary>
    public static Action<string, string, TypeSwich, string, string, TypeSwich, string> AlarmAction;
    public static Action<string, string, TypeSwich, string, string, TypeSwich, string> CallAlertAction;
    public static Action<bool> WaiteAlarmState;
    public static Action<bool> WaiteCallAlertState;

    public static Action RefreshRegister;
    public static Action<MessageKeyType, MessageType, int, bool> NewMessage;
    public static Action<bool> PTTHardButtonEvent;

    public static Action<long> OnInviteClosedEvent;
    public static Action<long, long, string, int> OnSendMessageFailureEvent;
    public static Action<long, long> OnSendMessageSuccessEvent;

    public static Action<string, MessageType, int, bool> SaveMessage;
    public static Action SaveAttachesState;
    public static Action<MessageKeyType, MessageType, string> NotificationShowMessage;

    public static Action<string, string> NewTask;
    public static Action<string, string> ChangedTask;
    public static Action AddCountNewTask;
    public static Action RemoveCountNewTask;
    public static Action<bool> PTTBOXOpened;

    public static Action ReachabilityChanged;

    public static Action<string> ParseAction;
    public static Action WarningTrbo;
    public static Action DidEnterBackground;
    public static Action VolumeChanged;
    public static Action OpenPttWindowEvent;
    public static Action NewJobStatus;
    public static Action SOSHardButtonEvent;
    public static Action<bool, MessageKeyType, long, long> VoiceCallEvent;
    public static Action AlarmAlertWindowOpend;
    public static Action<PhoneCall> PhoneCallEvent;

    public static Action<string, bool> BeaconUIDEvent;
    public static Action<BeaconHardware, bool> BeaconState;
    public static Action BeaconServiceConnect;

    public static Action<string> UpdateBeacon;

    public static Action UpdateLanguage;

    public static Action<string> UploadUpdateState;
    public static Action<MessageKeyType> UpdateMessageInfo;

    public static Action<string, long> OutputCallID;

    public static Action<List<OpenFileResultType>> ActivityResultOk;
    public static Action ActivityResultCancel;

    public static Action UpdateStateNotify;

    public static Action<TaskType, bool, JobStateType> OnSendJobEvent;

    public static Action NotificationNewEvent;

    public static Action<LogsType> NewLog;
    public static Action<bool> ShowLog;


    public static Action UpdateNavBar;

    public static Action<bool> MicPermision;

    /// <summary>
    /// The session delegates from RepeatSession to CloseSession, and DownloadSession below, are not
    /// cleared by RemoveAllAction, so their subscribers survive that reset.
    /// </summary>
    public static Action<string> RepeatSession;
    public static Action<string, string, string> OpendSession;
    public static Action<string> UploadSession;
    public static Action<string, List<LostDataType>, long> FinishSession;
    public static Action<string, string> CanceledSession;
    public static Action<string> CloseSession;

    public static Action DontDisturmState;
    public static Action<bool> ChannelChangedEvent;

    public static Action ShowAppOnLockScreenyChanged;

    public static Action<bool> CamPermision;

    public static Action UpdateCounters;

    public static Action<int> RemoveMessageByIndex;

    public static Action KeycodeSure;

    public static Action<bool> LocationPermissionAction;

    public static Action<string, string, long> DownloadSession;

    public static Action UpdateHomeGroup;

    public static Action<long, int> MessageAsk;

    public static Action<string> UploadUpdateNotification;

    /// <summary>
    /// Sets most delegates to null, detaching all their subscribers at once. It leaves these
    /// untouched: OnRegisterFailure, OnRegisterSuccess, UnregisterAction, ReconnectEvent,
    /// RegisterErrorEvent, SaveMessage, SaveAttachesState, PTTBOXOpened, ParseAction, the four
    /// beacon delegates, UploadUpdateState, the session delegates, DontDisturmState,
    /// ChannelChangedEvent, ShowAppOnLockScreenyChanged, CamPermision, UpdateCounters,
    /// RemoveMessageByIndex, KeycodeSure, LocationPermissionAction, DownloadSession, MessageAsk and
    /// UploadUpdateNotification. After it runs, raising a cleared delegate without a null check
    /// throws.
    /// </summary>
    public static void RemoveAllAction()
    {

        // Assigning null removes every handler, whoever added it; code that still needs these
        // events afterwards must subscribe again.
        VolumeChanged = null;

        RefreshRegister = null;
        DidEnterBackground = null;
        OpenPttWindowEvent = null;
        NewTask = null;
        ChangedTask = null;
        NewJobStatus = null;
        RegisterEvent = null;
        NewMessage = null;
        RemovedGroupAction = null;
        AddGroupAction = null;
        AddRadioAction = null;
        AddDispatcherAction = null;
        StartRemovedMonitor = null;
        AddRadioActionList = null;
        AddGroupActionList = null;
        AddDispatcherActionList = null;
        AlarmAction = null;
        CallAlertAction = null;
        PTTHardButtonEvent = null;
        SOSHardButtonEvent = null;
        AddCountNewTask = null;
        RemoveCountNewTask = null;
        NotificationShowMessage = null;
        WarningTrbo = null;

        WaiteAlarmState = null;
        WaiteCallAlertState = null;

        ReachabilityChanged = null;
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

        UpdateLanguage = null;

        UpdateMessageInfo = null;

        OutputCallID = null;

        ActivityResultOk = null;
        ActivityResultCancel = null;

        ConfigChanged = null;

        UpdateStateNotify = null;
        OnSendJobEvent = null;

        NotificationNewEvent = null;

        NewLog = null;
        ShowLog = null;

        UpdateNavBar = null;

        MicPermision = null;

        UpdateHomeGroup = null;

    }
}

/// <summary>
/// Describes one chosen file; lists of these reach subscribers through ActivityResultOk.
/// </summary>
public class OpenFileResultType
{
    public OpenFileType CurrentFileType;
    public long Size;
    public string Path;
    public string UUID;
    public long RequetId;
}

/// <summary>
/// Pairs a file with the message it belongs to, its attachment purpose and the transfer direction
/// given by DataSessionType.
/// </summary>
public class AttachMessage
{
    public OpenFileResultType CurrentFile;
    public string MessageId;
    public FileAttachmentType CurrentAttType;
    public DataSessionType DataType;
}

/// <summary>
/// One log entry as carried by NewLog; Date is kept as a string and is not parsed here.
/// </summary>
public class LogsType
{
    public string Date;
    public string Message;
    public LogsState State;
}
