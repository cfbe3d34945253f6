namespace BosMon.Gui
{
	/// <summary>
	/// Icon shown beside a WaitDialogMessage.
	/// </summary>
	public enum WaitDialogIcon
	{
		None,
		Information,
		Warning,
		Error
	}
}
