/// <summary>
/// Holds a reconnect counter that starts at -1.
/// </summary>
public class GroupSubscribeType
{
    public int CountReconnect = -1;
}
