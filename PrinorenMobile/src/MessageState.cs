/// <summary>
/// Enums for message image quality and size, delivery and transfer state, video quality and history
/// amount.
/// </summary>
public enum MessageImageQualityType
{
    Quality100 = 100,
    Quality90 = 90,
    Quality70 = 70,
    Quality50 = 50,
    Quality30 = 30
}

public enum MessageImageSizeType
{
    Size2KUHD = 1,
    SizeFullHD,
    SizeHD,
    SizeQHD,
    SizeLOW,
    SizeOriginal
}

public enum MessageState
{
    Delivered = 1,
    NotDelivered,
    NotSent,
    Read,
    /// <summary>
    /// Numbering jumps from Read = 4 to Sending = 6, so no member has value 5; the rest count on up
    /// to CheckState = 20.
    /// </summary>
    Sending = 6,
    Waiting,
    Aborted,
    Failure,
    Uploaded,
    Downloaded,
    Downloading,
    NeedDownload,
    FailureDownload,
    FailureCreateFile,
    Uploading,
    Processing,
    NotExist,
    UploadingBySender,
    CheckState
}

public enum MessageVideoQualityType
{
    Hight = 1,
    Medium,
    Low,
    At960x540,
    At1280x720,
    At640x480
}

public enum MessagesAmountType
{
    /// <summary>
    /// Each value equals the count in its name, so a cast to int gives that number directly.
    /// </summary>
    Amount_50 = 50,
    Amount_100 = 100,
    Amount_300 = 300,
    Amount_500 = 500,
    Amount_1000 = 1000
}
