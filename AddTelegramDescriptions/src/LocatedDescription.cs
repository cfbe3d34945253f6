/*
 * A description keyed by an address that must be exactly 8 hexadecimal characters, carrying
 * location, short and long texts. It serializes under a resource-defined object name.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;

internal sealed class LocatedDescription : DescriptionWithLocation<LocatedDescription>, IDescription, ITelegramExtension, IBosMonSerializable
{
	/// <summary>
	/// With only an address, the location and both descriptions become empty strings.
	/// </summary>
	public LocatedDescription(string address) : this(address, string.Empty, string.Empty, string.Empty)
	{
	}

	public LocatedDescription(string address, string location, string shortDescription, string longDescription)
		: base(address, location, shortDescription, longDescription)
	{
	}

	/// <summary>
	/// Rejects null, lengths other than 8 and non-hex text. For example, "0A1B2C3D" passes, while
	/// "0A1B2C3" fails on its length.
	/// </summary>
	protected override void ValidateAddress(string value)
	{
		if (value == null)
			throw new BosMonArgumentNullException();

		if (value.Length != 8)
			throw new BosMonArgumentException();

		if (!Converter.IsHex(value))
			throw new BosMonArgumentException();
	}

	/// <summary>
	/// Returns <strong>true</strong> if the address consists of 8 hexadecimal characters.
	/// </summary>
	/// <param name="value">Address to check.</param>
	/// <returns><strong>true</strong> if the address is valid; otherwise <strong>false</strong>.</returns>
	public static bool IsValidAddress(string value)
	{
		// Applies the same checks as ValidateAddress but returns false instead of throwing, so
		// callers can skip bad rows without catching exceptions.
		if (value == null)
			return false;

		if (value.Length != 8)
			return false;

		return Converter.IsHex(value);
	}

	public override string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) => ResourceStrings.GetString(401569343);
}
