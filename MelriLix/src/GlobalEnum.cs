/// <summary>
/// Тип приложения
/// </summary>
public enum AppType
{
    /// <summary>Обычный пользователь</summary>
    MobileClient = 1,

    /// <summary>SOS</summary>
    SOS = 2,
    /// <summary>
    /// Value 3 is used for the watch client.
    /// </summary>
    WatchClient = 3,
    AppLako = 4,
    TRBO_SOS = SOS,
    Prinoren = 6
}

/// <summary>
/// Набор клавиш которые остаются всегда активными
/// </summary>
public enum ButtonType
{
    /// <summary>
    /// The explicit values are numeric codes. Renumbering changes what stored or exchanged values
    /// map to.
    /// </summary>
    PTTDown = 0,
    PTTUp = 1,
    Alarm = 2,
    ChannelUp = 3,
    ChannelDown = 4,
    RTT = 5,
    PlayBackRecords = 6,
    None = 7,
    Unknown = 8,
    Button = PTTDown,
    CH_NEXT = ChannelUp,
    CH_PREV = ChannelDown,
    PTT = PTTDown,
    Pressed = PTTUp,
    Ptt = PTTDown,
    RELEACE = PTTUp,
    SOS = Alarm,
    no_action = None,
    MAN_DOWN = 18,
    PTT_X = 19,
    Up = ChannelUp,
    Down = ChannelDown,
    RecentsPTT = PlayBackRecords,
    HardButton0 = PTTDown,
    HardButton1 = PTTUp,
    HardButtonAlarm = Alarm,
    HardButtonChannelUp = ChannelUp,
    HardButtonChannelDown = ChannelDown,
    HardButtonRtt = RTT,
    HardButtonPlayBack = PlayBackRecords,
    HardButtonNone = None,
    Playback = PlayBackRecords,
    ChUp = ChannelUp,
    ChDown = ChannelDown,
    PhoneCall = 34
}


/// <summary>
/// Тип кнопки на устройсве
/// </summary>
public enum ButtonTypeState
{
    CancelListener = 0,
    PTT = 1,
    Listener = 2,
    Disable = 3,
    Talk = 4,
    Connection = 5,
    MicrofoneOff = 6,
    Error = 7,
    CancelTalk = 8,
    None = 9,
    Waiting = 10,
    LoadingInvite = 11,
    connected_success = 12
}

public enum CallsEventType
{
    incoming = 1,
    outgoing = 2,
    missing = 3,
    error = 4,
    cancell = 5,
    rejected = 6,
    cancellTimer = 7,
    noanswered = 8,
    none = 9,
    calling = 10,
    Responding = calling,
    Me = 12,
    RealtimeText = 13,
    Dispatcher = 14,
    FastVideo = 15
}

/// <summary>
/// Состояние файла в сессии
/// </summary>
public enum FileStateType
{
    /// <summary>
    /// The values start at 7 and skip 19, so they cannot be used as a zero-based index.
    /// </summary>
    Waiting = 7,
    Aborted = 8,
    Failure = 9,
    Uploaded = 10,
    Downloaded = 11,
    Downloading = 12,
    NeedDownload = 13,
    FailureDownload = 14,
    FailureCreateFile = 15,
    Uploading = 16,
    Processing = 17,
    NotExist = 18,
    CheckState = 20,
    WaitingUpload = 21,
    Upload = 22,
    Exists = 23,
    NeedPrew = 24,
    Completed = 25,
    Error = Failure,
    Retry = 27,
    BigFileReady = Downloaded,
    CloudReady = NeedDownload,
    Download = Downloading,
    ErrorDownload = FailureDownload,
    ErrorUpload = Failure,
    FILE_ERROR_SEND_REQUEST = 33,
    FILE_WAIT_TRANSFER = Waiting,
    GetInfo = 35,
    PreviewDownload = 36,
    PreviewReady = 37,
    ResendUpload = 38,
    Undefined = 39
}

/// <summary>
/// Состояние сообщения
/// </summary>
public enum MessageState
{
    /// <summary>
    /// Value 5 and values 7 and 8 are not defined.
    /// </summary>
    Delivered = 1,
    NotDelivered = 2,
    NotSent = 3,
    Read = 4,
    Sending = 6,
    Failure = 9,
    Sended = 10,
    Encrypted = NotDelivered,
    WAIT_AQUEUED = 12
}

/// <summary>
/// Тип Ip адреса
/// </summary>
public enum IpType
{
    IpV4 = 1,
    Ipv6 = 2,
    /// <summary>
    /// none is 0, so default(IpType) is none.
    /// </summary>
    none = 0,
    NotConnected = none
}

public enum ConnectionInterface
{
    Mobile = 1,
    Wifi = 2,
    Bluetooth = 3,
    Ethernet = 4,
    VPN = 5,
    None = 0,
    Unknown = 6,
    Disconnect = 7
}

/// <summary>
/// Тип получения локации
/// </summary>
public enum LocationModeType
{
    GPSWiFiMobile = 1, //WiFi/A-GPS/GPS
    WiFiMobile = 2, //WiFi/A-GPS
    NoGPS = 3, //No GPS use Mapquest
    Dynamic = GPSWiFiMobile,
    HighAccuracy = GPSWiFiMobile,
    OffMode = NoGPS,
    SavingModeType = WiFiMobile,
    GPS = GPSWiFiMobile,
    On = GPSWiFiMobile,
    GPS_and_Services = GPSWiFiMobile,
    Location_without_Services = NoGPS,
    Only_Services = WiFiMobile,
    gps = GPSWiFiMobile,
    network = WiFiMobile,
    passive = NoGPS
}

public enum PhoneCall
{
    /// <summary>
    /// These comments describe the values and may not match their names; check the code before
    /// relying on them.
    /// </summary>
    Idle = 1, //идёт обычный разговор - входящий/исходящий вызов
    Offhook = 2, //передача данных или не идёт вызов вообще  
    Ringing = 3, //Звонит телефон    
    Disable = 4,
    DisableSilently = 5,
    Start = Offhook,
    End = Idle,
    IncomingCall = Ringing,
    OutgoingCall = Offhook,
    Nothing = Idle
}

/// <summary>
/// Тип ptt нажатия кнопки
/// </summary>
public enum PTTModeType
{
    One = 1, /// Одно нажатие включает микрофон
    PressRelease = 2, /// Нажимая удерживаем включенным, отжимаем - выключаем
    RightBottom = PressRelease,
    PTTDisable = 4,
    PTTEnable = 5,
    ONLY_BUTTON = 6,
    oneButton = 7,
    Alarm = 8,
    HardwareButton = 9,
    Log = 10,
    PTT = 11,
    Start = 12,
    keyevent_acion_down = 13
}

/// <summary>
/// Тип сообщения
/// </summary>
public enum MessageItemType
{
    Date = 1,
    NewMessage = 2,
    Message = 3,
    Loading = 4,
    Empty = 5,
    UnDecrypt = 6
}

/// <summary>
/// Тип подключения
/// </summary>
public enum ProblemType
{
    NoProblem = 0, ConnectionProblem = 1, WaitingForConnection = 2,
    Error = 3,
    OK = NoProblem,
    Red = 5
}

/// <summary>
/// Тип девайсов со звуком
/// </summary>
public enum AudioDeviceType
{
    None = 0, Bluetooth = 1, Earpiece = 2, Speaker = 3,
    Earbud = 4,
    StreamPlayout = 5,
    VOICE = 6,
    WiredHeadset = Earbud
}

/// <summary>
/// Режим вывода локации на экран
/// </summary>
public enum MapTypes
{
    /// <summary>
    /// The values are not in declaration order. Persist and compare by numeric value, not by
    /// position.
    /// </summary>
    Hybrid = 1, //Гибридный тип карты
    Satellite = 4, // Спутниковый тип карты
    HybridFlyover = 2, //в iPhone при гибридном типе зума снимки, при этом для Android будет указатель на обычный зум
    Standard = 3, // Обычный тип карты
    SatelliteFlyover = 5, // в iPhone при спутниковом типе зума снимки, при этом для Android будет указатель на обычный зум
    /// <summary>
    /// Terrain and Normal are the Android map types. On iPhone the Flyover values fall back as
    /// described in the comments above.
    /// </summary>
    Terrain = 6, // Версия Google v2 Только, устанавливающий 3.
    Normal = 7 // Устанавливает нормальный тип озера, который является базовой картой без каких-либо атрибутов каких-либо типов.
}

/// <summary>
/// Статусы джоба
/// </summary>
public enum JobStateType
{
    New = 1, Cancelled = 2, Assigned = 3, Completed = 4, InProgress = 5, Rejected = 6, Unassigned = 7, Accepted =8, Removed = 9,
    ClosedCompleted = 10,
    ClosedIncomplete = 11,
    EnrouteToBreak = 12,
    EnrouteToMaintenance = 13,
    EnrouteToSchool = 14,
    HydroExcavationCall = 15,
    IncompleteJob = 16,
    JobComplete = 17,
    JobLinking = 18,
    OnSite = 19,
    UpdatedToNeoLink = 20
}

/// <summary>
/// Типы событий
/// </summary>
public enum ChangedType
{
    Register = 1, /// Регистрация
    Alarm = 2, /// Alarm
    RegisterJobStatus = 3, /// Регистрация статуса джоба
    CallAlert = 4,  /// Уведомление вызова (Оффлайн)
    ConfigChanged = 5, /// Изенения в конфигурации телефона
    LW = 6 /// Lone Worker
}

/// <summary>
/// Тип вызова
/// </summary>
public enum CallMode
{
    ptt = 0, //PTT
    broadcast = 1, //Broadcast
    duplex = 2, //Duplex
    videoCall = 3, //Video Call
    videoMonitor = 4, //Video Monitor
    audioMonitor = 5, //Audio Monitor
    lw = 6, //Lone Worker
    unknown = -1,
    ALARM = ptt,
    CallModeVideoReceivOnly = 8,
    Video = videoMonitor,
    Single = 10,
    IndividualPTT = 11,
    Call = duplex,
    ConferenceCall = 13,
    DuplexCall = duplex,
    LoneWorker = lw,
    LoneWorkerWindow = lw,
    PrivateCall = ptt,
    SimpleCall = 18,
    SimpleSip = 19,
    SingleCall = 20,
    audiovideo = videoCall,
    call_alert = duplex
}

/// <summary>
/// Тип тревоги
/// </summary>
public enum AlarmEventType
{
    ManDown = 1, //Man Down
    NoMovements = 2, //No Movements
    Shake = 3, //Shake
    Alarm = 4, //SOS Button
    None = 5,
    LowBattery = 6,
    CheckIn = 7,
    BleFail = 8,
    Off = 9

}

/// <summary>
/// Тип сессии
/// </summary>
public enum SessionMode
{
    /// <summary>
    /// Открыть сессию
    /// </summary>
    open = 1, /// Открыть сессию
    close = 2,  /// Закрыть сессию
    upload = 3,  /// Загрузить данные
    finish = 4,  /// Закрыть (после upload)
    none = 5,  /// Не устонавливать
    download = 6,  /// Загрузить данные
    cancel = 7,  /// Отправить данные
    repeat = 8, /// Повтоить сессию
}

/// <summary>
/// Типы реконнетов
/// </summary>
public enum ProtocolDataType
{
    /// <summary>
    /// UPD is the spelling used everywhere this value is referenced, so renaming it changes every
    /// use.
    /// </summary>
    UPD = 1, TCP = 2
}

/// <summary>
/// Состояние сессии подключенной через RegisterSession
/// </summary>
public enum SessionState
{
    Closed = 0, Opened = 1, Opening = 2, Closing = 3,
    Ready = Opened,
    close = Closed,
    stoped = 6,
    Transfer = 7,
    TransferPicture = 8
}

/// <summary>
/// Режим автозакрытия окна PTT
/// </summary>
public enum AutoClosePTTModeType
{
    AutoClose_Bg = 0,
    AutoClose_Always = 1,
    Silent = 2
}

/// <summary>
/// Время автозакрытия окна PTT
/// </summary>
public enum AutoClosePTTType
{
    AutoClose_10sec = 10,
    AutoClose_30sec = 30,
    AutoClose_60sec = 60,
    /// <summary>
    /// A negative value means never. The other values are seconds, e.g. AutoClose_30sec = 30.
    /// </summary>
    AutoClose_Never = -10
}

public enum BeaconHardware
{
    LocationPermission = 1,
    ServiceServer = 2,
    GPS = 3,
    Bluetooth = 4,
    Destroy = 5,
    Update = 6,
    AppClose = 7,
    Disabled = 8,
    Location = 9,
    Logout = 10,
    Lsl = 11,
    StartBeacon = 12,
    State = 13,
    Touch = 14
}

/// <summary>
/// Качество сигнала маячка
/// </summary>
public enum BeaconQuality
{
    Excellent = 1,
    Good = 2,
    Fair = 3,
    Weak = 4,
    Bad = Weak
}

/// <summary>
/// Тип вызова для смены мелодии
/// </summary>
public enum ChangeRingtoneType
{
    RTT = 1,
    DuplexAudio = 2,
    DuplexVideo = 3,
    Alarm = 4
}

public enum ConnectionManagerWindow
{
    Head = 1,
    RedudadancyList = 2,
    Prioriry = 3,
    Connections = 5,
    EditServer = 6,
    PriorityConnection = 7,
    Select = 10,
    List = 11,
    Buttom = 12,
    Profile = Select,
    Redundancy = List,
    Close = Buttom
}

public enum ContactsModeType
{
    PTT = 1,
    Messages = 2,
    None = 3,
    All = PTT,
    MyDevices = 5
}

/// <summary>
/// Тип мобильной сети
/// </summary>
public enum GsmType
{
    GSM_2G = 0,
    GSM_3G = 1,
    GSM_4G = 2,
    GSM_5G = 3,
    None = 4,
    ERROR = 5,
    Gsm = GSM_2G,
    All = 7,
    NoSignal = 8
}

/// <summary>
/// Состояние Lone Worker
/// </summary>
public enum LWStateType
{
    Stop = 0,
    Start = 1,
    Completed = 2,
    Reset = 3,
    Init = 4,
    None = Stop,
    Alarm = 6,
    ServerRun = Init,
    horn = 8
}

public enum LocationTypePriority
{
    Location = 0,
    Indoor = 1,
    PHONE_PRIORITY = Location,
    RADIO_PRIORITY = Indoor
}

/// <summary>
/// Режим ночной темы
/// </summary>
public enum NightModeType
{
    System = 0,
    Night = 1,
    Light = 2,
    Disabled = Light
}

public enum PlayBackRecordType
{
    Full = 0,
    Trim = 1,
    Disabled = 2,
    LiveMode = 3
}

public enum PlayBackRecordsIntervalType
{
    /// <summary>
    /// The values are the number of seconds in the interval.
    /// </summary>
    Interval_30 = 30,
    Interval_60 = 60,
    Interval_120 = 120,
    Interval_180 = 180,
    Interval_300 = 300
}

public enum RecordDirect
{
    Output = 0,
    Input = 1,
    Both = 2
}

public enum RegisterActivatedType
{
    Phone = 1,
    EMail = 2,
    Audio = 3,
    Login = 4,
    None = 0,
    CallMe = 5,
    New = EMail,
    Reset = Phone,
    WhatsApp = 8
}
