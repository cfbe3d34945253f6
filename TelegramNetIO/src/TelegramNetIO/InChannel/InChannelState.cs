/*
 * Inbound channel states numbered 0 to 4, with two alias names.
 */
namespace TelegramNetIO.InChannel
{
    public enum InChannelState : int
    {
        Waiting = 0,
        Connecting,
        Reconnecting,
        Connected,
        Disconnected,
        /// <summary>
        /// Uninitialized equals Waiting (0) and Completed equals Connected (3), so values from an
        /// alias pair cannot be told apart.
        /// </summary>
        Uninitialized = Waiting,
        Completed = Connected,
    }
}
