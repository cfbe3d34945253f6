/// <summary>
/// The modes the settings classes keep (missing in the source; values from their callers and range checks).
/// </summary>
internal sealed partial class ActionSettingsConfiguration
{
	/// <summary>
	/// The browser action: show the window (stop or reload its page) or open the action's URL.
	/// </summary>
	public enum ActionMode
	{
		ShowWindow = 0,
		StopOrNavigate = ShowWindow,
		OpenUrl = 1,
	}
}

internal sealed partial class AppPreferences
{
	/// <summary>
	/// The alarm-monitor window's mode (stored 0..2): idle telegram, static telegram, text.
	/// </summary>
	public enum ThemeMode
	{
		PerUnitDataGrid = 0,
		WebpageUsingMiniWebserver = 1,
		Static = WebpageUsingMiniWebserver,
		SingleTextBox = 2,
	}
}

internal sealed partial class MdiFormSettings
{
	/// <summary>
	/// The clock window's display (stored Solid..AutoHide; the dialog's items: time, clock, both).
	/// </summary>
	public enum DisplayMode
	{
		Digital = 0,
		Solid = Digital,
		Clock = 1,
		DigitalWithClock = 2,
		AutoHide = DigitalWithClock,
	}
}
