using System.Linq;

namespace TelegramNetIO
{
    /// <summary>
    /// Common states of WebSocket connection.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// Not connected.
        /// </summary>
        Closed,
        /// <summary>
        /// Transition from Closed to Open.
        /// </summary>
        Opening,
        /// <summary>
        /// Connected normally.
        /// </summary>
        Open,
        /// <summary>
        /// Transition from Open to Closed.
        /// </summary>
        Closing,
    }
}
