/// <summary>
/// Notification kinds grouped by thousands plus one; members without a value keep counting, so
/// HomeGroup = 6002 and Download = 7003.
/// </summary>
public enum TypeNotify
{
    None = 0,
    Message = 1000 + 1,
    Alarm = 2000 + 1,
    CallAlert = 3000 + 1,
    Job = 4000 + 1,
    Call = 5000 + 1,
    GroupCall = 6000 + 1,
    HomeGroup,
    DownloadUpload = 7000 + 1,
    Upload,
    Download,
    Downloading,
    Waiting,
    ConnectionProblem = 8000 + 1,
    AppTerminate = 9000 + 1
}
