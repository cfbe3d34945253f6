/*
 * Declares the handler signature for events that carry ErrorEventArgs, along with their sender.
 */
namespace BosMon.IO {
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs args);
}
