/// <summary>
/// The app's own INVITE headers that SipBase reads: the PTT state and the call options line
/// (a not-interruptable call locks the PTT button).
/// </summary>
public static class SipCommandsConstants
{
    public const string PttON = "mobile-extention.pttState: ON";
    public const string Options = "mobile-extention.options:";
    public const string NotInterruptable = "notInterruptable";
}
