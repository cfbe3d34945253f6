/*
 * Parses an address text with a compiled regular expression and stores three named groups of the
 * match as identifier, comment and extra values. Null, empty or non-matching input ends in an
 * exception. Address validation separately accepts exactly one hexadecimal character.
 */
using System;
using System.Text.RegularExpressions;
using BosMon.Exceptions;
using BosMon.Utils;

sealed class AddressParser3 : RecordBase
{
    private Regex m_regex = new Regex(
        ResourceStrings.GetString(401562455),
        RegexOptions.Compiled);

    public AddressParser3(String address)
    {
        if (String.IsNullOrEmpty(address))
            throw new BosMonArgumentNullException();
        var m = this.m_regex.Match(address);
        if (m.Success)
        {
            // A named group that took no part in the match yields an empty string here, not null.
            this.SetIdentifier(m.Groups[ResourceStrings.GetString(401562420)].Value);
            this.SetComment(m.Groups[ResourceStrings.GetString(401562428)].Value);
            this.SetExtra(m.Groups[ResourceStrings.GetString(401562404)].Value);
            return;
        }

        throw new BosMonArgumentException();
    }

    protected override void ValidateAddress(String address)
    {
        if (address == null)
            throw new BosMonArgumentException();
        if (address.Length != 1)
            throw new BosMonArgumentException();
        if (Converter.IsHex(address[0]) == false)
            throw new BosMonArgumentException();
    }
}
