public enum TypeSwich
{
    /// <summary>
    /// unknown is 0, the default for an uninitialised value.
    /// </summary>
    unknown = 0,
    Radio = 1,
    Dispatcher = 2,
    Group = 3,
    None = 4,
    Beacon = 5,
    Alarm = 6,
    RTT = 7,
    Me = 8,
    Sip = 9,
    Task = 10,
    TrbonetSystem = 11
}
