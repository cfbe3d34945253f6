/*
 * Registers one page's HTTP handler under each of its paths with a module handler passed at call
 * time, and removes them again. A flag turns repeated calls into no-ops. Unregister removes
 * whatever paths the array holds when it runs, and the handler passed to it need not be the one
 * given at registration.
 */
using System.Threading.Tasks;
using HttpServer;
using BosMon.Exceptions;
using System.Net;
using System.Threading;
using BosMon;

namespace HttpPages.Handlers
{
    /// <summary>
    /// Basic rest api endpoint url registering
    /// </summary>
    public abstract class HttpPageBase : PageBase
    {
        private string[] httpPaths;

        private bool isRegistered;

        public const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n";

        public abstract Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct);

        /// <summary>
        /// gets/sets rest api paths
        /// </summary>
        public virtual string[] AbsoulutePaths
        {
            get
            {
                return httpPaths;
            }
            protected set
            {
                httpPaths = value;
            }
        }

        /// <summary>
        /// Gets if url path was registered
        /// </summary>
        public bool IsRegistered => isRegistered;
        /// <summary>
        /// registers paths
        /// </summary>
        public virtual void RegisterHttpHandler(IHttpModuleHandler handler)
        {
            // The paths must be set first, since the loop enumerates the array directly; the flag
            // is set only after every path is added.
            if (!isRegistered)
            {
                string[] array = httpPaths;
                foreach (string path in array)
                {
                    handler.Add(path, HttpRequestEventHandlerAsync);
                }
                isRegistered = true;
            }
        }
        /// <summary>
        /// unregisters paths
        /// </summary>
        public virtual void Unregister(IHttpModuleHandler handler)
        {
            // When not registered, nothing is removed, even if paths are set.
            if (isRegistered)
            {
                string[] array = httpPaths;
                foreach (string path in array)
                {
                    handler.Remove(path);
                }
                isRegistered = false;
            }
        }
    }
}
