/*
 * Detects repeated POCSAG telegrams within a time window. Under a lock, IsDuplicate drops stored
 * telegrams older than the timeout, compares the new one with each remaining one through a
 * mode-specific comparer, then stores it.
 */
namespace PelneNor.RepeatitionHandling
{
    using BosMon.Data.Telegrams;
    using System;
    using System.Collections.Generic;

    public class PocsagRepeatitionHandler :
       IPocsagRepeatitionHandler
    {
        private static readonly long PROCESSING_TIMEOUT_MS = (60 * 3000); // 3 Minuten

        private readonly REPEATITION_MODE mode;
        private readonly PocsagTelegramComparer comparer;
        /// <summary>
        /// History keyed by timestamp ticks; two telegrams with the same timestamp share one slot
        /// and the later replaces the earlier.
        /// </summary>
        private readonly Dictionary<long, PocsagTelegram> processed = new Dictionary<long, PocsagTelegram>();

        private long timeout = PROCESSING_TIMEOUT_MS;

        public PocsagRepeatitionHandler()
            : this(REPEATITION_MODE.MODE_ADDR_FUNC_MSG, PROCESSING_TIMEOUT_MS)
        { 
        }

        public PocsagRepeatitionHandler(REPEATITION_MODE mode, long timeout)
        {
            this.mode = mode;
            this.comparer = new PocsagTelegramComparer(mode);
            this.timeout = timeout;
        }

        /// <summary>
        /// Alle Telegramme ermitteln, die älter sind als der Timeout. Diese Telegramme aus der Liste löschen
        /// </summary>
        private void DeleteOutdated()
        {
            List<long> outdated = new List<long>();
            DateTime dtToday = DateTime.Now;
            foreach( long key in processed.Keys )
            {
                DateTime value = new DateTime( key );
                // Age is taken against the current clock: with the default 180000 ms, a telegram
                // stamped 10:00:00 is dropped at 10:03:00.
                if ((dtToday - value).TotalMilliseconds >= timeout)
                {
                    outdated.Add(key);
                }
            }
            // Removal runs as a second pass because a dictionary cannot be changed while its keys
            // are being enumerated.
            foreach (long key in outdated)
            {
                processed.Remove(key);
            }
            outdated.Clear();
        }

        public bool IsDuplicate(PocsagTelegram telegram)
        {
            bool bFound = false;

            lock(this)
            { 
                DeleteOutdated();
                foreach (PocsagTelegram t in processed.Values)
                {
                    if (comparer.Compare(telegram, t) == 0)
                    {
                        bFound = true;
                        break;
                    }
                }
                // Stored even when it is a duplicate, so a repeat starts its own time window.
                processed[telegram.Timestamp.Ticks] = telegram;
            }

            return bFound;
        }
    }
}
