namespace TelegramBot.Prefs {
	/// <summary>What a message recipient of the bot action is (stored by name).</summary>
	public enum RECIPIENT_TYPE {
		UserId,
		ChatId,
		GroupId,
		Account
	}
}
