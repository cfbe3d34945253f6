using System;

namespace BosMon.IO
{
    /// <summary>
    /// Event that indicates that data was sent
    /// </summary>
    public class DataSentEventArgs : EventArgs
    {
        /// <summary>
        /// The number of sent bytes
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Creates a new DataSentEventArgs instance
        /// </summary>
        public DataSentEventArgs(int count)
        {
            // Count is the number of bytes sent in this event, not a running total.
            Count = count;
        }
    }
}
