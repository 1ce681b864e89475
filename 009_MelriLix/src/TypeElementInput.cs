public enum TypeElementInput
{
    /// <summary>
    /// Values start at 1, so 0 is not a member.
    /// </summary>
    Button = 1,
    Switch = 2,
    InputText = 3,
    None = 4,
    ImageLanguage = 5,
    Radio = 6,
    BoxButton = 7,
    ChekBox = 8,
    DescriptionButton = 9,
    DetailButton = 10,
    Language = 11,
    LanguageButton = 12,
    RadioBt = 13,
    SwitchButton = 14,
    input = 15,
    Text = 16,
    ImageBox = 17
}
