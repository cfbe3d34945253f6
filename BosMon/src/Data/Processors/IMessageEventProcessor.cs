using BosMon.Utils;

namespace BosMon.Data.Processors
{
    /// <summary>
    /// Processes events from local process (message log spooler).
    /// </summary>
    public interface IMessageEventProcessor : IEventProcessor
    {
        void AddMessage(MessageType messageType, string message);
        void AddMessage(long timestamp, MessageType messageType, string message);

        // Log messages
        event NewMessageEventHandler NewMessageEvent;
    }
}
