/*
 * Registers one page's HTTP handler under each HTTP path with a module handler, and its web socket
 * handler under each web socket path on every given web server, then removes them again.
 * Subclasses set both path arrays and implement both handlers before calling Register. Once
 * Register has run, the path setters throw, so Unregister removes exactly the paths that were
 * added. A flag turns repeated Register or Unregister calls into calls that return without doing
 * anything.
 */
using HttpServer;
using System.Threading.Tasks;
using BosMon.Exceptions;
using System.Net;
using System.Threading;
using BosMon;

namespace HttpPages.Handlers
{
    /// <summary>
    /// Basic rest api endpoint url registering
    /// </summary>
    public abstract class HttpAndWsPageBase : PageBase
    {
        private string[] httpPaths;

        private string[] wsPaths;

        private bool isRegistered;

        /// <summary>
        /// Fixed by the constructor; HTTP paths are added here, while web socket paths go to the
        /// servers passed to Register.
        /// </summary>
        private IHttpModuleHandler moduleHandler;

        public const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n";

        public abstract Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct);

        public abstract Task<HttpStatusCode?> WebSocketRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct);
        /// <summary>
        /// Ctor
        /// </summary>
        public HttpAndWsPageBase(IHttpModuleHandler handler)
        {
            if (handler == null)
            {
                throw new BosMonArgumentNullException();
            }
            moduleHandler = handler;
        }

        /// <summary>
        /// gets/sets rest api paths
        /// </summary>
        public virtual string[] AbsouluteHttpPaths
        {
            get
            {
                return httpPaths;
            }
            protected set
            {
                // Blocking changes while registered keeps the paths added by Register equal to
                // those Unregister later removes.
                if (IsRegistered)
                {
                    throw new BosMonInternalException(Xstrings.jr(1460392689));
                }
                httpPaths = value;
            }
        }

        public virtual string[] AbsouluteWsPaths
        {
            get
            {
                return wsPaths;
            }
            protected set
            {
                if (IsRegistered)
                {
                    throw new BosMonInternalException(Xstrings.jr(1460392689));
                }
                wsPaths = value;
            }
        }

        /// <summary>
        /// Gets if url path was registered
        /// </summary>
        public bool IsRegistered => isRegistered;
        /// <summary>
        /// registers paths
        /// </summary>
        public virtual void Register(IBosMonWebServer webServer)
        {
            // Wraps the single server in a one-element array and delegates to the array overload.
            Register(new IBosMonWebServer[1]
            {
        webServer
            });
        }
        /// <summary>
        /// registers paths
        /// </summary>
        public virtual void Register(IBosMonWebServer[] webServer)
        {
            if (isRegistered)
            {
                return;
            }
            // Both arrays must be set before this call, since each loop enumerates them directly;
            // every HTTP path is added once, however many servers are passed.
            string[] array = httpPaths;
            foreach (string path in array)
            {
                moduleHandler.Add(path, HttpRequestEventHandlerAsync);
            }
            array = wsPaths;
            // Each web socket path is registered on every server, so two paths and three servers
            // give six registrations.
            foreach (string path2 in array)
            {
                IBosMonWebServer[] array2 = webServer;
                foreach (IBosMonWebServer bosMonWebServer in array2)
                {
                    bosMonWebServer.RegisterWebSocketHandler(path2, WebSocketRequestEventHandlerAsync);
                }
            }
            // Set only after all registrations succeed, so an exception partway leaves the flag
            // false while the earlier registrations stay in place.
            isRegistered = true;
        }
        /// <summary>
        /// unregisters paths
        /// </summary>
        public virtual void Unregister(IBosMonWebServer webServer)
        {
            Unregister(new IBosMonWebServer[1]
            {
        webServer
            });
        }
        /// <summary>
        /// unregisters paths
        /// </summary>
        public virtual void Unregister(IBosMonWebServer[] webServer)
        {
            if (!isRegistered)
            {
                return;
            }
            // The arrays still hold the registered paths because the setters throw while
            // registered; only the servers passed here lose their web socket handlers.
            string[] array = httpPaths;
            foreach (string path in array)
            {
                moduleHandler.Remove(path);
            }
            array = wsPaths;
            foreach (string path2 in array)
            {
                IBosMonWebServer[] array2 = webServer;
                foreach (IBosMonWebServer bosMonWebServer in array2)
                {
                    bosMonWebServer.UnregisterWebSocketHandler(path2);
                }
            }
            isRegistered = false;
        }
    }
}
