using System;

namespace BosMon.Data
{
    /// <summary>
    /// Separate from SourceState; IMonitoredSource itself reports SourceState.
    /// </summary>
    public enum MonitoredSourceState
    {
        Starting,
        Running,
        Stopped,
        Idle = Stopped,
    }

    /// <summary>
    /// Source of messages which can be started and stopped at will.
    /// </summary>
    public interface IMonitoredSource
    {
        string MonitoredSourceName { get; }
        string MonitoredSourceGroupName { get; }
        int MonitoredSourceId { get; }
        /// <summary>
        /// UTC time of the last change of SourceState.
        /// </summary>
        DateTime StateModifiedUtc { get; }
        void SourceStart();
        void SourceStop();
        SourceState SourceState { get; }
        bool IsSourceEnabled { get; }
        /// <summary>
        /// Tells whether SourceStart and SourceStop may be used on this source.
        /// </summary>
        bool IsSourceControllable { get; }
    }
}
