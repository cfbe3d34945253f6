using System.Threading;
using System.Threading.Tasks;
using Unosquare.Net;

namespace HttpServer
{
	/// <summary>
	/// Sends over the accepted socket of a WebSocket request (the channel pages and alarm pages call them on the request's context).
	/// </summary>
	public static class WebSocketListenerContextExtensions
	{
		public static Task SendWebSocketAsync(this IBosMonWebSocketListenerContext context, string payload, CancellationToken ct)
			=> context.WebSocket.SendWebSocketAsync(payload, ct);

		public static Task<bool> SendWebSocketPingAsync(this IBosMonWebSocketListenerContext context, CancellationToken ct)
			=> context.WebSocket.SendWebSocketPingAsync(ct);

		public static Task SendWebSocketCloseAsync(this IBosMonWebSocketListenerContext context, CancellationToken ct)
			=> context.WebSocket.CloseAsync(CloseStatusCode.Normal, null, ct);
	}
}
