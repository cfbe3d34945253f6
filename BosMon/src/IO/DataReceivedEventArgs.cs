using System;


namespace BosMon.IO
{
    /// <summary>
    /// Event that indicates that new data was received
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The number of received bytes
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Creates a new DataReceivedEventArgs instance
        /// </summary>
        public DataReceivedEventArgs(int count)
        {
            // Count is the number of bytes received in this event, not a running total.
            Count = count;
        }
    }
}
