/*
 * Keeps a list of PreferencesForm entries over one storage backend, with NewEntry building each
 * entry.
 */
using BosMon.Prefs;

internal sealed class TemplateConfigurationList : BosMonConfigurationList<PreferencesForm>
{
	public TemplateConfigurationList(IBosMonConfigurationStorage storage) : base(storage, string.Empty, NewEntry) { }

	private static PreferencesForm NewEntry(IBosMonConfigurationStorage backend)
	{
		return new PreferencesForm(backend);
	}
}
