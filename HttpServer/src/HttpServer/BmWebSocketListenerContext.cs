namespace HttpServer
{
    using BosMon;
    using BosMon.Exceptions;
    using Unosquare.Net;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents HTTP connection context information and what is required to build
    /// a web connection such as a web socket connection.
    /// </summary>
    public class BmWebSocketListenerContext
        : BmHttpListenerContext, IBosMonWebSocketListenerContext
    {
        /// <summary>
        /// Set only through the private setters below, so both are fixed from outside this class.
        /// </summary>
        private IBosMonWebServer _webServer;
        private IBosMonWebSocket _webSocket;

        /// <summary>
        /// Initializes a new instance of the <see cref="BmWebSocketListenerContext"/> class.
        /// </summary>
        /// <param name="webServer">The web server.</param>
        /// <param name="httpListenerContext">The HTTP listener context.</param>
        /// <exception cref="BosMonArgumentNullException"></exception>
        public BmWebSocketListenerContext(IBosMonWebServer webServer, HttpListenerContext httpListenerContext)
            : base(httpListenerContext)
        {
            // A null server is rejected here, so WebServer is never null after construction.
            SetWebServer(webServer ?? throw new BosMonArgumentNullException(nameof(webServer)));
        }

        /// <summary>
        /// Gets the web server.
        /// </summary>
        public IBosMonWebServer WebServer { get => _webServer; }

        private void SetWebServer(IBosMonWebServer value)
        {
            _webServer = value;
        }

        /// <summary>
        /// Represents an open web socket connection.
        /// </summary>
        public IBosMonWebSocket WebSocket { get => _webSocket; }

        private void SetWebSocket(IBosMonWebSocket value)
        {
            _webSocket = value;
        }

        /// <summary>
        /// Asynchronously accepts a WebSocket connection.
        /// </summary>
        /// <returns>
        /// Represents an open web socket connection over a HTTP connection.
        /// </returns>
        public async Task<IBosMonWebSocket> AcceptWebSocketAsync() {
            // Takes the context from the base class. The upgrade must run on this same context so
            // that the handler wraps the connection that was upgraded.
            HttpListenerContext context = Context;
            WebSocketContext websocketContext = await context.AcceptWebSocketAsync();
            // The handler is stored before returning, so WebSocket stays null until an accept has
            // completed. If the upgrade throws, the previous value is kept.
            SetWebSocket(new WebSocketHandler(context, websocketContext));
            context = null;
            return WebSocket;
        }
    }
}
