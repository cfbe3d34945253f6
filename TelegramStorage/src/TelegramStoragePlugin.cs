using BosMon.Plugins;

/// <summary>
/// Plug-in of the telegram storage: runs a TelegramMonitor (database store, reload, text log and
/// telegram cache) while started.
/// </summary>
public class TelegramStoragePlugin : BosMonPlugin
{
    /// <summary>Plug-in name of the filter lists' plug-in (023), which the config pages look up.</summary>
    public const string FilterPluginID = "TelegramFilterPlugin";

    private TelegramMonitor m_monitor;

    public override string PluginName => "TelegramStorage";
    public override string PluginDescription => "Telegram storage";
    public override int PluginVersion => 1;
    public override PluginType PluginType => PluginType.Processor;

    /// <summary>The databases are known once their drivers have started.</summary>
    public override string[] StartPluginAfter => new[] { "SQLiteDB", "MySQLDB", FilterPluginID, "AddTelegramDescriptions" };

    public override void InitializePlugin()
    {
        base.InitializePlugin();
        m_monitor = new TelegramMonitor(this);
    }

    public override void StartPlugin()
    {
        base.StartPlugin();
        m_monitor.Activate();
    }

    public override void StopPlugin()
    {
        base.StopPlugin();
        m_monitor.Deactivate();
    }

    protected override void DeInitialize()
    {
        base.DeInitialize();
        m_monitor.Dispose();
        m_monitor = null;
    }
}
