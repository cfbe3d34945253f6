using System;
using HttpServer;
using System.Threading.Tasks;
using System.Net;
using HttpPages.Pages;
using System.Threading;

namespace HttpPages.Handlers
{
    /// <summary>
    /// Basic REST API class.
    /// </summary>
    public abstract class ApiPage : HttpPages.Pages.BasicPage
    {
        public const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n";

        /// <summary>
        /// Subclasses write the response here; the status it returns is passed on by the request
        /// handler below.
        /// </summary>
        public abstract Task<HttpStatusCode?> HandleGet(IBosMonHttpListenerContext context, CancellationToken ct);

        protected ArgumentsParser CreateDefaultArgumentsParser(IBosMonHttpListenerContext context)
        {
            return new ArgumentsParser();
        }

        /// <summary>
        /// Reports the status HandleGet produced once it completes.
        /// </summary>
        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context.
            return await HandleGet(context, ct).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
    /// <summary>
    /// Creats rest api endpoint
    /// </summary>
    public abstract class ApiPage<T> : HttpPages.Pages.BasicPage
        where T : ArgumentsParser
    {
        public const string XML_HELLO = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n";

        /// <summary>
        /// Factory run once per request to build the typed arguments passed to HandleGet.
        /// </summary>
        private readonly Func<IBosMonHttpListenerContext, T> createArguments;

        public abstract Task<HttpStatusCode?> HandleGet(IBosMonHttpListenerContext context, T arguments, CancellationToken ct);

        public ApiPage(Func<IBosMonHttpListenerContext, T> createArguments)
        {
            this.createArguments = createArguments;
        }

        protected ArgumentsParser CreateDefaultArgumentsParser(IBosMonHttpListenerContext context)
        {
            return new ArgumentsParser();
        }

        /// <summary>
        /// As in the non-generic class, the status from HandleGet is returned unchanged.
        /// </summary>
        public override async Task<HttpStatusCode?> HttpRequestEventHandlerAsync(IBosMonHttpListenerContext context, CancellationToken ct)
        {
            // Arguments are built before HandleGet runs, so an exception from the factory skips
            // HandleGet entirely.
            return await HandleGet(context, createArguments(context), ct).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
