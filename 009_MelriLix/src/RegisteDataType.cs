/// <summary>
/// Registration state and data sent for this phone.
/// </summary>
public class RegisteDataType
{
    public RegisterActivatedType CurrentRegisteType = RegisterActivatedType.None;
    public string SendRegister, AppInstance;
    public bool Register;
}

/// <summary>
/// Result of an address request: content or an error.
/// </summary>
public class GetAddresesType
{
    public string Content;
    public string Error;
}
