// Stand-in for EmbedIO's Unosquare.Net.HttpListenerContext: one request/response pair, over websocket-sharp's listener context.
using System.Threading.Tasks;

namespace Unosquare.Net
{
	public sealed class HttpListenerContext
	{
		internal readonly WebSocketSharp.Net.HttpListenerContext Inner;
		internal bool WebSocketAccepted;

		internal HttpListenerContext(WebSocketSharp.Net.HttpListenerContext inner)
		{
			Inner = inner;
			Request = new HttpListenerRequest(inner.Request);
			Response = new HttpListenerResponse(inner.Response);
		}

		public HttpListenerRequest Request { get; }
		public HttpListenerResponse Response { get; }

		/// <summary>The connection's network stream.</summary>
		public System.IO.Stream GetStream()
		{
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
			var connection = Inner.GetType().GetProperty("Connection", flags).GetValue(Inner);
			return (System.IO.Stream)connection.GetType().GetProperty("Stream", flags).GetValue(connection);
		}

		/// <summary>Upgrades the request to a WebSocket and opens it (the handshake answer is sent here).</summary>
		public Task<WebSocketContext> AcceptWebSocketAsync()
		{
			return Task.Run(() => {
				var ws = Inner.AcceptWebSocket(null).WebSocket;
				var wrapped = new WebSocket(ws);
				ws.Accept();
				WebSocketAccepted = true;
				return new WebSocketContext(wrapped);
			});
		}
	}
}
