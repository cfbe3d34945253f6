namespace BosMon.Gui
{
	/// <summary>
	/// Main menu places a plug-in can register a menu item at (see IBosMonHost.RegisterMenuItem).
	/// </summary>
	public enum MenuItemLocation
	{
		APPLICATION,
		File,
		View,
		Telegrams,
		FormMenu,
		Plugins,
		PluginsMenu,
		ToolsMenu,
		ToolsPlugin,
		Settings
	}
}
