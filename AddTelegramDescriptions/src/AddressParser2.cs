/*
 * Parses a bare file name such as "3_a1.txt" into a record: the part after the underscore ("a1")
 * becomes the identifier and the single leading character ("3") becomes the comment.
 * AddTelegramNames only checks that a base directory string is one hex character, throwing
 * otherwise.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text.RegularExpressions;

sealed class AddressParser2 : RecordBase
{
    /// <summary>
    /// The pattern is anchored at both ends and has no IgnoreCase option, so a path with
    /// directories or with uppercase A to F does not match.
    /// </summary>
    Regex PATTERN = new Regex(@"^(?<status>[0-9,a-f])_(?<name>[0-9,a-f]{1,3})\.txt$",  RegexOptions.Compiled);

    public AddressParser2(string filePath)
    {
        if (String.IsNullOrEmpty(filePath))
        {
            throw new BosMonArgumentNullException();
        }

        Match match = PATTERN.Match(filePath);

        if (match.Success)
        {
            SetIdentifier(match.Groups["name"].Value);
            SetComment(match.Groups["status"].Value);
            SetExtra(match.Groups["report"].Value);
        }
        else
        {
            throw new BosMonArgumentException();
        }
    }

    protected override void AddTelegramNames(string baseDir)
    {
        if (baseDir == null)
        {
            throw new BosMonArgumentNullException();
        }

        if(baseDir.Length != 1 )
        {
            throw new BosMonArgumentException();
        }

        if(!Converter.IsHex(baseDir[0]))
        {
            throw new BosMonArgumentException();
        }
    }
}
