using BosMon.Prefs;

/// <summary>
/// The stored TETRA sources (one settings section each) of the plug-in's configuration.
/// </summary>
internal sealed class BaseStationSection : BosMonConfigurationList<BosMonSettings>
{
    public BaseStationSection(IBosMonConfigurationStorage storage)
        : base(storage, string.Empty, section => new BosMonSettings(section))
    {
    }
}
