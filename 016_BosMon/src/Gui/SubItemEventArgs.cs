namespace BosMon.Gui {
	/// <summary>
	/// Handler signature for events that carry a sub item in SubItemEventArgs.
	/// </summary>
	public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);
	/// <summary>
	/// Ending an edit uses its own args type, SubItemEndEditingEventArgs.
	/// </summary>
	public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);
}
