/*
 * Maps two-letter language codes to icon paths and LocalizeType values, steps through a fixed ring
 * of codes, and stores the selected LanguageType for later reads. The static constructor fills the
 * code list before any member runs, so GetNextLanguage always sees all five codes. A code string
 * typically goes through CurrentLanguageEnums, then SetCurrentLanguage. SetCurrentLanguage is the
 * only writer of _language, so CurrentLanguage holds its default value until that call.
 */
using System;
using System.Collections.Generic;

public static class Localize
{
    /// <summary>
    /// The order of this list sets the order GetNextLanguage cycles through; only the static
    /// constructor assigns it.
    /// </summary>
    static readonly List<string> _languages;
    static LanguageType _language;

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
                return "Languages/language_pt.png";
        }

        // Unknown or null codes fall back to the English icon, as CurrentLanguageEnums falls back
        // to en.
        return "Languages/language_eng.png";
    }

    public static void GetNextLanguage(out string newLanguage, string currentLanguage)
    {
        // Stays empty when currentLanguage is not in the list, e.g. "de" or null, so callers must
        // handle "".
        newLanguage = "";

        for (var i = 0; i < _languages.Count; i++)
        {
            if (currentLanguage == _languages[i])
            {
                // Wraps at the end: for "pt" at index 4, next is 5, which equals Count, so it
                // becomes 0 and yields "en".
                var next = i + 1;
                if (next >= _languages.Count)
                {
                    next = 0;
                }
                newLanguage = _languages[next];
                break;
            }
        }
    }

    public static LocalizeType CurrentLanguageEnums(string currentLanguage)
    {
        var current = LocalizeType.en;

        switch (currentLanguage)
        {
            case "en":
                current = LocalizeType.en;
                break;
            case "ru":
                current = LocalizeType.ru;
                break;
            case "fr":
                current = LocalizeType.fr;
                break;
            case "es":
                current = LocalizeType.es;
                break;
            case "pt":
                current = LocalizeType.pt;
                break;
            default:
                current = LocalizeType.en;
                break;
        }

        return current;
    }

    public static void SetCurrentLanguage(LocalizeType currentLanguage)
    {
        switch (currentLanguage)
        {
            case LocalizeType.en:
                Localize._language = EN.GetTranslate;
                break;
            case LocalizeType.ru:
                Localize._language = RU.GetTranslate;
                break;
            case LocalizeType.fr:
                Localize._language = FR.GetTranslate;
                break;
            case LocalizeType.es:
                Localize._language = ES.GetTranslate;
                break;
            case LocalizeType.pt:
                Localize._language = PT.GetTranslate;
                break;
            // Catches enum values outside the five named ones, such as an integer cast to
            // LocalizeType.
            default:
                Localize._language =EN.GetTranslate;
                break;
        }
    }

    public static LanguageType CurrentLanguage
    {
        get
        {
            return _language;
        }
    }

    static Localize()
    {
        var languages = new List<string>();

        // Enum ToString yields the member name, so these strings match the codes the switches
        // above test.
        languages.Add(LocalizeType.en.ToString());
        languages.Add(LocalizeType.ru.ToString());
        languages.Add(LocalizeType.fr.ToString());
        languages.Add(LocalizeType.es.ToString());
        languages.Add(LocalizeType.pt.ToString());

        _languages = languages;
    }
}
