/// <summary>Reports a state change of the bot source, with the error text for <c>Error</c>.</summary>
internal delegate void StateChangedHandler(object sender, TelegramBot.TELEGRAMBOT_STATE state, string error);
