using BosMon.Plugins;

/// <summary>
/// Plug-in of the network telegram input/output: its bridge registers the config pages, input
/// providers, access rules, alarm action and web pages at initialisation, and starts and stops the
/// channels with the plug-in.
/// </summary>
public sealed class TelegramNetIOPlugin : BosMonPlugin
{
	private TelegramBridge bridge;

	public override string PluginName => "TelegramNetIO";
	public override string PluginDescription => StringTable.Get(757337114);
	public override int PluginVersion => 1;
	public override PluginType PluginType => PluginType.Client;

	/// <summary>The web servers, pages, alarm actions and responses are registered by these first.</summary>
	public override string[] StartPluginAfter => new[] { "HttpServer", "HttpPages", "TelegramsEvents", "ResponseManagementPlugin" };

	internal TelegramBridge Bridge => bridge;

	public override void InitializePlugin()
	{
		base.InitializePlugin();
		bridge = new TelegramBridge(this);
	}

	public override void StartPlugin()
	{
		base.StartPlugin();
		bridge.Start();
	}

	public override void StopPlugin()
	{
		base.StopPlugin();
		bridge.Stop();
	}

	protected override void DeInitialize()
	{
		base.DeInitialize();
		bridge?.Dispose();
		bridge = null;
	}
}
