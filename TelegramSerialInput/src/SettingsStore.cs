using System.Collections.Generic;
using BosMon.Prefs;

/// <summary>
/// Keeps the settings of the sources (written from its caller, TelegramSourceManager): each in its own section of
/// the plug-in's storage, with the name of its settings type, so that the sources are made again at the next start.
/// </summary>
internal sealed class SettingsStore
{
	private const string TypeKey = "SettingsType";
	private readonly IBosMonConfigurationStorage storage;

	public SettingsStore(IBosMonConfigurationStorage storage)
	{
		this.storage = storage;
	}

	public void Add(ConfigSnapshot settings)
	{
		IBosMonConfigurationStorage section = storage.AddSection("Source" + settings.InstanceId);
		section.Write(TypeKey, settings.GetType().Name);
		settings.Storage = section;
	}

	public void Remove(ConfigSnapshot settings)
	{
		if (settings.Storage != null)
			storage.RemoveSection(settings.Storage);
		settings.Storage = null;
	}

	public IEnumerable<ConfigSnapshot> GetAll()
	{
		foreach (IBosMonConfigurationStorage section in storage.Sections)
		{
			switch (section.ReadString(TypeKey, string.Empty))
			{
				case nameof(FrameDecoderSettings): yield return new FrameDecoderSettings(section); break;
				case nameof(FileSetting): yield return new FileSetting(section); break;
				case nameof(SerialSettings): yield return new SerialSettings(section); break;
				case nameof(BasicSettings): yield return new BasicSettings(section); break;
				case nameof(DecoderSettings): yield return new DecoderSettings(section); break;
			}
		}
	}
}
