/*
 * Hosts the server's registries of HTTP and WebSocket handlers, keyed by lowercased path. Each
 * dictionary is guarded by locking on itself. Registering a path that already exists is ignored,
 * so the first handler wins. The active contexts are held in Connections, and GetActiveConnections
 * turns them into a snapshot; a loopback connection relayed by BmConnect is reported with the
 * client's real address. Request logging goes to an optional RequestProcessor, and OnStarted and
 * OnStopped raise StateChanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using BmConnect;
using BosMon.Exceptions;
using BosMon.UserManagement;
using HttpServer;

internal class WebServer2 : IBosMonWebServer
{
    /// <summary>
    /// The path of the module that takes the WebSocket upgrades: every path.
    /// </summary>
    public const string INTERNAL_PATH = Unosquare.Labs.EmbedIO.ModuleMap.AnyPath;

    /// <summary>
    /// Raised when the server has started or stopped.
    /// </summary>
    public EventHandler<ServerStateEventArgs> StateChanged;

    /// <summary>
    /// Optional; while it is null, HandleRequestAsync does nothing.
    /// </summary>
    public RequestLogWriter RequestProcessor;

    private bool _authEnabled;

    /// <summary>
    /// The active HTTP contexts.
    /// </summary>
    public readonly ConcurrentDictionary<int, BmHttpListenerContext> Connections = new ConcurrentDictionary<int, BmHttpListenerContext>();

    private Dictionary<string, HttpHandlerEntry> _httpRequestMap = new Dictionary<string, HttpHandlerEntry>();
    private Dictionary<string, WebSocketHandlerEntry> _websocketMap = new Dictionary<string, WebSocketHandlerEntry>();

    /// <summary>
    /// The BmConnect plugin.
    /// </summary>
    private BmConnectPlugin _plugin = BosMon.Instance.Host.GetPlugin<BmConnectPlugin>(nameof(BmConnect));

    /// <summary>
    /// Specifies whether HTTP authentication is required or not.
    /// </summary>
    public virtual bool AuthenticationEnabled => _authEnabled;

    /// <summary>
    /// Only sets the flag that AuthenticationEnabled returns.
    /// </summary>
    public virtual void SetAuthenticationEnabled(bool enabled)
    {
        _authEnabled = enabled;
    }

    /// <summary>
    /// Returns the dictionaries themselves, so later register and unregister calls show up in the
    /// returned object.
    /// </summary>
    public Dictionary<string, HttpHandlerEntry> GetHttpHandlers() => _httpRequestMap;
    public Dictionary<string, WebSocketHandlerEntry> GetWebSocketHandlers() => _websocketMap;

    public async Task HandleRequestAsync(DateTime receivedTime, BmHttpListenerContext context)
    {
        // Copied to a local so that setting the field to null between the check and the call
        // cannot cause a null call.
        var processor = RequestProcessor;

        if (processor != null)
        {
            await processor.WriteLogAsync(receivedTime, context).ConfigureAwait(false);
        }
    }

    public ConnectionInformation[] GetActiveConnections()
    {

        var ret = new List<ConnectionInformation>();

        AccessManager.GetInstance();

        foreach (var context in Connections.Values)
        {
            // An exception while reading one context skips only that entry; the other connections
            // are still listed.
            try
            {
                var isBmConnectClient = false;
                var ipAddress = context.Request.RemoteEndPoint?.Address;
                var port = context.Request.RemoteEndPoint?.Port;
                var userAgent = context.Request.UserAgent;
                var requestPath = context.RequestPath;

                // Contexts with no remote address or port are left out.
                if (ipAddress == null || !port.HasValue)
                    continue;

                if (IPAddress.IsLoopback(ipAddress) && _plugin.TryGetBmConnectClient(port.Value, out IPAddress clientAddress))
                {
                    isBmConnectClient = true;
                    ipAddress = clientAddress;
                }

                // A missing account is shown as "anonymous". Response.Close is passed as a
                // delegate, so whoever gets the snapshot can close that connection.
                ret.Add(new ConnectionInformation(ipAddress, port.Value, false, isBmConnectClient,
                    requestPath,
                    string.Empty,
                    context.Account is null ? "anonymous" : context.Account.UserName, userAgent, context.Response.Close));
            }
            catch (Exception)
            {
            }
        }

        return ret.ToArray();
    }

    /// <summary>
    /// Raises the event only when started is true and a handler is attached.
    /// </summary>
    protected void OnStarted(bool started)
    {
        if (!started || StateChanged == null)
        {
            return;
        }
        else
        {
            StateChanged(this, new ServerStateEventArgs(this, ServerState.Started));
        }
    }

    protected void OnStopped(bool stopped)
    {
        if (!stopped || StateChanged == null)
        {
            return;
        }
        else
        {
            StateChanged(this, new ServerStateEventArgs(this, ServerState.Stopped));
        }
    }

    /// <summary>
    /// Paths are lowercased, so "/API" and "/api" are treated as the same key.
    /// </summary>
    public bool IsHttpHandlerRegistered(string path)
    {
        lock (this._httpRequestMap)
        {
            return this._httpRequestMap.ContainsKey(path.ToLower());
        }
    }

    /// <summary>
    /// A null path or handler throws. The entry is built before the lock, so a path the entry
    /// rejects throws before the map is touched.
    /// </summary>
    public void RegisterHttpHandler(string path, BosMonHttpRequestEventHandlerAsync handler)
    {
        if (path == null || handler == null)
        {
            throw new BosMonArgumentNullException();
        }

        path = path.ToLower();

        var newRequestMap = new HttpHandlerEntry(path, handler);

        lock (_httpRequestMap)
        {
            // A path that is already registered is silently kept, and the new handler is dropped.
            if (!_httpRequestMap.ContainsKey(path))
            {
                _httpRequestMap.Add(path, newRequestMap);
            }
        }
    }

    public bool IsWebSocketHandlerRegistered(string path)
    {
        lock (this._websocketMap)
        {
            return this._websocketMap.ContainsKey(path.ToLower());
        }
    }
    /// <summary>
    /// Returns the handler and the state object stored at registration, or nulls and false when the
    /// path is unknown.
    /// </summary>
    public bool TryGetWebSocketHandler(string path, out BosMonWebSocketRequestEventHandlerAsync handler, out object target)
    {
        lock (this._websocketMap)
        {
            if (this._websocketMap.TryGetValue(path.ToLower(), out WebSocketHandlerEntry mappedHandler))
            {
                handler = mappedHandler.Handler;
                target = mappedHandler.State;

                return true;
            }
            else
            {
                handler = null;
                target = null;

                return false;
            }
        }
    }

    public void RegisterWebSocketHandler(string path, BosMonWebSocketRequestEventHandlerAsync handler, object target = null)
    {
        // Unlike HTTP registration, an empty path is rejected here as well.
        if (string.IsNullOrEmpty(path) || handler == null)
        {
            throw new BosMonArgumentNullException();
        }

        path = path.ToLower();

        var newRequestMap = new WebSocketHandlerEntry(path, handler, target);

        lock(_websocketMap)
        {
            if (!_websocketMap.ContainsKey(path))
            {
                _websocketMap.Add(path, newRequestMap);
            }
        }
    }

    public void UnregisterHttpHandler(string path)
    {
        if (path == null)
        {
            throw new BosMonArgumentNullException();
        }

        path = path.ToLower();

        lock (this._httpRequestMap)
        {
            // Removing a path that is not registered does nothing.
            this._httpRequestMap.Remove(path);
        }
    }

    public void UnregisterWebSocketHandler(string path)
    {
        // A null or empty path throws, matching RegisterWebSocketHandler.
        if (string.IsNullOrEmpty(path))
        {
            throw new BosMonArgumentNullException();
        }

        path = path.ToLower();

        lock (this._websocketMap)
        {
            this._websocketMap.Remove(path);
        }
    }

    public enum ServerState
    {
        Started = 0,
        Stopped = 1
    }

    /// <summary>
    /// Holds one WebSocket route. A null path or handler throws with a resolved message, and the
    /// state may be null.
    /// </summary>
    public sealed class WebSocketHandlerEntry
    {
        public readonly string Path;
        public readonly BosMonWebSocketRequestEventHandlerAsync Handler;
        public readonly object State;

        public WebSocketHandlerEntry(string path, BosMonWebSocketRequestEventHandlerAsync handler, object state = null)
        {
            Path = path ?? throw new BosMonArgumentNullException(StringResolver.Resolve(-712206248));
            Handler = handler ?? throw new BosMonArgumentNullException(StringResolver.Resolve(-712206267));
            State = state;
        }
    }

    /// <summary>
    /// Holds one HTTP route. A null path or handler throws.
    /// </summary>
    public sealed class HttpHandlerEntry
    {
        public readonly string Path;
        public readonly BosMonHttpRequestEventHandlerAsync Handler;

        public HttpHandlerEntry(string path, BosMonHttpRequestEventHandlerAsync handler)
        {
            if (path == null || handler == null)
            {
                throw new BosMonArgumentNullException();
            }

            // A path containing the resolved substring is rejected with an argument exception.
            if (path.Contains(StringResolver.Resolve(-712206186)))
            {
                throw new BosMonArgumentException(StringResolver.Resolve(-712206239));
            }

            Path = path;
            Handler = handler;
        }
    }

    /// <summary>
    /// Server is read-only, but State is a writable field that any handler can change.
    /// </summary>
    public sealed class ServerStateEventArgs : EventArgs
    {
        public readonly IBosMonWebServer Server;
        public ServerState State;

        public ServerStateEventArgs(IBosMonWebServer server, ServerState state)
        {
            Server = server;
            State = state;
        }
    }
}
