/*
 * Builds a channel context around a web socket listener context, with the base class deriving the
 * typed arguments through the given factory, and holds a web socket that is attached later.
 */
using HttpServer;
using Unosquare.Net;

namespace HttpPages.Channels
{
    public class WsChannelContext<T> : GenericChannelContext<IBosMonWebSocketListenerContext, T>, IWsChannelContext, IHttpChannelContext
        where T : GenericChannelArguments
    {
        /// <summary>
        /// Stays null until the setter runs; the constructor never assigns it.
        /// </summary>
        private IBosMonWebSocket webSocketContext;

        public WsChannelContext(IBosMonWebSocketListenerContext context, System.Func<IBosMonWebSocketListenerContext, T> createArguments)
            : base(context, createArguments)
        {
        }

        public IBosMonWebSocket WebSocketContext
        {
            get
            {
                return this.webSocketContext;
            }

            set
            {
                this.webSocketContext = value;
            }
        }
    }
}
