using BosMon.Prefs;

internal sealed class TemplateConfigurationList : BosMonConfigurationList<PreferencesForm>
{
	/// <summary>
	/// Builds each entry as a PreferencesForm bound to the given backend.
	/// </summary>
	private static PreferencesForm NewEntry(IBosMonConfigurationStorage backend)
	{
		return new PreferencesForm(backend);
	}
}
