/*
 * A named group of monitored sources that reports a summary state of Stopped, SomeRunning or
 * Running for its items.
 */
using System.Collections.Generic;

namespace BosMon.Data
{
    public enum MonitoredSourcesState
    {
        Stopped,
        SomeRunning,
        Running,
    }

    /// <summary>
    /// Access to standard groups.
    /// </summary>
    public interface IMonitoredGroup
    {
        string Name { get; }
        IReadOnlyList<IMonitoredSource> Items { get; }
        MonitoredSourcesState GetItemsState();
    }

}
