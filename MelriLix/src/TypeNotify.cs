/// <summary>
/// Notification kinds cluster by thousands: 1001–1002 messages and recent calls, 2001, 3001 and
/// 4001 single kinds, 5001–5014 calls, timers and alarm variants, 6001–6003 group calls and errors,
/// 7001–7005 transfers, then 8001 and 9001. The 9101–9135 block holds priorities and call or chat
/// states. Six names there alias earlier members; for example, Chat and NewMessage equal Message
/// (1001) and Task equals Job (4001). This leaves 9124, 9128, 9130 and 9133 unnamed. None takes the
/// implicit 0.
/// </summary>
public enum TypeNotify
{
    None,
    Message = 1001,
    RecentCalls = 1002,
    Alarm = 2001,
    CallAlert = 3001,
    Job = 4001,
    Call = 5001,
    EndCall = 5002,
    CheckinTimer = 5003,
    AlarmEmg = 5004,
    AlarmFAid = 5005,
    AlarmFire = 5006,
    AlarmPolice = 5007,
    AlarmLW = 5008,
    RTT = 5009,
    AlarmShake = 5010,
    AlarmManDown = 5011,
    AlarmNoMovements = 5012,
    AlarmLowBattery = 5013,
    AllNotification = 5014,

    GroupCall = 6001,
    HomeGroup = 6002,
    Error = 6003,

    DownloadUpload = 7001,
    Downloading = 7004,
    Waiting = 7005,

    ConnectionProblem = 8001,
    AppTerminate = 9001,


    HightPriority = 9101,
    MediumPriority = 9102,
    LowPriority = 9103,
    PreAlarm = 9104,
    AddToConferenceTimeOut = 9105,
    AlaramError = 9106,
    AlertCallPop = 9107,
    AttNameCancel = 9108,
    AttNameVerify = 9109,
    AttNameWait = 9110,
    AutoAnswerError = 9111,
    CallBusy = 9112,
    CallConnecting = 9113,
    CallExtension = 9114,
    CallFailed = 9115,
    CallHold = 9116,
    CallIncoming = 9117,
    CallMissed = 9118,
    CallOutgoing = 9119,
    CallRejected = 9120,
    CallRinging = 9121,
    CallerDisconnch = 9122,
    Info = 9123,
    MandownDetect = PreAlarm,
    MessageOther = 9125,
    SosMessage = 9126,
    ALERT = 9127,
    Chat = Message,
    IncomingChat = 9129,
    IncomingGroupCall = GroupCall,
    IncomingPrivateCall = 9131,
    MissedChat = 9132,
    NewMessage = Message,
    Notify = 9134,
    OutgoingPrivateCall = 9135,
    SendTaskUpdate = Job,
    Task = Job


}
