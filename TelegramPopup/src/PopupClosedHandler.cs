/// <summary>
/// Called when a popup closes.
/// </summary>
internal delegate void PopupClosedHandler(object sender, ValueEventArgs e);
