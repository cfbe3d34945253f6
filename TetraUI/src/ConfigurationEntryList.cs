/*
 * A list of DisplayConfiguration entries. The base list is given CreateEntry, which builds each
 * entry over the storage it passes in.
 */
using BosMon.Prefs;

internal sealed class ConfigurationEntryList : BosMonConfigurationList<DisplayConfiguration>
{
    public ConfigurationEntryList(IBosMonConfigurationStorage storage) : base(storage, string.Empty, CreateEntry) { }

    private static DisplayConfiguration CreateEntry(IBosMonConfigurationStorage storage) 
	{
        return new DisplayConfiguration(storage);
    }
}
