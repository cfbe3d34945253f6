using TelegramsEvents.Actions;

/// <summary>
/// Joins the plug-in to the alarm plug-in: created in InitializePlugin, it adds both operations-board actions
/// (before the alarm plug-in starts and attaches the providers), hands on the plug-in's settings and answers the
/// licence question through the host.
/// </summary>
internal sealed class PluginHost
{
    private static PluginHost s_current;

    private readonly FireboardConnector.FireboardConnectorPlugin m_plugin;

    public PluginHost(FireboardConnector.FireboardConnectorPlugin plugin)
    {
        m_plugin = plugin;
        s_current = this;
        ActionProviders.Add(new ActionProvider(this));
        ActionProviders.Add(new ActionProvider2(this));
    }

    /// <summary>The host of the loaded plug-in.</summary>
    public static PluginHost GetCurrent() => s_current;

    public AppSettings GetConfiguration() => m_plugin.GetConnector();

    public bool HasUserLicense => BosMon.BosMonClasses.Host.GetRegistrationData().HasUserLicense;
}
