using Unosquare.Net;

namespace HttpPages.Channels
{
    /// <summary>
    /// Adds the WebSocket context to an HTTP channel context.
    /// </summary>
    public interface IWsChannelContext : IHttpChannelContext
    {
        WebSocketContext WebSocketContext { get; set; }
    }
}
