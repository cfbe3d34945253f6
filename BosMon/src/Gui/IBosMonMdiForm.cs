using BosMon.Prefs;

namespace BosMon.Gui {
	/// <summary>
	/// A plug-in window the host shows either as MDI child or as a free window.
	/// </summary>
	public interface IBosMonMdiForm : IBosMonForm {
		/// <summary>
		/// Gets or sets whether the window is shown as MDI child of the main window.
		/// </summary>
		bool IsMdi { get; set; }

		/// <summary>
		/// The window's stored title, place, size and MDI mode.
		/// </summary>
		BosMonMdiFormConfiguration Configuration { get; }
	}
}
