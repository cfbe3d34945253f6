/*
 * A second handler signature with the same parameters as TelegramEventHandler.
 */
namespace BosMon.Data.Processors {
	public delegate void TelegramPreEventHandler(object sender, TelegramEventArgs e);
}
