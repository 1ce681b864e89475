/// <summary>
/// Offset levels 0 to 3, used by TypeElementSettingsInfo.OffsetItem.
/// </summary>
public enum OffsetLevelType
{
    Default = 0,
    Level_1 = 1,
    Level_2 = 2,
    Level_3 = 3
}
