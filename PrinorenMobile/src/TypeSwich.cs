/// <summary>
/// Contact kinds; unknown is 0, so unset TypeSwich fields read as unknown.
/// </summary>
public enum TypeSwich
{
    unknown = 0,
    Radio = 1,
    Dispatcher = 2,
    Group = 3,
    None = 4,
    Beacon = 5
}
