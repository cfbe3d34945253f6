/*
 * A message response whose text is fixed to a localized string at construction.
 */
using Telegram.Bot;

internal sealed class DefaultConfigSection : MessageResponse {
	public DefaultConfigSection(TelegramBotSource source, long chatId, System.DateTime time) : base(source, chatId, time) {
		Text = ResourceStrings.GetLocalizedString4();
	}
}
