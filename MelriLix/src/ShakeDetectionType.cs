/// <summary>
/// Named shake levels whose values fall as the level rises, from VeryHigh 4 to VeryLow 9.
/// </summary>
public enum ShakeDetectionType
{
    Medium = 6,
    High = 5,
    VeryLow = 9,
    Low = 8,
    VeryHigh = 4,
    Silent = 1,
    Silent_And_Vibrate = 2
}
