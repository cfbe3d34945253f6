using BosMon.Prefs;

/// <summary>
/// Stored list of the groups windows' settings (MdiFormSettings), written from its caller AppConfiguration.
/// </summary>
internal sealed class TalkgroupConfigurationList : BosMonConfigurationList<MdiFormSettings>
{
    public TalkgroupConfigurationList(IBosMonConfigurationStorage storage) : base(storage, string.Empty, NewEntry) { }

    private static MdiFormSettings NewEntry(IBosMonConfigurationStorage storage)
    {
        return new MdiFormSettings(storage);
    }
}
