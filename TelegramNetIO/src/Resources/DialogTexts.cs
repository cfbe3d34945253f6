namespace TelegramNet
{
	/// <summary>Texts of the demodulator dialog by name (not in the repository: each returns its own name).</summary>
	internal static class Resources
	{
		public static string S_CONFIGURE_BUTTON_CAPTION => nameof(S_CONFIGURE_BUTTON_CAPTION);
		public static string S_INVALID_PERIOD_INFO => nameof(S_INVALID_PERIOD_INFO);
		public static string S_MISSED_PASSWORD_INFO => nameof(S_MISSED_PASSWORD_INFO);
		public static string S_MISSED_PERIOD_INFO => nameof(S_MISSED_PERIOD_INFO);
		public static string S_MISSED_REPEAT_INFO => nameof(S_MISSED_REPEAT_INFO);
		public static string S_MSG_TELEGRAM_ALARM => nameof(S_MSG_TELEGRAM_ALARM);
		public static string S_MSG_TELEGRAM_GROUPING => nameof(S_MSG_TELEGRAM_GROUPING);
	}
}

/// <summary>Caption texts by name (not in the repository: each returns its own name).</summary>
internal static class Res
{
	public static string ERROR_CAPTION => nameof(ERROR_CAPTION);
}

/// <summary>Texts of the plug-in's settings page by name (not in the repository: each returns its own name).</summary>
internal static class LanguageKeys
{
	public static string DatabaseStorageModeLabelText => nameof(DatabaseStorageModeLabelText);
	public static string Local => nameof(Local);
	public static string LogNumberOfServerTerminalsText => nameof(LogNumberOfServerTerminalsText);
	public static string MaximumPopupsCount => nameof(MaximumPopupsCount);
	public static string MaximumPopupsCountLabelText => nameof(MaximumPopupsCountLabelText);
	public static string MobileEventsNotification => nameof(MobileEventsNotification);
	public static string PreferencesPanel => nameof(PreferencesPanel);
	public static string ServerPortLabelText => nameof(ServerPortLabelText);
	public static string TelegramsDbDescriptionElements => nameof(TelegramsDbDescriptionElements);
	public static string TelegramsDbDescriptionElementsLabelNote => nameof(TelegramsDbDescriptionElementsLabelNote);
}
