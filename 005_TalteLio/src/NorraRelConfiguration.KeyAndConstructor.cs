using BosMon.Prefs;

/// <summary>
/// The plug-in's settings: the address of the group-alarm web service.
/// </summary>
internal sealed partial class NorraRelConfiguration
{
    /// <summary>The key of the service address (plug-in section).</summary>
    private const string KeyDmeDefaultGroupIdentifier = "ServerUrl";

    /// <summary>No address until one is set: the service's own address is not in the source.</summary>
    private const string DefValDmeDefaultGroupIdentifier = "";

    public NorraRelConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }
}
