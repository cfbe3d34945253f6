/*
 * Decides whether two POCSAG telegrams count as repeats by ordering them: Compare checks the flags
 * first and then the fields chosen by the repetition mode, and a result of zero means a repeat.
 * The repetition handler only tests for zero, so the sign of a nonzero result matters only to
 * other callers.
 */
namespace PelneNor.RepeatitionHandling
{
    using BosMon.Data.Telegrams;
    using System;

    /// <summary>
    /// Eine vereinheitlichter Fingerabdruck
    /// </summary>
    public enum REPEATITION_MODE
    {
        /// <summary>
        /// Each name lists the fields compared after the flags, in the order they are checked,
        /// except that MODE_ADDR_MSG_FUNC is checked in the same order as MODE_ADDR_FUNC_MSG.
        /// </summary>
        MODE_ADDR_MSG,
        MODE_ADDR_MSG_FUNC,
        MODE_ADDR_FUNC,
        MODE_ADDR_FUNC_MSG,
        MODE_ADDR,
        MODE_MSG,
        MODE_MSG_FUNC,
    }

    /// <summary>
    /// Vergleicht zwei Pocsag-Telegramme, um Wiederholungen zu ermitteln.
    /// </summary>
    public class PocsagTelegramComparer
    {
        private readonly REPEATITION_MODE repeatitionMode;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="mode"></param>
        public PocsagTelegramComparer(REPEATITION_MODE mode)
        {
            repeatitionMode = mode;
        }

        /// <summary>
        /// Vergleichet entweder Message, Adresse, Function oder deren Kombinationen,
        /// je nach repeatitionMode
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        private int CompareMessage(PocsagTelegram t1, PocsagTelegram t2)
        {
            switch (repeatitionMode)
            {
                case REPEATITION_MODE.MODE_ADDR:
                    // Only the address counts here, so two telegrams with equal flags and address
                    // but different messages are equal.
                    return t1.Address.CompareTo(t2.Address);
                case REPEATITION_MODE.MODE_ADDR_FUNC:
                    {
                        int nAddr1 = t1.Address.CompareTo(t2.Address);
                        if (nAddr1 != 0)
                            return nAddr1;
                        return t1.Func.CompareTo(t2.Func);
                    }
                case REPEATITION_MODE.MODE_ADDR_MSG_FUNC:
                case REPEATITION_MODE.MODE_ADDR_FUNC_MSG:
                    {
                        int nAddr = t1.Address.CompareTo(t2.Address);
                        if (nAddr != 0)
                            return nAddr;
                        int nFunc = t1.Func.CompareTo(t2.Func);
                        if (nFunc != 0)
                            return nFunc;
                        return t1.Msg.CompareTo(t2.Msg);
                }
                case REPEATITION_MODE.MODE_ADDR_MSG:
                    {
                        int nAddr2 = t1.Address.CompareTo(t2.Address);
                        if (nAddr2 != 0)
                            return nAddr2;
                        return t1.Msg.CompareTo(t2.Msg);
                    }
                // Only the message counts, so the same text sent to different addresses is treated
                // as a repeat.
                case REPEATITION_MODE.MODE_MSG:
                    {
                        return t1.Msg.CompareTo(t2.Msg);
                    }
                case REPEATITION_MODE.MODE_MSG_FUNC:
                    {
                        int nMsg2 = t1.Msg.CompareTo(t2.Msg);
                        if (nMsg2 != 0)
                            return nMsg2;
                        return t1.Func.CompareTo(t2.Func);
                    }
            }
            // Reached only for a value outside the declared members, such as an integer cast to
            // the enum.
            throw new ApplicationException("Unknown Repeat-Mode");
        }

        /// <summary>
        /// Vergleich Entweder die Pocsag-Flags oder  Message, Adresse, Function oder deren Kombinationen,
        /// je nach repeatitionMode
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        public int Compare(PocsagTelegram t1, PocsagTelegram t2)
        {
            {
                int nFlags1, nFlags2;
                // Flags are compared as integers before anything else, so telegrams whose flags
                // differ are never equal in any mode.
                nFlags1 = (int)t1.Flags;
                nFlags2 = (int)t2.Flags;

                int nResult = nFlags1.CompareTo(nFlags2);
                if (nResult != 0)
                    return nResult;
            }
            // Equal flags fall through to the mode-specific field comparison.
            return CompareMessage(t1, t2);
        }
    }
}
