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
	/// <summary>The received lines are written to the data file unless the source is muted.</summary>
	public bool GetLoggingEnabled() => !IsMuted();
	public bool GetAlternateTimestamps() => ShowTimestamps();
	public bool IsUniqueTimestampEnabled() => ShowTimestamps();
	public PelneNor.TelegramGrouping.TelegramGroupingConfiguration GetGroupingSettings() => GetTelegramGroupingConfig();
	public PelneNor.TelegramGrouping.TelegramGroupingConfiguration GetTelegramGrouping() => GetTelegramGroupingConfig();
	public PelneNor.RangeAlarm.RangeAlarmConfiguration GetRangeAlarmSettings() => GetRangeAlarmConfig();
	public PelneNor.RangeAlarm.RangeAlarmConfiguration GetRangeAlarm() => GetRangeAlarmConfig();
	/// <summary>The alarm list (address to group and index) is the general section's key/value pairs.</summary>
	public ConfigurationDictionary GetAlarmListDictionary() => GetGeneralSection();
	public ConfigurationDictionary GetSources() => GetGeneralSection();
	// The text conversion options have no settings keys: no conversion.
	public bool GetConvertUnknownCharacters() => false;
	public bool GetConvertSourceWasUTF8() => false;
	public string GetConvertCheckString() => string.Empty;
	public string GetConvertReplaceString() => string.Empty;
}
