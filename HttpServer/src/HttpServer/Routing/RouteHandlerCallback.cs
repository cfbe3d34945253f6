/*
 * Defines the async callback a route runs, receiving the request context and the matched route.
 */
using BosMon.Exceptions;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace HttpServer.Routing
{
	public delegate Task RouteHandlerCallback( IBosMonHttpListenerContext context, BmRouteMatch route );
}
