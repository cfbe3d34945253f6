/*
 * Answers the command name given to the base by sending a fixed resource text, with no parse mode,
 * to the chat the message came from.
 */
using System.Threading;
using System.Threading.Tasks;

using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;

using BosMon.UserManagement;

internal sealed class SendMessageHandler : CommandHandler
{
	public SendMessageHandler() : base("/hilfe")
	{
	}

	public override async Task<CacheItem> HandleAsync(TelegramBotSource source, IDeviceAccountSettings settings, Message message, CancellationToken token)
	{
		string text = ResourceStrings2.GetString(694528109);
		SetDefaultResponse();
		await source.GetBotClient().SendMessage(message.Chat.Id, text,
						ParseMode.None, cancellationToken: token).ConfigureAwait(false);
		// Returns null, so no cache item results.
		return null;
	}
}
