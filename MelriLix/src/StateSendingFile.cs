/// <summary>
/// Transfer steps are numbered 1 to 6, and None is 0, so an unset field reads as None.
/// </summary>
public enum StateSendingFile
{
    OpenSession = 1,
    CancelSession = 2,
    UploadFile = 3,
    CloseSession = 4,
    DownloadFile = 5,
    FinishFile = 6,
    None = 0
}
