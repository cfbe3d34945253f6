/*
 * Extends the HTTP request context with the owning server, the current WebSocket and a method that
 * accepts one.
 */
using BosMon.Exceptions;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace HttpServer
{
	public interface IBosMonWebSocketListenerContext : IBosMonHttpListenerContext
	{
		IBosMonWebServer WebServer { get; }
		IBosMonWebSocket WebSocket { get; }

		Task<IBosMonWebSocket> AcceptWebSocketAsync();
	}
}
