/// <summary>
/// Holds one session's record as public fields and has no methods, so any code with an instance can
/// read or change any value, and nothing here checks values or keeps them consistent.
/// </summary>
public class SessionType
{
    //从服务器查出来的
    public string UUID;
    public ProtocolDataType DataType;
    public string MessageID;//Description:原发送消息ID，文本和文件的情况下，表示唯一ID,音视频情况下表示的tmpID

    //本地数据库
    public bool Compression;
    public DataSessionType CurrentSessionType; //Description:文件，应答等类型
    public string FilePath;  //Description:传输文件时，附件的路径
    public FileAttachmentType CurrentAttType;	
    public long FileLenght;
    public string Address;
    public string SessionId;
    public SessionState SessionState;
    public long TimeStamp;
    public int Port;
    public long LostDataCount;
    public int LostTimeStamp;
}
