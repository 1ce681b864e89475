/// <summary>
/// Состояние окна RTTWindow
/// </summary>
public enum RttStatus
{
    /// <summary>
    /// The values are consecutive from 0, so New is the default value.
    /// </summary>
    New = 0, Queued = 1, Accepted = 2, Closed = 3, Rejected = 4, None = 5, NotDelevered = 6, Sended = 7
}
