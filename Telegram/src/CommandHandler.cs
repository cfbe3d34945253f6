/*
 * Base for bot command handlers: the command string is fixed at construction, and HandleAsync
 * records a CommandResult that callers read back through GetResponse after handling.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.UserManagement;
using Telegram.Bot;
using Telegram.Bot.Types;

internal abstract class CommandHandler
{
	public abstract Task<CacheItem> HandleAsync(TelegramBotSource source, IDeviceAccountSettings settings, Message message, CancellationToken cancellationToken);

	public CommandHandler(string msg)
	{
		this.SetCommand(msg);
	}

	public CommandResult GetResponse()
	{
		return this.response;
	}

	protected void SetResponse(CommandResult action)
	{
		this.response = action;
	}

	public string GetCommand()
	{
		return this.command;
	}

	private void SetCommand(string value)
	{
		this.command = value;
	}

	/// <summary>
	/// Marks the command as Completed; handlers that need another outcome call SetResponse instead.
	/// </summary>
	protected void SetDefaultResponse()
	{
		this.SetResponse(CommandResult.Completed);
	}

	/// <summary>
	/// Splits on single spaces only, so repeated spaces yield empty entries.
	/// </summary>
	protected string[] SplitArguments(string input)
	{
		return input.Split(new char[]
		{
			' '
		});
	}

	protected readonly TelegramBotClient BotClient;

	protected readonly long ChatId;

	private CommandResult response;

	private string command;
}
