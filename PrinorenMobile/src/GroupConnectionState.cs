/// <summary>
/// Group connection states numbered 1 to 3; GrouControllerType starts at Disconnected.
/// </summary>
public enum GroupConnectionState
{
    Connected = 1,
    Connection = 2,
    Disconnected = 3
}
