/// <summary>
/// One settings list item; CurrentElement starts None, texts empty, window Codecs and switch
/// codecAMR, so unset items take these defaults.
/// </summary>
public class TypeElementSettingsInfo
{
    public SwitchElemetnHeader HeaderType;
    public bool Header;
    public bool Description;
    public bool IsCodec;
    public OffsetLevelType OffsetItem;

    public TypeElementInput CurrentElement = TypeElementInput.None;
    public string ElementText = "";
    public string DetailText = "";

    public TypeWindowSettings CurrentOpenWindow = TypeWindowSettings.Codecs;
    public SwitchElemetnName CurrentSwitchElemetn = SwitchElemetnName.codecAMR;
}
