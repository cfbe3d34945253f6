using System;

namespace HttpServer.Routing
{
	/// <summary>
	/// A parsed route of a <see cref="BmRouteAttribute"/>.
	/// </summary>
	public sealed class BmRouteMatcher
	{
		private BmRouteMatcher(string route, bool isBaseRoute)
		{
			Route = route;
			IsBaseRoute = isBaseRoute;
		}

		public string Route { get; }

		public bool IsBaseRoute { get; }

		public static BmRouteMatcher Parse(string route, bool isBaseRoute)
		{
			if (route == null)
				throw new ArgumentNullException(nameof(route));
			return new BmRouteMatcher(route, isBaseRoute);
		}
	}
}
