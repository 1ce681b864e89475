/// <summary>
/// TypeItem describes one table row with its kind, icon, texts and user identity, and TaskType
/// describes a job with times, message, state and assigned user.
/// </summary>
public class TypeItem
{
    public ElementTableType CurrentType;

    public long IndexUpdate;

    public string IcoName;
    public string TextInfo;
    public string DetailTextInfo;
    public string UserName;
    public string ServerName;
    public string UniqueKey;
    public long ID;
    public string TargetSystem;
    public TypeSwich CurrentTypeCell;
}

/// <summary>
/// State is a reference to a JobTypeByIndexType and starts null, so it must be set before its
/// fields are read.
/// </summary>
public class TaskType
{
    public string TimeStart;
    public string TimeEnd;
    public string Message;
    public JobTypeByIndexType State;
    public TypeSwich UserType;
    public string UserId;
    public string UserName;
    public string TaskId;
    public string TaskName;
    public bool Completed;

    public string StatusNameLog;
}
