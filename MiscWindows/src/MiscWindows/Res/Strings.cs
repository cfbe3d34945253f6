namespace MiscWindows.Res
{
	/// <summary>
	/// The map window's resource texts: the resource is not in the source, so each text returns its own name.
	/// </summary>
	internal static class Strings
	{
		public static string JMM_REFRESH_MENUITEM_TEXT => nameof(JMM_REFRESH_MENUITEM_TEXT);
		public static string MANAGE_SELECTION_MENUITEM_TEXT => nameof(MANAGE_SELECTION_MENUITEM_TEXT);
		public static string JMM_MAIN_MENU_WINDOW => nameof(JMM_MAIN_MENU_WINDOW);
		public static string JMM_CLOSE_MENUITEM_TEXT => nameof(JMM_CLOSE_MENUITEM_TEXT);
		public static string SHOW_ALL_MENUITEM_TEXT => nameof(SHOW_ALL_MENUITEM_TEXT);
		public static string VEHICLE_LAYOUT_SELECTION_SECTION_TEXT => nameof(VEHICLE_LAYOUT_SELECTION_SECTION_TEXT);
		public static string VEHICLE_ALL_SELECTION_SECTION_TEXT => nameof(VEHICLE_ALL_SELECTION_SECTION_TEXT);
		public static string VEHICLE_FILTER_SECTION_TEXT => nameof(VEHICLE_FILTER_SECTION_TEXT);
		public static string TRACK_WINDOW_HEAD => nameof(TRACK_WINDOW_HEAD);
		public static string GOOGLEMAPS_NAME => nameof(GOOGLEMAPS_NAME);
		public static string OPENSTREETMAPS_NAME => nameof(OPENSTREETMAPS_NAME);
		public static string JMM_NOCOORDINATES_CAPTION => nameof(JMM_NOCOORDINATES_CAPTION);
		public static string JMM_NOCOORDINATES_TEXT => nameof(JMM_NOCOORDINATES_TEXT);
	}
}
