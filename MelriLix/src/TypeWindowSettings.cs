/// <summary>
/// Settings windows are numbered 0 to 31 with no gaps or aliases. None is 2, not 0, so a field
/// never assigned holds Codecs rather than None, and a check for None only matches after None is
/// set explicitly.
/// </summary>
public enum TypeWindowSettings
{
    Codecs = 0,
    Maps = 1,
    None = 2,
    Ptt = 3,
    LocationType = 4,
    MessagesType = 5,
    BackgroundType = 6,
    Push = 7,
    Logs = 8,
    Configuration = 9,
    LockScreenType = 10,
    MessagesImageQuality = 11,
    MessagesImageSize = 12,
    ContactModeType = 13,
    MessagesVideoQuality = 14,
    StreamVideoQuality = 15,
    ManDown = 16,
    Safety = 17,
    InThePocketMode = 18,
    PreAlarmEffect = 19,
    PreAlarmTime = 20,
    Shake = 21,
    AutoClosePTT = 22,
    AutoCloseInterval = 23,
    AutoCloseMode = 24,
    Records = 25,
    Theme = 26,
    PTTMode = 27,
    AlarmWindow = 28,
    WinList = 29,
    AudioRingtone = 30,
    MapType = 31
}
