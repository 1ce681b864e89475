/// <summary>
/// Gestures take the implicit values 0 to 5, so Up is the zero default.
/// </summary>
public enum SwipeDirection
{
    Up,
    Down,
    Left,
    Right,
    Double,
    Click
}
