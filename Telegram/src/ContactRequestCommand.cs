/*
 * Sends MessageText to the job's chat with a single-button reply keyboard that asks the user to
 * share their contact, marking the job active before sending and returning the result of Finish.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Telegram.Bot;
using Telegram.Bot.Types.ReplyMarkups;

internal sealed class ContactRequestCommand : BackgroundJob {
	/// <summary>
	/// Public and set to a localized default, so a caller can replace it before execution.
	/// </summary>
	public string MessageText = ResourceStrings.GetLocalizedString3();

	public ContactRequestCommand(TelegramBotSource source, long chatId, System.DateTime time) : base(source, chatId, time) {

	}

	public override async Task<CommandResult> ExecuteAsync(CancellationToken cancellationToken) {

		ReplyKeyboardMarkup keyboard = new ReplyKeyboardMarkup(new[] {
			new[] {
				KeyboardButton.WithRequestContact(ResourceStrings.GetLocalizedString5())
			}
		});

		Activate();
		await this.owner.GetBotClient().SendMessage(this.GetChatId(), this.MessageText, replyMarkup: keyboard, cancellationToken: cancellationToken);
		return Finish();
	}
}
