/// <summary>
/// The kinds of stored items; the stored number picks the template class
/// (ProfileConfiguration.TryCreateItem): 1 and 5 the HTTP stream input, 2 the network module,
/// 3 the demodulator, 4 the inbound channel, 6 and 7 the WebSocket input. The names its callers
/// use for the same numbers are aliases.
/// </summary>
internal partial class ConfigItem
{
	public enum ItemKind
	{
		None = 0,
		HTTP = 1,
		KAP = HTTP,
		Module = 2,
		Demodulator = 3,
		Channel = 4,
		HTTPS = 5,
		NEVISKA = HTTPS,
		RangeAlarm = 6,
		JSON = RangeAlarm,
		Telegrams = RangeAlarm,
		RangeAlarmTemplate = 7,
		BINARY = RangeAlarmTemplate,
		Locations = RangeAlarmTemplate,
	}

	public ConfigItem() : this(ItemKind.None)
	{
	}
}

/// <summary>
/// The profile's mode (stored 0..2): where alarm events are kept (none; the database chosen on the settings page;
/// in memory, as many as the page's count), shown on the settings page as the notification of mobile events
/// (off, popup, short balloon), under their callers' names.
/// </summary>
internal sealed partial class ProfileConfiguration
{
	public enum ConfigMode
	{
		Line = 0,
		ANM_Disable = Line,
		Database = 1,
		ANM_Popup = Database,
		Fallback = 2,
		ANM_ShortBallon = Fallback,
	}

	public ProfileConfiguration(BosMon.Prefs.IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	/// <summary>The push key ring (<see cref="KeyRingCipher"/>) as hex strings, or null when none is stored.</summary>
	public string[] GetEncryptionKeysHex()
	{
		string keys = Storage?.ReadString("EncryptionKeys", string.Empty);
		return string.IsNullOrEmpty(keys) ? null : keys.Split(',');
	}

	public void SetEncryptionKeysHex(string[] value)
	{
		Storage?.Write("EncryptionKeys", value == null ? string.Empty : string.Join(",", value));
	}
}

/// <summary>How a record query of the alarm event store pages: the default reads by time.</summary>
internal enum ChannelSession
{
	None = 0,
}
