/// <summary>
/// IP version kinds; none is 0, the default for unset fields.
/// </summary>
public enum IpType
{
    IpV4 = 1,
    Ipv6 = 2,
    none = 0
}
