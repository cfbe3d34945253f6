using BosMon.Data.Telegrams;

/// <summary>
/// The alternative address format of status telegrams (settings order Alternative). The format
/// itself is not in the source; the address is shown as received.
/// </summary>
internal sealed class TelegramAddressFormatter2 : ITelegramAddressFormatter
{
	public string Format(string address)
	{
		return address;
	}
}
