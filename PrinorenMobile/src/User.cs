/// <summary>
/// A contact held in auto-properties; every string starts null and UserType starts unknown.
/// </summary>
public class User
{
    public string UniqueKey { get; set;}
    public string UserID { get; set;}
    public string DisplayName { get; set; }
    public string TargetSystem { get; set; }
    public string ServerName { get; set;}
    public string IcoPath { get; set;}
    public string StateColor { get; set;}
    public TypeSwich UserType { get; set; }
}
