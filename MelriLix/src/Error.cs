/// <summary>
/// SIP response codes that SipBase tells apart in failure callbacks.
/// </summary>
public enum Error
{
    forbidden = 403,
    request_timeout = 408,
    /// <summary>
    /// 500 Server Internal Error.
    /// </summary>
    overload = 500,
    service_unavailable = 503,
    gateway_timeout = 504,
}
