/*
 * Contract that records incoming telegrams and flags repeats.
 */
using BosMon.Data.Telegrams;

namespace PelneNor
{
    public interface IRepeatitionHandler
    {
        /// <summary>
        /// True means the telegram counts as a repetition.
        /// </summary>
        bool AddTelegramAndReturnIfRepetition(ITelegram telegram);


    }
}
