/*
 * Plain data holders for connections, messages, radios, server registration and the PTT box, with
 * public fields and no behavior of their own. Several fields start at set defaults, so a new
 * instance is usable without further setup: SourseConnect opens on the PTT window with SessionOpen
 * true and MessageOrder 1, RadioType sets Volume to 150, and PTTBoxData starts in PTT mode with an
 * empty LastMessage object. Reference fields without an initializer, such as names and keys, start
 * null.
 */
using System.Collections.Generic;

public class SourseConnect
{
    public TypeSwich CurrentType;
    public string Name;
    public string UniqueKey;
    public string ServerName;
    public string TargetId;
    public string TargetName;
    public TypeSwich TargetType;
    public string CallId;
    public bool Connected;
    public bool PTTInited;
    public TypeWindow CurrentWindow = TypeWindow.PTT;
    public bool SessionOpen = true;
    public long MessageOrder = 1;
}

public class WaiteMessage
{
    public bool State;
    /// <summary>
    /// MessageId starts at -1 and CSeq at an empty string, so a fresh WaiteMessage holds neither
    /// null nor zero in these fields.
    /// </summary>
    public long MessageId = -1;
    public string CSeq = "";
}

public class MessageKeyType
{
    public string UniqueKey;
    public string UserName;
    public TypeSwich TypeUser;
}

public class MessageUniqueType
{
    public string UniqueKey;
    public TypeSwich TypeUser;
}

public class IpsType
{
    public string IP;
    public int Port;
    public string Password;
    public string SipId;
}

public class IcoInfoType
{
    public string PathIco;
    public string ColorIco;
    public StateIco State;
    public TypeSwich CurrentTypeIco;
}

public class MessageSendingStateType
{
    public long RequestId;
    /// <summary>
    /// SessionId starts at -1, while RequestId keeps the long default of 0.
    /// </summary>
    public long SessionId = -1;
    public SendingType CurrentTypeMessage;
    public MessageKeyType MessageKeyId;
    public TaskType Task;
    public JobStateType SendingState;
}

public class RadioType
{
    public RadioState State;

    public long SipId;
    public string UserName;
    public string MapInfo;
    public string IcoPath;
    public bool Alarm;

    public string BeaconId;

    public string TargetSystem;
    public string ServerName;

    public long IndexOverride;
    public long IndexUpdate;

    public int Volume = 150;
}

public class RegistersAlarmInfoType
{
    public string Name;
}

public class RegisterServerType
{
    public long ProtocolVersion;
	public long registerlocationInterval;
	public string registerServices;
	public int beaconCount;

	public string DefaultTarget;	
	public string DefaultTargetSystem;

	/// <summary>
	/// Created empty with the object, so code can add buttons without a null check.
	/// </summary>
	public List<string> buttons = new List<string>();

	public long indoorInterval;
	public LocationTypePriority currentLocationType;
}

public class JobTypeByIndexType
{
    public JobStateType CurrentState;
    public bool New;
    public int Index;
}

public class RegisterService
{
    public bool Location;
    public bool Voice;
    public bool Text;
    public bool Job;
}

public class PTTBoxData
{
    public ButtonTypeState CurrentStateButton;
    public bool CloseAutomaticPTT;
    public bool PttOpened;
    public long PTTSessionId = -1;
    /// <summary>
    /// Each PTTBoxData builds its own WaiteMessage, so LastMessage is not null after construction
    /// and is not shared between boxes.
    /// </summary>
    public WaiteMessage LastMessage = new WaiteMessage();
    public PTTType PTTMode = PTTType.PTT;
    public string PhoneNumber = "";
    public string PhoneDescription = "";
}
