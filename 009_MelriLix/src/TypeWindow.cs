public enum TypeWindow
{
    /// <summary>
    /// Alarm is 0, so a default TypeWindow reads as Alarm, not None.
    /// </summary>
    Alarm = 0,
    AlertCall = 1,
    PTT = 2,
    None = 3,
    Messages = 4,
    Job = 5,
    MessageChooseContacts = 6,
    AllMessages = 7,
    FilterMap = 8,
    FiltertRadio = 9,
    RecentRoot = 10,
    RecentDetails = 11,
    RecentRecords = 12,
    DuplexCall = 13,
    VideoCall = 14,
    LW = 15,
    Fail2 = 16
}
