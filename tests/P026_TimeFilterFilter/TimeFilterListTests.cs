using System;
using BosMon.Prefs;
using TimeFilter.Filter;
using Xunit;

namespace Tests.P026_TimeFilterFilter {
	public class TimeFilterListTests {
		[Fact]
		public void ListFromSettingsMatchesAndMissesTimestamps() {
			using (var host = TestHost.Create(false)) {
				IBosMonConfigurationStorage storage = host.Settings.GetSection("P026" + Guid.NewGuid().ToString("N"));
				TimeFilterList list = new TimeFilterList(storage, TIME_FILTER_MODE.TIME_FILTER_MODE_INCLUDE);
				// weekdays Monday..Friday, 22:00 to 06:59 (wraps over midnight)
				list.Add(new TimeFilterItem { EnableDay = true, DayType = DayTypes.DayOfWeek, Day = Tuple.Create(1, 5), EnableHour = true, Hour = Tuple.Create(22, 6) });
				// everything else is negated
				list.Add(new TimeFilterItem { Negated = true });

				ITimeFilterList read = new TimeFilterList(storage, TIME_FILTER_MODE.TIME_FILTER_MODE_INCLUDE);
				Assert.Equal(2, read.Count);
				DateTime monday = new DateTime(2024, 1, 1);
				Assert.True(read.IsMatching(monday.AddHours(23)));
				Assert.True(read.IsMatching(monday.AddHours(6).AddMinutes(59)));
				Assert.False(read.IsMatching(monday.AddHours(12)));
				Assert.True(read.MatchingFilterItem(monday.AddHours(12)).Negated);
				Assert.False(read.IsMatching(monday.AddDays(5).AddHours(23)));
				Assert.True(read.IsExactMatching(monday.AddHours(22)));
				Assert.False(read.IsExactMatching(monday.AddHours(22).AddMinutes(1)));

				ITimeFilterList copy = (ITimeFilterList)((ICloneable)read).Clone();
				copy.RemoveAt(0);
				Assert.Equal(2, new TimeFilterList(storage, TIME_FILTER_MODE.TIME_FILTER_MODE_INCLUDE).Count);
			}
		}
	}
}
