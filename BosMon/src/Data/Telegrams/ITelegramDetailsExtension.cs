namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Extension describing the telegram-like record it is attached to.
	/// </summary>
	public interface ITelegramDetailsExtension : ITelegramExtension {
		int SourceId { get; }
		long Timestamp { get; }
		string Message { get; }
		string Address { get; }
		string GetFormattedAddress();
	}
}
