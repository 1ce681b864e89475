/// <summary>
/// Session lifecycle states; the default value 0 is Closed.
/// </summary>
public enum SessionState
{
    Closed = 0,
    Opened,
    Opening,
    Closing
}
