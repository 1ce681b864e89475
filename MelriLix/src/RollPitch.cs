/// <summary>
/// Holds one static nullable pitch value, which ClearAll resets to null.
/// </summary>
public class RollPitch
{
    private static double? _pitch = 0.0;

    public static void ClearAll()
    {
        _pitch = null;
    }
}
