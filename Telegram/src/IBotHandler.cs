using System.Threading;
using System.Threading.Tasks;
using Telegram.Bot.Types;

/// <summary>A job that waits in its chat for a press on one of its inline buttons.</summary>
internal interface IBotHandler {
	long GetChatId();
	bool IsCompleted();
	Task<CommandResult> HandleCallbackAsync(CallbackQuery query, CancellationToken cancellationToken);
}
