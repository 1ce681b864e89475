/// <summary>
/// Element kinds run 1 to 6, and all other names but ImageBox (17) alias them, so ChekBox equals
/// Switch (2). With no member at 0, a default value has no name.
/// </summary>
public enum TypeElementInput
{
    Button = 1,
    Switch = 2,
    InputText = 3,
    None = 4,
    ImageLanguage = 5,
    Radio = 6,
    BoxButton = Switch,
    ChekBox = Switch,
    DescriptionButton = None,
    DetailButton = Button,
    Language = ImageLanguage,
    LanguageButton = ImageLanguage,
    RadioBt = Radio,
    SwitchButton = Switch,
    input = InputText,
    Text = InputText,
    ImageBox = 17
}
