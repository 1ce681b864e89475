/*
 * Case-insensitive substring match that ignores spaces, so "Red Team" matches "dte"; null or empty
 * input never matches.
 */
using System;

public static class FindElement
{
	public static bool ContainsWord(string name, string findText)
	{
		if (string.IsNullOrEmpty (name) || string.IsNullOrEmpty (findText)) {
			return false;
		}

		name = name.ToLower ();
		findText = findText.ToLower ();

		var currName = name.Replace (" ", "");
		var currFindText = findText.Replace (" ", "");

		if (currName.IndexOf (currFindText) != -1) {
			return true;
		}
		return false;
	}
}
