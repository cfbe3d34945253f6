/*
 * Parses a line into identifier, description, comment and extra fields with a regular expression
 * defined in the resources. It also checks that an identifier has seven digits followed by '*' or
 * a letter from a to d.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

internal sealed class ParsedAddress : RecordBase
{
    private static Regex lineParser = new Regex(ResourceStrings.GetString(401556643), RegexOptions.Compiled);

    public ParsedAddress(string line)
    {
        Match match = lineParser.Match(line);

        // A line that the pattern does not match is rejected.
        if (!match.Success)
        {
            throw new BosMonArgumentException();
        }

        // The number is padded to seven digits; the suffix group, or without it a default suffix,
        // is appended.
        if (!String.IsNullOrEmpty(match.Groups[ResourceStrings.GetString(401556659)].Value))
        {
            SetIdentifier(match.Groups[ResourceStrings.GetString(401562420)].Value.PadLeft(7, '0') + match.Groups[ResourceStrings.GetString(401556659)].Value);
        }
        else
        {
            SetIdentifier(match.Groups[ResourceStrings.GetString(401562420)].Value.PadLeft(7, '0') + ResourceStrings.GetString(401571729));
        }

        // Each field takes the value of a named group; a group that did not match gives an empty
        // string.
        SetDescription(match.Groups[ResourceStrings.GetString(401562404)].Value);
        SetComment(match.Groups[ResourceStrings.GetString(401562428)].Value);
        SetExtra(match.Groups[ResourceStrings.GetString(401556667)].Value);
    }

    protected override void InputStringChecks(string line)
    {
        if (line == null)
        {
            throw new BosMonArgumentNullException();
        }

        if (line.Length != 8)
        {
            throw new BosMonArgumentException();
        }

        // For example, "1234567a" and "0000001*" pass, while "1234567e" or a nine-character string
        // fail.
        if (line[7] != '*' && (line[7] < 'a' || line[7] > 'd'))
        {
            throw new BosMonArgumentException();
        }

        if (!Converter.IsNumber(line.Substring(0, 7)))
        {
            throw new BosMonArgumentException();
        }
    }
}
