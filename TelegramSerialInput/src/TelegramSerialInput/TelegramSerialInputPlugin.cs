using BosMon.Plugins;

namespace TelegramSerialInput
{
	/// <summary>
	/// The plug-in (written from its caller, TelegramSourceManager): the manager of the serial and TCP telegram
	/// sources lives from InitializePlugin to DeInitialize; the sources run between StartPlugin and StopPlugin.
	/// </summary>
	public sealed class TelegramSerialInputPlugin : BosMonPlugin
	{
		private TelegramSourceManager manager;

		public override string PluginName => nameof(TelegramSerialInput);
		public override string PluginDescription => nameof(TelegramSerialInput);
		public override int PluginVersion => 1;
		public override PluginType PluginType => PluginType.GUI;

		internal TelegramSourceManager Manager => manager;

		public override void InitializePlugin()
		{
			base.InitializePlugin();
			manager = new TelegramSourceManager(this);
		}

		public override void StartPlugin()
		{
			base.StartPlugin();
			manager.StartAll();
		}

		public override void StopPlugin()
		{
			base.StopPlugin();
			manager.StopAll();
		}

		protected override void DeInitialize()
		{
			base.DeInitialize();
			manager?.Close();
			manager = null;
		}
	}
}
