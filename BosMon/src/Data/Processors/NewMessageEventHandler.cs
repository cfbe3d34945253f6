/*
 * Declares the handler signature for events that carry MessageEventArgs, along with their sender.
 */
using BosMon.Utils;

namespace BosMon.Data.Processors {
	public delegate void NewMessageEventHandler(object sender, MessageEventArgs e);
}
