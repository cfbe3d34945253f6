/// <summary>
/// The POCSAG numeric character set: a 4-bit code gives a digit or one of the six special characters.
/// </summary>
internal static class CharMapper
{
	private const string Numeric = "0123456789*U -)(";

	public static char MapToChar(byte code)
	{
		return Numeric[code & 0xF];
	}
}
