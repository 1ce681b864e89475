/*
 * Holds the mutable state of one data session: connection details, encryption and compression
 * settings, the file attachment being transferred, and its progress, CRC and cancel flags. All
 * fields are public and are set by callers.
 */
using System;






public class SessionType
{
    public ProtocolDataType DataType;
    public int Port;
    public bool Simple = false;
    /// <summary>
    /// Cseq starts empty rather than null; the other string fields start null and the numeric
    /// fields start at zero.
    /// </summary>
    public string Cseq = string.Empty;
    public long LostDataCount;
    public String SessionIpAddress;
    public string Address;
    public string SessionId;
    public string Inline;
    public string UploadInline;
    public int TypeEncrypt;
    public bool Compression = false;

    public DataSessionType CurrentSessionType;
    public string ChatId;
    //has att
    public string AttUUID;
    public FileAttachmentType CurrentAttType;
    public string Query;
    public string FilePath;
    public string FileName;
    public long FileLenght;
    public SessionState SessionState;
    public long TimeStamp;
    public uint CRC;
    public bool Canceled;
    public bool Preview;
    public bool AutoDownload;
    public long SendingMesageID;
    public StateSendingFile StateMessageFile;

}
