/// <summary>
/// Settings windows numbered from Codecs = 1 in declaration order, ending at ScreenModeType = 15.
/// </summary>
public enum TypeWindowSettings
{
    Codecs = 1,
    Maps,
    None,
    Ptt,
    LocationType,
    MessagesType,
	BackgroundType,
    Push,
    Logs,
    LockScreenType,
    MessagesImageQuality,
    MessagesImageSize,
    ContactModeType,
    MessagesVideoQuality,
    ScreenModeType
}
