namespace TetraUI.Gui
{
	/// <summary>
	/// Texts of the dialogs by name; the texts are not in the repository, so each returns its own name, but the
	/// formats and the separator, whose values their uses give.
	/// </summary>
	internal static class Strings
	{
		public static string ContextMenu_Copy_Text => nameof(ContextMenu_Copy_Text);
		public static string ManagePhoneButton => nameof(ManagePhoneButton);
		public static string MessageInfoDlg_BatteryLabel => nameof(MessageInfoDlg_BatteryLabel);
		public static string MessageInfoDlg_ChargeValueFormat => "{0} %";
		public static string MessageInfoDlg_GroupNameSeparator => ", ";
		public static string MessageInfoDlg_Header_DeviceVersion => nameof(MessageInfoDlg_Header_DeviceVersion);
		public static string MessageInfoDlg_Header_GroupAssignments => nameof(MessageInfoDlg_Header_GroupAssignments);
		public static string MessageInfoDlg_Header_Issi => nameof(MessageInfoDlg_Header_Issi);
		public static string MessageInfoDlg_Header_Manufacturer => nameof(MessageInfoDlg_Header_Manufacturer);
		public static string MessageInfoDlg_Header_Model => nameof(MessageInfoDlg_Header_Model);
		public static string MessageInfoDlg_Header_OperationMode => nameof(MessageInfoDlg_Header_OperationMode);
		public static string MessageInfoDlg_Header_Opta => nameof(MessageInfoDlg_Header_Opta);
		public static string MessageInfoDlg_Header_SerialNumber => nameof(MessageInfoDlg_Header_SerialNumber);
		public static string MessageInfoDlg_Info_CopiedToClipboard => nameof(MessageInfoDlg_Info_CopiedToClipboard);
		public static string MessageInfoDlg_ListView_Header_Parameters => nameof(MessageInfoDlg_ListView_Header_Parameters);
		public static string MessageInfoDlg_ListView_Header_Values => nameof(MessageInfoDlg_ListView_Header_Values);
		public static string MessageInfoDlg_SignalStrengthFormat => "{0} dBm";
		public static string MessageInfoDlg_SignalStrengthLabel => nameof(MessageInfoDlg_SignalStrengthLabel);
		public static string MessageInfoDlg_Title => nameof(MessageInfoDlg_Title);
		public static string MessageMaximumSize => "{0}/{1}";
		public static string SendSdsTitle => nameof(SendSdsTitle);
		public static string UnknownText => nameof(UnknownText);
	}
}
