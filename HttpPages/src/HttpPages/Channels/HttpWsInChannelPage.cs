/*
 * Serves a fixed set of lowercase URL paths as both plain HTTP endpoints and WebSocket endpoints,
 * with the actual content left to subclasses through virtual hooks. The registration methods
 * attach the same URL list to one HttpModuleHandler and to one or more web servers; a flag guards
 * each kind, so a repeated register call does nothing until the matching unregister. Each
 * WebSocket request runs a long-lived loop: accept, optional header, join the shared
 * ChannelContexts list, then wait on the context's semaphore to ping, send a queued message or
 * close with an optional footer. HTTP requests are dispatched by method to GET or POST hooks.
 */
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Models.Channels;
using BosMon.Utils;
using BosMon.Log;
using HttpPages.Handlers;
using HttpServer;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Unosquare.Net;
using MessageEventArgs = Unosquare.Net.MessageEventArgs;

namespace HttpPages.Channels
{
    public abstract class HttpWsInChannelPage
    {
        /// <summary>
        /// Stored lowercase; the event handlers match context.RequestPath against these with exact,
        /// case-sensitive string equality, so a path is found only if it also arrives lowercase.
        /// </summary>
        readonly public string[] Urls;
        readonly public string ContentType;

        bool _IsHttpRegistered = false;
        bool _IsWsRegistered = false;

        /// <summary>
        /// Kept so that UnregisterWsHandler removes the URLs from the same servers they were added
        /// to; _HttpSocketServers plays the same role for the HTTP module.
        /// </summary>
        IBosMonWebServer[] _WebSocketServers = null;
        HttpModuleHandler _HttpSocketServers = null;

        protected readonly IBosMonSerializationWriterFactory SerializationWriterFactory;

        /// <summary>
        /// Holds the WebSocket contexts whose loop is running: each is added after its header is
        /// sent and removed in the loop's finally block.
        /// </summary>
        private readonly LockedObservableList<IHttpChannelContext> _ChannelContexts =
            new LockedObservableList<IHttpChannelContext>();

        /// <summary>
        /// Only url is null-checked; a null serializationWriterFactory is stored as is.
        /// </summary>
        public HttpWsInChannelPage(string url, IBosMonSerializationWriterFactory serializationWriterFactory)
        {
            if (url == null)
            {
                throw new BosMonArgumentNullException();
            }
            SerializationWriterFactory = serializationWriterFactory;

            Urls = new string[] { url.ToLowerInvariant() };
        }

        /// <summary>
        /// A null array throws, but a null entry inside it throws from ToLowerInvariant during the
        /// conversion.
        /// </summary>
        public HttpWsInChannelPage(string[] urls, IBosMonSerializationWriterFactory serializationWriterFactory)
        {
            if (urls == null)
            {
                throw new BosMonArgumentNullException();
            }
            SerializationWriterFactory = serializationWriterFactory;

            Urls = Array.ConvertAll(urls, x => x.ToLowerInvariant());
        }

        public bool IsHttpRegistered { get { return _IsHttpRegistered; } }
        private void SetIsHttpRegistered(bool value) { _IsHttpRegistered = value; }
        public bool IsWsRegistered { get { return _IsWsRegistered; } }
        private void SetIsWsRegistered(bool value) { _IsWsRegistered = value; }

        protected LockedObservableList<IHttpChannelContext> ChannelContexts { get { return _ChannelContexts; } }

        #region Internal Registration Methods
        /// <summary>
        /// Runs for the whole life of one WebSocket connection and returns only after a close, an
        /// exception or cancellation of ct.
        /// </summary>
        protected async Task<HttpStatusCode?> HandleWsRequestAsync(IBosMonWebSocketListenerContext context, CancellationToken ct)
        {
            CheckWsRequest(context, ct);
            WsChannelContext<GenericChannelArguments> wsCtx = CreateWsContext(context);

            // The socket must be accepted before anything is sent, because the header goes out
            // over it.
            IBosMonWebSocket wsc = await context.AcceptWebSocketAsync().ConfigureAwait(false);
            wsCtx.WebSocketContext = wsc;

            //First send header if any
            string headerStr = GetWsHeader(context, wsCtx);
            if (headerStr != null)
                await context.SendWebSocketAsync(headerStr, ct).ConfigureAwait(false);

            // Listeners are hooked up before the context becomes visible in ChannelContexts, and
            // the finally block undoes both in reverse order.
            RegisterListeners(wsCtx);
            AddChannelContext(wsCtx);
            try
            {
                // The close event only marks the context; the loop reacts on its next wake, when
                // it sees DoClose.
                void FuncClose(object _wc, CloseEventArgs ce) { wsCtx.Close(); }
                // An async void handler has no caller to receive its exceptions, so every failure
                // from HandleWsMessageAsync is caught here, logged as a warning and turned into a
                // close of this context.
                async void FuncMessage(object _wc, MessageEventArgs ce)
                {
                    try
                    {
                        await HandleWsMessageAsync(context, wsCtx, ce, ct).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteException(LogSeverity.Warning, BosMonAssemblyInfo.Instance().Name, "HttpWsInChannelPage", ex);
                        wsCtx.Close();
                    }
                }

                wsCtx.WebSocketContext.OnClose += FuncClose;
                wsCtx.WebSocketContext.OnMessage += FuncMessage;

                while (true)
                {
                    // WaitAsync returns false when the Timeout from the arguments elapses, and a
                    // ping is sent instead; cancelling ct throws out of the loop, which still runs
                    // the finally block.
                    if (await wsCtx.WakeupSemaphore.WaitAsync(wsCtx.Arugments.Timeout, ct).ConfigureAwait(false) == false)
                    {
                        await context.SendWebSocketPingAsync(ct).ConfigureAwait(false);
                        continue;
                    }

                    // DoClose is checked before the queue, so messages still queued when a close
                    // is requested are not sent.
                    if (wsCtx.DoClose)
                    {
                        //Then send footer if any
                        string footerStr = GetWsFooter(context, wsCtx);
                        if (footerStr != null) await context.SendWebSocketAsync(footerStr, ct).ConfigureAwait(false);

                        await context.SendWebSocketCloseAsync(ct).ConfigureAwait(false);
                        context.Response.Close();
                        break;
                    }
                    else
                    {
                        // A wake with nothing to dequeue just goes back to waiting.
                        if (!wsCtx.TxQueue.Dequeue(out string message))
                        {
                            continue;
                        }

                        await context.SendWebSocketAsync(message, ct).ConfigureAwait(false);
                        continue;
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including exceptions and cancellation, so a dead
                // connection never stays in ChannelContexts.
                RemoveChannelContext(wsCtx);
                UnregisterListeners(wsCtx);
            }

            return new HttpStatusCode?(HttpStatusCode.BadRequest);
        }
        /// <summary>
        /// Method names are compared case-sensitively; both hooks get a null channel context, and
        /// OK is returned whatever the hook wrote.
        /// </summary>
        public async Task<HttpStatusCode?> HandleHttpRequestAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            if (context.Request.HttpMethod == "GET")
            {
                await HandleHttpGetRequestAsync(context, null, ct).ConfigureAwait(false);
                return new HttpStatusCode?(HttpStatusCode.OK);
            }
            else if (context.Request.HttpMethod == "POST")
            {
                await HandleHttpPostRequestAsync(context, null, ct).ConfigureAwait(false);
                return new HttpStatusCode?(HttpStatusCode.OK);
            }
            else
            {
                return new HttpStatusCode?(HttpStatusCode.BadRequest);
            }
        }
        /// <summary>
        /// The module is remembered so UnregisterHttpHandler can remove the same URLs from it.
        /// </summary>
        public virtual void RegisterHttpHandler(HttpModuleHandler module)
        {
            if (!IsHttpRegistered)
            {
                foreach (string url in Urls)
                {
                    module.Add(url, HttpRequestEventHandlerAsync);
                }
                _HttpSocketServers = module;
                SetIsHttpRegistered(true);
            }
        }
        /// <summary>
        /// Does nothing unless registered; the module reference is kept but is not used again until
        /// the next registration replaces it.
        /// </summary>
        public virtual void UnregisterHttpHandler()
        {
            if (IsHttpRegistered)
            {
                foreach (string url in Urls)
                {
                    _HttpSocketServers.Remove(url);
                }
                SetIsHttpRegistered(false);
            }
        }
        public virtual void RegisterWsHandler(IBosMonWebServer webServer)
        {
            RegisterWsHandler(new IBosMonWebServer[] { webServer });
        }
        /// <summary>
        /// Registers every URL on every server, so 2 servers and 3 URLs give 6 registrations; the
        /// array reference itself is stored for unregistering.
        /// </summary>
        public virtual void RegisterWsHandler(IBosMonWebServer[] webServer)
        {
            if (!IsWsRegistered)
            {
                _WebSocketServers = webServer;
                foreach (IBosMonWebServer server in webServer)
                {
                    foreach (string url in Urls)
                    {
                        server.RegisterWebSocketHandler(url, WebSocketRequestEventHandlerAsync);
                    }
                }
                SetIsWsRegistered(true);
            }
        }

        public virtual void UnregisterWsHandler()
        {
            if (IsWsRegistered)
            {
                foreach (IBosMonWebServer server in _WebSocketServers)
                {
                    foreach (string url in Urls)
                    {
                        server.UnregisterWebSocketHandler(url);
                    }
                }
                SetIsWsRegistered(false);
            }
        }

        /// <summary>
        /// Rejects paths outside Urls with NotFound before any socket is accepted.
        /// </summary>
        public async Task<HttpStatusCode?> WebSocketRequestEventHandlerAsync(IBosMonWebSocketListenerContext context, CancellationToken ct)
        {
            if (!Urls.Contains(context.RequestPath))
            {
                return new HttpStatusCode?(HttpStatusCode.NotFound);
            }

            return await HandleWsRequestAsync(context, ct).ConfigureAwait(false);
        }
        public async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            if (!Urls.Contains(context.RequestPath))
            {
                return new HttpStatusCode?(HttpStatusCode.NotFound);
            }

            return await HandleHttpRequestAsync(context, ct).ConfigureAwait(false);
        }

        #endregion

        protected void AddChannelContext(IHttpChannelContext context)
        {
            ChannelContexts.Add(context);
        }
        protected void RemoveChannelContext(IHttpChannelContext context)
        {
            ChannelContexts.Remove(context);
        }
        /// <summary>
        /// Override to supply another way of building the GenericChannelArguments, which provide
        /// the Timeout used by the wait loop.
        /// </summary>
        protected virtual WsChannelContext<GenericChannelArguments> CreateWsContext(IBosMonWebSocketListenerContext context)
        {
            return new WsChannelContext<GenericChannelArguments>(context, c => new GenericChannelArguments(c));
        }
        protected void CheckWsRequest(IBosMonHttpListenerContext context, CancellationToken ct)
        {
        }
        /// <summary>
        /// Null means no header frame is sent; GetWsFooter follows the same rule when closing.
        /// </summary>
        protected virtual string GetWsHeader(IBosMonHttpListenerContext context, IWsChannelContext wsCtx)
        {
            return null;
        }
        protected virtual string GetWsFooter(IBosMonHttpListenerContext context, IWsChannelContext wsCtx)
        {
            return null;
        }
        protected virtual string GetHttpHeader(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx)
        {
            return null;
        }
        /// <summary>
        /// Defaults to an empty string, unlike the other header and footer hooks, which default to
        /// null.
        /// </summary>
        protected virtual string GetHttpFooter(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx)
        {
            return string.Empty;
        }
        /// <summary>
        /// The default ignores incoming messages; an override runs inside the OnMessage handler,
        /// where any exception closes the connection.
        /// </summary>
        protected virtual async Task HandleWsMessageAsync(IBosMonHttpListenerContext context, IWsChannelContext wsCtx, MessageEventArgs e, CancellationToken ct)
        {
            await Task.CompletedTask.ConfigureAwait(false);
        }
        protected virtual async Task HandleHttpGetRequestAsync(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx, CancellationToken ct)
        {
            await Task.CompletedTask.ConfigureAwait(false);
        }
        protected virtual async Task HandleHttpPostRequestAsync(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx, CancellationToken ct)
        {
            await Task.CompletedTask.ConfigureAwait(false);
        }
        /// <summary>
        /// Called once per connection, before the context is added to ChannelContexts; the matching
        /// UnregisterListeners runs after it is removed.
        /// </summary>
        protected virtual void RegisterListeners(IWsChannelContext wsCtx)
        {
        }
        protected virtual void RegisterListeners(IHttpChannelContext httpCtx)
        {
        }
        protected virtual void UnregisterListeners(IWsChannelContext wsCtx)
        {
        }
        protected virtual void UnregisterListeners(IHttpChannelContext httpCtx)
        {
        }
    }
}
