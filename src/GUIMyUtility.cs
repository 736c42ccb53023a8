using System.Text.RegularExpressions; //RegEx

public static class GUIMyUtility
{
    /// <summary>
    /// Default length limit when none is given.
    /// </summary>
    private const int MAX_LENGTH = 75; //the max length for a name, profile name or whatelse

    // Cleans up a string, used for player names, profile names, ...
    public static string CleanUpString(string str)
    {
        return CleanUpString(str, MAX_LENGTH);
    }

    public static string CleanUpString(string str, int max_length)
    {
        // Remove chars with regular expression
        string cleanStr = Regex.Replace(str, @"[^\w\.@_*+$<>\- ]", string.Empty);

        // Ensure possible string length
        return cleanStr.Substring(0, UnityEngine.Mathf.Min(max_length, cleanStr.Length));
    }
}
