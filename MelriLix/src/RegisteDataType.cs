/// <summary>
/// Registration state and data sent for this phone.
/// </summary>
public class RegisteDataType
{
    public RegisterActivatedType CurrentRegisteType = RegisterActivatedType.None;
    public string SendRegister, AppInstance;
    public bool Register;
    /// <summary>
    /// Sign-up attempts, the phone or mail and server of the last one, its time, the code the server
    /// sent and the code the user typed.
    /// </summary>
    public int Count;
    public string PhoneEmail, Server, RegisterCode, ActivateCode;
    public System.DateTime LastConnect;
    public bool Activated;
}

/// <summary>
/// Result of an address request: content or an error.
/// </summary>
public class GetAddresesType
{
    public string Content;
    public string Error;
}
