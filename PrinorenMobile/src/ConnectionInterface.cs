/// <summary>
/// Network interface kinds; None is 0, the default for unset fields.
/// </summary>
public enum ConnectionInterface
{
    Mobile = 1,
    Wifi = 2,
    Bluetooth = 3,
    None = 0
}
