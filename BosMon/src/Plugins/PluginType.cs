/*
 * Lists five plugin kinds, from Database = 0 up to Empty = 4; every other name is an alias equal
 * to one of them, so Storage == Database and Tool == Processor.
 */
namespace BosMon.Plugins {
	public enum PluginType {
		Database,
		Processor,
		Generator,
		Client,
		Empty,
		// names plug-ins use for these kinds
		Storage = Database,
		Generic = Processor, Global = Processor, GlobalPlugin = Processor, Tool = Processor, TelegramEventListenerPlugin = Processor, TRACKER = Processor, Connector = Processor,
		GUI = Client, UserInterface = Client, Output = Client, AppendToExistingWindowTab = Client, BrowserControl = Client, WebSource = Client, Server = Client
	};
}
