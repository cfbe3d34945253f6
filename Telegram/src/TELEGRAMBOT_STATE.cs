namespace TelegramBot {
	/// <summary>States of the bot that <see cref="StateChangedHandler"/> reports.</summary>
	public enum TELEGRAMBOT_STATE {
		Starting,
		Connected,
		Disconnected,
		Error
	}
}
