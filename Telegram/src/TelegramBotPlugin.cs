using BosMon.Plugins;

namespace TelegramBot {
	/// <summary>
	/// The plug-in the host loads: creates the bot integration (actions, account extension, config page,
	/// menu item) and runs the configured bot while the plug-in is started.
	/// </summary>
	public sealed class TelegramBotPlugin : BosMonPlugin {
		private TelegramBotIntegration integration;

		public override string PluginName => "TelegramBotPlugin";
		public override string PluginDescription => "Telegram bot";
		public override int PluginVersion => 1;
		public override PluginType PluginType => PluginType.GlobalPlugin;
		// its alarm action is handed to 028 before 028 starts; acknowledgements go to 031's responses
		public override string[] StartPluginAfter => new string[] { "ResponseManagementPlugin" };

		public override void InitializePlugin() {
			base.InitializePlugin();
			integration = new TelegramBotIntegration(this);
		}

		public override void StartPlugin() {
			base.StartPlugin();
			integration.StartMonitor(integration.Configuration.GetItems()[0]);
		}

		public override void StopPlugin() {
			base.StopPlugin();
			integration.StopMonitor();
		}
	}
}
