using System.Runtime.CompilerServices;

namespace BosMon
{
	/// <summary>
	/// Texts of the core by name. The texts are not in the repository: each returns its own name.
	/// </summary>
	public static class Resources
	{
		private static string S([CallerMemberName] string name = null) => name;

		public static string BosMonSectionDescription_Heading => S();
		public static string ESD_MainForm_Misc_Label_GeneralSectionSettings => S();
		public static string EUnknownSdsMsgType => S();
		public static string Misc_Action_Cancel => S();
		public static string Misc_Action_Ok => S();
		public static string Misc_Caption_No => S();
		public static string Misc_Caption_Warning => S();
		public static string RegistrationStatusFree_Plugin_IsNotFullyFeatured_OpenOnlineShopMessage => S();
		public static string SdsMessageType_SDS_TL => S();
		public static string SdsMessageType_SDS_TYPE1 => S();
		public static string SdsMessageType_SDS_TYPE2 => S();
		public static string SdsMessageType_SDS_TYPE3 => S();
		public static string Source => S();
		public static string TelegramBot_BosMonSection_Accounts => S();
		public static string TelegramBot_BosMonSection_AdvancedSettingsGroupBoxHeader => S();
		public static string TelegramBot_BosMonSection_AppendixEditorHeaderText => S();
		public static string TelegramBot_BosMonSection_ChatRooms => S();
		public static string TelegramBot_BosMonSection_ListViewAccountListViewGroupHeader => S();
		public static string TelegramBot_BosMonSection_ListViewAccountListViewGroupKey => S();
		public static string TelegramBot_BosMonSection_ListViewChatRoomListViewGroupHeader => S();
		public static string TelegramBot_BosMonSection_ListViewChatRoomListViewGroupKey => S();
		public static string TelegramBot_BosMonSection_ParseModeComboBoxLabel => S();
		public static string TelegramBot_BosMonSection_RecipeintsGroupBoxHeaderText => S();
		public static string TelegramBot_BosMonSection_SelectionSelectionHeaderText => S();
		public static string TelegramBot_BosMonSection_SelectionSelectionRadioButton2Text => S();
		public static string TelegramBot_BosMonSection_SelectionSelectionRadioButtonText => S();
		public static string TelegramBot_BosMonSection_SignatureInputHelpText => S();
		public static string TelegramBot_BosMonSection_Use15MinBatchingConfiguration => S();
		public static string TelegramBot_BosMonSection_UseHalfDuplexConfiguration => S();
		public static string TelegramBot_ErrorMessage_15MinBatchConfigIncomplete => S();
		public static string TelegramBot_ErrorMessage_IncompleteCaption => S();
		public static string TelegramBot_ErrorMessage_IncompleteTargetsDefinition => S();
		public static string TelegramBot_Misc_Action_AccountSelection => S();
		public static string TelegramBot_ParseMode_Html => S();
		public static string TelegramBot_ParseMode_Markdown => S();
		public static string TelegramBot_ParseMode_MarkdownV2 => S();
		public static string TelegramBot_WarningCaption => S();
		public static string TetraInputPreferences_DeleteSdsTemplate => S();
		public static string TetraInputPreferences_MsgConfirmDeleteSdsTemplate => S();

		public static class GuiStrings
		{
			public static string gui_general => S();
			public static string gui_monitor => S();
		}
	}
}
