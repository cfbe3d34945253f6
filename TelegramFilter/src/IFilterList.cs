using System.Collections.Generic;
using BosMon.Data.Telegrams;

namespace TelegramFilter.Filter
{
    /// <summary>
    /// An ordered list of filter items that decides for a telegram.
    /// </summary>
    public interface IFilterList : IList<FilterItem>
    {
        FilterList.MATCH Matching(ITelegram telegram);
        FilterList.MATCH Matching(ITelegram telegram, out FilterItem item);
    }
}
