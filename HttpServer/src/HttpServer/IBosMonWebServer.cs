/*
 * Describes a server's handler registry: HTTP handlers are keyed by module name and WebSocket
 * handlers by path, each with register, unregister and lookup members. It also exposes an
 * authentication flag and the currently active connections.
 */
using Unosquare.Net;

namespace HttpServer
{
	public interface IBosMonWebServer
	{
		ConnectionInformation[] GetActiveConnections();
		bool AuthenticationEnabled { get; }
		bool IsHttpHandlerRegistered( string module );
		bool IsWebSocketHandlerRegistered( string path );
		bool TryGetWebSocketHandler( string path, out BosMonWebSocketRequestEventHandlerAsync handler, out object tag );
		void RegisterHttpHandler( string module, BosMonHttpRequestEventHandlerAsync handler );
		void RegisterWebSocketHandler( string path, BosMonWebSocketRequestEventHandlerAsync handler, object tag = null );
		void UnregisterHttpHandler( string module );
		void UnregisterWebSocketHandler( string path );
	}
}
