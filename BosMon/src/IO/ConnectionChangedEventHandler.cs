/*
 * Declares the handler signature for events that carry ConnectionChangedEventArgs, along with
 * their sender.
 */
namespace BosMon.IO {
	public delegate void ConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs args);
}
