namespace BosMon.Gui {
	/// <summary>
	/// Defines the possible states of a main window instance.
	/// </summary>
	public enum ExtendedWindowState {
		/// <summary>The main window is maximized.</summary>
		Maximized,
		/// <summary>The main window is minimized.</summary>
		Minimized,
		/// <summary>The main window has the neither <see cref="Maximized"/> nor <see cref="Minimized"/> state.</summary>
		Normal,
		/// <summary>Thew main window is fullscreen.</summary>
		Fullscreen,
		// Names used by older callers.
		Maximize = Maximized, Restore = Normal, FullScreen = Fullscreen,
		ewMax = Maximized, ewNormal = Normal, ewFullscreen = Fullscreen
	}
}
