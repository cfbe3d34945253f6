/*
 * Background job that sends Text to its chat in the given parse mode, bracketing the send with
 * Activate and Finish.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;

internal class MessageResponse : BackgroundJob
{
	public MessageResponse(TelegramBotSource parent, long id, DateTime capture) : base(parent, id, capture)
	{
	}

	public override async Task<CommandResult> ExecuteAsync(CancellationToken cancellationToken)
	{
		this.Activate();
		// If the send throws, the exception leaves before Finish runs.
		await this.owner.GetBotClient().SendMessage(this.GetChatId(), this.Text, this.Format).ConfigureAwait(false);
		return this.Finish();
	}

	public Telegram.Bot.Types.Enums.ParseMode Format;

	public string Text = string.Empty;
}
