using BosMon.Prefs;

/// <summary>
/// The plug-in's settings: the address of the group-alarm web service.
/// </summary>
internal sealed partial class NorraRelConfiguration
{
    /// <summary>The key of the service address (plug-in section).</summary>
    private const string KeyServerUrl = "ServerUrl";

    /// <summary>No address until one is set: the service's own address is not in the source.</summary>
    private const string DefValServerUrl = "";

    public NorraRelConfiguration(IBosMonConfigurationStorage storage) : base(storage)
    {
    }
}
