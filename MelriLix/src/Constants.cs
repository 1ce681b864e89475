/// <summary>
/// Values SipBase compares signaling and session ids against. Markers are matched anywhere in the
/// SIP text: status lines by "SIP/2.0 code", the TLS transport by its Via form "SIP/2.0/TLS", and
/// the server-switch reply's TLS hint by "TLS://" (as in LoginControllerBaseSOS's 380 handling).
/// </summary>
public static class Constants
{
    public const int Zero = 0;
    public const int MinusOne = -1;
    /// <summary>
    /// 408 Request Timeout.
    /// </summary>
    public const int Error408 = 408;
    /// <summary>
    /// Status line of the server's 202 Accepted answer to a registration request.
    /// </summary>
    public const string Accepted = "SIP/2.0 202";
    public const string SipTLS = "SIP/2.0/TLS";
    public const string SipSwitchTLS = "TLS://";
}
