using System;
using System.Linq;

using BosMon.Exceptions;
using BosMon.Data.Variables;

namespace BosMon.Data
{
    /// <summary>
    /// Describes an action from the AlarmMonitorService
    /// </summary>
    public class AlarmMonitorMessageEventArgs
    {
        /// <summary>
        /// Action id
        /// </summary>
        public readonly ALARM_MONITOR_ACTION Action;
        /// <summary>
        /// Optional associated ITelegram
        /// May be null.
        /// </summary>
        public readonly Telegrams.ITelegram Telegram;
        /// <summary>
        /// A container holding all variables that should be displayed by the alarm monitor
        /// </summary>
        public readonly IVariablesCollection Variables;

        /// <summary>
        /// Creates an action without data, so Telegram and Variables are both null; handlers must
        /// check before use.
        /// </summary>
        public AlarmMonitorMessageEventArgs(ALARM_MONITOR_ACTION action)
        {
            Action = action;
            Telegram = null;
        }

        public AlarmMonitorMessageEventArgs(ALARM_MONITOR_ACTION action, IVariablesCollection variables, Telegrams.ITelegram telegram)
        {
            // The data-carrying constructor requires both telegram and variables, so a null
            // Telegram only ever comes from the action-only constructor.
            if (telegram == null || variables == null)
                throw new BosMonArgumentNullException();

            Action = action;
            Telegram = telegram;
            Variables = variables;
        }
    }
}
