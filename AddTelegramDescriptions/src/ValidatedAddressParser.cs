/*
 * Splits a description argument string, using one compiled regex, into a record's identifier,
 * description, comment and extra fields. It also requires ISSI values to be 8 hexadecimal
 * characters.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System.Text.RegularExpressions;

internal sealed class ValidatedAddressParser : RecordBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="descrArgs">Desription's arguments in standard format.</param>
	/// <exception cref="BosMonArgumentNullException">Thrown when the arguments are empty.</exception>
	/// <exception cref="BosMonArgumentException">Thrown when the arguments have a wrong format.</exception>
	public ValidatedAddressParser(string descrArgs)
	{
		// Null or empty input is rejected with the null-argument exception before any matching is
		// attempted.
		if (string.IsNullOrEmpty(descrArgs))
			throw new BosMonArgumentNullException();

		Match m = regCheckArgs.Match(descrArgs);

		// Fields are set from named groups only when the whole pattern matches; any other input
		// falls through to BosMonArgumentException.
		if (m.Success)
		{
			SetIdentifier(m.Groups[ResourceStrings.GetString(401562420)].Value);
			SetDescription(m.Groups[ResourceStrings.GetString(401562412)].Value);
			SetComment(m.Groups[ResourceStrings.GetString(401562428)].Value);
			SetExtra(m.Groups[ResourceStrings.GetString(401562404)].Value);
			return;
		}

		throw new BosMonArgumentException();
	}

	/// <summary>
	/// The regex is static and compiled, so all instances share it, and it is built before the
	/// first instance is constructed.
	/// </summary>
	private static Regex regCheckArgs = new Regex(ResourceStrings.GetString(401562582), RegexOptions.Compiled);

	/// <summary>
	/// These are the same rules as LocatedDescription.ValidateAddress: non-null, exactly 8
	/// characters, all hexadecimal.
	/// </summary>
	protected override void ValidateIssi(string value)
	{
		if (value == null)
			throw new BosMonArgumentNullException();

		if (value.Length != 8)
			throw new BosMonArgumentException();

		if (!Converter.IsHex(value))
			throw new BosMonArgumentException();
	}
}
