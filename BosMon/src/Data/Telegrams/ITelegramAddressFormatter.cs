namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Formats a telegram address for display.
	/// </summary>
	public interface ITelegramAddressFormatter {
		string Format(string address);
	}
}
