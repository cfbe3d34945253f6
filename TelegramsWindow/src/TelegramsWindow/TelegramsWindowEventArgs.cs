using BosMon.Data.Telegrams;

namespace TelegramsWindow
{
    /// <summary>
    /// Arguments for TelegramsWindow event.
    /// </summary>
    public class TelegramsWindowEventArgs
    {

        /// <summary>
        /// New telegram.
        /// </summary>
        public readonly ITelegram Telegram;

        /// <summary>
        /// Source of telegram (listener / exporter id).
        /// </summary>
        public readonly int SourceId;

        /// <summary>
        /// Create event argument.
        /// </summary>
        /// <param name="sourceId">Source listener / exporter id.</param>
        /// <param name="telegram">Telegram.</param>
        public TelegramsWindowEventArgs(int sourceId, ITelegram telegram)
        {
            // Both values are fixed at construction; the telegram is not checked for null.
            SourceId = sourceId;
            Telegram = telegram;
        }

    }

}
