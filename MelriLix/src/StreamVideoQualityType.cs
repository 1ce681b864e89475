/// <summary>
/// none, LD, SD and HD take 0–3, and every other name aliases one of them.
/// </summary>
public enum StreamVideoQualityType
{
    none,
    LD,
    SD,
    HD,
    _360p_VGA = SD,
    Auto = none,
    GreatQuality = HD,
    LowQuality = LD,
    MedQuality = SD,
    Null = none
}
