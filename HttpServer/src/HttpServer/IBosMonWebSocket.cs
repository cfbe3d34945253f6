/*
 * Abstracts one WebSocket connection: sending text and pings, checking whether it is open, closing
 * with an optional status and reason, and raising events for open, message, error and close.
 */
using BosMon.Exceptions;
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Threading;
using Unosquare.Net;

namespace HttpServer
{
	/// <summary>
	/// Represents an abstract WebSocket interface.
	/// </summary>
	public interface IBosMonWebSocket
	{
		Task SendWebSocketAsync( string payload, CancellationToken ct );
		/// <summary>
		/// Unlike a text send, which returns a bare Task, a ping reports a bool.
		/// </summary>
		Task<bool> SendWebSocketPingAsync( CancellationToken ct );
		bool IsOpen { get; }
		/// <summary>
		/// Every parameter has a default, so a bare CloseAsync() is a valid call.
		/// </summary>
		Task CloseAsync( CloseStatusCode code = CloseStatusCode.Undefined, string reason = null, CancellationToken ct = default );
		event EventHandler<CloseEventArgs> OnClose;
		event EventHandler<ConnectionFailureEventArgs> OnError;
		event EventHandler<MessageEventArgs> OnMessage;
		event EventHandler OnOpen;
	}
}
