/*
 * Holds the client's process-wide state as static members: device and feature flags, contact lists
 * for radios, groups and dispatchers, chats and message bookkeeping, tasks, RTT queue data and
 * hardware button bindings. Because every member is static, all callers read and write one shared
 * set of values. Derived properties recompute their answer on each read from these fields and the
 * current RegisterService, so results such as SilentMode or HasCall follow the state and server
 * capabilities as soon as they change. Many helpers wrap their work in
 * TryCatchMethod.ActionTryCatch and return the value set before the wrapped action unless the
 * action changes it. After changing chats, groups or messages, the helpers notify listeners
 * through EventManager delegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Linq;
using System.Globalization;

/// <summary>
/// All members are static, so one set of values is shared across the process; the nested AttachInfo
/// is the only per-instance data defined here.
/// </summary>
public class AppData
{
    public static bool MainControllerInited = false;
    public static bool AppInBackground = false;
    public static bool EnableOptimize = false;
    public static bool DebugMode = false;
    public static bool LocationRequest = false;
    public static bool ToastNotification = true;
    // InThePocket
    public static InThePocketMode InThePocketState;
    public static bool NoMovementsState = false;
    public static bool BLEManDownState = false;
    public static bool BLEHighManDownState = false;
    public static bool ManDownState = false;
    // Shake
    public static bool ShakeState = false;
    public static ShakeDetectionType ShakeDetectState = ShakeDetectionType.Medium;
    public static PreAlarmTimeType PreAlarmTime = PreAlarmTimeType.sec_30;
    // Hardweare States
    public static bool SimplifiedMode
    {
        get
        {
            // Reads true when the stored flag is set or when any one of the listed device flags is
            // set, so a device flag forces simplified mode on whatever was last assigned.
            return _simplifiedMode || TeloDisplayEnable || DisplayEnable_160_120 || KirisunEnable
                || RuggearRG190 || AbellAp100 || AllDevice160_120;
        }
        set
        {
            // Only the stored flag changes; assigning false leaves the property true while any
            // device flag in the getter is still set.
            _simplifiedMode = value;
        }
    }
    public static List<SendingType> RegisterEventService = new List<SendingType>();
    public static bool USBHeadset = false;
    public static bool AlarmActivated = false;
    public static bool CameraAutofocus = true;
    public static bool HasCamera = true;
    public static bool HasDisplay = true;
    public static bool IsTablet = false;
    public static bool TelloDevice = false;
    public static bool Tello590P = false;
    public static bool InricoTM7 = false;
    public static bool RuggearRG190 = false;
    public static bool Ruggear = false;
    public static bool Abell = false;
    public static bool AbellAp100 = false;
    public static bool Calviria360 = false;
    public static bool NovatelN120 = false;
    public static bool NovatelEnable = false;
    public static bool AllDevice160_120 = false;
    public static bool EstalkyE120 = false;
    public static bool EstalkyEnable = false;
    public static bool Samsung = false;
    public static bool Inrico350 = false;
    public static bool DisplayEnable_160_120 = false;
    public static bool TeloDisplayEnable = false;
    public static bool KirisunEnable = false;
    private static bool _simplifiedMode = false;
    public static bool SupportDevice = false;
    /// <summary>
    /// The maximum of the volume seek bars.
    /// </summary>
    public static int VolumeSeekBar = 100;
    public static bool HardweareButtonPTTState
    {
        get
        {
            // Reads false whenever SupportDevice is set, whatever was stored; the stored value
            // shows again once SupportDevice is cleared.
            if (SupportDevice) return false;
            return _hardweareButtonPTTState;
        }
        set
        {
            _hardweareButtonPTTState = value;
        }
    }
    private static bool _hardweareButtonPTTState = false;
    public static bool PTTSound = false;
    public static PTTBoxData PTTData = new PTTBoxData();
    public static bool _dontDist = false;
    // Disable Notifications
    public static RegisterService CurrentRegisterService = new RegisterService();
    public static bool DontDist
    {
        get
        {
            // Do-not-disturb needs both the locally set flag and the DND permission in the current
            // RegisterService; if that permission is off, the local choice is kept but has no
            // effect until it is turned back on.
            return _dontDist && CurrentRegisterService.DND;
        }
        set
        {
            _dontDist = value;
        }
    }
    public static bool IncomingCallLocked = false;
    public static bool SilentMode
    {
        get
        {
            // Silence holds while an incoming call is locked or while effective do-not-disturb
            // holds; there is no setter and the value is recomputed on each read.
            return IncomingCallLocked || DontDist;
        }
    }
    public static bool ShowAlarm = false;
    public static bool ShowCallAlert = false;
    // Refresh
    public static string RefreshCallID = null;
    public static int TimeNavigateUser = 7000;
    public static bool RadioInited = false;
    public static bool LoginActive = false;
    public static bool DuplexAndVideo = false;
    /// <summary>
    /// Starts with no type, unique key "-1" and empty names, so GetPttMKT yields an empty target
    /// until a caller assigns a real source.
    /// </summary>
    public static SourseConnect PttExtentionSourse = new SourseConnect
    {
        CurrentType = TypeSwich.None,
        UniqueKey = "-1",
        Name = "",
        ServerName = "",
    };
    public static SourseConnect MapSource = null;
    public static SourseConnect AlarmSourse = new SourseConnect
    {
        CurrentWindow = TypeWindow.None,
    };
    public static MessageKeyType GetPttMKT
    {
        get
        {
            // Builds a new MessageKeyType on each read from the current PTT source, so changing
            // the returned object does not alter PttExtentionSourse.
            return new MessageKeyType
            {
                UniqueKey = PttExtentionSourse.UniqueKey,
                TypeUser = PttExtentionSourse.CurrentType,
                UserName = PttExtentionSourse.Name,
            };
        }
    }
    public static MessageKeyType GetChactMKT
    {
        get
        {
            MessageKeyType messageKey = new MessageKeyType();
            // Returns the stored Mkt of the open chat only when ChatControllerData names a chat
            // present in MessagesUsers; otherwise a fresh empty MessageKeyType. Unlike GetPttMKT,
            // the found case hands back the chat's own object rather than a new one.
            if (!string.IsNullOrEmpty(ChatControllerData.ChatId)
                && MessagesUsers.ContainsKey(ChatControllerData.ChatId))
            {
                return MessagesUsers[ChatControllerData.ChatId].Mkt;
            }
            return messageKey;
        }
    }
    public static MessageKeyType GetAlarmMKT
    {
        get
        {
            // Same copying approach as GetPttMKT, taken from the alarm source, whose initial value
            // sets only CurrentWindow.
            return new MessageKeyType
            {
                UniqueKey = AlarmSourse.UniqueKey,
                TypeUser = AlarmSourse.CurrentType,
                UserName = AlarmSourse.Name,
            };
        }
    }
    private static bool _nightMode = false;
    public static GeoPosition CurrentPosition = null;
    public static List<string> BeaconsRegisterUUIDList = new List<string>();
    public static Dictionary<string, BeaconRegisterType> BeaconRegisterList = new Dictionary<string, BeaconRegisterType>();
    public static bool GPSON = false;
    public static bool BeaconOn = false;
    public static long TimeLocation = 10000;
    public static long TimeEmergencyLocation = 10000;
    public static long TimeIndoor = 0;
    public static long TimeIndoorEmergency = 0;
    public static int CountBeacon = 0;
    public static bool BeaconConfig
    {
        get
        {
            // During an active alarm the emergency indoor interval replaces the normal one.
            // Example: TimeIndoor 0 and TimeIndoorEmergency 5000 give false normally but true once
            // AlarmActivated is set, provided the Indoor service is on and at least one beacon is
            // counted.
            long timeIndoor = AlarmActivated ? TimeIndoorEmergency : TimeIndoor;
            return CurrentRegisterService.Indoor && timeIndoor > 0 && CountBeacon > 0;
        }
    }
    public static long TimeSendLocation = 0;
    public static long TimeSendBeacon = 0;
    public static bool InternetConnection = false;
    // Records
    public static MessageLeaveType MessageLeaveHistory;
    public static MessageImageSizeType ImageSize;
    public static MessageImageQualityType ImageQuality;
    public static bool? TLSEnable;
    public static IpConnectionType IpInfo = new IpConnectionType();
    public static ProblemType ConnectionState = ProblemType.NoProblem;
    public static bool FirstConnected = false;
    public static bool ServerWaiteState = false;
    public static bool WaiteClick = false;
    public static bool RTTWaite = false;
    public static bool RTTWaiteDispatcher = false;
    /// <summary>
    /// Contact lists keyed by unique key; ClearDataRadio, ClearDataGroup and ClearDataDispatchers
    /// reset them, and the Has* methods index them directly.
    /// </summary>
    public static ConcurrentDictionary<string, RadioType> RadioList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> GroupList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> UnknownList = new ConcurrentDictionary<string, RadioType>();
    public static ConcurrentDictionary<string, RadioType> DispatcherList = new ConcurrentDictionary<string, RadioType>();
    public static List<string> Favorites = new List<string>();
    public static RegisteDataType RegisterInfo = new RegisteDataType();
    /// <summary>
    /// Fixed broadcast target: a group with unique key "0" and name "dispatcher".
    /// </summary>
    public static MessageKeyType AllUserKey = new MessageKeyType
    {
        UniqueKey = "0",
        TypeUser = TypeSwich.Group,
        UserName = "dispatcher"
    };
    public static string ServerVersion;
    public static string Adress;
    public static string TaskId;
    public static List<LogsType> LogsInfo = new List<LogsType>();
    // Messages
    public static string ServerHomeGroup = string.Empty;
    public static string CurrentLanguage;
    /// <summary>
    /// Message id to chat id cache, filled by GetTempChatId and read there before any search.
    /// </summary>
    public static Dictionary<string, string> MessageIdChatId = new Dictionary<string, string>();
    public static Dictionary<string, AttachInfo> MessagesAttachState = new Dictionary<string, AttachInfo>();
    public static Dictionary<string, MesagesUserType> MessagesUsers = new Dictionary<string, MesagesUserType>();
    /// <summary>
    /// Per chat number, the highest message id marked removed; AddRemoveMessage only raises it and
    /// DeleteRemoveMessage drops it on an exact match.
    /// </summary>
    public static Dictionary<int, int> RemoveMessages = new Dictionary<int, int>();
    /// <summary>
    /// Messages being sent, keyed by a numeric sending id; GetSendingId, SetTempChatId and
    /// GetTempChatId search it by UUID, request id or chat.
    /// </summary>
    public static Dictionary<long, MessageSendingStateType> MessageSendingState = new Dictionary<long, MessageSendingStateType>();
    public static List<string> FastMessages = new List<string>();
    public static bool MakeCallPTT = false;
    public static ChatControllerWindowData ChatControllerData = new ChatControllerWindowData();
    public static bool AttachCheck = false;
    /// <summary>
    /// Redirects a temporary chat id to the server-assigned id after OverrideChatId; GetChat,
    /// RemoveChat and FindOldNewChatId follow it one step only.
    /// </summary>
    public static Dictionary<string, string> OldToNewChatId = new Dictionary<string, string>();
    public static bool ReadedMessages = false;
    public static string RttRequestId;
    public static MessageKeyType WaiteRTT = null;
    // Version
    public static AppType CurrentApp = AppType.MobileClient;
    /// <summary>
    /// The client starts by assuming the newest protocol it knows, 32, as both maximum and current
    /// version, with 6 the lowest accepted; methods below branch on CurrentProtocolVersion
    /// thresholds such as 11, 19 and 28.
    /// </summary>
    public static int VersionService = 32;
    public static int MaxProtocolVersion = VersionService;
    public static long CurrentProtocolVersion = VersionService;
    public static int MinProtocolVersion = 6;
    public static bool CreateService = false;
    // SIP
    public static bool SIPInitialized = false;
    public static bool SIPRegistered = false;
    public static bool SIPRegisterData = false;
    public static bool SIPContact
    {
        get
        {
            // A WatchClient always reports a SIP contact; other app types return the stored flag.
            if (CurrentApp == AppType.WatchClient) return true;
            return _sipContact;
        }
        set
        {
            _sipContact = value;
        }
    }
    private static bool _sipContact = false;
    public static int SIPReRegisterCount = 0;
    /// <summary>
    /// Per job state, the status names mapped to it; GetStateByName searches these lists by exact
    /// name.
    /// </summary>
    public static Dictionary<JobStateType, List<string>> TaskStatusList = new Dictionary<JobStateType, List<string>>();
    public static Dictionary<JobStateType, List<string>> SortedTaskStatusList
    {
        get
        {
            // States are added in this fixed order; states missing from TaskStatusList are
            // skipped, and keys of TaskStatusList not named here are left out of the result.
            List<JobStateType> listSorted = new List<JobStateType>
            {
                JobStateType.New,
                JobStateType.Assigned,
                JobStateType.Accepted,
                JobStateType.InProgress,
                JobStateType.Completed,
                JobStateType.Unassigned,
                JobStateType.Rejected,
                JobStateType.Cancelled,
                JobStateType.Removed,
            };
            Dictionary<JobStateType, List<string>> task = new Dictionary<JobStateType, List<string>>();
            foreach (var item in listSorted)
            {
                if (TaskStatusList.ContainsKey(item))
                {
                    task.Add(item, TaskStatusList[item]);
                }
            }
            return task;
        }
    }
    public static Dictionary<string, TaskType> Tasks = new Dictionary<string, TaskType>();
    public static int CountNewTask
    {
        get
        {
            // Full scan of Tasks on each read, counting entries whose New flag is set.
            int count = 0;
            foreach (var item in Tasks)
            {
                if (item.Value.New) ++count;
            }
            return count;
        }
    }
    public static TaskType GetStateByName(string stateName)
    {
        // Falls back to Assigned when the name is null, empty or absent from every status list.
        // The first state whose list holds the exact name wins, in TaskStatusList's enumeration
        // order. The result is always a new TaskType marked New, carrying the name as given.
        JobStateType currentState = JobStateType.Assigned;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!string.IsNullOrEmpty(stateName))
            {
                foreach (var item in TaskStatusList)
                {
                    if (item.Value.FindIndex(a => a == stateName) != -1)
                    {
                        currentState = item.Key;
                        break;
                    }
                }
            }
        });
        return new TaskType
        {
            State = currentState,
            Name = stateName,
            New = true,
        };
    }
    public static LocationTypePriority CurrentLocationType = LocationTypePriority.Location;
    public static CultureInfo Culture = new CultureInfo("en-US");
    public static CultureInfo CultureRu = new CultureInfo("ru-RU");
    public static CultureInfo CultureScreen(LocalizeType currentLanguage)
    {
        CultureInfo culture;
        // Any language other than RuRu, including unknown values, maps to the shared en-US
        // culture.
        switch (currentLanguage)
        {
            case LocalizeType.EnUs:
                culture = Culture;
                break;
            case LocalizeType.RuRu:
                culture = CultureRu;
                break;
            default:
                culture = Culture;
                break;
        }
        return culture;
    }
    public static string GetDate(DateTime dateTime)
    {
        string date = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Two-digit day, month and year joined by dots, formatted under the fixed en-US
            // culture whatever the UI language.
            date = dateTime.ToString("dd.MM.yy", AppData.Culture);
        });
        return date;
    }
    public static readonly DateTime Jan1st1970 = new DateTime
        (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Milliseconds since the Unix epoch from the device's UTC clock, without the CorrectTime
    /// offset that CorrectTimeDt applies.
    /// </summary>
    public static long CurrentTimeMillis => (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    /// <summary>
    /// Clock offset in milliseconds that CorrectTimeDt removes from UtcNow; positive values move
    /// the corrected time back, negative values forward.
    /// </summary>
    public static double CorrectTime = 0;
    public static DateTime CorrectTimeDt
    {
        get
        {
            DateTime dateTime = DateTime.UtcNow;
            // Both branches subtract CorrectTime: 1500 gives UtcNow minus 1.5 s, and -200 becomes
            // adding 200 ms. Zero takes the else branch and adds nothing.
            if (CorrectTime > 0)
            {
                dateTime -= TimeSpan.FromMilliseconds(CorrectTime);
            }
            else
            {
                dateTime += TimeSpan.FromMilliseconds(-CorrectTime);
            }
            return dateTime;
        }
    }
    public static string DataTimeNowUTCStr
    {
        get
        {
            // Formats corrected UTC time, while DataTimeNowStr formats uncorrected local time;
            // chat dates set by FindChatId and CreateChatIfNeed use this corrected UTC form.
            return DataTimeToString(CorrectTimeDt);
        }
    }
    public static string DataTimeNowStr
    {
        get
        {
            return DataTimeToString(DataTimeNow);
        }
    }
    public static DateTime GetLocalDataTimeFromUTC(string value)
    {
        try
        {
            // Parses with en-US, the culture DataTimeToString writes with, so its strings
            // round-trip. A value parsed without an offset has Kind Unspecified, which ToLocalTime
            // treats as UTC before converting. Any parse failure gives the current local time
            // instead of an exception.
            DateTime t = DateTime.Parse(value, AppData.Culture);
            t = t.ToLocalTime();
            return t;
        }
        catch
        {
            return DataTimeNow;
        }
    }
    public static string DataTimeToString(DateTime dateTime)
    {
        string date = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The "G" pattern gives a short date plus long time under en-US; the string stays
            // empty if formatting fails.
            date = dateTime.ToString("G", AppData.Culture);
        });
        return date;
    }
    public static DateTime DataTimeNow
    {
        get
        {
            // Tries local time, then UTC, and as a last resort midnight of year 1, so callers
            // always receive a DateTime.
            DateTime? dateTime = null;
            TryCatchMethod.ActionTryCatch(() =>
            {
                dateTime = DateTime.Now;
            });
            if (dateTime == null)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    dateTime = DateTime.UtcNow;
                });
                if (dateTime == null)
                {
                    dateTime = new DateTime(1, 1, 1, 0, 0, 0);
                }
            }
            return dateTime.Value;
        }
    }
    /// <summary>
    /// Its default is year 1, so the first GetTimeStamp read sees a span far past 65535 seconds,
    /// resets StartTime to now and returns 0.
    /// </summary>
    public static DateTime StartTime = new DateTime();
    public static UInt16 GetTimeStamp
    {
        get
        {
            UInt16 second = 0;
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Seconds since StartTime truncated into UInt16. Example: 70.9 s gives 70. Once
                // 65535 s is reached, StartTime restarts and that read returns 0, so the counter
                // wraps instead of overflowing the cast.
                TimeSpan span = DateTime.Now - StartTime;
                if (span.TotalSeconds >= 65535) StartTime = DateTime.Now;
                else
                    second = (UInt16)span.TotalSeconds;
            });
            return second;
        }
    }
    public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public static readonly DateTime Epoch2000 = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public static long ConvertToTimestamp(DateTime value)
    {
        long unixTimestamp = 0;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Whole seconds since 1970 UTC, truncated toward zero by the cast. DateTime
            // subtraction ignores Kind, so a local value is measured as if it were UTC.
            TimeSpan elapsedTime = value - Epoch;
            unixTimestamp = (long)elapsedTime.TotalSeconds;
        });
        return unixTimestamp;
    }
    public static long ConvertToTimestampMS(DateTime value)
    {
        long unixTimestamp = 0;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Milliseconds since the 2000 UTC epoch rather than 1970; earlier values come out
            // negative.
            TimeSpan elapsedTime = value - Epoch2000;
            unixTimestamp = (long)elapsedTime.TotalMilliseconds;
        });
        return unixTimestamp;
    }
    public static long ConvertToTimestampMSWithId(DateTime value, long Id)
    {
        long unixTimestamp = 0;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Shifts the millisecond count four decimal places and puts the last four digits of a
            // positive Id in the gap. Example: 1000 ms after the 2000 epoch with Id 123456 gives
            // 10,000,000 + 3456 = 10,003,456. A zero or negative Id adds nothing. Even the largest
            // DateTime stays within long after the multiply.
            unixTimestamp = ConvertToTimestampMS(value);
            unixTimestamp *= 10000;
            if (Id > 0) unixTimestamp += Id % 10000;
        });
        return unixTimestamp;
    }
    public static string DateFull(LocalizeType currentLanguage)
    {
        string format;
        // Returns a format pattern, not a formatted date; Russian puts the day before the month,
        // and every other language uses the English order.
        switch (currentLanguage)
        {
            case LocalizeType.EnUs:
                format = "dddd, MMMM d, yyyy";
                break;
            case LocalizeType.RuRu:
                format = "dddd, d MMMM, yyyy";
                break;
            default:
                format = "dddd, MMMM d, yyyy";
                break;
        }
        return format;
    }
    public static string DateString(LocalizeType currentLanguage)
    {
        string format;
        // Same language choice as DateFull, without the weekday.
        switch (currentLanguage)
        {
            case LocalizeType.EnUs:
                format = "MMMM d, yyyy";
                break;
            case LocalizeType.RuRu:
                format = "d MMMM, yyyy";
                break;
            default:
                format = "MMMM d, yyyy";
                break;
        }
        return format;
    }
    public static string TimeString(LocalizeType currentLanguage)
    {
        string format;
        // English uses a 12-hour clock with an AM/PM designator, Russian a 24-hour clock; other
        // languages get the English pattern.
        switch (currentLanguage)
        {
            case LocalizeType.EnUs:
                format = "h:mm tt";
                break;
            case LocalizeType.RuRu:
                format = "HH:mm";
                break;
            default:
                format = "h:mm tt";
                break;
        }
        return format;
    }
    public static string GetDurationPTT(TimeSpan timeSpan)
    {
        string time = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Hours is the hours component of the span. Example: 75 s gives "01:15", and 1 h 2 min
            // 3 s gives "01:02:03".
            if (timeSpan.Hours > 0)
            {
                time = timeSpan.ToString("hh\\:mm\\:ss");
            }
            else
            {
                time = timeSpan.ToString("mm\\:ss");
            }
        });
        return time;
    }
    public static string GetDuration(TimeSpan timeSpan)
    {
        string time = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Builds localized parts from largest to smallest, skipping zero hours and minutes.
            // Example: 1 h 0 min 5 s gives "1 <Hour> 5 <Sec>", and exactly 2 min gives "2 <Min> 0
            // <Sec>".
            if (timeSpan.Hours > 0)
            {
                time = timeSpan.Hours.ToString() + " " + Localize.CurrentLanguage.Hour + " ";
            }
            if (timeSpan.Minutes > 0)
            {
                time += timeSpan.Minutes.ToString() + " " + Localize.CurrentLanguage.Min + " ";
            }
            // Under one second with no larger part, hundredths are shown: 450 ms becomes "0.45
            // <Sec>". Zero seconds with under 10 ms gives an empty string.
            if (timeSpan.Seconds <= 0 && string.IsNullOrEmpty(time))
            {
                int dec = timeSpan.Milliseconds / 10;
                time += timeSpan.Seconds.ToString() + "." + dec.ToString() + " " + Localize.CurrentLanguage.Sec;
                if (dec == 0 && timeSpan.Seconds == 0)
                    time = string.Empty;
            }
            else
            {
                time += timeSpan.Seconds.ToString() + " " + Localize.CurrentLanguage.Sec;
            }
        });
        return time;
    }
    /// <summary>
    /// Active group subscriptions keyed by group unique key; GroupState and GroupLoadSubscribeAdd
    /// consult it.
    /// </summary>
    public static ConcurrentDictionary<string, GroupSubscribeType> GroupActiveSubscribe = new ConcurrentDictionary<string, GroupSubscribeType>();
    /// <summary>
    /// Live group sessions keyed by numeric session id; StateGroup, LockedStateGroup and GroupState
    /// look up by group key, so they scan every value.
    /// </summary>
    public static ConcurrentDictionary<long, GrouControllerType> GroupConnections = new ConcurrentDictionary<long, GrouControllerType>();
    /// <summary>
    /// Recently requested group subscriptions, trimmed by GroupLoadSubscribeAdd once it holds more
    /// than three.
    /// </summary>
    public static List<string> GroupLoadSubscribe = new List<string>();
    public static long MonitorSessionId = -1;
    public static CallMode MonitorType = CallMode.ptt;
    public static string HomeGroup = String.Empty;
    public static bool? TalkState = false;
    public static void RemoveAllAction()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Marks the main controller uninitialized and forgets the server home group before
            // dropping all EventManager handlers, so a later SetServerHomeGoup treats the next
            // default target as new.
            MainControllerInited = false;
            ServerHomeGroup = string.Empty;
            EventManager.RemoveAllAction();
        });
    }
    public static GroupConnectionState StateGroup(string uniqueKey)
    {
        try
        {
            // Returns the state of the first session whose group key matches; with no match, or
            // when the lookup throws inside the try, Disconnected is returned.
            foreach (var group in GroupConnections)
            {
                if (group.Value.userKey.UniqueKey.Equals(uniqueKey))
                {
                    return group.Value.ConnectionState;
                }
            }
        }
        catch { }
        return GroupConnectionState.Disconnected;
    }
    public static bool LockedStateGroup(string uniqueKey)
    {
        try
        {
            // Same scan as StateGroup; an unmatched key or a failed lookup reads as unlocked.
            foreach (var group in GroupConnections)
            {
                if (group.Value.userKey.UniqueKey.Equals(uniqueKey))
                {
                    return group.Value.LockedState;
                }
            }
        }
        catch { }
        return false;
    }
    private static long _indexOverrideData = 0;
    public static long IndexOverrideData
    {
        get
        {
            return _indexOverrideData;
        }
        set
        {
            _indexOverrideData++;
        }
    }
    public static ServiceConnectionParamType GetLocationState
    {
        get
        {
            // The preferred source is reported when on, the other serves as fallback. Example:
            // with Location priority and both on, GPSOn; with GPS off and beacons on, BeaconOn.
            // Neither on gives GPSOff.
            if (CurrentLocationType == LocationTypePriority.Location)
            {
                if (GPSON) return ServiceConnectionParamType.GPSOn;
                else if (BeaconOn) return ServiceConnectionParamType.BeaconOn;
            }
            else
            {
                if (BeaconOn) return ServiceConnectionParamType.BeaconOn;
                else if (GPSON) return ServiceConnectionParamType.GPSOn;
            }
            return ServiceConnectionParamType.GPSOff;
        }
    }
    public static string SipIdLabel
    {
        get
        {
            // Only the SOS app gets the combined label joining phone number, email and user name
            // with " \ "; other app types show the plain login-name label.
            if (CurrentApp != AppType.SOS)
            {
                return Localize.CurrentLanguage.LoginName;
            }
            return Localize.CurrentLanguage.Register_PhoneNumber + " \\ "
                + Localize.CurrentLanguage.Email + " \\ "
                + Localize.CurrentLanguage.UserName;
        }
    }
    public static bool SystemDispatcher(MessageKeyType mkt)
    {
        bool state = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Null gives false. TrbonetSystem contacts always count as system; a Dispatcher counts
            // only when listed in DispatcherList with its System flag set; other types give false.
            if (mkt == null) return;
            if (mkt.TypeUser == TypeSwich.TrbonetSystem)
            {
                state = true;
                return;
            }
            if (mkt.TypeUser == TypeSwich.Dispatcher && DispatcherList.ContainsKey(mkt.UniqueKey))
            {
                state = DispatcherList[mkt.UniqueKey].System;
            }
        });
        return state;
    }
    public static string FindDispatcherByUserId(string userId)
    {
        string consoleId = "";
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Returns the key of the first console under this dispatcher whose State is set, or an
            // empty string when the dispatcher is unknown or no console is online.
            if (DispatcherList.ContainsKey(userId))
            {
                Dictionary<string, DispatchersType> dispatchers = DispatcherList[userId].Dispatchers;
                if (dispatchers.Count > 0)
                {
                    foreach (var item in dispatchers)
                    {
                        if (item.Value.State)
                        {
                            consoleId = item.Key;
                            return;
                        }
                    }
                }
            }
        });
        return consoleId;
    }
    public static MessageKeyType GetFirstDispatcher
    {
        get
        {
            MessageKeyType messageKey = new MessageKeyType();
            // Returns the first system entry in ConcurrentDictionary enumeration order, which is
            // not fixed, so with several system dispatchers any of them may be picked. TypeUser is
            // left at its default; with no system entry an empty MessageKeyType comes back.
            foreach (var item in DispatcherList)
            {
                if (item.Value.System)
                {
                    messageKey.UniqueKey = item.Key;
                    messageKey.UserName = item.Value.UserName;
                    return messageKey;
                }
            }
            return messageKey;
        }
    }
    public static string FindDispatcherByConsoleId(string consoleId)
    {
        string userId = string.Empty;
        string userIdOffline = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // An online console match returns at once. An offline match is only remembered, the
            // last one seen winning, and is used when no online console has this id; no match at
            // all yields an empty string.
            foreach (var dispatcher in DispatcherList)
            {
                foreach (var console in dispatcher.Value.Dispatchers)
                {
                    if (console.Key == consoleId)
                    {
                        if (console.Value.State)
                        {
                            userId = dispatcher.Key;
                            return;
                        }
                        userIdOffline = dispatcher.Key;
                    }
                }
            }
            userId = userIdOffline;
        });
        return userId;
    }
    public static string GetExistUserName(MessageKeyType userInfo)
    {
        // userInfo must not be null, since its name is read before the guarded block. That name is
        // the fallback, replaced by the current name from the matching contact list when the key
        // is known; TrbonetSystem names come from DispatcherList, and Me becomes the localized
        // "me" text.
        string name = userInfo.UserName;
        TryCatchMethod.ActionTryCatch(() =>
        {
            switch (userInfo.TypeUser)
            {
                case TypeSwich.Radio:
                    if (RadioList.ContainsKey(userInfo.UniqueKey))
                        name = RadioList[userInfo.UniqueKey].UserName;
                    break;
                case TypeSwich.Group:
                    if (GroupList.ContainsKey(userInfo.UniqueKey))
                        name = GroupList[userInfo.UniqueKey].UserName;
                    break;
                case TypeSwich.Dispatcher:
                    if (DispatcherList.ContainsKey(userInfo.UniqueKey))
                        name = DispatcherList[userInfo.UniqueKey].UserName;
                    break;
                case TypeSwich.TrbonetSystem:
                    if (DispatcherList.ContainsKey(userInfo.UniqueKey))
                        name = DispatcherList[userInfo.UniqueKey].UserName;
                    break;
                case TypeSwich.Me:
                    name = Localize.CurrentLanguage.Text_Me;
                    break;
            }
        });
        return name;
    }
    public static bool UnregisterStateByID(TypeSwich userType, string uniqueKey)
    {
        bool state = true;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Unknown contacts and types without a case count as unregistered (true), while a SIP
            // contact never does. Groups are checked by existence only here because withState is
            // false.
            if (!ContainsInfoByID(userType, uniqueKey, false)) return;
            switch (userType)
            {
                case TypeSwich.Radio:
                    state = RadioList[uniqueKey].State == RadioState.Unregister;
                    break;
                case TypeSwich.TrbonetSystem:
                    state = DispatcherList[uniqueKey].State == RadioState.Unregister;
                    break;
                case TypeSwich.Dispatcher:
                    state = DispatcherList[uniqueKey].State == RadioState.Unregister;
                    break;
                case TypeSwich.Group:
                    state = GroupList[uniqueKey].State == RadioState.Unregister;
                    break;
                case TypeSwich.Sip:
                    state = false;
                    break;
                default:
                    state = true;
                    break;
            }
        });
        return state;
    }
    public static bool StateInfoByID(TypeSwich userType, string uniqueKey)
    {
        bool state = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // True only for a listed contact in Active state; SIP always counts as active and
            // uncased types never do. Example: a group present in GroupList but in Unregister
            // state gives false.
            state = ContainsInfoByID(userType, uniqueKey, false);
            if (!state) return;
            switch (userType)
            {
                case TypeSwich.Radio:
                    state = RadioList[uniqueKey].State == RadioState.Active;
                    break;
                case TypeSwich.Dispatcher:
                    state = DispatcherList[uniqueKey].State == RadioState.Active;
                    break;
                case TypeSwich.TrbonetSystem:
                    state = DispatcherList[uniqueKey].State == RadioState.Active;
                    break;
                case TypeSwich.Group:
                    state = GroupList[uniqueKey].State == RadioState.Active;
                    break;
                case TypeSwich.Sip:
                    state = true;
                    break;
                default:
                    state = false;
                    break;
            }
        });
        return state;
    }
    public static bool ContainsInfoByID(TypeSwich userType, string uniqueKey, bool withState = true)
    {
        bool state = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // withState matters only for groups, which by default must also be Active to count as
            // present. Radios and dispatchers are checked by key alone, SIP always counts and
            // other types never do.
            switch (userType)
            {
                case TypeSwich.Radio:
                    state = RadioList.ContainsKey(uniqueKey);
                    break;
                case TypeSwich.TrbonetSystem:
                    state = DispatcherList.ContainsKey(uniqueKey);
                    break;
                case TypeSwich.Dispatcher:
                    state = DispatcherList.ContainsKey(uniqueKey);
                    break;
                case TypeSwich.Group:
                    if (withState)
                        state = GroupList.ContainsKey(uniqueKey) && GroupList[uniqueKey].State == RadioState.Active;
                    else
                        state = GroupList.ContainsKey(uniqueKey);
                    break;
                case TypeSwich.Sip:
                    state = true;
                    break;
                default:
                    state = false;
                    break;
            }
        });
        return state;
    }
    public static void SetHomeGroupState(bool state, string uniqueKey)
    {
        // Setting true makes this group home. Clearing resets home only when this key is the
        // current home group and group calls are enabled, so clearing another group leaves
        // HomeGroup untouched.
        if (state)
        {
            UpdateGroupHome(uniqueKey);
        }
        else
        {
            if (GetHomeGroupState(uniqueKey))
            {
                UpdateGroupHome(string.Empty);
            }
        }
    }
    public static void GroupLoadSubscribeAdd(string uniqueKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Adds the key once, then trims at most one entry while the list holds more than
            // three. First choice is the oldest entry with no active subscription; failing that,
            // the oldest whose subscription has CountReconnect -1. Example: [a, b, c] plus d with
            // a unsubscribed leaves [b, c, d]. If every entry is subscribed with another
            // CountReconnect, the list stays above three.
            if (!GroupLoadSubscribe.Contains(uniqueKey))
                GroupLoadSubscribe.Add(uniqueKey);
            foreach (var item in GroupLoadSubscribe)
            {
                if (GroupLoadSubscribe.Count <= 3) break;
                if (!GroupActiveSubscribe.TryGetValue(item, out GroupSubscribeType group))
                {
                    // Leaving right after Remove stops the foreach from advancing over a list it
                    // has just changed; the second loop uses break for the same reason.
                    GroupLoadSubscribe.Remove(item);
                    return;
                }
            }
            foreach (var item in GroupLoadSubscribe)
            {
                if (GroupLoadSubscribe.Count <= 3) break;
                if (GroupActiveSubscribe.TryGetValue(item, out GroupSubscribeType group) && group.CountReconnect == -1)
                {
                    GroupLoadSubscribe.Remove(item);
                    break;
                }
            }
        });
    }
    public static GroupConnectionState GroupState(string uniqueKey)
    {
        // A live session decides the answer whenever one matches the key.
        foreach (var group in GroupConnections)
        {
            if (uniqueKey == group.Value.userKey.UniqueKey)
            {
                GroupConnectionState state = group.Value.ConnectionState;
                return state;
            }
        }
        // Without a session, the home group or any actively subscribed group reads as Connection,
        // an in-progress state; && binds tighter than ||, so the home-group test and the
        // subscription test are alternatives.
        if (HomeGroup != null && HomeGroup.Equals(uniqueKey) || GroupActiveSubscribe.ContainsKey(uniqueKey))
        {
            return GroupConnectionState.Connection;
        }
        return GroupConnectionState.Disconnected;
    }
    public static bool GetHomeGroupState(string uniqueKey)
    {
        // False for an empty key, when no home group is set, or when the GroupCalls service is
        // off, even if HomeGroup equals the key.
        if (string.IsNullOrEmpty(uniqueKey) || string.IsNullOrEmpty(HomeGroup) || !CurrentRegisterService.GroupCalls)
        {
            return false;
        }
        return HomeGroup.Equals(uniqueKey);
    }
    public static bool GetHomeGroupState()
    {
        // True when GroupControllerBase holds a group key, or when a home group exists and its
        // session is Connected; a home group still in Connection does not count.
        return (!string.IsNullOrEmpty(GroupControllerBase.UniqueKey)
               || (!string.IsNullOrEmpty(HomeGroup)
                  && GroupState(HomeGroup) == GroupConnectionState.Connected));
    }
    public static void SetServerHomeGoup(RegisterServerType registerInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Does nothing when the server sends no default target. Otherwise the target is parsed
            // into id, contact type, target system and console id, starting from id "0" and type
            // Group.
            if (!string.IsNullOrEmpty(registerInfo.DefaultTarget))
            {
                string id = "0";
                string targetSystem = string.Empty;
                string dispId = string.Empty;
                TypeSwich typeSwich = TypeSwich.Group;
                ParseInfo.ParseSourse(registerInfo.DefaultTarget, ref id, ref typeSwich, ref targetSystem, ref dispId);
                // Fills the server's target system from the parsed value when it is absent; this
                // writes back into registerInfo.
                if (string.IsNullOrEmpty(registerInfo.DefaultTargetSystem)) registerInfo.DefaultTargetSystem = targetSystem;
                string idTarget = CustomizeData.CreateGroupKey(id, registerInfo.DefaultTargetSystem);
                // Takes the reassign path when no server home is known yet, when the server's home
                // differs from the recorded one, or when the user may not change home group, in
                // which case the server choice is reapplied every time.
                if (string.IsNullOrEmpty(ServerHomeGroup)
                    || ServerHomeGroup != idTarget
                    || (!CurrentRegisterService.ChangeHomeGroup))
                {
                    // A previous server home is dropped when the server moved it, or when the
                    // user's own home differs while changes are locked. The rejected group is the
                    // user's own home in the locked case and the old server home otherwise; the
                    // old server home's IndexUpdate is bumped and it is queued for a refresh.
                    if (!string.IsNullOrEmpty(ServerHomeGroup)
                        && (ServerHomeGroup != idTarget
                        || ((HomeGroup != ServerHomeGroup && !CurrentRegisterService.ChangeHomeGroup))))
                    {
                        MessageKeyType messageKey = new MessageKeyType
                        {
                            UniqueKey = (HomeGroup != ServerHomeGroup && !CurrentRegisterService.ChangeHomeGroup)
                            ? HomeGroup : ServerHomeGroup,
                            UserName = targetSystem,
                            DispId = dispId,
                            TypeUser = TypeSwich.Group,
                        };
                        EventManager.RejectGroup?.Invoke(messageKey);
                        if (GroupList.ContainsKey(ServerHomeGroup)) GroupList[ServerHomeGroup].IndexUpdate++;
                        EventManager.AddGroupActionList?.Invoke(new List<string>() { ServerHomeGroup });
                    }

                    // Records the new server home before UpdateGroupHome replaces HomeGroup and
                    // refreshes old and new groups; AddGroupAction fires only when the group is
                    // already in GroupList.
                    ServerHomeGroup = idTarget;
                    UpdateGroupHome(idTarget);
                    MessageKeyType messageKeyType = new MessageKeyType
                    {
                        HomeGroup = true,
                        UniqueKey = ServerHomeGroup,
                        UserName = targetSystem,
                        TypeUser = TypeSwich.Group,
                    };
                    if (GroupList.ContainsKey(messageKeyType.UniqueKey))
                    {
                        EventManager.AddGroupAction?.Invoke(messageKeyType);
                    }
                }
                else
                {
                    // Same server home and changes allowed: the user's choice wins, so the server
                    // group becomes home only when none is set, and otherwise listeners are just
                    // told to refresh.
                    if (string.IsNullOrEmpty(HomeGroup))
                    {
                        UpdateGroupHome(idTarget);
                    }
                    else
                    {
                        EventManager.UpdateHomeGroup?.Invoke();
                    }
                }
            }
        });

    }
    protected static void UpdateGroupHome(string uniqueKey)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Collects the outgoing and incoming home group keys and bumps IndexUpdate on each
            // listed one, so listeners redraw both. An empty key clears the home group, leaving
            // only the old key in the list; with both empty only UpdateHomeGroup fires.
            List<string> groups = new List<string>();
            if (!string.IsNullOrEmpty(HomeGroup))
            {
                groups.Add(HomeGroup);
                if (GroupList.ContainsKey(HomeGroup)) GroupList[HomeGroup].IndexUpdate++;
            }
            HomeGroup = uniqueKey;
            if (!string.IsNullOrEmpty(HomeGroup))
            {
                groups.Add(HomeGroup);
                if (GroupList.ContainsKey(HomeGroup)) GroupList[HomeGroup].IndexUpdate++;
            }
            EventManager.UpdateHomeGroup?.Invoke();
            if (groups.Count > 0)
                EventManager.AddGroupActionList?.Invoke(groups);
        });
    }
    public static bool SupportPTT(MessageKeyType item)
    {
        var type = item.TypeUser;
        // Private PTT to dispatchers, system users and radios needs the PrivateHalfDuplexCalls
        // service; groups need GroupCalls; unknown and None types always pass. Other types, such
        // as SIP, fail.
        bool support = (CurrentRegisterService.PrivateHalfDuplexCalls
                    && (type == TypeSwich.Dispatcher
                    || type == TypeSwich.TrbonetSystem
                    || type == TypeSwich.Radio))

                    || ((type == TypeSwich.Group && CurrentRegisterService.GroupCalls))
                    || type == TypeSwich.unknown || type == TypeSwich.None;
        if (support)
        {
            // Radios and dispatchers must also offer voice and half-duplex themselves; the
            // indexers need the contact in its list, so an unlisted key throws here. TrbonetSystem
            // contacts get no per-contact check.
            switch (item.TypeUser)
            {
                case TypeSwich.Radio:
                    var radio = RadioList[item.UniqueKey];
                    support = radio.RegisterServices.Voice && radio.VoiceServices.PrivateHalfDuplexCalls;
                    break;
                case TypeSwich.Dispatcher:
                    var dispatcher = DispatcherList[item.UniqueKey];
                    support = dispatcher.RegisterServices.Voice && dispatcher.VoiceServices.PrivateHalfDuplexCalls;
                    break;
            }
        }
        return support;
    }
    public static void ClearDataRadio(bool unregister = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (unregister)
            {
                // unregister empties the list. Otherwise each radio not already Unregister becomes
                // Disconnect with IndexUpdate bumped, so it stays listed; ToList takes a snapshot,
                // and TryGetValue skips keys removed since then.
                RadioList.Clear();
            }
            else
            {
                foreach (var item in RadioList.ToList().Select(a => a.Key))
                {
                    // Each entry has its own guard, so a failure on one radio does not stop the
                    // rest.
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (RadioList.TryGetValue(item, out RadioType radioType))
                        {
                            if (radioType.State != RadioState.Unregister)
                            {
                                radioType.IndexUpdate++;
                                radioType.State = RadioState.Disconnect;
                            }
                            RadioList.TryUpdate(item, radioType, radioType);
                        }
                    });
                }
            }
        });
    }
    public static void ClearDataGroup(bool unregister = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (unregister)
            {
                GroupList.Clear();
            }
            else
            {
                // Unlike radios, groups go to Unregister rather than Disconnect, and every group
                // is bumped, including those already unregistered.
                foreach (var item in GroupList.ToList().Select(a => a.Key))
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (GroupList.TryGetValue(item, out RadioType radioType))
                        {
                            radioType.IndexUpdate++;
                            radioType.State = RadioState.Unregister;
                            GroupList.TryUpdate(item, radioType, radioType);
                        }
                    });
                }
            }
        });
    }
    public static void ClearDataDispatchers(bool unregister = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (unregister)
            {
                DispatcherList.Clear();
            }
            else
            {
                // Dispatchers also lose their console list, so FindDispatcherByUserId and
                // FindDispatcherByConsoleId find nothing until consoles are reported again.
                foreach (var item in DispatcherList.ToList().Select(a => a.Key))
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (DispatcherList.TryGetValue(item, out RadioType radioType))
                        {
                            radioType.IndexUpdate++;
                            radioType.State = RadioState.Unregister;
                            radioType.Dispatchers.Clear();
                            DispatcherList.TryUpdate(item, radioType, radioType);
                        }
                    });
                }
            }
        });
    }
    public static void ClearDataUnknown(bool clear = false)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The default call changes nothing; UnknownList is emptied only when clear is true.
            if (clear) UnknownList.Clear();
        });
    }
    public static void ClearMerssages()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Drops every chat from memory and resets ReadedMessages; OldToNewChatId,
            // MessageIdChatId and attachment state are left as they are.
            MessagesUsers.Clear();
            ReadedMessages = false;
        });
    }
    public static void AddRemoveMessage(int chId, int lastId)
    {
        // Keeps the highest removed message id per chat. Example: stored 40, a call with 55 stores
        // 55 and raises the chat's LastRemoveId to 55 if lower; a later call with 30 changes
        // nothing. A first entry for a chat is stored without touching the chat object.
        if (RemoveMessages.ContainsKey(chId))
        {
            if (RemoveMessages[chId] < lastId)
            {
                RemoveMessages[chId] = lastId;
                var chat = GetChat(chId.ToString());
                if (chat != null)
                {
                    if (chat.LastRemoveId < lastId)
                    {
                        chat.LastRemoveId = lastId;
                    }
                }
            }
        }
        else
        {
            RemoveMessages.Add(chId, lastId);
        }
    }
    public static void DeleteRemoveMessage(int chId, int lastId)
    {
        // Removes the mark only on an exact match, so a call carrying an older id cannot clear a
        // newer, higher mark.
        if (RemoveMessages.ContainsKey(chId) && RemoveMessages[chId] == lastId)
        {
            RemoveMessages.Remove(chId);
        }
    }
    static void RenameKey<TKey, TValue>(Dictionary<TKey, TValue> dic,
                                    TKey fromKey, TKey toKey)
    {
        // fromKey must exist or the indexer throws; any value already under toKey is overwritten.
        TValue value = dic[fromKey];
        dic.Remove(fromKey);
        dic[toKey] = value;
    }
    public static bool NeedRemoveMessage(TimeSpan timeSpan, int totalDays)
    {
        // A day limit of zero or below means keep forever. Example: limit 7 with an age of 7.5
        // days gives true, 6.9 days gives false.
        if (totalDays > 0)
            if (timeSpan.TotalDays >= totalDays)
            {
                return true;
            }
        return false;
    }
    public static void AddChat(string chatId, MesagesUserType chatInfo)
    {
        // Inserts the chat or replaces the one already stored under chatId.
        if (MessagesUsers.ContainsKey(chatId))
        {
            MessagesUsers[chatId] = chatInfo;
        }
        else
        {
            MessagesUsers.Add(chatId, chatInfo);
        }
    }
    public static int GetChatCount
    {
        get
        {
            return MessagesUsers.Count;
        }
    }
    public static string GetChatKeyPosition(int index)
    {
        // index must lie between 0 and Count - 1, or ElementAt throws; the position follows
        // Dictionary key enumeration.
        return MessagesUsers.Keys.ElementAt(index);
    }
    public static void RemoveChat(string chatId)
    {
        // An old temporary id is translated to its server id and its mapping dropped first, so
        // callers may pass either id; a missing chat is ignored.
        if (OldToNewChatId.ContainsKey(chatId))
        {
            var tempChatId = OldToNewChatId[chatId];
            OldToNewChatId.Remove(chatId);
            chatId = tempChatId;
        }
        if (MessagesUsers.ContainsKey(chatId)) MessagesUsers.Remove(chatId);
    }
    public class AttachInfo
    {
        public string ChatId;
        public string MessageUUID;
        public bool ISender;
    }
    public static string FindOldNewChatId(string chatId)
    {
        // A live chat id is returned as is; otherwise a recorded old id maps to its new id, and
        // anything else comes back unchanged.
        if (string.IsNullOrEmpty(chatId)) return chatId;
        if (MessagesUsers.ContainsKey(chatId))
        {
            return chatId;
        }
        else if (OldToNewChatId.ContainsKey(chatId))
        {
            return OldToNewChatId[chatId];
        }
        return chatId;
    }
    public static MesagesUserType GetChat(string chatId)
    {
        // Null for a null or empty id. A direct hit wins; otherwise one redirect through
        // OldToNewChatId is tried before returning null.
        if (string.IsNullOrEmpty(chatId))
        {
            return null;
        }
        if (MessagesUsers.ContainsKey(chatId))
        {
            return MessagesUsers[chatId];
        }
        else if (OldToNewChatId.ContainsKey(chatId))
        {
            chatId = OldToNewChatId[chatId];
        }
        if (MessagesUsers.ContainsKey(chatId))
        {
            return MessagesUsers[chatId];
        }
        return null;
    }
    public static bool OverrideChatId(string oldKey, string newKey, ChatInfoType chatInfo)
    {
        // Refuses when the ids are equal, when a chat already exists under newKey, or when oldKey
        // has no chat; in each case nothing changes and false is returned.
        if (newKey.Equals(oldKey))
        {
            return false;
        }
        if (MessagesUsers.ContainsKey(newKey))
        {
            return false;
        }
        else if (MessagesUsers.ContainsKey(oldKey))
        {
            // The open chat window is pointed at the new id before the rename, so it keeps showing
            // the same conversation.
            if (ChatControllerData.ChatId != null)
            {
                if (ChatControllerData.ChatId == oldKey)
                {
                    ChatControllerData.ChatId = newKey;
                }
                if (ChatControllerData.ChatId.Equals(oldKey))
                {
                    ChatControllerData.ChatId = newKey;
                }
            }
            // After the chat moves, the old-to-new mapping replaces any earlier one for oldKey, so
            // lookups by the temporary id still reach it.
            RenameKey(MessagesUsers, oldKey, newKey);
            if (OldToNewChatId.ContainsKey(oldKey))
            {
                OldToNewChatId.Remove(oldKey);
            }
            OldToNewChatId.Add(oldKey, newKey);
            // With server chat info, the renamed chat takes the server's name, flags, last and
            // removed message ids and unread count; UpdateChatID then fires with both ids.
            if (chatInfo != null)
            {
                MesagesUserType mesUserType = GetChat(newKey);
                mesUserType.ChatName = chatInfo.ChatName;
                mesUserType.Pin = chatInfo.Pin;
                mesUserType.Mute = chatInfo.Mute;
                mesUserType.Archive = chatInfo.Archive;
                mesUserType.LastMessageId = chatInfo.LastMesId;
                mesUserType.LastMessage = chatInfo.LastMessage;
                mesUserType.LastRemoveId = chatInfo.LastRemoveMesId;
                mesUserType.CountNewMessage = chatInfo.UnreadMes;
            }
            EventManager.UpdateChatID?.Invoke(oldKey, newKey);
            return true;
        }
        return false;
    }
    public static string OverrideMessageId(int messageid, long requestId, string chatId)
    {
        // Starts from the server's numeric id and raises the chat's LastMessageId to it if higher.
        // If the chat already holds that id it is returned; otherwise the message sent with
        // requestId is looked up. When found, its local id is returned, and if the server id is
        // positive and different the message is re-keyed, saved under the new id, the old id
        // removed and listeners told. With no match the server id string is returned.
        string messageId = messageid.ToString();
        TryCatchMethod.ActionTryCatch(() =>
        {
            var chat = GetChat(chatId);
            if (chat.LastMessageId < messageid) chat.LastMessageId = messageid;
            if (chat.GetMessage(messageid.ToString()) != null)
            {
                messageId = messageid.ToString();
            }
            else
            {
                var oldMessageId = chat.FindByRequestId(requestId);
                if (!string.IsNullOrEmpty(oldMessageId))
                {
                    messageId = oldMessageId;
                    if (messageid > 0 && messageid.ToString() != oldMessageId)
                    {
                        chat.OverrideMessageID(messageid, oldMessageId);
                        EventManager.SaveMessage?.Invoke(chatId, messageid.ToString());
                        EventManager.RemoveMessage?.Invoke(chatId, oldMessageId);
                        EventManager.UpdateMessageID?.Invoke(chatId, oldMessageId, messageid.ToString());
                    }
                }
            }
        });
        return messageId;
    }
    public static bool HasNewMassage
    {
        get
        {
            bool state = false;
            // Stops at the first chat with unread messages; no chats means false.
            foreach (var item in MessagesUsers)
            {
                if (item.Value.CountNewMessage > 0)
                {
                    state = true;
                    break;
                }
            }
            return state;
        }
    }
    public static long GetSendingId(string messageId, long requestId)
    {
        // Per entry, a UUID match is tested before a request-id match, and the first entry meeting
        // either wins; 0 means nothing in flight matches.
        foreach (var item in MessageSendingState)
        {
            if (item.Value.UUID.Equals(messageId)) return item.Key;
            else if (item.Value.RequestId.Equals(requestId)) return item.Key;
        }
        return 0;
    }
    public static void SetTempChatId(string oldId, string newId)
    {
        // Entries without a chat id are matched through the chat id derived from their message
        // key. Only a property of each stored value is assigned, not the dictionary itself, so the
        // enumeration keeps running.
        foreach (var item in MessageSendingState)
        {
            string _tempChat = item.Value.ChatId;
            if (string.IsNullOrEmpty(_tempChat))
            {
                _tempChat = GetChatID(item.Value.MessageKeyId);
            }
            if (_tempChat.Equals(oldId))
                MessageSendingState[item.Key].ChatId = newId;
        }
    }
    public static string GetChatID(MessageKeyType mkt)
    {
        return CustomizeData.GetMessageId(mkt);
    }
    public static string GetTempChatId(long requesId, string messageId)
    {
        // Returns empty when both identifiers are missing. Lookup order: the message-id cache,
        // then in-flight sends by UUID or by positive request id, then a scan of every chat for
        // the message.
        if (string.IsNullOrEmpty(messageId) && requesId == 0)
        {
            return string.Empty;
        }
        if (!string.IsNullOrEmpty(messageId) && MessageIdChatId.ContainsKey(messageId))
        {
            return MessageIdChatId[messageId];
        }
        foreach (var item in MessageSendingState)
        {
            var _tempChat = item.Value.ChatId;
            if (!string.IsNullOrEmpty(messageId) && item.Value.UUID == messageId)
            {
                // Results are cached in MessageIdChatId. The cache is keyed by messageId, so on
                // the requestId path a null or empty messageId is not cached.
                MessageIdChatId.Add(messageId, _tempChat);
                return _tempChat;
            }
            if (requesId > 0 && item.Value.RequestId == requesId)
            {
                if (!string.IsNullOrEmpty(messageId)) MessageIdChatId[messageId] = _tempChat;
                return _tempChat;
            }
        }
        // Reached only for ids not found in flight; Add cannot collide here because cached ids
        // already returned at the top.
        if (!string.IsNullOrEmpty(messageId))
            foreach (var item in MessagesUsers)
            {
                if (item.Value.GetMessage(messageId) != null)
                {
                    MessageIdChatId.Add(messageId, item.Key);
                    return item.Key;
                }
            }
        return string.Empty;
    }
    public static bool ChatIsGroup(string id)
    {
        // False for an unknown id; otherwise decided by the chat contact's type.
        return MessagesUsers.ContainsKey(id) && MessagesUsers[id].Mkt.TypeUser == TypeSwich.Group;
    }
    public static string FindChatId(string key)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // If key is not itself a chat id, the first chat whose MktID equals it supplies the
            // key; with no match the input comes back unchanged.
            if (!MessagesUsers.ContainsKey(key))
            {
                foreach (var item in MessagesUsers)
                {
                    if (item.Value.MktID.Equals(key))
                    {
                        key = item.Key;
                        break;
                    }
                }
            }
        });

        return key;
    }
    public static string FindChatId(MessageKeyType messageKeyType, bool createChat = false)
    {
        // TrbonetSystem contacts share the dispatcher chat: the type is rewritten on the caller's
        // object before the id is derived.
        if (messageKeyType.TypeUser == TypeSwich.TrbonetSystem)
        {
            messageKeyType.TypeUser = TypeSwich.Dispatcher;
        }
        string mktID = CustomizeData.GetMessageId(messageKeyType);
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Derives the contact's chat id, then prefers a chat whose MktID matches it, since the
            // chat may be stored under a server id instead.
            foreach (var item in MessagesUsers)
            {
                if (item.Value.MktID.Equals(mktID))
                {
                    mktID = item.Key;
                    break;
                }
            }
        });
        if (MessagesUsers.ContainsKey(mktID))
        {
            return mktID;
        }
        else
        {
            // With createChat, a local chat not yet known to the server is added under the derived
            // id, and groups listed in GroupList get its server name and target system. Without
            // createChat the derived id is returned even though no chat exists under it.
            if (createChat)
            {
                string tServername = "";
                string tTargetSystem = "";
                if (messageKeyType.TypeUser == TypeSwich.Group)
                {
                    if (GroupList.ContainsKey(messageKeyType.UniqueKey))
                    {
                        tServername = GroupList[messageKeyType.UniqueKey].ServerName;
                        tTargetSystem = GroupList[messageKeyType.UniqueKey].TargetSystem;
                    }
                }
                MesagesUserType messageType = new MesagesUserType
                {
                    Mkt = messageKeyType,
                    ServerName = tServername,
                    TargetSystem = tTargetSystem,
                    ExistInServer = false,
                    Date = AppData.DataTimeNowUTCStr,
                };
                MessagesUsers.Add(mktID, messageType);
            }
        }
        return mktID;
    }
    public static bool MySelf(MessageKeyType mkt)
    {
        // Compares type and unique key with the logged-in contact; the name is ignored.
        return (CurrentRegisterService.SelfContact.TypeUser == mkt.TypeUser
                && CurrentRegisterService.SelfContact.UniqueKey == mkt.UniqueKey);
    }
    public static void CreateChatIfNeed(ChatInfoType chatInfo)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // ChatId 0 means the server has no number for the chat, so the key is found by
            // contact. Otherwise the key is that number, and a chat still stored under the
            // contact-derived id is moved there; if OverrideChatId refuses, for example because
            // the numbered key already exists, the old entry is deleted.
            string key = chatInfo.ChatId.ToString();
            if (chatInfo.ChatId == 0)
                key = FindChatId(chatInfo.Mkt);
            else
            {
                string _oldKey = CustomizeData.GetMessageId(chatInfo.Mkt);
                if (ChatControllerData != null &&
                    !string.IsNullOrEmpty(ChatControllerData.ChatId) && ChatControllerData.ChatId.Equals(_oldKey))
                {
                    ChatControllerData.ChatId = key;
                }
                if (MessagesUsers.ContainsKey(_oldKey)
                    && !OverrideChatId(_oldKey, key, null))
                {
                    MessagesUsers.Remove(_oldKey);
                }
            }
            MesagesUserType chat = GetChat(key);
            string newKey = GetChatID(chatInfo.Mkt);
            // An existing chat is dropped and rebuilt when it came from a protocol below 28 and
            // the current one is 28 or more, or when the server reports messages (LastMesId above
            // 0) for a contact other than the chat's and that contact is not the user.
            if (chat != null)
            {
                if ((CurrentProtocolVersion >= 28 && chat.OldProtocol)
                    || (!MySelf(chatInfo.Mkt) && !newKey.Equals(chat.MktID) && chatInfo.LastMesId > 0))
                {
                    RemoveChat(key);
                    chat = null;
                }
            }
            TryCatchMethod.ActionTryCatch(() =>
             {
                 if (chat != null)
                 {
                     // A server date replaces the chat's date; a chat with no date at all gets the
                     // current corrected UTC time.
                     if (!string.IsNullOrEmpty(chatInfo.Date))
                     {
                         chat.Date = chatInfo.Date;
                     }
                     else if (string.IsNullOrEmpty(chat.Date))
                     {
                         chat.Date = AppData.DataTimeNowUTCStr;
                     }
                     chat.OldProtocol = AppData.CurrentProtocolVersion < 28;
                     chat.ExistInServer = true;
                     chat.LastRemoveId = chatInfo.LastRemoveMesId;
                     // LastMessageId is overwritten only by a positive server value, so a zero
                     // never erases the known last id.
                     if (chatInfo.LastMesId > 0) chat.LastMessageId = chatInfo.LastMesId;
                     chat.Pin = chatInfo.Pin;
                     chat.Archive = chatInfo.Archive;
                     chat.Mute = chatInfo.Mute;
                     chat.FirstUnreadMessageId = chatInfo.FirstMesId;
                     chat.ChatName = chatInfo.ChatName;
                     chat.Mkt = chatInfo.Mkt;
                     chat.CountNewMessage = chatInfo.UnreadMes;
                     chat.LastMessage = chatInfo.LastMessage;
                     EventManager.UpdateChatID?.Invoke(string.Empty, key);
                 }
                 else
                 {
                     // A new chat takes the server's fields; when no date was sent, the current
                     // corrected UTC time is written into chatInfo and used.
                     if (string.IsNullOrEmpty(chatInfo.Date))
                     {
                         chatInfo.Date = AppData.DataTimeNowUTCStr;
                     }
                     MesagesUserType mesUserType = new MesagesUserType
                     {
                         ExistInServer = true,
                         Archive = chatInfo.Archive,
                         ChatName = chatInfo.ChatName,
                         Mkt = chatInfo.Mkt,
                         Pin = chatInfo.Pin,
                         Mute = chatInfo.Mute,
                         CountNewMessage = chatInfo.UnreadMes,
                         Date = chatInfo.Date,
                         LastMessage = chatInfo.LastMessage,
                         LastMessageId = chatInfo.LastMesId,
                         LastRemoveId = chatInfo.LastRemoveMesId,
                         FirstUnreadMessageId = chatInfo.FirstMesId,
                     };
                     AppData.AddChat(key, mesUserType);
                 }
                 // Retention runs on both paths before SaveChat persists the key;
                 // RemoveOnlyChatByDays ignores ChatId 0 and below.
                 RemoveOnlyChatByDays(chatInfo.ChatId);
                 EventManager.SaveChat?.Invoke(key);
             });
        });
    }
    public static bool RemoveOnlyChatByDays(int chatId)
    {
        if (chatId <= 0) return false;
        var chat = GetChat(chatId.ToString());
        if (chat == null) return false;
        // If the stored date fails to parse, the current time stands in, so the age is near zero
        // and the chat is kept.
        DateTime dateFormate = DateTime.Now;
        TryCatchMethod.ActionTryCatch(() =>
        {
            dateFormate = DateTime.Parse(chat.Date, AppData.Culture);
        });
        // When the chat is older than MessageLeaveHistory days, everything up to its last message
        // is marked removed and its contents and unread count are cleared; the chat entry itself
        // stays.
        if (AppData.NeedRemoveMessage(AppData.DataTimeNow - dateFormate, (int)AppData.MessageLeaveHistory))
        {
            AppData.AddRemoveMessage(chatId, chat.LastMessageId);
            chat.LastRemoveId = chat.LastMessageId;
            chat.LastMessage = string.Empty;
            chat.CountNewMessage = 0;
            chat.ClearChat();
            return true;
        }
        return false;
    }

    public static string GetAddress(MessageKeyType messageKey, ref string targetSystem, CallMode mode)
    {
        string uniqueKey = string.Empty;
        string userName = string.Empty;
        string address = string.Empty;
        // Monitor modes force the console-id form for dispatcher addresses.
        bool monitor = mode == CallMode.videoMonitor || mode == CallMode.audioMonitor;
        try
        {
            // MobileClient resolves the contact key and target system through CustomizeData and
            // uses the current display name; SOS takes key and name as given. Other app types
            // leave key and name empty.
            switch (AppData.CurrentApp)
            {
                case AppType.MobileClient:
                    uniqueKey = string.Empty;
                    CustomizeData.GetIDServerName(out uniqueKey, out targetSystem,
                        messageKey.UniqueKey, messageKey.TypeUser);
                    userName = AppData.GetExistUserName(messageKey);
                    break;
                case AppType.SOS:
                    uniqueKey = messageKey.UniqueKey;
                    userName = messageKey.UserName;
                    break;
            }
            switch (messageKey.TypeUser)
            {
                case TypeSwich.Dispatcher:
                    // From protocol 19, non-monitor dispatcher calls address the user as
                    // "user:<key>:<name>". Otherwise the online console id is used, from DispId or
                    // FindDispatcherByUserId, giving "dispatcher:<console>:<name>".
                    if (AppData.CurrentProtocolVersion >= 19 && !monitor)
                    {
                        address = "user:" + uniqueKey + ":" + messageKey.UserName;
                    }
                    else
                    {
                        string dispId = messageKey.DispId;
                        if (string.IsNullOrEmpty(dispId))
                            dispId = AppData.FindDispatcherByUserId(uniqueKey);
                        address = messageKey.TypeUser.ToString().ToLowerInvariant() + ":" + dispId + ":" + userName;
                    }
                    break;
                case TypeSwich.Group:
                    if (AppData.CurrentApp == AppType.SOS)
                    {
                        targetSystem = messageKey.UserName;
                    }
                    // Example: a group with key 12 named "Ops" gives "group:12:Ops"; in SOS the
                    // target system is taken from the message key's name.
                    address = messageKey.TypeUser.ToString().ToLowerInvariant() + ":" + uniqueKey + ":" + userName;
                    break;
                case TypeSwich.Radio:
                    address = messageKey.TypeUser.ToString().ToLowerInvariant() + ":" + uniqueKey + ":" + userName;
                    break;
                case TypeSwich.TrbonetSystem:
                    address = "user:" + uniqueKey + ":" + messageKey.UserName;
                    break;
                case TypeSwich.Sip:
                    // Phone numbers use the raw unique key, even in MobileClient, and carry no
                    // name.
                    address = "phone:" + messageKey.UniqueKey;
                    break;
                default:
                    {
                        // Unknown types give "unknown:<key>", adding ":<name>" only when a name
                        // exists. An exception anywhere returns whatever address was built so far,
                        // usually empty.
                        address = "unknown:" + uniqueKey;
                        if (!string.IsNullOrEmpty(userName))
                            address += ":" + userName;
                        break;
                    }
            }
        }
        catch { }
        return address;
    }
    public static string GetAddress(MessageKeyType messageKey)
    {
        string targetSystem = "";
        // Wraps the PTT-mode address as a CRLF-terminated key=value line and adds a targetSystem
        // line only when one was resolved. Example: "target=radio:17:Unit\r\n".
        string address = "target=" + GetAddress(messageKey, ref targetSystem, CallMode.ptt) + "\r\n";
        if (!string.IsNullOrEmpty(targetSystem))
        {
            address += "targetSystem=" + targetSystem + "\r\n";
        }
        return address;
    }
    public static string GetAddressCallAlert(MessageKeyType messageKey)
    {
        // Extension lines precede the target lines, giving the header text sent with call alerts
        // and text messages.
        return "extention=callAlert\r\n" + GetAddress(messageKey);
    }
    public static string GetAddressMessage(MessageKeyType messageKey)
    {
        return "extention=textMessage\r\n" + GetAddress(messageKey);
    }
    public static void RemoveMessageAttachState(string attUuid)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Stored attachment keys are lowercase, so the uuid is lowered before lookup.
            attUuid = attUuid.ToLower();
            if (MessagesAttachState.ContainsKey(attUuid))
                MessagesAttachState.Remove(attUuid);
        });
    }
    public static void UpdateMessageAttachInfo(string oldMessageId, string newMessageId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Only the first attachment pointing at the old message id is re-pointed; the loop
            // changes a value, not the dictionary, and then stops.
            foreach (var item in MessagesAttachState)
            {
                if (item.Value.MessageUUID.Equals(oldMessageId))
                {
                    item.Value.MessageUUID = newMessageId;
                    break;
                }
            }
        });
    }
    public static void AddMessageAttachState(string attUuid, string chatId, string messageId, bool iSender)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            string attId = attUuid.ToLowerInvariant();
            // The first registration of an attachment wins; later calls with the same uuid leave
            // its stored chat and message ids unchanged.
            if (!MessagesAttachState.ContainsKey(attId))
                MessagesAttachState.Add(attId, new AttachInfo
                {
                    ChatId = chatId,
                    MessageUUID = messageId,
                    ISender = iSender,
                });
        });
    }
    public static void UpdateMessageAttachState(string attUuid, FileStateType state)
    {
        // Attachment state updates are ignored below protocol 11; the uuid is lowered and trimmed
        // to match stored keys.
        if (AppData.CurrentProtocolVersion < 11) return;
        TryCatchMethod.ActionTryCatch(() =>
        {
            attUuid = attUuid.ToLowerInvariant().Trim();
            if (MessagesAttachState.ContainsKey(attUuid))
            {
                string chatId = MessagesAttachState[attUuid].ChatId;
                string messageId = MessagesAttachState[attUuid].MessageUUID;
                if (MessagesUsers.ContainsKey(chatId))
                {
                    MessageType messageType = MessagesUsers[chatId].GetMessage(messageId);
                    if (messageType != null)
                    {
                        try
                        {
                            // Updates the attachment in place, stores the message back, then
                            // notifies save, file, upload-state and upload-notification listeners
                            // in that order; an exception in any step skips the remaining
                            // notifications.
                            messageType.Attachment.State = state;
                            MessagesUsers[chatId].AddMessage(messageId, messageType);
                            EventManager.SaveMessage?.Invoke(chatId, messageId);
                            EventManager.FileAsk?.Invoke(chatId, messageId);
                            EventManager.UploadUpdateState?.Invoke(attUuid);
                            EventManager.UploadUpdateNotification?.Invoke(attUuid);
                        }
                        catch { }
                    }
                }
            }
        });
    }
    public static string GetProfileQR(string profileName)
    {
        string serverStr = string.Empty;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Writes one profile header line, then one CRLF-terminated line per server in the
            // profile without repeating the header; a server that fails is skipped.
            serverStr += "profileName=" + profileName + "\r\n";
            foreach (var server in RedundancyConnection.GetAllServers(profileName))
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    serverStr += GetQR(server.Name, profileName, false) + "\r\n";
                });
            }
        });
        return serverStr;
    }
    public static string GetQR(string name, string profileName, bool withProfile = true)
    {
        // Line format: quoted name, IP and port joined by a colon, optional typeRegister, quoted
        // position and used flag "1" or "0". Example: "\"<name>\" <ip>:<port> typeRegister=phone
        // \"pos=2\" \"used=0\"". An unknown server gives an empty string.
        var serverInfo = RedundancyConnection.GetServerInfoByName(name, profileName);
        int index = RedundancyConnection.GetIndexByName(name, profileName);
        if (serverInfo != null)
        {
            string serverStr = string.Empty;
            if (withProfile)
                serverStr += "profileName=" + profileName + "\r\n";
            serverStr += "\"" + serverInfo.Name + "\" ";
            serverStr += serverInfo.IP;
            serverStr += ":";
            serverStr += serverInfo.Port.ToString();
            if (serverInfo.TypeRegister == RegisterActivatedType.EMail)
            {
                serverStr += " typeRegister=email";
            }
            else if (serverInfo.TypeRegister == RegisterActivatedType.Phone)
            {
                serverStr += " typeRegister=phone";
            }
            serverStr += " \"pos=" + index.ToString() + "\"";
            string used = serverInfo.Used ? "1" : "0";
            serverStr += " \"used=" + used + "\"";
            // Login and password are appended only in DebugMode.
            if (AppData.DebugMode)
            {
                serverStr += " \"login=" + serverInfo.SipId + "\"";
                serverStr += " \"password=" + serverInfo.Password + "\"";
            }
            return serverStr;
        }
        else return string.Empty;
    }
    public static bool HasFastVideo(MessageKeyType item)
    {
        bool buttonComplexCall = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Gated on the Text service, for dispatchers, radios and groups only. The contact must
            // not be unregistered; groups must also be active and not the intercom group with id
            // "0", while dispatchers and radios need only be registered.
            if (CurrentRegisterService.Text
                && (item.TypeUser == TypeSwich.Dispatcher
                    || item.TypeUser == TypeSwich.Radio || item.TypeUser == TypeSwich.Group))
            {
                bool state = !UnregisterStateByID(item.TypeUser, item.UniqueKey);
                if (state)
                {
                    string id;
                    string targetSystem = string.Empty;
                    CustomizeData.GetIDServerName(out id, out targetSystem, item.UniqueKey, item.TypeUser);
                    if (item.TypeUser == TypeSwich.Group)
                    {
                        if (!AppData.IntercomGroup(id))
                        {
                            buttonComplexCall = AppData.StateInfoByID(item.TypeUser, item.UniqueKey);
                        }
                    }
                    else
                    {
                        buttonComplexCall = state;
                    }
                }
            }
        });
        return buttonComplexCall;
    }
    public static bool HasMessage(MessageKeyType item)
    {
        bool buttonMessage = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Like HasFastVideo but also allowing TrbonetSystem. Radios use their own Text
            // service; groups qualify when active and either not intercom or on protocol 28 or
            // later; dispatchers and system users just need to be registered.
            if (CurrentRegisterService.Text
                && (item.TypeUser == TypeSwich.Dispatcher
                || item.TypeUser == TypeSwich.TrbonetSystem
                || item.TypeUser == TypeSwich.Radio
                || item.TypeUser == TypeSwich.Group))
            {
                bool state = !UnregisterStateByID(item.TypeUser, item.UniqueKey);
                if (state)
                {
                    string id;
                    string targetSystem = string.Empty;
                    CustomizeData.GetIDServerName(out id, out targetSystem, item.UniqueKey, item.TypeUser);
                    if (item.TypeUser == TypeSwich.Radio)
                    {
                        // UnregisterStateByID returned false, which requires the radio to be
                        // listed, so this indexer finds it.
                        RadioType radioType = AppData.RadioList[item.UniqueKey];
                        buttonMessage = radioType.RegisterServices.Text;
                    }
                    else if (item.TypeUser == TypeSwich.Group)
                    {
                        if (!AppData.IntercomGroup(id) || CurrentProtocolVersion >= 28)
                        {
                            buttonMessage = AppData.StateInfoByID(item.TypeUser, item.UniqueKey);
                        }
                    }
                    else
                    {
                        buttonMessage = state;
                    }
                }
            }
        });
        return buttonMessage;
    }
    public static bool HasCall(MessageKeyType item)
    {
        bool buttonCall = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Non-SIP contacts need InitializeCall plus PrivateFullDuplexCalls, SIP contacts need
            // PhoneCalls, and groups are never callable. Radios and dispatchers then need voice
            // and full duplex on the contact itself and must be in their list; system, None,
            // unknown and SIP contacts pass.
            if (((CurrentRegisterService.InitializeCall
                && CurrentRegisterService.PrivateFullDuplexCalls && item.TypeUser != TypeSwich.Sip)
                    || (CurrentRegisterService.PhoneCalls
                    && item.TypeUser == TypeSwich.Sip))
                && (item.TypeUser == TypeSwich.Dispatcher
                    || item.TypeUser == TypeSwich.TrbonetSystem
                    || item.TypeUser == TypeSwich.Radio
                    || item.TypeUser == TypeSwich.None || item.TypeUser == TypeSwich.Sip
                    || item.TypeUser == TypeSwich.unknown))
            {
                switch (item.TypeUser)
                {
                    case TypeSwich.Radio:
                        RadioType radioType = AppData.RadioList[item.UniqueKey];
                        buttonCall = radioType.RegisterServices.Voice && radioType.VoiceServices.PrivateFullDuplexCalls;
                        break;
                    case TypeSwich.Dispatcher:
                        RadioType dispatcherType = AppData.DispatcherList[item.UniqueKey];
                        buttonCall = dispatcherType.RegisterServices.Voice && dispatcherType.VoiceServices.PrivateFullDuplexCalls;
                        break;
                    default:
                        buttonCall = true;
                        break;
                }
            }
        });
        return buttonCall;
    }
    public static bool HasVideoCall(MessageKeyType item)
    {
        bool buttonCall = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Same gate as HasCall with PrivateVideoCall, and without TrbonetSystem contacts.
            if (((CurrentRegisterService.InitializeCall
                && CurrentRegisterService.PrivateVideoCall && item.TypeUser != TypeSwich.Sip)
                    || (CurrentRegisterService.PhoneCalls
                    && item.TypeUser == TypeSwich.Sip))
                && (item.TypeUser == TypeSwich.Dispatcher
                    || item.TypeUser == TypeSwich.Radio
                    || item.TypeUser == TypeSwich.None || item.TypeUser == TypeSwich.Sip
                    || item.TypeUser == TypeSwich.unknown))
            {
                switch (item.TypeUser)
                {
                    case TypeSwich.Radio:
                        RadioType radioType = AppData.RadioList[item.UniqueKey];
                        buttonCall = radioType.RegisterServices.Voice && radioType.VoiceServices.PrivateVideoCalls;
                        break;
                    case TypeSwich.Dispatcher:
                        RadioType dispatcherType = AppData.DispatcherList[item.UniqueKey];
                        bool videoSupport = false;
                        // A dispatcher qualifies through its consoles: at least one online console
                        // must offer video, plus voice on the dispatcher. Example: one offline
                        // console with video and one online console without gives false.
                        foreach (var _item in dispatcherType.Dispatchers)
                        {
                            if (_item.Value.State)
                            {
                                if (_item.Value.VoiceServices.PrivateVideoCalls)
                                {
                                    videoSupport = true;
                                    break;
                                }
                            }
                        }
                        buttonCall = dispatcherType.RegisterServices.Voice && dispatcherType.VoiceServices.PrivateVideoCalls;
                        buttonCall = dispatcherType.RegisterServices.Voice & videoSupport;
                        break;
                    default:
                        buttonCall = true;
                        break;
                }
            }
        });
        return buttonCall;
    }
    public static bool HasPtt(MessageKeyType item)
    {
        bool buttonPtt = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Builds on SupportPTT; a radio also needs voice registered, while groups,
            // dispatchers, system, unknown and None contacts that pass SupportPTT get the button.
            if (!AppData.SupportPTT(item)) return;
            if (item.TypeUser == TypeSwich.Dispatcher
                || item.TypeUser == TypeSwich.TrbonetSystem
                || item.TypeUser == TypeSwich.Radio
                || item.TypeUser == TypeSwich.Group
                || item.TypeUser == TypeSwich.unknown
                || item.TypeUser == TypeSwich.None)
            {
                if (item.TypeUser == TypeSwich.Radio)
                {
                    RadioType radioType = AppData.RadioList[item.UniqueKey];
                    buttonPtt = radioType.RegisterServices.Voice;
                }
                else
                {
                    buttonPtt = true;
                }
            }
        });
        return buttonPtt;
    }
    public static bool HasRTT(MessageKeyType item, bool ptt = false)
    {
        bool buttonRTT = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Needs the Voice service, and system users never get RTT. The contact must pass
            // SupportPTT and be Active. Radios need voice; non-intercom groups need one of the
            // conditions below; other types qualify by being active.
            if (CurrentRegisterService.Voice)
            {
                if (item.TypeUser == TypeSwich.TrbonetSystem) return;
                if (AppData.SupportPTT(item))
                {
                    bool state = AppData.StateInfoByID(item.TypeUser, item.UniqueKey);
                    if (!state) return;
                    string id;
                    string targetSystem = string.Empty;
                    CustomizeData.GetIDServerName(out id, out targetSystem, item.UniqueKey, item.TypeUser);
                    if (item.TypeUser == TypeSwich.Radio)
                    {
                        RadioType radioType = AppData.RadioList[item.UniqueKey];
                        buttonRTT = radioType.RegisterServices.Voice;
                    }
                    else if (item.TypeUser == TypeSwich.Group)
                    {
                        if (!AppData.IntercomGroup(id))
                        {
                            // Since == binds tighter than | and | tighter than ||, this reads:
                            // group Connected or ptt set, or the current PTT session targets this
                            // group.
                            if (AppData.StateInfoByID(item.TypeUser, item.UniqueKey) &&
                                (AppData.StateGroup(item.UniqueKey) == GroupConnectionState.Connected
                                | ptt
                                || (PTTData.PTTSessionId != -1 && PttExtentionSourse.UniqueKey == item.UniqueKey)))
                            {
                                buttonRTT = true;
                            }
                        }
                    }
                    else
                    {
                        buttonRTT = state;
                    }
                }
            }
        });
        return buttonRTT;
    }
    public static ButtonType GetButton(string keyCode, EventClickType eventClick)
    {
        ButtonType btn = ButtonType.None;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // A key code may be bound to both PTTDown and PTTUp, and the event type picks between
            // them: a PTTDown match on release and a PTTUp match on press are passed over. If no
            // other binding follows, the passed-over button is still returned.
            if (HardButtons.ContainsValue(keyCode))
            {
                foreach (var item in HardButtons)
                {
                    if (item.Value == keyCode)
                    {
                        btn = item.Key;
                        if ((btn == ButtonType.PTTDown && eventClick == EventClickType.Up)
                            || (btn == ButtonType.PTTUp && eventClick == EventClickType.Down))
                            continue;
                        break;
                    }
                }
            }
        });
        return btn;
    }
    public static bool AddButton(string keyButton, ButtonType button)
    {
        bool state = false;
        if (button == ButtonType.None) return false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(keyButton))
                return;
            // Accepts an unused key code, a key already bound to PTTDown for PTTUp so one physical
            // key serves both, or rebinding the same key. The old binding is removed first so Add
            // does not hit a duplicate. Conditions run left to right, so HardButtons[button] is
            // read only when the key is in use and the PTT case fails; with no binding for button
            // it throws before any change.
            if (!HardButtons.ContainsValue(keyButton)
                || (button == ButtonType.PTTUp
                && HardButtons.ContainsKey(ButtonType.PTTDown)
                && HardButtons[ButtonType.PTTDown] == keyButton)
                || keyButton == HardButtons[button])
            {
                RemoveButton(button);
                HardButtons.Add(button, keyButton);
                state = true;
            }
        });
        return state;
    }
    public static void RemoveButton(ButtonType button)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (HardButtons.ContainsKey(button))
                HardButtons.Remove(button);
        });
    }
    /// <summary>
    /// Map from button to key code; AddButton lets a key code repeat only for the PTTDown and PTTUp
    /// pair.
    /// </summary>
    public static Dictionary<ButtonType, string> HardButtons = new Dictionary<ButtonType, string>();
    /// <summary>
    /// Request id to contact and time of an RTT request, filled by AddRTT and read by GetUserRTT.
    /// </summary>
    public static Dictionary<string, RttUserType> RTTList = new Dictionary<string, RttUserType>();
    public static List<string> RTTDeliveredStateList = new List<string>();
    public static string QueuedRequestId = "";
    public static int QueuedNumber = 0;
    public static bool ThisQueueUser(MessageKeyType item)
    {
        // False when no queue position or request id is held; otherwise compares type and key with
        // the contact behind the queued request.
        if (AppData.QueuedNumber == 0 || string.IsNullOrEmpty(QueuedRequestId)) return false;
        var mk = GetUserRTT(QueuedRequestId);
        return item.TypeUser == mk.TypeUser && item.UniqueKey == mk.UniqueKey;
    }
    public static string TextRTT(MessageKeyType item)
    {
        string text = Localize.CurrentLanguage.AlarmMessage_SendCallAlert;
        // The default is the call-alert prompt. While queued, groups, dispatchers and system users
        // other than the queued one get the queue text naming the contact whose request is queued.
        if (QueuedNumber > 0)
        {
            if (item.TypeUser == TypeSwich.Group
                || item.TypeUser == TypeSwich.Dispatcher
                || item.TypeUser == TypeSwich.TrbonetSystem)
                if (!ThisQueueUser(item))
                {
                    text = Localize.CurrentLanguage.QueuePTT_1
                        + " \"" + GetUserRTT(QueuedRequestId).UserName + "\". "
                        + Localize.CurrentLanguage.QueuePTT_2;
                }
        }
        return text;
    }
    public static void AddRTT(MessageKeyType messageKey, DateTime? dataTimeNow = null, string rttRequestId = "")
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            bool save = false;
            // Without a time, local now is used. Without a request id, the pending RttRequestId is
            // consumed and cleared and SaveRtt fires; an explicit id is stored without saving. A
            // repeated id replaces the earlier entry, and WaiteRTT is cleared either way.
            if (dataTimeNow == null)
                dataTimeNow = AppData.DataTimeNow;
            if (string.IsNullOrEmpty(rttRequestId))
            {
                save = true;
                rttRequestId = RttRequestId;
                RttRequestId = string.Empty;
            }
            var mess = new RttUserType
            {
                Date = dataTimeNow.Value,
                MessageKey = messageKey,
            };
            if (!RTTList.ContainsKey(rttRequestId))
                RTTList.Add(rttRequestId, mess);
            else
                RTTList[rttRequestId] = mess;
            WaiteRTT = null;
            if (save)
                EventManager.SaveRtt?.Invoke();
        });
    }
    public static void UnregisterQueued()
    {
        // Clears the queue data before notifying, so listeners receive 0 and an empty id.
        QueuedRequestId = string.Empty;
        QueuedNumber = 0;
        EventManager.QueuedNumber?.Invoke(QueuedNumber, QueuedRequestId);
    }
    public static void RemoveRTT(string requestId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Forgets delivery for this request and clears the pending id if it matches; RTTList
            // keeps its entry.
            if (RTTDeliveredStateList.Contains(requestId))
            {
                RTTDeliveredStateList.Remove(requestId);
            }
            if (RttRequestId == requestId)
            {
                RttRequestId = string.Empty;
            }
        });
    }
    public static bool RTTDeliveredState(string requestId)
    {
        bool state = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Test-and-set: the first call for an id records it and returns false, later calls
            // return true until RemoveRTT forgets the id.
            if (RTTDeliveredStateList.Contains(requestId))
            {
                state = true;
            }
            else
            {
                RTTDeliveredStateList.Add(requestId);
            }
        });
        return state;
    }
    public static MessageKeyType GetUserRTT(string requestId)
    {
        // Falls back to WaiteRTT when the id is unknown, and to a contact named with the localized
        // Unknown text if that is null. A found entry's stored key has its name refreshed in place
        // from the contact lists.
        MessageKeyType mk = WaiteRTT;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (RTTList.ContainsKey(requestId))
            {
                mk = RTTList[requestId].MessageKey;
                mk.UserName = AppData.GetExistUserName(mk);
            }
        });
        if (mk == null)
            mk = new MessageKeyType
            {
                UserName = Localize.CurrentLanguage.Unknown,
            };
        return mk;
    }
    public static bool IntercomGroup(string id)
    {
        // Only the exact id "0" counts; null or empty gives false.
        if (string.IsNullOrEmpty(id)) return false;
        return id.Equals("0");
    }
    public static int GetDTMFCode(string number)
    {
        int code = -1;
        // Digits map to themselves, "*" to 10 and "#" to 11; anything else, including longer
        // strings, gives -1.
        switch (number)
        {
            case "0":
                code = 0;
                break;
            case "1":
                code = 1;
                break;
            case "2":
                code = 2;
                break;
            case "3":
                code = 3;
                break;
            case "4":
                code = 4;
                break;
            case "5":
                code = 5;
                break;
            case "6":
                code = 6;
                break;
            case "7":
                code = 7;
                break;
            case "8":
                code = 8;
                break;
            case "9":
                code = 9;
                break;
            case "*":
                code = 10;
                break;
            case "#":
                code = 11;
                break;
        }
        return code;
    }
    public static ButtonGattType GetPTTUp(ButtonGattType button)
    {
        ButtonGattType ptt = ButtonGattType.None;
        // Maps a press of the first or second PTT button to its release; any other button gives
        // None.
        if (button == ButtonGattType.PTTDown)
        {
            ptt = ButtonGattType.PTTUp;
        }
        else if (button == ButtonGattType.PTT2Down)
        {
            ptt = ButtonGattType.PTT2Up;
        }
        return ptt;
    }
    /// <summary>
    /// Name of an alarm service in the BLE button's choice list.
    /// </summary>
    public static string GetNameByTypeBLE(SendingType type)
    {
        // Types without a case show the localized None text.
        switch (type)
        {
            case SendingType.Emergency: return Localize.CurrentLanguage.Emergency;
            case SendingType.Police: return Localize.CurrentLanguage.Police;
            case SendingType.Firefighters: return Localize.CurrentLanguage.Firefighters;
            case SendingType.FirstAid: return Localize.CurrentLanguage.FirstAID;
            case SendingType.ReportIncident: return Localize.CurrentLanguage.ReportIncident;
            case SendingType.ChekInTimer: return Localize.CurrentLanguage.CheckInTimer;
            default: return Localize.CurrentLanguage.None;
        }
    }
    /// <summary>
    /// BLE key bindings, kept apart from HardButtons but managed the same way.
    /// </summary>
    public static Dictionary<ButtonType, string> BLEButtons = new Dictionary<ButtonType, string>();
    public static ButtonType GetBLEButton(string keyCode)
    {
        ButtonType btn = ButtonType.None;
        TryCatchMethod.ActionTryCatch(() =>
        {
            // The first binding with the key code wins; unlike GetButton, no event type is
            // considered.
            if (BLEButtons.ContainsValue(keyCode))
            {
                foreach (var item in BLEButtons)
                {
                    if (item.Value == keyCode)
                    {
                        btn = item.Key;
                        break;
                    }
                }
            }
        });
        return btn;
    }
    public static bool HasBLEButton(ButtonType button)
    {
        return BLEButtons.ContainsKey(button);
    }
    public static bool AddBLEButton(string keyButton, ButtonType button)
    {
        bool state = false;
        if (button == ButtonType.None) return false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(keyButton))
                return;
            // Same acceptance rules as AddButton, but the PTT case indexes BLEButtons[PTTDown]
            // directly, so PTTDown must be bound whenever a PTTUp binding targets a key already in
            // use.
            if (!BLEButtons.ContainsValue(keyButton)
                || (button == ButtonType.PTTUp
                && BLEButtons[ButtonType.PTTDown] == keyButton)
                || keyButton == BLEButtons[button])
            {
                RemoveBLEButton(button);
                BLEButtons.Add(button, keyButton);
                state = true;
            }
        });
        return state;
    }
    public static void RemoveBLEButton(ButtonType button)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (BLEButtons.ContainsKey(button))
                BLEButtons.Remove(button);
        });
    }

    public static OpenFileType GetTypeFile(string extension)
    {

        ParseInfo.ClearSymbols(extension);
        OpenFileType typeFile = OpenFileType.Files;
        // Upper-casing makes the match case-insensitive; the leading dot is part of each case, so
        // an extension without it, or any unlisted one, falls back to Files.
        extension = extension.ToUpper();

        switch (extension)
        {
            case ".JPEG":
                typeFile = OpenFileType.Image;
                break;
            case ".PJPEG":
                typeFile = OpenFileType.Image;
                break;
            case ".JPG":
                typeFile = OpenFileType.Image;
                break;
            case ".GIF":
                typeFile = OpenFileType.Image;
                break;
            case ".PNG":
                typeFile = OpenFileType.Image;
                break;
            case ".BMP":
                typeFile = OpenFileType.Image;
                break;
            case ".WEBP":
                typeFile = OpenFileType.Image;
                break;
            case ".3GP":
                typeFile = OpenFileType.Video;
                break;
            case ".3GPP2":
                typeFile = OpenFileType.Video;
                break;
            case ".MP4":
                typeFile = OpenFileType.Video;
                break;
            case ".MOV":
                typeFile = OpenFileType.Video;
                break;
            case ".TS":
                typeFile = OpenFileType.Video;
                break;
            case ".WEBM":
                typeFile = OpenFileType.Video;
                break;
            case ".MPEG":
                typeFile = OpenFileType.Video;
                break;
            case ".FLAC":
                typeFile = OpenFileType.Audio;
                break;
            case ".MP3":
                typeFile = OpenFileType.Audio;
                break;
            case ".WAV":
                typeFile = OpenFileType.Audio;
                break;
            case ".OOG":
                typeFile = OpenFileType.VoiceRecord;
                break;
            // AAC and AMR count as voice messages rather than general audio.
            case ".AAC":
                typeFile = OpenFileType.VoiceMessage;
                break;
            case ".AMR":
                typeFile = OpenFileType.VoiceMessage;
                break;
            case ".CMD":
                typeFile = OpenFileType.Text;
                break;
            case ".CSS":
                typeFile = OpenFileType.Text;
                break;
            case ".TXT":
                typeFile = OpenFileType.Text;
                break;
            case ".HTML":
                typeFile = OpenFileType.Text;
                break;
            case ".PLAIN":
                typeFile = OpenFileType.Text;
                break;
            case ".PHP":
                typeFile = OpenFileType.Text;
                break;
            case ".XML":
                typeFile = OpenFileType.XML;
                break;
            case ".ZIP":
                typeFile = OpenFileType.ZIP;
                break;
            case ".GZIP":
                typeFile = OpenFileType.GZIP;
                break;
            case ".JSON":
                typeFile = OpenFileType.Json;
                break;
            case ".JAVASCRIPT":
                typeFile = OpenFileType.Javascript;
                break;
            case ".DOC":
                typeFile = OpenFileType.MSWORD;
                break;
            case ".DOCX":
                typeFile = OpenFileType.MSWORD;
                break;
            case ".PDF":
                typeFile = OpenFileType.PDF;
                break;
        }

        return typeFile;
    }
}
