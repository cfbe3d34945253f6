using System;

using BosMon.Data.Telegrams;

/// <summary>
/// The event arguments to notify about the channel events.
/// </summary>
internal sealed class TelegramEventArgs2 : EventArgs
{
    /// <summary>
    /// Gets the telegram associated with the event.
    /// </summary>
    public readonly ITelegram Telegram;

    /// <summary>
    /// Initializes the event arguments with the telegram.
    /// </summary>
    /// <param name="telegram">The telegram</param>
    public TelegramEventArgs2(ITelegram telegram) => this.Telegram = telegram;
}
