namespace PelneNor.Gui
{
	/// <summary>
	/// Texts of the dialogs by name; the texts are not in the repository, so each returns its own name.
	/// </summary>
	internal static class Strings
	{
		public static string ALARMDLG_REGISTERED_ALARMS => nameof(ALARMDLG_REGISTERED_ALARMS);
	}
}
