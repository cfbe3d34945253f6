/*
 * Adapts a websocket listener context into a request context. The constructor lower-cases the
 * request path, appends a suffix when the path ends with a given string, and parses the query into
 * name/value pairs. AcceptWebSocketAsync wraps the listener's socket in a ManagedWebSocket, stores
 * it, sends a formatted message carrying the connection id, and then returns it; GetSocket returns
 * null until that call.
 */
using HttpServer;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class WebSocketRequestContext : BmHttpListenerContext, IBosMonWebSocketListenerContext, IBosMonHttpListenerContext
{
	public readonly int ConnectionId;
	public readonly IBosMonWebSocketListenerContext listenerContext;
	private ManagedWebSocket socket;

	public WebSocketRequestContext(int connectionId, Uri requestUri, IBosMonWebSocketListenerContext context) : base(context.Context)
	{
		this.listenerContext = context;
		this.ConnectionId = connectionId;
		this.RequestPath = requestUri.AbsolutePath.ToLowerInvariant();
		if (this.RequestPath.EndsWith(EmbeddedStringTable.GetString(303060382)))
			this.RequestPath += EmbeddedStringTable.GetString(303055785);
		this.QueryString = WebSocketRequestContext.ParseQueryString(requestUri.Query);
	}

	public ManagedWebSocket GetSocket()
	{
		return this.socket;
	}

	private void SetSocket(ManagedWebSocket value)
	{
		this.socket = value;
	}

	public IBosMonWebServer WebServer
	{
		get
		{
			return this.listenerContext.WebServer;
		}
	}

	HttpServer.IBosMonWebSocket IBosMonWebSocketListenerContext.WebSocket
	{
		get
		{
			return this.GetSocket();
		}
	}

	private static NameValueCollection ParseQueryString(string query)
	{
		// A null or empty query yields an empty collection rather than null.
		if (string.IsNullOrEmpty(query))
			return new NameValueCollection(1);
		var valueCollection = new NameValueCollection();
		if (query[0] == '?')
			query = query.Substring(1);
		foreach (var str1 in query.Split(new char[1] {'&'}))
		{
			var length = str1.IndexOf('=');
			// A part without '=' is stored under a null key, so "a=1&b" gives a→"1" and null→"b";
			// repeated keys collect several values.
			if (length == -1)
			{
				valueCollection.Add(null, WebUtility.UrlDecode(str1));
			}
			else
			{
				var str2 = WebUtility.UrlDecode(str1.Substring(0, length));
				var str3 = WebUtility.UrlDecode(str1.Substring(length + 1));
				valueCollection.Add(str2, str3);
			}
		}
		return valueCollection;
	}

	public async Task<IBosMonWebSocket> AcceptWebSocketAsync()
	{
		var webSocket = new ManagedWebSocket(this.ConnectionId, this.listenerContext.WebSocket);
		this.SetSocket(webSocket);
		// The message is sent before the socket is returned, so it is the first thing the client
		// receives.
		await this.GetSocket().SendWebSocketAsync(string.Format(EmbeddedStringTable.GetString(303055996), (object)this.ConnectionId), CancellationToken.None).ConfigureAwait(false);
		return this.GetSocket();
	}
}
