/// <summary>
/// Состояние кнопки ,если изменить items поменяется раскладка кнопок, не менять порядок
/// </summary>
public enum PTTStateButton
{
    /// <summary> Кнопка активна </summary>
    Enabled = 0,
    /// <summary> Кнопка деактивна </summary>
    Disabled = 1,

    /// <summary> Выход из прослушивания</summary>
    Listener = 2,
    /// <summary> Нажатие кнопки ptt </summary>
    Ptt = 3,
    /// <summary> Кнопка PTT деактивна </summary>
    PttDisabled = 4,
    /// <summary> Отключить микрофон </summary>
    MicOff = 5,

    /// <summary> Кнопка нажата для duplex звонка </summary>
    DuplexCall = 6,
    /// <summary> Кнопка нажата для video звонка </summary>
    VideoCall = 7,
    /// <summary> Кнопка DuplexCall неактивна </summary>
    DuplexCallDisabled = 8,
    /// <summary> Кнопка VideoCall неактивна </summary>
    VideoCallDisabled = 9,
    /// <summary> Конец вызова для duplex звонка </summary>
    DuplexEndCall = 10,

    /// <summary> текущая ошибка приложения </summary>
    Error = 11,
    /// <summary> кнопка RTT </summary>
    RTT = 12,
    /// <summary> кнопка RTT не активна </summary>
    RTTDisabled = 13,
    Idle = 14,
    Talk = Ptt,
    Hearing = Listener,
    DFD = PttDisabled,
    JustTalking = DuplexEndCall,
    DFDInactive = 19
}

/// <summary>
/// Тип трансляции звука ,если изменить items поменяется раскладка кнопок
/// </summary>
public enum PTTType
{
    /// <summary> RTTAudio </summary>
    RTT = 1,
    /// <summary> GsmCall </summary>
    GsmCall = 2,
    /// <summary> PTTAudio </summary>
    PTT = 3,
    /// <summary> SipCall </summary>
    SipCal = 4,
    /// <summary>
    /// None = 5 is the value used when no audio type is set.
    /// </summary>
    None = 5,
    Emergency = PTT,
    GSM = GsmCall,
    MONITOR = 8,
    RTT_PTT_SAFETY = 9,
    SOS = 10,
    Wait = RTT

}

/// <summary>
/// Тип кнопки на устройсве ,если изменить items поменяется раскладка кнопок
/// </summary>
public enum PTTTypes
{
    /// <summary> ScreenOnlyPTT </summary>
    ScreenOnlyPTT = 1,

    /// <summary> Bluetooth </summary>
    Bluetooth = 2,

    /// <summary> Hardware </summary>
    Hardware = 3,
    TRBO = ScreenOnlyPTT

}

/// <summary>
/// Режим обработки сервиса, настрйка в Settings
/// </summary>
public enum ServiceConnectionParamType
{
    /// <summary>
    /// The numbers run from 0 to 23 with no gaps. New values must be appended so existing numbers
    /// stay the same.
    /// </summary>
    Create = 0, Conneting = 1, GPSOn = 2, GPSOff = 3, DisconnectedServiceOn = 4,
    DisconnectedServiceOff = 5, Conneted = 6, OpenApp = 7, OpenGpsSettings = 8,
    InitLocations = 9, Establishing = 10, None = 11, Disconnect = 12, OpenByPush = 13,
    ConnectivityChange = 14, Reconnect = 15, ConnectionProblem = 16, BeaconOn = 17, DontDistur = 18,
    DisconnectNotification = 19, CloseNotification = 20,
    SystemsStatusOk = 21, SystemsStatusMinorFailures = 22, SystemsStatusMajorFailures = 23,
    ActivateUser = 24,
    Background = 25,
    CreateApp = 26,
    ExitApp = CloseNotification,
    ExitAppForce = 28,
    ExitToLogin = DisconnectNotification,
    FullReconnect = 30,
    InternetProblemRegibster = 31,
    InternetProblemUnregibster = 32,
    LocationInit = 33,
    LocationSettings = 34,
    NOT = 35,
    Normal = 36,
    Register = 37,
    SOSConnecting = 38,
    SOSConnectionProblem = 39,
    SOSNotConnect = 40,
    SOSReady = 41,
    SOSSendSos = 42,
    SOSSosMonitoring = 43,
    StartServer = 44,
    StartService = 45,
    StartTRBOServiceRecive = 46,
    StopPort = 47,
    StopService = 48,
    Unregibster = 49,
    UnregistrationSip = 50,
    UpdateNotify = 51,
    connect_to_server = 52,
    register_service = 53,
    send_event_log = 54,
    stop_logging = 55,
    AcceptLocationPermission = 56,
    AddConnectivityChange = 57,
    AvailableService = 58,
    CloseAppPost = CloseNotification,
    Connect = 60,
    ConnectAlertAndTRBO = 61,
    ConnectedServiceGpsOff = GPSOff,
    ConnectedServiceGpsOn = GPSOn,
    ConnectedServiceWithoutLocation = 64,
    ConnectionSipClose = 65,
    ConnectionSipProblem = 66,
    ConnectionSipTimeout = 67,
    DisconnectSIPDisable = DisconnectNotification,
    HideApp = 69,
    IdNone = 70,
    MainLoginOld = 71,
    MainOld = 72,
    ModeDontDistFalse = 73,
    ModeDontDistTrue = 74,
    OpenLocationSettings = 75,
    RestartTRBO = 76
};

/// <summary>
/// Размер изображения во вложении
/// </summary>
public enum MessageImageSizeType
{
    /// <summary> Разрешение 2048 x 1536 </summary>
    Size2KUHD = 1,
    /// <summary> Разрешение 1920x1080 </summary>
    SizeFullHD = 2,
    /// <summary> Разрешение 1280x720 </summary>
    SizeHD = 3,
    /// <summary> Разрешение 800x600 </summary>
    SizeQHD = 4,
    /// <summary> Разрешение 640x480 </summary>
    SizeLOW = 5,
    /// <summary> Изначальное разрешение </summary>
    SizeOriginal = 6,
    /// <summary> Размер для thumb </summary>
    SizeThumb = 7,
    _1024x768 = SizeHD,
    Large = Size2KUHD,
    Medium = SizeFullHD,
    Small = SizeHD,
    PlaceHolder = SizeQHD,
    Tiny = 13,
    ProfileSmall = SizeThumb,
    Real = SizeOriginal,
    VS_240 = 16,
    VS_960 = SizeQHD,
    VS_1280 = SizeHD,
    VS_1920 = SizeFullHD,
    VS_2048 = Size2KUHD
}

public enum DataSessionType
{
    None = 0,
    Upload = 1,
    Download = 2,
    Audio = 3,
    UDP = 4,
    tcp = 5,
    Picture = 6,
    Read = Download,
    Write = Upload,
    UDP_Audio = 9
}

/// <summary>
/// Качество сжатия изображения во вложении
/// </summary>
public enum MessageImageQualityType
{
    Quality100 = 100, // Compress Quality 100%  
    Quality90 = 90, // Compress Quality 90%  
    Quality70 = 70, // Compress Quality 70%    
    Quality50 = 50, // Compress Quality 50% 
    Quality30 = 30 // Compress Quality 30%    
}

/// <summary>
/// Качество видео во вложении
/// </summary>
public enum MessageVideoQualityType
{
    Hight = 1,
    Medium = 2,
    Low = 3,
    At960x540 = 4,
    At1280x720 = 5,
    At640x480 = 6,
    _360p = Medium
}

/// <summary>
/// Тип буфера данных после которого файл отправляется на сервер
/// </summary>
public enum RecordSessionType
{
    /// <summary>
    /// The value is the buffer size in bytes, e.g. Record_3000 sends data every 3000 bytes.
    /// </summary>
    Record_500 = 500, /// Каждые 500 байт
    Record_1000 = 1000, /// Каждые 1000 байт
    Record_3000 = 3000, /// Каждые 3000 байт
    Record_5000 = 5000,  /// Каждые 5000 байт
    Record_10000 = 10000, /// Каждые 10000 байт
    _5_min = 300
}

/// <summary>
/// Состояние файла(вложения) в сообщении
/// </summary>
public enum FileAttachmentType
{
    /// <summary> РАсширение для приложения </summary>
    attachment = 1,

    /// <summary> расширение для регистрации </summary>
    registration = 2,

    /// <summary> расширение для query </summary>
    query = 3,

    /// <summary> расширение для watchStat </summary>
    watchStat = 4,

    /// <summary> расширение для watchSyst </summary>
    watchSyst = 5,

    /// <summary> расширение для watchAlarm </summary>
    watchAlarm = 6,
    /// <summary> расширение для watchLicens </summary>
    watchLicens = 7,
    Message = attachment,
    FileAsk = attachment
}

/// <summary>
/// Тип файла в сессии данных
/// </summary>
public enum DataSessionFileType
{
    None = 0,
    Attach = 1,
    Thumbnail = 2,
    Registration = 3,
    Query = 4,
    WatchLicense = 5
}

/// <summary>
/// Тип обработки таблиц на первом экране
/// </summary>
public enum ElementTableType
{
    /// <summary>
    /// Favourite variants are the matching plain value minus 10, e.g. favorite_online 107 and
    /// online 117. Keep that offset when adding entries.
    /// </summary>
    favorite_alarm = 101, favorite_beacon = 102, favorite_gps = 103, favorite_no_gps = 104, favorite_online = 107,
    favorite_offline = 108, alarm = 111, beacon = 112, gps = 113, no_gps = 114, homeGroup = 115, subscribe = 116,
    online = 117, offline = 118, non = 119
}

/// <summary>
/// Время до срабатывания тревоги
/// </summary>
public enum PreAlarmTimeType
{
    sec_5 = 5, sec_10 = 10, sec_20 = 20, sec_30 = 30, No = 0
}

/// <summary>
/// Тип сообщения отправляемого на сервер(передача)
/// </summary>
public enum SendingType
{
    /// <summary>
    /// The numbers are codes sent to the server and must not be renumbered. Names such as ChekIn
    /// are part of the shared code.
    /// </summary>
    None = 0, Message = 1, Alarm = 2, Job = 3, Option = 4, CallAlert = 5, Register = 6, Check = 7, PTT = 8, Upload = 9,
    Download = 10, AttachState = 11, FirstAid = 12, Emergency = 13, Firefighters = 14, Police = 15, ReportIncident = 16,
    ChekInTimer = 17, Location = 18, ChekInTimerStart = 19, ChekInTimerReset = 20, ChekInTimerStop = 21,
    ChekInTimerAlarm = 22,
    Mandown = 23, NoMovements = 24, Shake = 25, LowBattery = 26, DNDStart = 27, DNDStop = 28, NFC = 29, RemoveMessage = 30,
    Empty = 31,
    Fire_Markup = 32,
    Invitation = CallAlert,
    Messages = Message,
    NormalPTT = CallAlert,
    Police_Markup = 36,
    Report = ReportIncident,
    TimeWarningLocation = ChekInTimer,
    TimeWarningLocationButton = ChekInTimerStart,
    TimeWarningLocationResetButton = ChekInTimerReset,
    TimeWarningLocationStopButton = ChekInTimerStop,
    TimeWarningNotidy = ChekInTimerAlarm,
    BeaconNFC = NFC,
    LoneWorkerAlert = ChekInTimerAlarm,
    LoneWorkerStart = ChekInTimer,
    PreLWEmergency = 46,
    StartAlarm = 47
}

/// <summary>
/// Состояние лог файла
/// </summary>
public enum LogsState
{
    Error = 0, OK = 1, Send = 2, Diagnostic = 3, Receive = 4, RTPStatistics = 5,
    All = 6,
    AppState = 7,
    Debug = 8,
    Dev = 9,
    Fatal = 10,
    Info = 11,
    Information = 12,
    Login = 13,
    Message = 14,
    Normal = 15,
    Server = 16,
    Service = 17,
    Warning = 18,
    uploadImportant = 19,
    Console = 20,
    ErorrState = 21,
    Ex = 22,
    General = 23,
    Status = 24,
    Add = 25,
    Ble = 26,
    Call = 27,
    Empty = 28,
    ErrorLog = 29,
    Exception = 30,
    LogDebug = 31,
    Null = 32,
    Request = 33,
    System = 34,
    Text = 35,
    Warn = 36,
    exceptions = 37,
    the_User = 38
}

/// <summary>
/// Состояние тыкнутой картинки
/// </summary>
public enum SelectImageType
{
    Blue = 0, Bg = 1, Select = 2, Green = 3, Yellow = 4, Gray = 5, Error = 6,
    Emergency = 7,
    GSM = 8,
    Hardware = 9,
    None = 10,
    SOS = 11,
    Wait = 12
}

/// <summary>
/// Действие экрана в который переходим из текущей быстрой ссылки
/// </summary>
public enum FastEnum
{
    FastMessage = 0, AddButton = 1
}

/// <summary>
/// Действия найденые на удаленном устройстве по сервисным характеристикам
/// </summary>
public enum ButtonGattType
{
    PTTDown = 1, PTTUp = 2, PTT2Down = 3, PTT2Up = 4, AlarmUp = 5, AlarmDown = 6
    , Left_Up = 7, Left_Down = 8, Right_Up = 9, Right_Down = 10, Mute_Up = 11, Mute_Down = 12, None = 0,
    no_action = 13,
    OrangeDown = 14,
    OrangeUp = 15,
    OCW_OrangeDown = 16,
    OCW_OrangeUp = 17,
    OCW_PTTDowm = 18,
    OCW_PTTUp = 19,
    FrontRight_Down = 20,
    FrontRight_Up = 21,
    FrontLeft_Down = 22,
    FrontLeft_Up = 23,
    AINA_OrangeDown = 24,
    AINA_OrangeUp = 25,
    PttButton1 = 26,
    PttButton1Up = 27,
    Alarm = 28,
    Alarm3S = 29,
    Alarm3SUp = 30,
    ChannelUp = 31,
    ChannelUpUp = 32,
    ChannelUp3S = 33,
    ChannelUp3SUp = 34,
    ChannelDown = 35,
    ChannelDownUp = 36
}

/// <summary>
/// Тип события на нажатие кнопки(на экране)
/// </summary>
public enum EventClickType
{
    /// <summary> Обычное нажатие </summary>
    Up = 1,
    /// <summary> Нажатие и удержание кнопки</summary>
    Down = 2,
    /// <summary> Долгое нажатие Удержание (Отпускание) </summary>
    LongClick = 3,
    /// <summary> Отпускание нажатия </summary>
    Click = 4,
    None = 0,
    ButtonClick = 5,
    ButtonDown = 6,
    ButtonNone = 7,
    ButtonUp = 8,
    NotDefine = 9,
    Pressed = 10,
    ButtonPress1 = 11,
    ButtonPress2 = 12,
    LongDown = 13
}


/// <summary>
/// Состояние радиопользователя онлайн/оффлайн/отключен
/// </summary>
public enum RadioState
{
    Active = 1, Disconnect = 2, Unregister = 3, Off = 0,
    AreaNoDisplay = 4,
    Monitoring = 5,
    OFF_NOTREGISTERED = Unregister,
    Online = Active,
    Returns = 8,
    confirmedRadio = 9
}

/// <summary>
/// Положение устройство в кармане ,если изменить items поменяется раскладка кнопок
/// </summary>
public enum InThePocketMode
{
    /// <summary> Устройство не в кармне </summary>
    None = 1,
    /// <summary> Устройство в кармане верх экрана вниз </summary>
    Vertical = 2,
    /// <summary> Устройство в кармане боком </summary>
    Horizontal = 3,
    Hybrid = 4,
    No_Sound = 5,
    Low = 6,
    Medium = 7,
    High = 8,
    VeryHigh = 9
}

/// <summary>
/// Уровень смещения
/// </summary>
public enum OffsetLevelType
{
    Default = 0, Level_1 = 1, Level_2 = 2, Level_3 = 3,
    FirstLevel = 4,
    Full = 5,
    Item = 6,
    NullLevel = 7,
    Topcond = 8
}

/// <summary>
/// Состояние подключения группы
/// </summary>
public enum GroupConnectionState
{
    Connected = 1, Connection = 2, Disconnected = 3,
    Idle = Disconnected,
    Monitoring = Connected,
    NotActive = Disconnected,
    Speaking = 7
}

/// <summary>
/// Тип кнопок на текущей ссылке
/// </summary>
public enum BotBarItems
{
    /// <summary>
    /// No explicit values, so the numbers follow declaration order from Recent = 0. Reordering
    /// changes stored values.
    /// </summary>
    Recent, Contacts, Jobs, Maps, Messages, Beacons, NFC, SipDialer, Statistics, Diagnostic, Empty, Settings,
    Zero,
    First,
    Third,
    Fourth,
    Fifth,
    Sixth,
    Tenth,
    Empty_True,
    NotifyForm
}


/// <summary>
/// Типы удалений историй ,если изменить items поменяется раскладка кнопок
/// </summary>
public enum MessageLeaveType
{
    /// <summary> Никогда </summary>
    Never = -1,
    /// <summary> При отключении </summary>
    Disconnect = -2,
    /// <summary> 1 день </summary>
    OneDay = 1,
    /// <summary> 7 дней </summary>
    SevenDay = 7,
    /// <summary> 30 дней </summary>
    Month = 30
}

/// <summary>
/// Типы файлов, если изменить items поменяется раскладка фалов
/// </summary>
public enum OpenFileType
{
    None = 0,
    Image_Video = 1,
    All = 2,
    Image = 3,
    Video = 4,
    Files = 5,
    Audio = 6,
    Text = 7,
    NotExist = 8,
    /// <summary>
    /// Value 9 is not defined.
    /// </summary>
    Document = 10,
    Logs = 11,
    VoiceMessage = 12,
    Record = 13,
    VoiceRecord = 14,
    Preview = 15,
    PDF = 16,
    ZIP = 17,
    GZIP = 18,
    MSWORD = 19,
    XML = 20,
    Javascript = 21,
    Json = 22,
    Download = 23,
    PreviewBig = 24,
    LogsPortSip = 25,
    AllFiles = 26,
    AppDirectory = 27,
    ImageVideo = 28,
    Jpeg = 29,
    Mp4 = 30,
    OpenServers = 31,
    Other = 32,
    TextFile = 33,
    AppAudio = 34,
    Records = 35,
    Txt = 36,
    Docs = 37,
    Office = 38,
    Doc = 39,
    Script = 40,
    AppAssert = 41,
    Archive = 42,
    Documents = 43,
    File = 44,
    GALLERY = 45,
    Images = 46,
    JsonAll = 47,
    Media = 48,
    MessageInfo = 49,
    Music = 50,
    PUBLIC_DOWNLOAD = 51,
    Photo = 52,
    Picture = Image,
    SendFile = 54,
    Undefined = 55,
    Videos = 56,
    Voice = 57
}

/// <summary>
/// Состояние таблицы, если изменить items поменяется раскладка кнопок
/// </summary>
public enum RecentCallsEnum
{
    ptt = 1,
    /// <summary>
    /// The ResourceString attribute connects alarm entries to localized text keys. Value 5 is not
    /// defined.
    /// </summary>
    [ResourceString("gent_alarm_types_Alarm")] alarm = 2,
    rtt = 3,
    [ResourceString("gent_alarm_types_Shake")] shake = 4,
    [ResourceString("gent_alarm_types_Man_down")] mandown = 6,
    [ResourceString("gent_alarm_types_No_movements")] nomovements = 7,
    duplex = 8,
    video = 9,
    lw = 10,
    Accepted = 11,
    Outgoing = 12,
    Incoming = 13,
    FastVideoPlay = 14
};
