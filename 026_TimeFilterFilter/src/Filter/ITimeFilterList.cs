using System;
using System.Collections.Generic;
using BosMon.Data.Telegrams;

namespace TimeFilter.Filter
{
    /// <summary>
    /// Ordered list of time filter items; the first item that matches decides.
    /// </summary>
    public interface ITimeFilterList : IList<ITimeFilterItem>
    {
        TIME_FILTER_MODE Mode { get; }

        ITimeFilterItem MatchingFilterItem(ITelegram telegram);
        ITimeFilterItem MatchingFilterItem(DateTime date);
        bool IsMatching(ITelegram telegram);
        bool IsMatching(DateTime date);
        bool IsExactMatching(DateTime date);
    }
}
