using System.Collections.Generic;
using BosMon.Collections;

namespace PelneNor.RangeAlarm
{
    /// <summary>
    /// Supports a collection of IRangeAlarmHandler
    /// </summary>
    public interface IRangeAlarmHandlerCollection : ICollection<IRangeAlarmHandler>, INotifyCollectionChanged<IRangeAlarmHandler>
    {
        /// <summary>
        /// Safely trys for a specific value
        /// </summary>
        /// <param name="telegramSourceId"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        bool TryGetValue(int telegramSourceId, out IRangeAlarmHandler handler);

        /// <summary>
        /// Converts the collection to an Array
        /// </summary>
        /// <returns></returns>
        IRangeAlarmHandler[] ToArray();
    }
}
