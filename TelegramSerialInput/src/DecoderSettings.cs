using BosMon.Prefs;

/// <summary>
/// Settings of a decoder source (TelegramSourceAdapter), and the base of the frame decoder's and the file's settings
/// (written from the callers: the source manager and the dialogs test the derived types before this one).
/// </summary>
internal class DecoderSettings : ReceiverSettings, ConfigSnapshot
{
	public DecoderSettings()
	{
	}

	public DecoderSettings(IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	// The sources and decoders call the receiver settings under these names.
	public string GetName() => DeviceName;
	public string GetSourceName() => DeviceName;
	public string GetDescription() => DeviceName;
	public int GetId() => InstanceId;
	public int GetDecoderId() => InstanceId;
	public bool GetIsEnabled() => IsEnabled;
	public bool GetEnabled() => IsEnabled;
	public bool IsSourceEnabled() => IsEnabled;
	public bool GetAutoStart() => AutoStart();
	public string GetPortName() => HostAddress;
	public string GetLogFilePath() => GetDataFilePath();
	// No settings key holds these: the received lines are not logged, and the receiver's time stamps are kept.
	public bool GetLoggingEnabled() => false;
	public bool GetAlternateTimestamps() => false;
	public bool IsUniqueTimestampEnabled() => false;
	public PelneNor.TelegramGrouping.TelegramGroupingConfiguration GetGroupingSettings() => GetTelegramGroupingConfig();
	public PelneNor.TelegramGrouping.TelegramGroupingConfiguration GetTelegramGrouping() => GetTelegramGroupingConfig();
	public PelneNor.RangeAlarm.RangeAlarmConfiguration GetRangeAlarmSettings() => GetRangeAlarmConfig();
	public PelneNor.RangeAlarm.RangeAlarmConfiguration GetRangeAlarm() => GetRangeAlarmConfig();
	/// <summary>The alarm list (address to group and index) is the general section's key/value pairs.</summary>
	public ConfigurationDictionary GetAlarmListDictionary() => GetGeneralSection();
	public ConfigurationDictionary GetSources() => GetGeneralSection();
	// The text conversion: the dialogs' check box that needs an entry (label) turns it on; the entry dialog edits
	// the text to look for (label) and its replacement (comment).
	public bool GetConvertUnknownCharacters() => ShowTimestamps();
	public bool GetConvertSourceWasUTF8() => false;
	public string GetConvertCheckString() => GetLabel();
	public string GetConvertReplaceString() => GetComment();
}
