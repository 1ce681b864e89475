/// <summary>
/// Stored state of an on/off setting, as AppSettingsBase.ValueSetting(element, bool) writes it (1
/// for false, 2 for true) and GetValuePrefs reads it. Any other stored value, such as -1 for a
/// missing key, means not set yet.
/// </summary>
public enum SwitchElement
{
    Off = 1,
    On = 2,
}
