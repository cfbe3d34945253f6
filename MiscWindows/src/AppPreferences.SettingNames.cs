using System.Drawing;

/// <summary>
/// The names under which the alarm-monitor window (TelegramForm) and its settings dialog (AppearancePreferencesDialog)
/// read and write the settings; each stands for one of the declared accessors. The window draws its seven texts at the
/// header (left, right), the two side boxes (left, right; their widths the two percentages) and three centre lines
/// (title, header centre, footer centre); the dialog edits five of them.
/// </summary>
internal sealed partial class AppPreferences
{
	public ThemeMode Mode => GetPageAlignment();
	public ThemeMode UnitStatusDisplayStyle { get => GetPageAlignment(); set => SetPageAlignment(value); }

	public Color WindowColor => GetBackColor();
	public Color InformationWindow_TitleMessagesBackColor { get => GetBackColor(); set => SetBackColor(value); }
	public Color ForeColor => GetForeColor();
	public Color InformationWindow_TextMessagesBackColor { get => GetForeColor(); set => SetForeColor(value); }

	public int Percentage1 => GetTopMargin();
	public int Percentage2 => GetBottomMargin();

	public string SettingsText1 => GetHeaderLeft();
	public string SettingsText2 => GetHeaderRight();
	public string SettingsText3 => GetFooterLeft();
	public string SettingsText4 => GetFooterRight();
	public string SettingsText5 => GetTitleText();
	public string SettingsText6 => GetHeaderCenter();
	public string SettingsText7 => GetFooterCenter();

	public string TimeToStayAsIdle { get => GetHeaderLeft(); set => SetHeaderLeft(value); }
	public string HeaderRow { get => GetHeaderRight(); set => SetHeaderRight(value); }
	public string FormatCurrentlyIdle { get => GetTitleText(); set => SetTitleText(value); }
	public string FormatLastKnownStatus { get => GetHeaderCenter(); set => SetHeaderCenter(value); }
	public string StatusFormat { get => GetFooterCenter(); set => SetFooterCenter(value); }
}
