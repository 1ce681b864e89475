/// <summary>
/// Holds a user's identity, display and server fields, with its type.
/// </summary>
public class User
{
    public string UniqueKey { get; set; }
    public string UserID { get; set; }
    public string DisplayName { get; set; }
    public string TargetSystem { get; set; }
    public string ServerName { get; set; }
    public string IcoPath { get; set; }
    public string StateColor { get; set; }
    public TypeSwich UserType { get; set; }
}
