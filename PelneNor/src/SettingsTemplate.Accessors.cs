using PelneNor.RepeatitionHandling;

/// <summary>
/// The accessors under the names the callers use, over the settings SettingsTemplate.cs keeps: the repetition
/// interval is "lonRepeatInterval", the repetition timeout "lonSameEventDistance", the sweep filter values are the
/// device id and host name that ConfigureDevice hands to the library, the data CSV is the filter list file.
/// </summary>
internal sealed partial class SettingsTemplate
{
	public long GetDtmfDelayMilliseconds() { return GetRepetitionInterval(); }

	public long GetRepeatitionTimeoutMilliseconds() { return GetRepetitionTimeout(); }

	public REPEATITION_MODE GetRepeatitionMode() { return GetRepetitionMode(); }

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
