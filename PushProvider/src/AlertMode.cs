internal sealed partial class ConfigurationTemplate
{
	/// <summary>
	/// How a template sends: standard (the address with the template text appended, the settings file's own-directory
	/// mode) or custom (the template text as a JSON body, the shared-directory mode).
	/// </summary>
	public enum AlertMode
	{
		PluginOwnDirectory = 0,
		Standard = PluginOwnDirectory,
		PluginSharedDirectory = 1,
		Custom = PluginSharedDirectory,
		Json = PluginSharedDirectory,
	}
}
