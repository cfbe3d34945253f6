using System.Collections.Generic;
using BosMon.Prefs;

/// <summary>
/// The plug-in's settings: one section per weather window ("Window" + number), kept across restarts.
/// </summary>
internal sealed class ConfigurationStore
{
	private const string WindowSection = "Window";
	private readonly IBosMonConfigurationStorage storage;
	private readonly List<AlertSettings> forms = new List<AlertSettings>();

	public ConfigurationStore(IBosMonConfigurationStorage storage)
	{
		this.storage = storage;
		foreach (IBosMonConfigurationStorage section in storage.Sections)
		{
			if (section.Name.StartsWith(WindowSection))
				forms.Add(new AlertSettings(section));
		}
	}

	public List<AlertSettings> GetFormConfigurations() => forms;

	public AlertSettings CreateFormConfiguration()
	{
		int n = 0;
		while (storage.SectionExists(WindowSection + n))
			n++;
		AlertSettings settings = new AlertSettings(storage.AddSection(WindowSection + n));
		forms.Add(settings);
		return settings;
	}

	public void RemoveFormConfiguration(AlertSettings settings)
	{
		forms.Remove(settings);
		storage.RemoveSection(settings.Storage);
	}
}
