/// <summary>
/// The plug-in's resource texts: the resource is not in the source, so each text returns its own name.
/// </summary>
internal static class I18N
{
	internal static class MiscWindowsPluginForm
	{
		public static string Title => "MiscWindowsPluginForm.Title";
	}

	internal static class HardcopyWindow
	{
		public static string Title => "HardcopyWindow.Title";
	}

	internal static class WebbrowserWindow
	{
		public static string Title => "WebbrowserWindow.Title";
	}
}
