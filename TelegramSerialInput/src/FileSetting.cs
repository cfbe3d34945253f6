using BosMon.Prefs;

/// <summary>
/// Settings of a monitored telegram source (MonitoredTelegramSource), written from its callers.
/// </summary>
internal sealed class FileSetting : DecoderSettings
{
	public FileSetting()
	{
	}

	public FileSetting(IBosMonConfigurationStorage storage) : base(storage)
	{
	}

	/// <summary>Takes over the settings that the dialog edited.</summary>
	public void TakeOver(FileSetting other)
	{
		CopyFrom(other);
	}
}
