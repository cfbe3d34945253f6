/*
 * Shows a chat a stored message text with an inline keyboard of three callback buttons and then
 * handles the button press. ExecuteAsync builds the keyboard, with each button's callback data
 * made from the menu id plus a fixed suffix. It then activates the job, sends the text with the
 * keyboard and returns Resume so the job waits for an answer. HandleCallbackAsync later matches
 * the returned data against those three values and finishes the job whatever the answer was.
 * IsExpired measures the time since the timestamp taken when the instance was created.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telegram.Bot;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types.ReplyMarkups;

internal sealed class MenuCallbackHandler : BackgroundJob, IBotHandler, IExpirable
{
    public string text;
    private readonly int _uuid;
    /// <summary>
    /// Milliseconds from local-time ticks, taken when the instance is constructed; IsExpired
    /// compares against this value.
    /// </summary>
    private long _lastActionMillies = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

    public MenuCallbackHandler(TelegramBotSource source, long chatId, DateTime deadline) : base(source, chatId, deadline)
    {
    }

    public long GetMenuId()
    {
        return _uuid;
    }

    /// <summary>
    /// The limit is 1000 * 60 * 15 = 900000 ms, so the job counts as expired once more than 15
    /// minutes have passed since _lastActionMillies.
    /// </summary>
    public bool IsExpired => (System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - _lastActionMillies > (1000 * 60 * 15);

    public async Task<CommandResult> HandleCallbackAsync(CallbackQuery query, CancellationToken cancellationToken)
    {
        // A sender with no registered account gets a notice and the job finishes without looking
        // at the callback data.
        if (owner.FindAccountByChatId(query.From.Id) == null)
        {
            await owner.GetBotClient().SendMessage(query.From.Id, ResourceStrings2.GetString(694527653), ParseMode.None).ConfigureAwait(false);
            return Finish();
        }

        switch (query.Data)
        {
            // The data must equal the menu id concatenated with a suffix, so with an id of 42 only
            // "42" followed by one of the three suffixes matches; a press from another menu's
            // keyboard carries a different prefix and falls to default.
            case string q when q == _uuid + ResourceStrings2.GetString(694527680):
            case string qq when qq == _uuid + ResourceStrings2.GetString(694527711):
            case string qqq when qqq == _uuid + ResourceStrings2.GetString(694527702):
                break;
            default:
                await owner.GetBotClient().SendMessage(query.From.Id, @"Unbekannte Anwort -> bitte im Chat //hilfe eingeben um den Hilfetext anzuzeigen und ins Hauptmenü zu gelangen.", ParseMode.None).ConfigureAwait(false);
                break;
        }
        // Known and unknown answers both end the job here, so a second button press is not handled
        // by this instance.
        return Finish();
    }

    public override async Task<CommandResult> ExecuteAsync(CancellationToken cancellationToken)
    {
        var buttons = new[]
        {
            new[]
            {
                InlineKeyboardButton.WithCallbackData("Nachricht verwerfen", _uuid + ResourceStrings2.GetString(694527680)),
                InlineKeyboardButton.WithCallbackData("Nachricht zustellen", _uuid + ResourceStrings2.GetString(694527711))
            },
            new[]
            {
                InlineKeyboardButton.WithCallbackData(ResourceStrings2.GetString(694527521), _uuid + ResourceStrings2.GetString(694527702))
            }
        };
        var inlineKeyboardMarkup = new InlineKeyboardMarkup(buttons);

        // Activation happens before the message is sent, so the job is already active when the
        // user can first press a button.
        Activate();

        await owner.GetBotClient().SendMessage(GetChatId(), text, ParseMode.None, replyMarkup: inlineKeyboardMarkup, cancellationToken: cancellationToken).ConfigureAwait(false);

        return Resume();
    }
}
