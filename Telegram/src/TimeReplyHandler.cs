/*
 * Handles the /time command by replying in the chat with the current local date and time as plain
 * text. The prefix, separator and both format patterns are read from the resource string table.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.UserManagement;
using Telegram.Bot;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types;

internal sealed partial class TimeReplyHandler : CommandHandler
{
	public TimeReplyHandler() : base("/time")
	{
	}

	public override async Task<CacheItem> HandleAsync(TelegramBotSource source, IDeviceAccountSettings settings, Message message, CancellationToken cancellationToken)
	{
		string prefix = ResourceStrings2.GetString(694528451);
		DateTime dateTime = DateTime.Now;
		string datePart = dateTime.ToString(ResourceStrings2.GetString(694528477));
		string separator = ResourceStrings2.GetString(694528494);
		dateTime = DateTime.Now;
		string text = string.Concat(new string[]
		{
			prefix,
			datePart,
			separator,
			dateTime.ToString(ResourceStrings2.GetString(694523412))
		});
		// The result is set to Completed before sending, and the handler returns null because it
		// produces no cache entry.
		this.SetDefaultResponse();
		// ParseMode.None sends the text as is, so formatting characters in the date or time
		// strings are not interpreted.
		await source.GetBotClient().SendMessage(message.Chat.Id, text, ParseMode.None).ConfigureAwait(false);
		return null;
	}
}
