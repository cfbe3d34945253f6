using TelegramsEvents.Actions;

/// <summary>
/// Joins the plug-in to the alarm plug-in: created in InitializePlugin, it adds the group-alarm action provider
/// (before the alarm plug-in starts and attaches the providers) and hands the plug-in's settings to the connections.
/// </summary>
internal sealed class PluginEventRouter
{
    /// <summary>The router of the loaded plug-in; the connections read the service address through it.</summary>
    internal static PluginEventRouter Current { get; private set; }

    public PluginEventRouter(TalteLio.TalteLioPlugin plugin)
    {
        Plugin = plugin;
        Current = this;
        ActionProviders.Add(new ActionProvider(this));
    }

    public TalteLio.TalteLioPlugin Plugin { get; }
}
