namespace BosMon
{
	/// <summary>
	/// Common texts of the core by name. The texts are not in the repository: each returns its own name, but the
	/// hour-and-minute format.
	/// </summary>
	public static class Strings
	{
		public static string EventProcessors_TelegramEventProcessorName => nameof(EventProcessors_TelegramEventProcessorName);
		public static string EventProcessors_TetraEventProcessorName => nameof(EventProcessors_TetraEventProcessorName);
		public static string Gui_Talking_TalkingForm_Caption => nameof(Gui_Talking_TalkingForm_Caption);
		public static string Gui_Talking_TalkingForm_InitialCaption => nameof(Gui_Talking_TalkingForm_InitialCaption);
		public static string Gui_Talking_TalkingForm_NoTalkGroup => nameof(Gui_Talking_TalkingForm_NoTalkGroup);
		public static string Gui_Talking_TalkingForm_SettingsLink => nameof(Gui_Talking_TalkingForm_SettingsLink);
		public static string Gui_Talking_TalkingForm_TalkDurationPrepend => nameof(Gui_Talking_TalkingForm_TalkDurationPrepend);
		public static string Gui_Talking_TalkingForm_WhoCalled => nameof(Gui_Talking_TalkingForm_WhoCalled);
		public static string Gui_Talking_TalkingForm_WhoCalledAppendix => nameof(Gui_Talking_TalkingForm_WhoCalledAppendix);
		public static string Miscellaneous_HourMinuteFormatString => "HH:mm";
		public static string Miscellaneous_QuotationMark => nameof(Miscellaneous_QuotationMark);
		/// <summary>The extension name the core files descriptions under (see Variables, VehicleWithStatusDescription).</summary>
		public static string Miscellaneous_DescriptionExtensionName => "Description";
		public static string UnknownText => nameof(UnknownText);
	}
}
