/// <summary>
/// PTT button states from CancelListener = 0, and PTTType call modes from RTT = 0.
/// </summary>
public enum ButtonTypeState
{
    CancelListener = 0,
    PTT,
    Listener,
    Disable,
    Talk,
    Connection,
    MicrofoneOff,
    Error,
    CancelTalk,
    None,
    Waiting
}

public enum PTTType
{
    RTT = 0,
    GsmCall = 1,
    PTT,
    SipCal,
    None
}
