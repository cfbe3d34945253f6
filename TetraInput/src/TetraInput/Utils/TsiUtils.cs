/*
 * Parses and rebuilds TETRA subscriber identities held as digit strings. TrySplit does the core
 * work: up to 8 digits form a zero-padded SSI, and longer strings split into an MCC/MNC prefix and
 * an SSI. The identity kind, chosen from a type enum, decides whether 8 digits count as a bare SSI
 * and whether parsing runs at all. The public methods map the type to a kind, call TrySplit, and
 * fall back to the raw input or to the default MCC/MNC "2621001".
 */
using System;
using System.Linq;
using BosMon;
using BosMon.Exceptions;
using TetraInput.Models;

namespace TetraInput.Utils;

public static partial class TsiUtils
{
	/// <summary>
	/// With Any, 8 digits are a bare SSI; with Tsi, 8 digits are split; External skips parsing
	/// entirely.
	/// </summary>
	private enum IdentityKind { Any, Tsi, External }

	private static bool TrySplit(string input, IdentityKind kind, out string ssi, out string mccMnc)
	{
		ssi = null;
		mccMnc = null;
		if (kind != IdentityKind.External && !string.IsNullOrEmpty(input) && input.All((char c) => c >= '0' && c <= '9'))
		{
			// Short input is padded only, so "123" gives SSI "00000123" and leaves mccMnc null.
			if (input.Length < 8 || (input.Length == 8 && kind != IdentityKind.Tsi))
			{
				ssi = input.PadLeft(8, '0');
				return true;
			}
			if (input.Length <= 15)
			{
				// For 9 to 15 digits, or 8 under Tsi, the first 7 are MCC/MNC: "26210011234" gives
				// "2621001" and "00001234".
				mccMnc = input.Substring(0, 7);
				ssi = input.Substring(7).PadLeft(8, '0');
				return true;
			}
			if (input.Length == 16)
			{
				// With 16 digits, a '0' at index 3 is dropped as padding: "2620100100001234" gives
				// "2621001" and SSI "00001234". Otherwise the first 8 digits are kept.
				mccMnc = ((input[3] == '0') ? (input.Substring(0, 3) + input.Substring(4, 4)) : input.Substring(0, 8));
				ssi = input.Substring(8);
				return true;
			}
			if (input.Length == 17)
			{
				// With 17 digits, zeros at index 0 and 4 are both dropped to leave 7 digits;
				// otherwise the first 9 digits are kept. In both cases the last 8 digits are the
				// SSI.
				mccMnc = ((input[0] == '0' && input[4] == '0') ? (input.Substring(1, 3) + input.Substring(5, 4)) : input.Substring(0, 9));
				ssi = input.Substring(9);
				return true;
			}
		}
		// Empty, non-digit, External-kind or over-17-digit input fails, and both outputs stay
		// null.
		return false;
	}

	private static string GetSsiOrInput(string input, IdentityKind kind)
	{
		string ssi;
		string mccMnc;
		return (!TrySplit(input, kind, out ssi, out mccMnc)) ? input : ssi;
	}

	public static string GetSsi(string input)
	{
		return GetSsiOrInput(input, IdentityKind.Any);
	}

	/// <summary>
	/// A null type falls back to Any, the same as SSI; Reserved, PABX and PSTN become External.
	/// </summary>
	private static IdentityKind GetIdentityKind(CALLING_PARTY_IDENTITY_TYPE? type)
	{
		if (type.HasValue)
		{
			switch (type.GetValueOrDefault())
			{
			case CALLING_PARTY_IDENTITY_TYPE.SSI:
				return IdentityKind.Any;
			case CALLING_PARTY_IDENTITY_TYPE.TSI:
			case CALLING_PARTY_IDENTITY_TYPE.ExtendedTSI:
				return IdentityKind.Tsi;
			default:
				return IdentityKind.External;
			}
		}
		return IdentityKind.Any;
	}

	private static IdentityKind GetIdentityKind(CALLED_PARTY_IDENTITY_TYPE type)
	{
		if (type == CALLED_PARTY_IDENTITY_TYPE.SSI)
		{
			return IdentityKind.Any;
		}
		if (type == CALLED_PARTY_IDENTITY_TYPE.TSI || type == CALLED_PARTY_IDENTITY_TYPE.ExtendedTSI)
		{
			return IdentityKind.Tsi;
		}
		return IdentityKind.External;
	}

	/// <summary>
	/// Only SSI and the two TSI types lead to digit parsing; every other value gives External.
	/// </summary>
	private static IdentityKind GetIdentityKind(TPI_TYPE type)
	{
		switch (type)
		{
		default:
			return IdentityKind.External;
		case TPI_TYPE.SSI:
			return IdentityKind.Any;
		case TPI_TYPE.TSI:
		case TPI_TYPE.ExtendedTSI:
			return IdentityKind.Tsi;
		case TPI_TYPE.ExternalSubscriberNumber:
			return IdentityKind.External;
		}
	}

	public static void SplitIdentity(string input, CALLING_PARTY_IDENTITY_TYPE? type, out string ssi, out string mccMnc)
	{
		// On failure ssi becomes the raw input, while mccMnc stays null as TrySplit left it.
		if (!TrySplit(input, GetIdentityKind(type), out ssi, out mccMnc))
		{
			ssi = input;
		}
	}

	public static string GetSsi(string input, CALLING_PARTY_IDENTITY_TYPE? type)
	{
		SplitIdentity(input, type, out var ssi, out var _);
		return ssi;
	}

	public static string GetSsi(string input, CALLED_PARTY_IDENTITY_TYPE type)
	{
		return GetSsiOrInput(input, GetIdentityKind(type));
	}

	public static string GetSsi(string input, TPI_TYPE type)
	{
		return GetSsiOrInput(input, GetIdentityKind(type));
	}

	public static string GetReplyAddress(string ssi, string mccMnc)
	{
		if (mccMnc == null)
		{
			return ssi;
		}
		// An 8-digit MCC/MNC gains a leading zero, giving 17 digits for TrySplit's 17-digit
		// branch; a 7-digit one plus "00001234" gives 15 digits.
		return ((mccMnc.Length != 8) ? mccMnc : ("0" + mccMnc)) + ssi;
	}

	/// <summary>
	/// Up to 8 characters is SSI, exactly 17 is ExtendedTSI, and any other length is TSI.
	/// </summary>
	public static CALLED_PARTY_IDENTITY_TYPE GetCalledPartyType(string address)
	{
		if (address.Length <= 8)
		{
			return CALLED_PARTY_IDENTITY_TYPE.SSI;
		}
		if (address.Length != 17)
		{
			return CALLED_PARTY_IDENTITY_TYPE.TSI;
		}
		return CALLED_PARTY_IDENTITY_TYPE.ExtendedTSI;
	}

	public static bool TryParseCalledParty(string input, out string address, out CALLED_PARTY_IDENTITY_TYPE type)
	{
		address = null;
		type = CALLED_PARTY_IDENTITY_TYPE.SSI;
		// The input is trimmed first, and an all-zero SSI is rejected, so "0" and "00000000" both
		// fail.
		if (TrySplit(input?.Trim(), IdentityKind.Any, out var ssi, out var mccMnc) && !ssi.All((char c) => c == '0'))
		{
			address = GetReplyAddress(ssi, mccMnc);
			type = GetCalledPartyType(address);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A bare SSI gets the default prefix, so "1234" gives "262100100001234"; unparseable input is
	/// returned unchanged.
	/// </summary>
	public static string GetTsi(string input, string mccmni = "2621001")
	{
		string ssi;
		string mccMnc;
		if (!TrySplit(input, IdentityKind.Any, out ssi, out mccMnc))
		{
			return input;
		}
		return (mccMnc ?? mccmni) + ssi;
	}

	public static string GetMotorolaGroupAddress(string gtsi, string homeMccMnc)
	{
		string ssi;
		string mccMnc;
		if (!TrySplit(gtsi, IdentityKind.Any, out ssi, out mccMnc))
		{
			return gtsi;
		}
		// For a home or missing MCC/MNC, the result is the SSI without leading zeros ("00001234"
		// gives "1234"), or "0" when the SSI is all zeros.
		if (mccMnc == null || mccMnc == (homeMccMnc ?? "2621001"))
		{
			return ssi.TrimStart('0') switch
			{
				var text when text.Length <= 0 => "0", 
				var text => text, 
			};
		}
		// A foreign 7-digit MCC/MNC gets a zero inserted after the third digit, so "2621002"
		// becomes "26201002", the form the 16-digit parse accepts.
		if (mccMnc.Length == 7)
		{
			return mccMnc.Substring(0, 3) + "0" + mccMnc.Substring(3) + ssi;
		}
		return mccMnc + ssi;
	}

	public static void SplitTsi(string input, out string issi, out string mccmni)
	{
		if (!TrySplit(input, IdentityKind.Any, out issi, out mccmni))
		{
			// Unparseable input throws instead of falling back to the raw string.
			throw new BosMonFormatException("Nesprávny formát TSI");
		}
		// A bare SSI carries no MCC/MNC, so the default "2621001" is used.
		mccmni = mccmni ?? "2621001";
	}
}
