namespace BosMon.Plugins
{
	/// <summary>
	/// Menu types of IBosMonHost.RegisterMenuItem(int, ...), written from the callers (022).
	/// </summary>
	public static class PluginMenu
	{
		/// <summary>The window menu (MenuItemLocation.FormMenu).</summary>
		public const int FENSTER = (int)BosMon.Gui.MenuItemLocation.FormMenu;
	}
}
