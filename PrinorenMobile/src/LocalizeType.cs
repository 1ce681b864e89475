/// <summary>
/// Language choices from en = 1; none sits at 3, between ru and fr.
/// </summary>
public enum LocalizeType
{
    en = 1,
    ru,
    none,
    fr,
    es,
    pt
}
