/*
 * Enumerates five connection states, from waiting through reconnecting to connected or
 * disconnected.
 */
namespace TelegramNetIO
{
    public enum InChannelState
    {
        Waiting,
        Connecting,
        Reconnecting,
        Connected,
        Disconnected
    }
}
