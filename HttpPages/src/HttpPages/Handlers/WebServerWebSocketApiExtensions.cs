/*
 * Binds a controller type to a path: on the web server as a WebSocket handler, or on an HTTP
 * module handler as an ordinary HTTP request handler. Either way, the router is built from the
 * factory.
 */
using System;
using BosMon.Log;
using HttpServer;

namespace HttpPages.Handlers
{
	public static class WebServerWebSocketApiExtensions
	{
		public static void Add<TController>(this IBosMonWebServer webServer, string path, Func<TController> factory) where TController : BosMonWsControllerBase
		{
			// Each call builds its own router, so every registered path keeps its own factory.
			var controllerRouter = new ControllerRouter(factory);
			webServer.RegisterWebSocketHandler(path, controllerRouter.HandleWebSocketAsync, controllerRouter);
		}

		public static void Add<TController>(this HttpModuleHandler httpModuleHandler, string path, Func<TController> factory)
			where TController : BosMonWsControllerBase
		{
			var controllerRouter = new ControllerRouter(factory);
			httpModuleHandler.Add(path, controllerRouter.HandleHttpRequestAsync);
		}
	}
}
