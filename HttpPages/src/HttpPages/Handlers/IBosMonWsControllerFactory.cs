/*
 * Registers web socket endpoints on a web server and HTTP handlers under a path, each with its own
 * unregister call.
 */
using System;
using HttpServer;

namespace HttpPages.Handlers {
	public interface IBosMonWsControllerFactory {
		void RegisterWsAtHttpWebServer(IBosMonWebServer webServer, String path);
		void UnregisterWsFromHttpWebServer();
		void RegisterHttpHandler(HttpModuleHandler handler, String path);
		void UnregisterHttpHandler();
	}
}
