using System.Collections.Generic;

namespace BosMon.Data
{
    /// <summary>
    /// Access to the known groups.
    /// </summary>
    public interface IMonitoredGroupCollection
    {
        bool Contains(IMonitoredGroup item);
        IEnumerator<IMonitoredGroup> GetEnumerator();
        IMonitoredGroup this[int index] { get; }
    }
}
