/*
 * Adds FileApiController routes for each given path on a module handler and keeps the returned
 * verb/path pairs with that handler, so UnregisterRoutes can later remove them.
 */
using System.Collections.Generic;
using HttpPages.Handlers;
using HttpServer;

internal sealed class HandlerRoutes
{
	private IReadOnlyList<KeyValuePair<BmHttpVerbs, string>> routes;
	private HttpModuleHandler handler;

	public FileApiController CreateRouteTarget()
	{
		return new FileApiController();
	}

	public void RegisterPaths(HttpModuleHandler moduleHandler, string[] paths)
	{
		List<KeyValuePair<BmHttpVerbs, string>> added = new List<KeyValuePair<BmHttpVerbs, string>>();
		foreach (string path in paths)
		{
			foreach (KeyValuePair<BmHttpVerbs, string> route in HttpModuleHandlerApiExtensions.Add<FileApiController>(moduleHandler, path, CreateRouteTarget))
				added.Add(route);
		}
		// Replaces any earlier list, so unregistering removes only the latest call's routes.
		routes = added;
		handler = moduleHandler;
	}

	public void UnregisterRoutes()
	{
		if (routes != null && handler != null)
		{
			foreach (KeyValuePair<BmHttpVerbs, string> route in routes)
				handler.Remove(route.Value, route.Key);
		}
	}
}
