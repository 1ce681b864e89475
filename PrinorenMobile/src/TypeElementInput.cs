/// <summary>
/// Kinds of settings input elements, numbered from Button = 1.
/// </summary>
public enum TypeElementInput
{
    Button = 1,
    Switch,
    InputText,
    None,
    ImageLanguage,
    Radio
}
