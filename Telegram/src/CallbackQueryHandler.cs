/*
 * Sends a message with a three-button inline keyboard, then turns a user's button press into a
 * response status on that user's account. ExecuteAsync posts MessageText with buttons whose
 * callback data is the id followed by a suffix. HandleCallbackAsync matches the returned data
 * against those same suffixes, so both methods must build the data the same way. Every press,
 * matched or not, ends with Finish.
 */
#nullable disable
using System;
using System.Threading;
using System.Threading.Tasks;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.ReplyMarkups;
using ResponseManager;

internal sealed class CallbackQueryHandler : BackgroundJob, IBotHandler, IExpirable
{
	private readonly int id;

	public string MessageText;

	private long lastUpdate;

	/// <summary>
	/// Both sides are milliseconds derived from DateTime ticks, so the handler counts as expired
	/// once DateTime.Now is more than 900000 ms (15 minutes) past lastUpdate.
	/// </summary>
	public bool IsExpired => DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - lastUpdate > 900000;

	public CallbackQueryHandler(TelegramBotSource source, long chatId, DateTime deadline) : base(source, chatId, deadline)
	{
	}

	public long GetIndex()
	{
        return id;
    }

	public async Task<CommandResult> HandleCallbackAsync(CallbackQuery queryData, CancellationToken ct)
	{
	    var telegrameventProcess = BosMon.Instance.Host.GetEventProcessor<IResponseEventProcessor>(ResourceStrings2.GetString(694528118));
        // The account is looked up by the presser's user id, not by the job's chat id.
        var device = this.owner.FindAccountByChatId(queryData.From.Id);
        if (device != null)
        {
            // Each branch maps one button to a fixed slot of Statuses: the first-row button to
            // index 1, and the two second-row buttons to 2 and 3.
            if (queryData.Data == $"{id}{ResourceStrings2.GetString(694527680)}")
                telegrameventProcess.GetResponseAccount(device).Update(new Response(ResponseManagementPlugin.GetInstance().Statuses[1]));
            else if (queryData.Data == $"{id}{ResourceStrings2.GetString(694527711)}")
                telegrameventProcess.GetResponseAccount(device).Update(new Response(ResponseManagementPlugin.GetInstance().Statuses[2]));
            else if (queryData.Data == $"{id}{ResourceStrings2.GetString(694527702)}")
                telegrameventProcess.GetResponseAccount(device).Update(new Response(ResponseManagementPlugin.GetInstance().Statuses[3]));
            else
                await this.owner.GetBotClient().SendMessage(this.GetChatId(), ResourceStrings2.GetString(694527580)).ConfigureAwait(false);

            return this.Finish();
        }

        // With no account for the presser, the reply goes to the presser's user id instead of the
        // job's chat.
        await this.owner.GetBotClient().SendMessage(queryData.From.Id, ResourceStrings2.GetString(694527653)).ConfigureAwait(false); 
        return this.Finish();
    }

    /// <summary>
    /// Sends the reply message with the response buttons to the user.
    /// </summary>
    /// <param name="ct">Cancellation token from service</param>
    /// <returns>Command result</returns>
    public override async Task<CommandResult> ExecuteAsync(CancellationToken ct)
	{
        // These callback data strings must match the comparisons in HandleCallbackAsync exactly,
        // or presses fall through to the unmatched-data reply.
        InlineKeyboardMarkup keyboardMarkup = new(new InlineKeyboardButton[][]
        {
            new InlineKeyboardButton[] {InlineKeyboardButton.WithCallbackData(ResourceStrings2.GetString(694528401), $"{id}{ResourceStrings2.GetString(694527680)}")},
            new InlineKeyboardButton[] {InlineKeyboardButton.WithCallbackData(ResourceStrings2.GetString(694527887), $"{id}{ResourceStrings2.GetString(694527711)}"), InlineKeyboardButton.WithCallbackData(ResourceStrings2.GetString(694527903), $"{id}{ResourceStrings2.GetString(694527702)}")}
        });
        // Activate runs before the message is sent, and the method returns Resume rather than the
        // Finish that HandleCallbackAsync returns.
        this.Activate();
        await this.owner.GetBotClient().SendMessage(this.GetChatId(), MessageText, replyMarkup: keyboardMarkup, cancellationToken: ct).ConfigureAwait(false);
        return this.Resume();
    }
}
