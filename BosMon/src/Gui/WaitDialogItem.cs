namespace BosMon.Gui
{
	/// <summary>
	/// An entry of the wait dialog: a running task or a message.
	/// </summary>
	public abstract class WaitDialogItem
	{
		public string Description { get; set; }
	}
}
