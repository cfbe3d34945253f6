/*
 * Serves one streaming channel at a set of lowercased URLs, both as chunked HTTP responses and
 * over WebSocket. The Register methods hook two dispatchers into an HTTP module and one or more
 * web servers. Each dispatcher checks the request path and passes a match to
 * HandleHttpRequestAsync or HandleWsRequestAsync. Each handler builds a per-connection channel
 * context and sends its header, cached data and a live telegram. It then adds the context to the
 * base class's channel list and loops on the context's wakeup semaphore, draining its transmit
 * queue and sending keepalives on timeout, until the context is marked to close. Subclasses shape
 * the stream through the virtual header, footer, cache, live, nop and listener hooks, most of
 * which do nothing or return null here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Net;
using System.Web;
using BosMon;
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using HttpPages.Handlers;
using HttpPages.Serializable;
using HttpServer;
using Timer = System.Timers.Timer;
using Unosquare.Net;
using MessageEventArgs = Unosquare.Net.MessageEventArgs;

namespace HttpPages.Channels
{
    /// <summary>
    /// T is the per-connection arguments type, built from the request by the createArguments
    /// delegate passed to the base class; its Timeout and Loop values drive the send loops below.
    /// </summary>
    public abstract class HttpWsChannelPage<T> : GenericChannelPage<T> where T:GenericChannelArguments
    {
        /// <summary>
        /// Stored lowercased; the dispatchers compare RequestPath against these with exact,
        /// case-sensitive string equality, so a path matches only if it already equals one of these
        /// lowercase strings.
        /// </summary>
        public readonly string[] Urls;
        public readonly string ContentType;

        public HttpWsChannelPage(string url, string contentType, Func<IBosMonHttpListenerContext, T> createArguments) : base(createArguments)
        {
            // A null url or a null or empty contentType is rejected, but an empty url string is
            // accepted.
            if (url == null || String.IsNullOrEmpty(contentType))
            {
                throw new BosMonArgumentNullException();
            }

            Urls = new string[] {url.ToLowerInvariant()};
            ContentType = contentType;
        }

        /// <summary>
        /// Same as above, but hands the base class an existing channel context list, so several
        /// pages can add their connections to one shared list.
        /// </summary>
        public HttpWsChannelPage(string url, string contentType, Func<IBosMonHttpListenerContext, T> createArguments, LockedObservableList<IHttpChannelContext> channelContexts) : base(createArguments, channelContexts)
        {
            if (url == null || String.IsNullOrEmpty(contentType))
            {
                throw new BosMonArgumentNullException();
            }
            Urls = new string[] {url.ToLowerInvariant()};
            ContentType = contentType;
        }

        /// <summary>
        /// Each entry is lowercased individually; a null element makes ToLowerInvariant throw
        /// NullReferenceException.
        /// </summary>
        public HttpWsChannelPage(string[] urls, string contentType, Func<IBosMonHttpListenerContext, T> createArguments) : base(createArguments)
        {
            if (urls == null || String.IsNullOrEmpty(contentType))
            {
                throw new BosMonArgumentNullException();
            }

            Urls = Array.ConvertAll(urls, a => a.ToLowerInvariant());
            ContentType = contentType;
        }

        public HttpWsChannelPage(string[] urls, string contentType, Func<IBosMonHttpListenerContext, T> createArguments, LockedObservableList<IHttpChannelContext> channelContexts) : base(createArguments, channelContexts)
        {
            if (urls == null || String.IsNullOrEmpty(contentType))
            {
                throw new BosMonArgumentNullException();
            }
            
            Urls = Array.ConvertAll(urls, a => a.ToLowerInvariant());
            ContentType = contentType;
        }

        #region httpreg

        /// <summary>
        /// Lets GetFromCacheAsync write cached strings without knowing the transport; both handlers
        /// pass a callback that sends the data and returns true.
        /// </summary>
        protected delegate Task<bool> GetFromCacheCallback(string data, CancellationToken ct);

        public bool IsHttpRegistered { get { return httpReg; } }
        /// <summary>
        /// Guards registration so a second RegisterHttpHandler call is a no-op instead of adding
        /// duplicate handlers to the module.
        /// </summary>
        bool httpReg;
        void httpReg_(bool b) => httpReg = b;

        public bool IsWsRegistered { get { return wsReg; } }
        bool wsReg;
        void wsReg_(bool b) => wsReg = b;

        HttpModuleHandler httpModule;
        IEnumerable<IBosMonWebServer> wsModule;

        /// <summary>
        /// The same dispatcher is added under every URL; the module is remembered so
        /// UnregisterHttpHandler removes the handlers from that same module.
        /// </summary>
        public virtual void RegisterHttpHandler(HttpModuleHandler module)
        {
            if (!IsHttpRegistered)
            {
                for (int i = 0; i < Urls.Length; i++)
                {
                    module.Add(Urls[i], HttpRequestEventHandlerAsync);
                }
                
                httpModule = module;
                httpReg_(true);
            }
        }

        /// <summary>
        /// Does nothing before registration; the stored module reference stays set afterwards and
        /// is replaced by the next registration.
        /// </summary>
        public virtual void UnregisterHttpHandler()
        {
            if (IsHttpRegistered)
            {
                for (int i = 0; i < Urls.Length; i++)
                {
                    httpModule.Remove(Urls[i]);
                }

                httpReg_(false);
            }
        }

        public virtual void RegisterWsHandler(IBosMonWebServer webServer) => RegisterWsHandler(new[] {webServer});

        /// <summary>
        /// The sequence is stored and enumerated again in UnregisterWsHandler, so it must yield the
        /// same servers both times for every handler to be removed.
        /// </summary>
        public virtual void RegisterWsHandler(IEnumerable<IBosMonWebServer> webServer)
        {
            if (!IsWsRegistered)
            {
                wsModule = webServer;

                foreach (var w in webServer)
                {
                    for (int i = 0; i < Urls.Length; i++)
                    {
                        var url = Urls[i];
                        
                        w.RegisterWebSocketHandler(url, WebSocketRequestEventHandlerAsync);
                    }
                }
                
                wsReg_(true);
            }
        }

        public virtual void UnregisterWsHandler()
        {
            if (IsWsRegistered)
            {
                foreach (var w in wsModule)
                {
                    var urls = Urls;
                    
                    for (int i = 0; i < urls.Length; i++)
                    {
                        var url = urls[i];
                        
                        w.UnregisterWebSocketHandler(url);
                    }
                }
                
                wsReg_(false);
            }
        }

        /// <summary>
        /// Both checks delegate to the base CheckRequest and run first in their handler, before any
        /// context is created or data is sent.
        /// </summary>
        protected void CheckWsRequest(IBosMonHttpListenerContext context, CancellationToken ct) => CheckRequest(context, ct);

        protected void CheckHttpRequest(IBosMonHttpListenerContext context, CancellationToken ct) => CheckRequest(context, ct);

        #endregion

        #region basics

        protected virtual WsChannelContext<T> CreateWsContext(IBosMonWebSocketListenerContext context) => new WsChannelContext<T>(context, CreateArguments);

        protected virtual HttpChannelContext<T> CreateHttpChannelContext(IBosMonHttpListenerContext context) => new HttpChannelContext<T>(context, CreateArguments);

        /// <summary>
        /// The default sends no cached data; overrides call cb once per cached string to push it
        /// straight to the client ahead of the live telegram.
        /// </summary>
        protected virtual async Task GetFromCacheAsync(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx, GetFromCacheCallback cb, CancellationToken ct)
        {

        }

        protected virtual string GetHttpHeader(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx)
        {
            return null;
        }

        protected virtual string GetWsHeader(IBosMonHttpListenerContext context, IWsChannelContext wsCtx)
        {
            return null;
        }

        protected virtual string GetHttpFooter(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx)
        {
            return null;
        }

        protected virtual string GetWsFooter(IBosMonHttpListenerContext context, IWsChannelContext wsCtx)
        {
            return null;
        }

        /// <summary>
        /// Sent once per connection after any cached data, stamped with local time and serialized
        /// through the base Serialize for this context.
        /// </summary>
        protected virtual string GetLive(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx)
        {
            var liveTelegram = new LiveTelegram(DateTime.Now);

            return Serialize(wsCtx, liveTelegram);
        }

        /// <summary>
        /// The HTTP loop sends this on each idle timeout to keep the chunked response alive; the
        /// WebSocket loop sends a ping instead.
        /// </summary>
        protected virtual string GetNop(IBosMonHttpListenerContext context, IHttpChannelContext wsCtx)
        {
            var i = new BosMonSerializationCacheableItem(new NopTelegram());

            return Serialize(wsCtx, i);
        }
        
        protected virtual async Task OnWsMessageReceivedAsync(IBosMonWebSocketListenerContext context,
            IWsChannelContext wsCtx, MessageEventArgs e, CancellationToken ct)
        {

        }

        protected virtual void OnWsMessageSent(IBosMonHttpListenerContext context, IWsChannelContext wsCtx)
        {

        }

        protected virtual void OnHttpMessageSent(IBosMonHttpListenerContext context, IHttpChannelContext httpCtx)
        {
            
        }

        /// <summary>
        /// Runs right after the socket is accepted and before listeners are registered, so the
        /// header is always the first frame a client sees.
        /// </summary>
        protected virtual async Task SendWsDataAsync(IBosMonWebSocketListenerContext context, WsChannelContext<T> wsCtx, CancellationToken ct)
        {
            var data = GetWsHeader(context, wsCtx);

            if (!String.IsNullOrEmpty(data))
            {
                await context.SendWebSocketAsync(data, ct).ConfigureAwait(false);
            }
        }

        protected virtual void RegisterListeners(WsChannelContext<T> wsCtx)
        {

        }

        protected virtual void RegisterListeners(HttpChannelContext<T> httpCtx)      
        {

        }

        protected virtual void UnregisterListeners(WsChannelContext<T> wsCtx)
        {

        }

        protected virtual void UnregisterListeners(HttpChannelContext<T> httpCtx)
        {
                        
        }

        #endregion
 
        #region main

        /// <summary>
        /// Order matters: check, accept, header, listeners and channel registration, cache, live
        /// telegram, event hooks, then the send loop.
        /// </summary>
        protected virtual async Task<HttpStatusCode?> HandleWsRequestAsync(IBosMonWebSocketListenerContext context, CancellationToken ct)
        {
            CheckWsRequest(context, ct);

            var wsContext = CreateWsContext(context);

            // The accepted socket must be stored before anything is sent, and the OnClose and
            // OnMessage hooks below attach to it.
            wsContext.WebSocketContext = await context.AcceptWebSocketAsync().ConfigureAwait(false);
            
            await SendWsDataAsync(context, wsContext, ct).ConfigureAwait(false);

            // From here the context is visible to the channel. The transmit queue is drained only
            // by the loop below, so anything queued meanwhile goes out after the cache data and
            // the live telegram.
            RegisterListeners(wsContext);
            AddChannelContext(wsContext);

            // The finally block removes the context and its listeners on every exit, including
            // exceptions and cancellation.
            try
            {
                await GetFromCacheAsync(context, wsContext, async (data, faa) =>
                    {
                        await context.SendWebSocketAsync(data, faa).ConfigureAwait(false);
                        return true;
                    },
                    ct).ConfigureAwait(false);
                
                var live = GetLive(context, wsContext);
                
                if (!String.IsNullOrEmpty(live))
                {
                    await context.SendWebSocketAsync(live, ct).ConfigureAwait(false);
                }

                // A client-side close only marks the context closed; the loop acts on it once a
                // wakeup leads it to check DoClose.
                wsContext.WebSocketContext.OnClose += (s, e) => { wsContext.Close(); };

                // Exceptions are caught inside the event lambda because nothing awaits it. A
                // failing message handler is logged and closes the connection.
                wsContext.WebSocketContext.OnMessage += async (s, e) =>
                {
                    try
                    {
                        await OnWsMessageReceivedAsync(context, wsContext, e, ct);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteException(LogSeverity.Error,
                            "Unhandled exception in context.WebSocket.OnMessage.", "HandleWsRequestAsync()", ex);

                        wsContext.Close();
                    }
                };
                
                // If no wakeup arrives within Timeout, a ping goes out and the wait restarts, so
                // an idle connection pings once per Timeout period.
                while (true)
                {
                    var gotWakeup = await wsContext.WakeupSemaphore.WaitAsync(wsContext.Arugments.Timeout, ct).ConfigureAwait(false);
                    
                    if (!gotWakeup)
                    {
                        await context.SendWebSocketPingAsync(ct).ConfigureAwait(false);
                        
                        continue;
                    }
                    
                    // DoClose is checked before draining, so strings still queued when a close is
                    // requested are not sent.
                    if (wsContext.DoClose)
                    {
                        // The footer goes out before the close frame and Response.Close, while
                        // the socket is still open.
                        var data = GetWsFooter(context, wsContext);

                        if (!String.IsNullOrEmpty(data))
                        {
                            await context.SendWebSocketAsync(data, ct).ConfigureAwait(false);
                        }

                        await context.SendWebSocketCloseAsync(ct).ConfigureAwait(false);
                        context.Response.Close();

                        break;
                    }

                    // Drains until the queue is empty, calling OnWsMessageSent after each string.
                    while (wsContext.TxQueue.Dequeue(out string next))
                    {
                        await context.SendWebSocketAsync(next, ct).ConfigureAwait(false);
                        
                        OnWsMessageSent(context, wsContext);
                    }
                }
            }
            finally
            {
                RemoveChannelContext(wsContext);
                UnregisterListeners(wsContext);
            }

            // Null signals that the response was handled here; NotFound comes only from the
            // dispatchers.
            return null;
        }

        /// <summary>
        /// Unlike the WebSocket path, the header goes out before listeners are registered. If Loop
        /// is not set, the response ends after the cache data and the live telegram.
        /// </summary>
        public virtual async Task<HttpStatusCode?> HandleHttpRequestAsync(IBosMonHttpListenerContext context, 
            CancellationToken ct)
        {
            CheckHttpRequest(context, ct);

            var httpChannelContext = CreateHttpChannelContext(context);
            var header = GetHttpHeader(context, httpChannelContext);
            
            if (!String.IsNullOrEmpty(header))
            {
                await context.RespondChunkedAsync(header, ContentType, ct).ConfigureAwait(false);
            }

            RegisterListeners(httpChannelContext);
            AddChannelContext(httpChannelContext);

            try
            {
                await GetFromCacheAsync(context, httpChannelContext, async (data, faa) =>
                    {
                        await context.RespondChunkedAsync(data, ContentType, faa).ConfigureAwait(false);
                        return true;
                    }, 
                    ct).ConfigureAwait(false);

                var live = GetLive(context, httpChannelContext);

                if (!String.IsNullOrEmpty(live))
                {
                    await context.RespondChunkedAsync(live, ContentType, ct);
                }

                // Null arguments or a Loop value other than true give a single-shot response and
                // skip straight to the footer.
                if (httpChannelContext.Arugments?.Loop == true)
                {
                    // Not awaited: this background task waits for the client to disconnect and
                    // then closes the context, which ends the loop below.
                    Task.Factory.StartNew(async () =>
                    {
                        await context.WaitForCloseAsync(ct).ConfigureAwait(false);

                        httpChannelContext.Close();
                    });

                    while (true)
                    {
                        var gotWakeup = await httpChannelContext.WakeupSemaphore.WaitAsync(httpChannelContext.Arugments.Timeout, ct).ConfigureAwait(false);

                        if (!gotWakeup)
                        {
                            var nop = GetNop(context, httpChannelContext);

                            if (!String.IsNullOrEmpty(nop))
                            {
                                await context.RespondChunkedAsync(nop, ContentType, ct).ConfigureAwait(false);
                            }

                            continue;
                        }

                        // Breaking out here leads to the finally block and then the footer.
                        if (httpChannelContext.DoClose)
                        {
                            break;
                        }
                        
                        while (httpChannelContext.TxQueue.Dequeue(out string data))
                        {
                            await context.RespondChunkedAsync(data, ContentType, ct).ConfigureAwait(false);

                            OnHttpMessageSent(context, httpChannelContext);
                        }
                    }
                }
            }
            finally
            {
                RemoveChannelContext(httpChannelContext);
                UnregisterListeners(httpChannelContext);
            }
         
            // Reached only on normal exit; an exception leaves through the finally block and skips
            // the footer. The header variable is reused for the footer text.
            header = GetHttpFooter(context, httpChannelContext);

            if (!String.IsNullOrEmpty(header))
            {
                await context.RespondChunkedAsync(header, ContentType, ct).ConfigureAwait(false);
            }
            
            return null;
        }
 
        /// <summary>
        /// Each registered URL points at this method, so a miss returns NotFound to the server
        /// rather than throwing.
        /// </summary>
        public async Task<HttpStatusCode?> WebSocketRequestEventHandlerAsync(IBosMonWebSocketListenerContext context, 
            CancellationToken ct)
        {
            if (Urls.Contains(context.RequestPath))
            {
                return await HandleWsRequestAsync(context, ct).ConfigureAwait(false);
            }
            
            return HttpStatusCode.NotFound;
        }

        public async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, 
            CancellationToken ct)
        {
            if (Urls.Contains(context.RequestPath))
            {
                return await HandleHttpRequestAsync(context, ct).ConfigureAwait(false);
            }
            else
            {
                return HttpStatusCode.NotFound;
            }
        }

        #endregion
    }
}
