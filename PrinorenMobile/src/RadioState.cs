/// <summary>
/// Radio states 1 to 3; RadioType.State starts at 0, which names none.
/// </summary>
public enum RadioState
{
    Active = 1,
    Disconnect = 2,
    Unregister = 3,
}
