/// <summary>
/// File kinds for opened or attached files, from None = 0 to Logs = 11.
/// </summary>
public enum OpenFileType
{
    None = 0,
    Image_Video,
    All,
    Image,
    Video,
    Files,
    Audio,
    Text,
    NotExist,
    NeedDownload,
    Document,
    Logs
}
