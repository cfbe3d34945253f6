using System;
using BosMon.Exceptions;

/// <summary>
/// A 56-character record of an FMS32 place file: four characters place code, then 50 characters text.
/// </summary>
internal sealed class ShortRecord : INamedEntry
{
	public const int LENGTH = 56;

	private readonly string address;
	private readonly string description;

	public ShortRecord(string line)
	{
		if (String.IsNullOrEmpty(line))
			throw new BosMonArgumentNullException();
		if (line.Length != LENGTH)
			throw new BosMonArgumentException();
		address = line.Substring(0, 4).Trim();
		description = line.Substring(6, 50).Trim();
	}

	public string GetAddress()
	{
		return address;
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
