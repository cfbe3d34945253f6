namespace BosMon.Data
{
    /// <summary>
    /// Access to standard sources and groups.
    /// </summary>
    public interface IMonitoredSourcesManager
    {
        IMonitoredSourceCollection Sources { get; }

        IMonitoredGroupCollection Groups { get; }

        void Add(IMonitoredSource item);

        bool Remove(IMonitoredSource item);
    }
}
