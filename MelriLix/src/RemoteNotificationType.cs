/// <summary>
/// Fields of a remote notification: display text, icon, sound, priority, identifiers and command.
/// </summary>
public class RemoteNotificationType
{
    public string Ico, Sound, Title, Body;
    public int Priority, ID;
    public string UUID;
    public string Server_message;
    public string Command;
}
