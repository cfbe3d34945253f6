/*
 * Converts between numeric mode codes and the mode enums: codes 1 to 4 map to AI_MODE values, and
 * the two OPERATION_MODE values map back to codes 1 and 2.
 */
using BosMon.Exceptions;
using TetraInput.Models;


internal static class ModeConverter
{
	public static bool TryParseAiMode(int value, out AI_MODE mode)
	{
		if (value == 1)
		{
			mode = AI_MODE.TMO;
			return true;
		}
		if (value == 2)
		{
			mode = AI_MODE.DMO;
			return true;
		}
		if (value == 3)
		{
			mode = AI_MODE.DMOGateway;
			return true;
		}
		if (value == 4)
		{
			mode = AI_MODE.DMORepeater;
			return true;
		}
		// Unknown codes, including 0 and negatives, return false with TMO as a placeholder out
		// value.
		mode = AI_MODE.TMO;
		return false;
	}

	public static int ToModeCode(OPERATION_MODE mode)
	{
		if (mode == OPERATION_MODE.TMO)
		{
			return 1;
		}
		// Any value other than TMO and DMO throws, so only codes 1 and 2 are ever returned.
		if (mode != OPERATION_MODE.DMO)
		{
			throw new BosMonArgumentException(string.Format(StringTable.GetString2(444652305), mode));
		}
		return 2;
	}
}
