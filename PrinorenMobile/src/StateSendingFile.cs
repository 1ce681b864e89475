/// <summary>
/// File transfer session steps, numbered 1 to 6 in declaration order.
/// </summary>
public enum StateSendingFile
{
    OpenSession = 1,
    CancelSession,
    UploadFile,
    CloseSession,
	DownloadFile,
    FinishFile
}
