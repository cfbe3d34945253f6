/*
 * Defines the async callback type for HTTP requests; it gets the request context and a
 * cancellation token and yields a nullable HttpStatusCode.
 */
using Unosquare.Labs.EmbedIO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace HttpServer
{
	public delegate Task<HttpStatusCode?> BosMonHttpRequestEventHandlerAsync( IBosMonHttpListenerContext context, CancellationToken ct );
}
