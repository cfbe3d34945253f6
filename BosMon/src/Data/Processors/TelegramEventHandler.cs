/*
 * Declares the handler signature for events that carry TelegramEventArgs, along with their sender.
 */
namespace BosMon.Data.Processors {
	public delegate void TelegramEventHandler(object sender, TelegramEventArgs e);
}
