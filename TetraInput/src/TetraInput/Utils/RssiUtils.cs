/*
 * Maps raw readings to -113 + 2*raw dBm; 99 gives null and negative values pass through unchanged.
 */
namespace TetraInput.Utils;

public static class RssiUtils
{
	public static int? ToDbm(int raw)
	{
		if (raw == 99)
		{
			return null;
		}
		if (raw < 0)
		{
			return raw;
		}
		return -113 + raw * 2;
	}
}
