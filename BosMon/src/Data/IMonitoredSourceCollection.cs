/*
 * A collection of monitored sources with add and remove, lookup and a combined state.
 */
using System.Collections.Generic;

namespace BosMon.Data
{
    /// <summary>
    /// Access to the known sources.
    /// </summary>
    public interface IMonitoredSourceCollection
    {
        void Add(IMonitoredSource item);

        MonitoredSourcesState GetItemsState();

        bool Contains(IMonitoredSource item);
        bool Contains(int sourceId);
        bool TryGetValue(int sourceId, out IMonitoredSource source);
        bool Remove(IMonitoredSource item);
        IEnumerator<IMonitoredSource> GetEnumerator();
        /// <summary>
        /// Here the int is a position in the list, while Contains(int) and TryGetValue take a
        /// source id.
        /// </summary>
        IMonitoredSource this[int index] { get; }
    }

}
