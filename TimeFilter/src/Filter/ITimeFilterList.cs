using System;
using System.Collections.Generic;
using BosMon.Data.Telegrams;
using BosMon.Prefs;

namespace TimeFilter.Filter
{
    /// <summary>
    /// Ordered list of time filter items; the first item that matches decides.
    /// </summary>
    public interface ITimeFilterList : IList<ITimeFilterItem>
    {
        TIME_FILTER_MODE Mode { get; }

        IBosMonConfigurationStorage ConfigBackend { get; set; }

        ITimeFilterItem MatchingFilterItem(ITelegram telegram);
        ITimeFilterItem MatchingFilterItem(DateTime date);
        bool IsMatching(ITelegram telegram);
        bool IsMatching(DateTime date);
        bool IsExactMatching(DateTime date);
    }
}
