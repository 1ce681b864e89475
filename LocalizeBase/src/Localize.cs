/*
 * Maps two-letter language codes to flag icon paths, enum values and translator objects, and steps
 * through a fixed list of supported languages. The order of _languages decides how GetNextLanguage
 * and GetPreviousLanguage cycle, and both wrap around at the ends. A string code can be turned
 * into a LocalizeType by CurrentLanguageEnums and passed to SetCurrentLanguage. That call replaces
 * the shared static translator and the stored type that CurrentLanguage and GetCurrent return.
 */
using System.Collections.Generic;
using LocalizeBase;

public static class Localize
{
    /// <summary>
    /// Shared translator that each SetCurrentLanguage call replaces with a new instance.
    /// </summary>
    private static LanguageTranslate _language;

    /// <summary>
    /// The LocalizeType last passed to SetCurrentLanguage.
    /// </summary>
    private static LocalizeType _current;

    /// <summary>
    /// Any code not listed gets the English icon, because the match is exact. This covers null and
    /// different casing such as "EN".
    /// </summary>
    public static string GetIcolanguage(string currentLanguage)
    {
        switch (currentLanguage)
        {
            case "en":
                return "Languages/language_eng.png";
            case "ru":
                return "Languages/language_rus.png";
            case "fr":
                return "Languages/language_fr.png";
            case "es":
                return "Languages/language_es.png";
            case "pt":
                return "Languages/language_bra.png";
            case "ja":
                return "Languages/language_ja.png";
            case "tr":
                return "Languages/language_tr.png";
            default:
                return "Languages/language_eng.png";
        }
    }

    /// <summary>
    /// ToString on each enum value gives its name, such as "ru", so this list holds the same codes
    /// the switches compare against. The entry order sets the cycling order.
    /// </summary>
    public static readonly List<string> _languages = new List<string>
    {
        LocalizeType.en.ToString(),
        LocalizeType.ru.ToString(),
        LocalizeType.fr.ToString(),
        LocalizeType.es.ToString(),
        LocalizeType.pt.ToString(),
        LocalizeType.ja.ToString(),
        LocalizeType.tr.ToString()
    };

    /// <summary>
    /// Linear search using ordinal, case-sensitive ==. For example, "ja" is at index 5, so it gives
    /// "tr". "tr" is at index 6, so index 7 wraps to 0 and gives "en". If currentLanguage is not in
    /// the list, newLanguage comes back empty.
    /// </summary>
    public static void GetNextLanguage(out string newLanguage, string currentLanguage)
    {
        string newLanguageTo = "";
        for (int i = 0; i < _languages.Count; i++)
        {
            if (currentLanguage == _languages[i])
            {
                int index = i + 1;
                if (index >= _languages.Count)
                    index = 0;

                newLanguageTo = _languages[index];
                break;
            }
        }

        newLanguage = newLanguageTo;
    }

    /// <summary>
    /// The reverse of GetNextLanguage: the entry before currentLanguage in _languages.
    /// </summary>
    public static void GetPreviousLanguage(out string newLanguage, string currentLanguage)
    {
        // As in GetNextLanguage, a code that isn't found leaves newLanguage empty.
        string newLanguageTo = "";
        for (int i = 0; i < _languages.Count; i++)
        {
            if (currentLanguage == _languages[i])
            {
                int index = i - 1;
                // Wraps the first entry back to the last, so "en" is preceded by "tr".
                if (index < 0)
                    index = _languages.Count - 1;

                newLanguageTo = _languages[index];
                break;
            }
        }

        newLanguage = newLanguageTo;
    }

    /// <summary>
    /// Accepts the same codes as _languages. Anything else, null included, falls back to
    /// LocalizeType.en.
    /// </summary>
    public static LocalizeType CurrentLanguageEnums(string currentLanguage)
    {
        LocalizeType localize = LocalizeType.en;
        switch (currentLanguage)
        {
            case "en":
                localize = LocalizeType.en;
                break;
            case "ru":
                localize = LocalizeType.ru;
                break;
            case "fr":
                localize = LocalizeType.fr;
                break;
            case "es":
                localize = LocalizeType.es;
                break;
            case "pt":
                localize = LocalizeType.pt;
                break;
            case "ja":
                localize = LocalizeType.ja;
                break;
            case "tr":
                localize = LocalizeType.tr;
                break;
            default:
                localize = LocalizeType.en;
                break;
        }

        return localize;
    }

    /// <summary>
    /// _current is stored before the switch runs. An undefined enum value is therefore kept in
    /// _current even though the translator falls back to EN. English uses EN directly. Every other
    /// language wraps its GetTranslate in a new LanguageTranslate, so each call builds a fresh
    /// translator.
    /// </summary>
    public static void SetCurrentLanguage(LocalizeType currentLanguage)
    {
        _current = currentLanguage;
        switch (currentLanguage)
        {
            case LocalizeType.en:
                _language = new EN();
                break;
            case LocalizeType.ru:
                _language = new LanguageTranslate(RU.GetTranslate);
                break;
            case LocalizeType.fr:
                _language = new LanguageTranslate(FR.GetTranslate);
                break;
            case LocalizeType.es:
                _language = new LanguageTranslate(ES.GetTranslate);
                break;
            case LocalizeType.pt:
                _language = new LanguageTranslate(PT.GetTranslate);
                break;
            case LocalizeType.ja:
                _language = new LanguageTranslate(JA.GetTranslate);
                break;
            case LocalizeType.tr:
                _language = new LanguageTranslate(TR.GetTranslate);
                break;
            default:
                _language = new EN();
                break;
        }
    }

    /// <summary>
    /// Returns the default value of LanguageTranslate until SetCurrentLanguage has been called.
    /// </summary>
    public static LanguageTranslate CurrentLanguage => _language;

    /// <summary>
    /// Read-only access to _current, which changes only through SetCurrentLanguage.
    /// </summary>
    public static LocalizeType GetCurrent => _current;

}
