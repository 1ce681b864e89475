using System.Collections.Generic;

/// <summary>
/// One server profile read from an imported server list ("profilename=" line and the server lines
/// after it): the profile's name and its servers in list order.
/// </summary>
public class AllConnectionType
{
    public string ProfileName = string.Empty;
    public List<IpsType> Servers = new List<IpsType>();
}
