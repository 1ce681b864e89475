/// <summary>
/// Log entry kinds, numbered from Error = 0 to RTPStatistics = 5.
/// </summary>
public enum LogsState
{
    Error = 0,
    OK,
    Send,
    Diagnostic,
    Receive,
    RTPStatistics,
}
