using BosMon.Data;

/// <summary>
/// A configured location source: the monitored source it shows in the host's source list.
/// </summary>
internal interface ILocationTelegramSource
{
    MonitoredSource GetMonitoredSource();
}
