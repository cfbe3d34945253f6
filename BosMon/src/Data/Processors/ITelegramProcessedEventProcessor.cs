using System;

namespace BosMon.Data.Processors
{
    /// <summary>
    /// Reports telegrams that a telegram window has finished processing.
    /// </summary>
    public interface ITelegramProcessedEventProcessor : IEventProcessor
    {
        event EventHandler<TelegramProcessedEventArgs> TelegramProcessedEvent;

        ITelegramProcessedSource[] Sources { get; }
    }
}
