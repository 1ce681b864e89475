/// <summary>
/// SIP method names, header names and status lines that SipBase.onReceivedSignaling looks for.
/// </summary>
public static class Commands
{
    public const string Options = "OPTIONS";
    public const string Invite = "INVITE";
    public const string Message = "MESSAGE";
    /// <summary>
    /// 200 OK to an OPTIONS probe: the server is online.
    /// </summary>
    public const string OptionsOk = "SIP/2.0 200";
    /// <summary>
    /// 380 Alternative Service to an OPTIONS probe: the server is online but asks for the other
    /// transport; the reply carries "TLS://" when TLS is wanted.
    /// </summary>
    public const string OptionsSwith = "SIP/2.0 380";
    public const string Ok200 = "SIP/2.0 200";
    /// <summary>
    /// 503 Service Unavailable.
    /// </summary>
    public const string ServerProblem = "SIP/2.0 503";
    public const string ContentType = "Content-Type";
    /// <summary>
    /// Content-Type of a MESSAGE whose body is Base64-encoded UTF-8 text.
    /// </summary>
    public const string Base64 = "Base64";
}
