/// <summary>
/// Table row kinds, numbered alarm = 1 through non = 9.
/// </summary>
public enum ElementTableType
{
    alarm = 1,
    beacon = 2,
    gps,
    no_gps,
    homeGroup,
    subscribe,
    online,
    offline,
    non
}
