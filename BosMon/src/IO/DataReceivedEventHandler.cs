/*
 * Declares the handler signature for events that carry DataReceivedEventArgs, along with their
 * sender.
 */
namespace BosMon.IO {
	public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs args);
}
