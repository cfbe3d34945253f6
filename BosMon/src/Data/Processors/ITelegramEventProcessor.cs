/*
 * An event processor that takes incoming telegrams through NewEvent and has three telegram events
 * named pre, main and post. It exposes the input providers and the telegram sources.
 */
using System;
using BosMon.Data.Telegrams;

namespace BosMon.Data.Processors
{
    /// <summary>
    /// Processes incoming telegram.
    /// </summary>
    public interface ITelegramEventProcessor : IEventProcessor
    {
        void NewEvent(object sender, TelegramEventArgs e);

        event TelegramEventHandler TelegramPreEvent;

        event TelegramEventHandler TelegramEvent;

        event TelegramEventHandler TelegramPostEvent;

        ITelegramInputProviderCollection Provider { get; }

        ITelegramSourceCollection Sources { get; }

        /// <summary>
        /// Calls here are flagged Obsolete, and the message names the host method to use instead.
        /// </summary>
        [Obsolete("Use BosMon.Instance.Host.GetUniqueTimestamp() instead.")]
        long GetUniqueTimestamp();
    }
}
