/*
 * Connection states numbered 0 (OFFLINE) through 4 (ONLINE), with no aliases.
 */
namespace TelegramNetIO
{
    public enum ConnectionStates : int
    {
        OFFLINE,
        CONNECTING,
        CONNECTED,
        DISCONNECTED,
        ONLINE
    }
}
