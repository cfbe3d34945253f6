using BosMon.Plugins;

namespace TelegramModifier {
	/// <summary>
	/// Plug-in of the telegram modifiers: runs a TelegramModifierModule while started.
	/// </summary>
	public class TelegramModifierPlugin : BosMonPlugin {
		private TelegramModifierModule m_module;

		public override string PluginName => "TelegramModifier";
		public override string PluginDescription => "Telegram modifier";
		public override int PluginVersion => 1;
		public override PluginType PluginType => PluginType.Processor;

		public override void InitializePlugin() {
			base.InitializePlugin();
			m_module = new TelegramModifierModule(this);
		}

		public override void StartPlugin() {
			base.StartPlugin();
			m_module.Start();
		}

		public override void StopPlugin() {
			base.StopPlugin();
			m_module.Stop();
		}
	}
}
