namespace TetraUI.Properties
{
	/// <summary>
	/// Texts of the plug-in by name; the texts are not in the repository, so each returns its own name.
	/// </summary>
	internal static class Resources
	{
		public static string BoxText => nameof(BoxText);
		public static string DispoStatusIconPath => nameof(DispoStatusIconPath);
		public static string ErrorSendingMessage => nameof(ErrorSendingMessage);
		public static string GasDieselStromIconPath => nameof(GasDieselStromIconPath);
		public static string InvalidRecipientPrefix => nameof(InvalidRecipientPrefix);
		public static string InvalidRecipientSuffix => nameof(InvalidRecipientSuffix);
		public static string LinkLabelSetupHelpLinkText => nameof(LinkLabelSetupHelpLinkText);
		public static string LinkLabelSetupHelpText => nameof(LinkLabelSetupHelpText);
		public static string MenuClearAll => nameof(MenuClearAll);
		public static string MenuClose => nameof(MenuClose);
		public static string MenuReload => nameof(MenuReload);
		public static string MenuResendSds => nameof(MenuResendSds);
		public static string MenuSendSdsTemplate => nameof(MenuSendSdsTemplate);
		public static string MenuSettings => nameof(MenuSettings);
		public static string MenuTelegramDetails => nameof(MenuTelegramDetails);
		public static string MenuTelegramLog => nameof(MenuTelegramLog);
		public static string MessageRecipientsNot => nameof(MessageRecipientsNot);
		public static string MessageRecipientsToAcknowledge => nameof(MessageRecipientsToAcknowledge);
		public static string OperationFailed => nameof(OperationFailed);
		public static string PluginDescription => nameof(PluginDescription);
		public static string PluginName => nameof(PluginName);
		public static string RecipientAcknowledgeTimeout => nameof(RecipientAcknowledgeTimeout);
		public static string SdsHandlerException => nameof(SdsHandlerException);
		public static string SearchStatusFmt => nameof(SearchStatusFmt);
		public static string SearchTopic => nameof(SearchTopic);
		public static string SendingMessage => nameof(SendingMessage);
		public static string SendingStatus => nameof(SendingStatus);
		public static string SentMessageTo => nameof(SentMessageTo);
		public static string SentStatusTo => nameof(SentStatusTo);
		public static string ShortDataParseFailed => nameof(ShortDataParseFailed);
		public static string ToolStripMenuItemClearAllQuestion => nameof(ToolStripMenuItemClearAllQuestion);
		public static string UnexpectedResponse => nameof(UnexpectedResponse);
	}
}
