using BosMon.UserManagement;
using TelegramBot.Prefs;

/// <summary>A recipient of the bot action: a configured chat, group or account, or an account found by its tags.</summary>
internal interface IRecipientSettings {
	RECIPIENT_TYPE GetRecipientType();
	bool TryGetChatId(out long id);
	IAccountSettings GetAccountSettings();
}
