/*
 * Carries a processed telegram together with the numeric id of its source; both are fixed at
 * construction and neither is validated.
 */
using System;

using BosMon.Data.Telegrams;
using BosMon.Data;
using BosMon.Exceptions;

namespace BosMon.Data
{
    /// <summary>
    /// Contains information about a processed Telegram.
    /// </summary>
    public class TelegramProcessedEventArgs:EventArgs
    {
        public readonly ITelegram Telegram;
        public readonly int SourceId;

        public TelegramProcessedEventArgs(int sourceId, ITelegram telegram)
        {
            SourceId = sourceId;
            Telegram = telegram;
        }
    }
}
