/*
 * Data for chat messages: MessageType holds one message with its text, sender, state and
 * attachments, MesagesUserType groups one conversation's messages and draft state,
 * TypeItemMessages describes one row in a message list, and SizeLayout carries layout dimensions.
 * Most string fields start empty rather than null, while messageItemID and the TypeItemMessages
 * strings start null.
 */
using System.Collections.Generic;
using System;

public class SizeLayout
{
    public int Widght;
    public int Height;
    public int InSampleSize;
}

public class MessageType
{
    public string messageItemID;
    public string UserRadioName = "";
    public string UserRadioID = "";
    public TypeSwich UserRadioType;
    public string MessageText = "";
    public string FileRealPath = "";
    public long FileSize;
    /// <summary>
    /// A nullable bool that starts null, so it can hold a third value beside true and false.
    /// </summary>
    public bool? FileExist;
    public string UUID = "";
    public string Date = "";
    public string Reason = "";
    public string CurrentCSeq = "";
    /// <summary>
    /// A plain delegate field, not an event, so holders can assign or invoke it directly; it starts
    /// null.
    /// </summary>
    public EventHandler handlerDownloading;
    public MessageState State;
    public bool DontRead;
    public bool ISender;
    public bool Sended;
    public long RequestId;
    public bool AlertAlarm;
    /// <summary>
    /// Created empty with each message, so attachments can be added without a null check; keys are
    /// strings.
    /// </summary>
    public Dictionary<string, OpenFileResultType> Attachments = new Dictionary<string, OpenFileResultType>();
    public string AttachFile = "";
    public OpenFileType CurrentFileType = OpenFileType.Text;

    public SizeLayout CurrentSize;
}

public class MesagesUserType
{
    public string UserName = String.Empty;
    public string UserIco = String.Empty;
    public string TargetSystem = String.Empty;
    public string ServerName = String.Empty;

    public string TextMessages = String.Empty;
    public Dictionary<string, OpenFileResultType> AttachesChatBoxHistory = new Dictionary<string, OpenFileResultType>();

    public List<MessageType> Messages = new List<MessageType>();
}

public class TypeItemMessages
{
    public string TexMessage;
    public string UserName;
    public string ServerName;
    public string ID;
    public string UniqueKey;
    public string Date;
    public bool NewMessage;
    public string TargetSystem;
    public TypeSwich CurrentTypeCell;
    public string CellName;
}
