/// <summary>
/// Stored state of an on/off setting (AppSettingsBase.GetValuePrefs). Any other stored value, such
/// as -1 for a missing key, means not set yet.
/// </summary>
public enum SwitchElement
{
    Off = 0,
    On = 1,
}
