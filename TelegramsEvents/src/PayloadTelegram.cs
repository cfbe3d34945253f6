using System;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

/// <summary>
/// Telegramm für Netzwerkereignis
/// </summary>
internal sealed class PayloadTelegram : BosMon.Data.Telegrams.Telegram
{
    /// <summary>
    /// Telegramm
    /// </summary>
    public readonly string Payload;

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="at">Sendezeitpunkt</param>
    /// <param name="des">Sender</param>
    /// <param name="text">Telegramm</param>
    public PayloadTelegram(long at, string des, string text) : base(at, des, 0, 0, null)
    {
        // A null text is rejected, but an empty string is allowed.
        Payload = text ?? throw new BosMonArgumentNullException();
    }

    /// <summary>
    /// Typ des Telegramms
    /// </summary>
    public override int Type => 9999;
}
