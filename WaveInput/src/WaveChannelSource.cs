using System;
using BosMon.Data;

/// <summary>
/// One configured input channel as the program sees it: a wave source (its Id is the entry's id) and a monitored
/// source. Starting or stopping it starts or stops its capture task.
/// </summary>
internal sealed class WaveChannelSource : IWaveSource, IMonitoredSource
{
    private readonly WaveChannelGroup group;
    private readonly FrequencyEntry entry;

    public WaveChannelSource(WaveChannelGroup group, FrequencyEntry entry)
    {
        this.group = group;
        this.entry = entry;
    }

    public int Id => entry.GetId();
    public string Description => entry.GetName() + " (" + entry.GetKind() + ")";
    public SourceState SourceState => group.IsCapturing() ? SourceState.Running : SourceState.Stopped;
    public bool IsEnabled => entry.IsEnabled();

    public void SourceStart()
    {
        group.TryStart();
    }

    public void SourceStop()
    {
        group.Pause();
    }

    public string MonitoredSourceName => Description;
    public string MonitoredSourceGroupName => entry.GetName();
    public int MonitoredSourceId => Id;
    public DateTime StateModifiedUtc => group.GetStateModifiedUtc();
    public bool IsSourceEnabled => IsEnabled;
    public bool IsSourceControllable => true;
}
