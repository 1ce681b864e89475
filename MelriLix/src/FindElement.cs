/*
 * Reports whether findText occurs in name, ignoring case and all spaces, so "New York" contains
 * "wyo"; null or empty input gives false.
 */
using System;

public static class FindElement
{
    public static bool ContainsWord(string name, string findText)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(findText))
            return false;

        name = name.ToLower();
        findText = findText.ToLower();

        var text = name.Replace(" ", "");
        var find = findText.Replace(" ", "");
        return (text.IndexOf(find) != -1);
    }
}
