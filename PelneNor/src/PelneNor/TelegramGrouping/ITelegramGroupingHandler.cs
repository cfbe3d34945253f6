using BosMon.Data.Processors;
using BosMon.Data.Telegrams;

namespace PelneNor.TelegramGrouping
{
    /// <summary>
    /// Groups telegrams from start to stop
    /// </summary>
    public interface ITelegramGroupingHandler
    {
        /// <summary>
        ///  Occurs when a telegram group was detected
        /// </summary>
        event TelegramEventHandler TelegramEvent;

        /// <summary>
        /// A Telegram with a start RIC starts the grouping
        /// </summary>
        string[] StartRics { get; }

        /// <summary>
        /// A Telegram with a stop RIC stops the grouping
        /// </summary>
        string[] StopRics { get; }

        /// <summary>
        /// Starts the grouping
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the grouping
        /// </summary>
        void Stop();

        /// <summary>
        /// Adds a telegram to the telegram grouping
        /// </summary>
        /// <param name="telegram"></param>
        void AddTelegram(PocsagTelegram telegram);
    }
}
