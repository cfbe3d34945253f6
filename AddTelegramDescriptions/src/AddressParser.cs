using System;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Utils;
using System.Text.RegularExpressions;

/// <summary>
/// Splits a filter address pattern into its parts. Text that does not match the pattern throws.
/// </summary>
sealed class AddressParser : RecordBase
{
    Regex regex = new Regex(ResourceStrings.GetString(401556512), RegexOptions.Compiled);

    public AddressParser(string _addrText)
    {
        if (String.IsNullOrEmpty(_addrText))
            throw new BosMonArgumentNullException();

        Match _match = regex.Match(_addrText);

        if (_match.Success)
        {
            // Requires the named group to be at least three characters long. Its third character
            // is parsed as hex; a non-hex character is rejected as an invalid argument.
            char _atChar = _match.Groups[ResourceStrings.GetString(401562420)].Value[2];
            if (!Converter.IsHex(_atChar))
                throw new BosMonArgumentException();
            UInt32 _uiFct = Convert.ToUInt32(_atChar.ToString(), 16);
            SetIdentifier(_match.Groups[ResourceStrings.GetString(401562420)].Value.Substring(0, 2));
            // Any non-zero hex digit selects the first description. Only 0 selects the other.
            SetDescription(_uiFct > 0 ? ResourceStrings.GetString(401563455) : ResourceStrings.GetString(401570318));
            SetComment(_match.Groups[ResourceStrings.GetString(401562428)].Value);
            SetExtra(_match.Groups[ResourceStrings.GetString(401562404)].Value);
        }
        else
        { throw new BosMonArgumentException(); }

    }

    /// <summary>
    /// Exactly two characters. The first may be '*' instead of a hex digit, but the second must be
    /// hex. For example, "*3" passes and "3*" throws.
    /// </summary>
    protected override void ValidateCapcode(string _value)
    {
        if (_value == null)
            throw new BosMonArgumentNullException();

        if (_value.Length != 2)
            throw new BosMonArgumentException();

        if (_value[0] != '*')
        {
            // first char must be a valid hex character
            if (!Converter.IsHex(_value[0]))
                throw new BosMonArgumentException();
        }

        if (!Converter.IsHex(_value[1]))
            throw new BosMonArgumentException();
    }
}
