/*
 * Matches the id against a resolved pattern and returns the values of two named groups. When
 * nothing matches it returns two empty strings, so the result always has two elements.
 */
using System.Text.RegularExpressions;

internal static class TextSplitter
{
    public static string[] SplitPair(string id)
    {
        Regex rx = new Regex(StringResolver.GetString(-1844648067));

        // Find matches.
        Match match = rx.Match(id);

        if (match.Success)
        {
            return new string[] { match.Groups[StringResolver.GetString(-1844647054)].Value, match.Groups[StringResolver.GetString(-1844648181)].Value };
        }
        else
        {
            return new string[] { string.Empty, string.Empty };
        }
    }

}
