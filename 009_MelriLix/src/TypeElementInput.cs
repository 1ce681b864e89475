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
    Radio = 6
}
