using System;

namespace BosMon.Utils
{
    /// <summary>
    /// Data of a message added to the message log (see IMessageEventProcessor.AddMessage).
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public readonly long Timestamp;

        public readonly MessageType Type;

        public readonly string Message;

        public MessageEventArgs(long timestamp, MessageType type, string message)
        {
            Timestamp = timestamp;
            Type = type;
            Message = message;
        }
    }
}
