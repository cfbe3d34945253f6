// Stand-in for EmbedIO's Unosquare.Net.WebSocket and its event arguments, over websocket-sharp's server-side WebSocket.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Unosquare.Net
{
	public enum Opcode : byte
	{
		Text = 1,
		Binary = 2
	}

	public enum CloseStatusCode : ushort
	{
		Normal = 1000,
		Undefined = 1004
	}

	public class CloseEventArgs : EventArgs
	{
		public CloseEventArgs(ushort code, string reason) { Code = code; Reason = reason; }
		public ushort Code { get; }
		public string Reason { get; }
	}

	public class MessageEventArgs : EventArgs
	{
		public MessageEventArgs(string data, byte[] rawData) { Data = data; RawData = rawData; }
		public string Data { get; }
		public byte[] RawData { get; }
	}

	public class ConnectionFailureEventArgs : EventArgs
	{
		public ConnectionFailureEventArgs(Exception ex) { Error = ex; }
		public Exception Error { get; }
	}

	public sealed class WebSocket
	{
		readonly WebSocketSharp.WebSocket inner;

		internal WebSocket(WebSocketSharp.WebSocket inner)
		{
			this.inner = inner;
			inner.OnOpen += (s, e) => OnOpen?.Invoke(this, EventArgs.Empty);
			inner.OnClose += (s, e) => OnClose?.Invoke(this, new CloseEventArgs(e.Code, e.Reason));
			inner.OnError += (s, e) => OnError?.Invoke(this, new ConnectionFailureEventArgs(e.Exception ?? new Exception(e.Message)));
			inner.OnMessage += (s, e) => OnMessage?.Invoke(this, new MessageEventArgs(e.IsText ? e.Data : null, e.RawData));
		}

		public event EventHandler OnOpen;
		public event EventHandler<CloseEventArgs> OnClose;
		public event EventHandler<ConnectionFailureEventArgs> OnError;
		public event EventHandler<MessageEventArgs> OnMessage;

		public bool IsOpen => inner.ReadyState == WebSocketSharp.WebSocketState.Open;

		public Task SendAsync(byte[] buffer, Opcode opcode, CancellationToken ct = default(CancellationToken))
		{
			var done = new TaskCompletionSource<bool>();
			if (opcode == Opcode.Text)
				inner.SendAsync(System.Text.Encoding.UTF8.GetString(buffer), ok => done.TrySetResult(ok));
			else
				inner.SendAsync(buffer, ok => done.TrySetResult(ok));
			return done.Task;
		}

		public Task<bool> PingAsync() => Task.Run(() => inner.Ping());

		public Task CloseAsync(CloseStatusCode code = CloseStatusCode.Undefined, string reason = null, CancellationToken ct = default(CancellationToken))
		{
			return Task.Run(() => {
				if (code == CloseStatusCode.Undefined)
					inner.Close();
				else
					inner.Close((ushort)code, reason);
			});
		}
	}

	public sealed class WebSocketContext
	{
		internal WebSocketContext(WebSocket webSocket) { WebSocket = webSocket; }
		public WebSocket WebSocket { get; }
	}

	/// <summary>Listener end-point settings.</summary>
	public static class EndPointManagerEx
	{
		public static bool UseIpv6 { get; set; }
	}
}
