using BosMon.Data;

using System;

namespace BosMon.Data
{
    /// <summary>
    /// A more flexible version of referenceableeventargs
    /// </summary>
    public class TelegramEventArgs : EventArgs
    {
        /// <summary>
        /// Behavior flags for this telegramm
        /// </summary>
        [Flags]
        public enum TelegramFlags
        {
            /// <summary>
            /// Default Setting
            /// </summary>
            Asynchronous = 0,

            /// <summary>
            /// Synchronous Telegram Handling
            /// </summary>
            Synchronous = 1,

            /// <summary>
            /// No special handling (same as Asynchronous)
            /// </summary>
            None = 0,

            /// <summary>
            /// The telegram is not written to the log
            /// </summary>
            NoLogging = 2,

            /// <summary>
            /// The telegram was loaded from a storage, not received
            /// </summary>
            LoadedFromStorage = 4,

            /// <summary>
            /// The telegram was produced by a plug-in from another telegram
            /// </summary>
            PROCESSED_BY_PLUGIN = 8,

            /// <summary>
            /// The telegram is newly received
            /// </summary>
            IsNew = 16,

            /// <summary>
            /// The telegram came from an SDS source
            /// </summary>
            Sds = 32
        }

        /// <summary>
        ///     The arguments.
        /// </summary>
        public readonly Telegrams.ITelegram Telegram;

        /// <summary>
        /// The flags
        /// </summary>
        public readonly TelegramFlags Flags;

        /// <summary>
        /// If the user sets this value to true in the synchronous event they can cancel the event.
        /// </summary>
        public bool Cancel;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TelegramEventArgs"/> class.
        /// </summary>
        /// <param name="telegram">
        /// The telegram.
        /// </param>
        public TelegramEventArgs(Telegrams.ITelegram telegram, TelegramFlags flags)
        {
            // Cancel always starts false; only handlers of a Synchronous telegram can meaningfully
            // set it.
            Flags = flags;
            Telegram = telegram;
            Cancel = false;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TelegramEventArgs"/> class.
        /// </summary>
        /// <param name="telegram">
        /// The telegram.
        /// </param>
        public TelegramEventArgs(Telegrams.ITelegram telegram)
        {
            // Asynchronous is the zero value, so this overload matches passing no flags.
            Flags = TelegramFlags.Asynchronous;
            Telegram = telegram;
            Cancel = false;
        }
    }
}
