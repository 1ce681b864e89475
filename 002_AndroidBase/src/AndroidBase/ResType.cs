namespace AndroidBase
{
    /// <summary>
    /// Resource kinds; values are explicit, so existing numbers must not change.
    /// </summary>
    public enum ResType : int
    {
        All = 0,
        Ptt = 1,
        Alarm = 2,
        RadioTable = 3,
        JobTable = 4,
        TaskBox = 5,
        MessagesTable = 6,
        SettingsTable = 7,
        Chat = 8,
        Map = 9,
        Beacon = 10,
    }
}
