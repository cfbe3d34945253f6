/*
 * Defines the async callback type for WebSocket requests, yielding a nullable HttpStatusCode.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;


namespace HttpServer
{
	public delegate Task<HttpStatusCode?> BosMonWebSocketRequestEventHandlerAsync( IBosMonWebSocketListenerContext context, CancellationToken ct );
}
