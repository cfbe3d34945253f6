/*
 * Declares the handler signature for events that carry DataSentEventArgs, along with their sender.
 */
namespace BosMon.IO {
	public delegate void DataSentEventHandler(object sender, DataSentEventArgs args);
}
