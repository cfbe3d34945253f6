/*
 * Collects request handlers in a table keyed by verb and path, and attaches one dispatch method to
 * web servers under the lowercased module name. Add and Remove change the table inside a lock, so
 * they can run while requests are being served. Register hooks BosMonHttpRequestEventHandlerAsync
 * into each server. On each request, that method calls TryGetPage, which tries the exact path
 * before a wildcard on the last segment, and then awaits the handler it found. Unregister detaches
 * the module from the same servers Register used.
 */
using BosMon;
using BosMon.Exceptions;
using HttpServer;
using Unosquare.Labs.EmbedIO.Constants;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace HttpPages.Handlers
{
    /// <summary>
    /// Routes requests for one module name to handlers keyed by verb and path, with a wildcard
    /// fallback on the last path segment.
    /// </summary>
    public class HttpModuleHandler : IHttpModuleHandler
    {
        public readonly string m_moduleName;
        public string ModuleName => m_moduleName;

        public bool IsRegistered => _IsRegistered;
        private bool _IsRegistered;

        /// <summary>
        /// Stays null until Register succeeds and is set back to null by Unregister. Only
        /// Unregister reads it, and only while registered.
        /// </summary>
        private IBosMonWebServer[] _RegisteredWebServers;
        /// <summary>
        /// Keys are "Verb_path" and compared case-insensitively, so paths differing only in case
        /// collide.
        /// </summary>
        private readonly Dictionary<string, BosMonHttpRequestEventHandlerAsync> _HttpHandlers = new Dictionary<string, BosMonHttpRequestEventHandlerAsync>(StringComparer.OrdinalIgnoreCase);

        public HttpModuleHandler(string moduleName)
        {
            if (moduleName == null)
                throw new BosMonArgumentNullException("moduleName");
            // Stored lowercased so the name registered with web servers is always lowercase.
            m_moduleName = moduleName.ToLower();
        }

        public virtual void Add(string path, BosMonHttpRequestEventHandlerAsync eventHandler)
        {
            // Handlers added without a verb answer any verb unless a verb-specific handler matches
            // first.
            Add(path, BmHttpVerbs.Any, eventHandler);
        }

        public virtual void Add(string path, BmHttpVerbs verb, BosMonHttpRequestEventHandlerAsync eventHandler)
        {
            if (path == null)
                throw new BosMonArgumentNullException("path");
            if (eventHandler == null)
                throw new BosMonArgumentNullException("eventHandler");

            lock (_HttpHandlers)
            {
                var fullPath = verb.ToString() + "_" + path;
                // A duplicate key throws instead of replacing the earlier handler. The same path
                // under a different verb is a separate key.
                if (_HttpHandlers.ContainsKey(fullPath))
                    throw new BosMonArgumentException(String.Format("\"{0}\"-Verb and the path \"{1}\" already exist", verb, path));
                _HttpHandlers.Add(fullPath, eventHandler);
            }
        }

        public virtual void Remove(string path)
        {
            // Removes only the entry stored under Any. A handler added with a specific verb stays
            // until it is removed with that verb.
            Remove(path, BmHttpVerbs.Any);
        }

        public virtual void Remove(string path, BmHttpVerbs verb)
        {
            if (path == null)
                throw new BosMonArgumentNullException("path");

            lock (_HttpHandlers)
                _HttpHandlers.Remove(verb.ToString() + "_" + path);
        }

        public virtual void Register(params IBosMonWebServer[] webServer)
        {
            if (webServer == null)
                throw new BosMonArgumentNullException("webServer");

            // A second call while already registered does nothing, even if it passes different
            // servers.
            if (!_IsRegistered)
            {
                // Tracks servers that succeeded so a failure part way leaves none registered
                // before rethrowing.
                var registered = new List<IBosMonWebServer>();
                try
                {
                    foreach (var ws in webServer)
                    {
                        ws.RegisterHttpHandler(m_moduleName, BosMonHttpRequestEventHandlerAsync);
                        registered.Add(ws);
                    }
                }
                catch
                {
                    // Undoes only the servers that already accepted the handler. The server that
                    // threw is not unregistered.
                    foreach (var ws in registered)
                        ws.UnregisterHttpHandler(m_moduleName);
                    throw;
                }

                // Keeps the caller's array; Unregister later walks it.
                _RegisteredWebServers = webServer;
                _IsRegistered = true;
            }
        }

        public virtual void Unregister()
        {
            if (_IsRegistered)
            {
                foreach (var ws in _RegisteredWebServers)
                    ws.UnregisterHttpHandler(m_moduleName);

                _IsRegistered = false;
                _RegisteredWebServers = null;
            }
        }

        protected virtual bool TryGetPage(string url, HttpVerbs httpVerb, out BosMonHttpRequestEventHandlerAsync value)
        {
            lock (_HttpHandlers)
            {
                if (_HttpHandlers.TryGetValue(httpVerb.ToString() + "_" + url, out value))
                    return true;
                else if (_HttpHandlers.TryGetValue(HttpVerbs.Any.ToString() + "_" + url, out value))
                    return true;

                // If url contains no slash, index is -1, so the wildcard key's path part is just
                // "*".
                var index = url.LastIndexOf('/');
                url = url.Substring(0, index + 1) + "*";
                if (_HttpHandlers.TryGetValue(httpVerb.ToString() + "_" + url, out value) ||
                        _HttpHandlers.TryGetValue(HttpVerbs.Any.ToString() + "_" + url, out value))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// This is the single entry point given to every registered server. A matched handler's
        /// status, including null, is returned unchanged.
        /// </summary>
        protected virtual async Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            if (TryGetPage(context.RequestPath, context.RequestVerb, out var handler))
                return await handler(context, ct).ConfigureAwait(false);

            // No exact or wildcard match for the verb or Any yields 404.
            return HttpStatusCode.NotFound;
        }
    }
}
