/*
 * Builds a filter rule from text by its leading type word, ignoring case; ZVEI, FMS and POCSAG are
 * recognised and any other text throws BosMonArgumentException.
 */
using BosMon.Exceptions;
using System;

namespace TelegramFilter.Filter
{
	public static class FilterParser
	{
		public static FilterItem Parse(string input)
		{
			if (input.StartsWith("ZVEI", StringComparison.OrdinalIgnoreCase))
			{
				return new ZveiFilterItem(input);
			}
			if (input.StartsWith("FMS", StringComparison.OrdinalIgnoreCase))
			{
				return new FmsFilterItem(input);
			}
			if (input.StartsWith("POCSAG", StringComparison.OrdinalIgnoreCase))
			{
				return new PocsagFilterItem(input);
			}
			throw new BosMonArgumentException();
		}
	}
}
