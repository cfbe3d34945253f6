/*
 * Parses one comma-separated line against a fixed layout: one character, one character, a
 * five-character address, then up to 50 characters to the end of the line. The groups fill
 * identifier, description, comment and extra; a line that does not match throws
 * BosMonArgumentException.
 */
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Zusammenfassung für DirectionRecordParser.
/// </summary>
sealed class DirectionRecordParser
  : RecordBase
{
    public DirectionRecordParser(string line)
    {
        if (string.IsNullOrEmpty(line))
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        Match matchedLine = _usedLine.Match(line);
        if (matchedLine.Success)
        {
            SetIdentifier(matchedLine.Groups["ADDRESS"].Value);
            SetDescription(matchedLine.Groups["DIR"].Value);
            SetComment(matchedLine.Groups["DESC"].Value);
            SetExtra(matchedLine.Groups["DESCSOURCE"].Value);
        }
        else
        {
            throw new BosMon.Exceptions.BosMonArgumentException();
        }
    }

    private static Regex _usedLine =
      new Regex(@"^(?<DESCSOURCE>.{1}),(?<DIR>.{1}),(?<ADDRESS>.{5}),(?<DESC>.{0,50}$)", RegexOptions.Compiled);

    protected override void CheckKeyIntegrity(string key)
    {
        if (key == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        // This throws Convert's exception unless the key parses as an unsigned integer, and that
        // happens before the five-character length check.
        Convert.ToUInt32(key);
        if (key.Length != 5)
            throw new BosMon.Exceptions.BosMonArgumentNullException();
    }
}
