/*
 * Extends the HTTP channel context with a settable web socket.
 */
using HttpServer;

namespace HttpPages.Channels
{
    public interface IWsChannelContext : IHttpChannelContext
    {
        IBosMonWebSocket WebSocketContext { get; set; }
    }
}
