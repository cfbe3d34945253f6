using System;
using BosMon.Exceptions;

/// <summary>
/// A 581-character record of an FMS32 POCSAG file: RIC as little-endian 24-bit number in characters
/// 0 to 2 (all functions), the text in characters 8 to 57.
/// </summary>
internal sealed class ProfileRecord : IDescribedEntry
{
	public const int LENGTH = 581;

	private readonly string address;
	private readonly string description;

	public ProfileRecord(string line)
	{
		if (String.IsNullOrEmpty(line))
			throw new BosMonArgumentNullException();
		if (line.Length != LENGTH)
			throw new BosMonArgumentException();
		int ric = line[2] << 16 | line[1] << 8 | line[0];
		address = ric.ToString().PadLeft(7, '0') + "*";
		description = line.Substring(8, 50).Trim();
	}

	public string GetAddress()
	{
		return address;
	}

	public string GetTitle()
	{
		return string.Empty;
	}

	public string GetCode()
	{
		return string.Empty;
	}

	public string GetDescription()
	{
		return description;
	}
}
