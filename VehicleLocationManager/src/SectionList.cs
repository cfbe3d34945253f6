/*
 * A configuration list of SourceConfiguration entries, each created by CreateEntry from the
 * storage the base list passes it.
 */
using BosMon.Prefs;

internal sealed class SectionList : BosMonConfigurationList<SourceConfiguration>
{
	public SectionList(IBosMonConfigurationStorage storage)
		: base(storage, string.Empty, CreateEntry)
	{
	}

	private static SourceConfiguration CreateEntry(IBosMonConfigurationStorage storage)
	{
		return new SourceConfiguration(storage);
	}
}
