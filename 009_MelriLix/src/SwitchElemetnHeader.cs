public enum SwitchElemetnHeader
{
    /// <summary>
    /// Each header has an explicit number from 0 to 40 with no gaps. New headers should take 41 and
    /// up.
    /// </summary>
    None = 0,
    PttButtons = 1,
    Audio = 2,
    Codecs = 3,
    Filters = 4,
    Ringtone = 5,
    Notifications = 6,
    MapsElements = 7,
    MapsTypes = 8,
    Appearance = 9,
    BatterySaving = 10,
    LocationMode = 11,
    Messages = 12,
    MessagesAmount = 13,
    WorkOnBackground = 14,
    PushNotification = 15,
    Logs = 16,
    LockScreen = 17,
    MessagesImageSize = 18,
    MessagesImageQuality = 19,
    RecordsItems = 20,
    PlayBackRecordsItems = 21,
    PlayBackRecordsIntervalItems = 22,
    ContactsMode = 23,
    MessagesVideoQuality = 24,
    StreamVideoQuality = 25,
    ScreenMode = 26,
    /// <summary>
    /// The safety headers from 27 to 32 group the lone-worker options together.
    /// </summary>
    ManDown = 27,
    InThePocket = 28,
    Shake = 29,
    PreAlarmTime = 30,
    PreAlarmEffect = 31,
    Safety = 32,
    MessagesLeaveHistory = 33,
    SendLogs = 34,
    AutoClosePtt = 35,
    Theme = 36,
    /// <summary>
    /// PTTMode at 37 sits apart from AutoClosePtt at 35. The two AutoClose headers follow at 38 and
    /// 39.
    /// </summary>
    PTTMode = 37,
    AutoClosePttInterval = 38,
    AutoClosePttMode = 39,
    Configuration = 40,
}
