/// <summary>
/// Image selection variants numbered from Blue = 0 upward.
/// </summary>
public enum SelectImageType
{
    Blue = 0,
    Bg,
    Select,
    Green,
    Yellow,
}
