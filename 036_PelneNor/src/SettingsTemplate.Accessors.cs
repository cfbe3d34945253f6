using PelneNor.RepeatitionHandling;

/// <summary>
/// The accessors under the names the callers use, over the settings SettingsTemplate.cs keeps: the repetition
/// interval is "lonRepeatInterval", the repetition timeout "lonSameEventDistance", the sweep filter values are the
/// device id and host name that ConfigureDevice hands to the library, the data CSV is the filter list file.
/// </summary>
internal sealed partial class SettingsTemplate
{
	public long GetRepetitionInterval() { return GetSecondaryTimeout(); }
	public void SetRepetitionInterval(long a) { SetSecondaryTimeout(a); }
	public long GetDtmfDelayMilliseconds() { return GetSecondaryTimeout(); }

	public long GetRepetitionTimeout() { return GetRepeatTimeout(); }
	public void SetRepetitionTimeout(long a) { SetRepeatTimeout(a); }
	public long GetRepeatitionTimeoutMilliseconds() { return GetRepeatTimeout(); }

	public REPEATITION_MODE GetRepetitionMode() { return GetRepeatMode(); }
	public void SetRepetitionMode(REPEATITION_MODE a) { SetRepeatMode(a); }
	public REPEATITION_MODE GetRepeatitionMode() { return GetRepeatMode(); }

	public int GetSweepFilterMaxMatchings() { return GetSelectedSourceId(); }
	public void SetSweepFilterMaxMatchings(int a) { SetSelectedSourceId(a); }
	public string GetSweepFilterPreambleMatchingsTolerance() { return GetDisplayName(); }
	public void SetSweepFilterPreambleMatchingsTolerance(string a) { SetDisplayName(a); }

	public string GetDataCsvPath() { return GetExecutablePath(); }
	public void SetDataCsvPath(string a) { SetExecutablePath(a); }

	public SourceConfiguration[] GetSources() { return GetMainSections(); }
	public SourceConfiguration[] GetWaveSourceReplays() { return GetMainSections(); }

	public void AddSource(SourceConfiguration a) { AddMainSection(a); }
	public void AddSource(MonitoredTelegramSource a) { AddOtherSection(a); }
	public void RemoveSource(SourceConfiguration a) { RemoveMainSection(a); }
	public void RemoveSource(MonitoredTelegramSource a) { RemoveOtherSection(a); }
	public void RegisterTelegramSource(MonitoredTelegramSource a) { AddOtherSection(a); }
	public void UnregisterTelegramSource(MonitoredTelegramSource a) { RemoveOtherSection(a); }
}
