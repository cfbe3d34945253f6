/*
 * Declares one cloneable time filter item. Three IsMatching and three IsExactMatching overloads
 * each take a telegram, a long timestamp or a DateTime. Properties hold a configuration backend, a
 * Negated flag, five Enable switches and five int pairs.
 */
using System;

using BosMon.Prefs;
using BosMon.Data.Telegrams;

namespace TimeFilter.Filter
{
	public interface ITimeFilterItem : ICloneable
	{	
		bool IsMatching( ITelegram telegram );
		bool IsMatching( long timestamp );
		bool IsMatching( DateTime date );

		bool IsExactMatching( ITelegram telegram );
		bool IsExactMatching( long timestamp );
		bool IsExactMatching( DateTime date );

		IBosMonConfigurationStorage ConfigBackend { get; set; }

		bool Negated { get; set; }

		// on off switches
		bool EnableDay { get; set; }
		bool EnableMonth { get; set; }
		bool EnableHour { get; set; }
		bool EnableWeek { get; set; }
		bool EnableMinute { get; set; }

		Tuple<int, int> Day { get; set; }
		Tuple<int, int> Month { get; set; }
		Tuple<int, int> Week { get; set; }
		Tuple<int, int> Hour { get; set; }
		Tuple<int, int> Minute { get; set; }

		/// <summary>
		/// Select one of the counting schemes listed in DayTypes and WeekTypes.
		/// </summary>
		DayTypes DayType { get; set; }
		WeekTypes WeekType { get; set; }
	}	
}
