using BosMon.Data.Processors;
using BosMon.Data.Telegrams;

namespace PelneNor.RepeatitionHandling
{
    /// <summary>
    /// Specifies the behavior of a pocsag telegram repeatition handler
    /// </summary>
    public interface IPocsagRepeatitionHandler
    {
        /// <summary>
        /// Adds a telegram to the filtering queue
        /// </summary>
        /// <param name="telegram"></param>
        void AddTelegram(PocsagTelegram telegram);

        /// <summary>
        /// Occurs when a filtered telegram is available
        /// </summary>
        event TelegramEventHandler TelegramEvent;
    }
}
