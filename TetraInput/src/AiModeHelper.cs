/*
 * Converts raw integers to AI_MODE values without throwing, and maps OPERATION_MODE to numeric
 * codes.
 */
using System;
using BosMon.Exceptions;
using TetraInput.Models;

internal static class AiModeHelper
{
	public static bool TryParseMode(int par, out AI_MODE mode)
	{
		if (!Enum.IsDefined(typeof(AI_MODE), par))
		{
			// On an undefined value the out parameter is still set to TMO, so callers must check
			// the return value.
			mode = AI_MODE.TMO;
			return false;
		}
		mode = (AI_MODE)par;
		return true;
	}

	public static int GetOperationCode(OPERATION_MODE par)
	{
		if (par == OPERATION_MODE.TMO)
		{
			return 0;
		}
		if (par == OPERATION_MODE.DMO)
		{
			return 1;
		}
		// Any OPERATION_MODE other than TMO or DMO throws.
		throw new BosMonArgumentException(string.Format(StringTable.GetString2(444652305), par));
	}
}
