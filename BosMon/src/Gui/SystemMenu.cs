namespace BosMon.Gui
{
	/// <summary>
	/// The window (system) menu a SystemMenuItem belongs to.
	/// </summary>
	public class SystemMenu
	{
	}
}
