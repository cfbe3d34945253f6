namespace HttpServer.Routing
{
	/// <summary>
	/// The route a request matched, handed to a <see cref="RouteHandlerCallback"/>.
	/// </summary>
	public sealed class BmRouteMatch
	{
	}
}
