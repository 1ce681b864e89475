/// <summary>
/// Background modes Always, Pause and Destroy, numbered 1 to 3.
/// </summary>
public enum BGModeType
{
    Always = 1,
    Pause,
    Destroy
}
