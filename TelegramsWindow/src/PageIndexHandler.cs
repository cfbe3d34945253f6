using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using HttpPages;
using HttpServer;
using HttpServer.Routing;
using BosMon.UserManagement;
using BosMon.Exceptions;
using HttpPages.Handlers;
using BosMon.Data.Serialization;
using TelegramInformation;

/// <summary>
/// Handler that lists the pages the current account may access.
/// </summary>
internal class PageIndexHandler : BosMonApiControllerBase {
	/// <summary>
	/// Name of the route list, used for the argument check and the response.
	/// </summary>
	private static readonly string RoutesName = ResourceStrings.GetString(-2076576806);

	/// <summary>
	/// All page routes that we might list.
	/// </summary>
	private readonly IEnumerable<PageRoute> _pageRoutes;
	

	/// <summary>
	/// Creates a new handler instance.
	/// </summary>
	/// <param name="routes">Routes of the pages we know about.</param>
	/// <exception cref="BosMonArgumentNullException">If the routes are null.</exception>
	public PageIndexHandler(IEnumerable<PageRoute> routes) {
		if(routes == null) {
			throw new BosMonArgumentNullException(RoutesName);
		}

		// The sequence is kept as given and enumerated again on each request, so later changes to
		// it show up in the listed pages.
		_pageRoutes = routes;
	}

	/// <summary>
	/// Returns the entries of the pages the account may access.
	/// </summary>
	[BmRoute(BmHttpVerbs.Get, "index.json")]
	[BmRoute(BmHttpVerbs.Get, "index.js")]
	public async Task RespondWithIndex() {
		// The entries are produced lazily while the response is written, so the access checks run
		// during serialization and not before it starts.
		await RespondEnumerableAsync(IndexEnumerator(), RoutesName).ConfigureAwait(false);
	}

	/// <summary>
	/// Returns an enumerator for the page entries the account may access.
	/// </summary>
	private IEnumerable<PageEntry> IndexEnumerator() {
		foreach(var route in _pageRoutes) {
			// Routes are checked one by one for the signed-in account; any result other than
			// Granted hides the page, so an account with no rights gets an empty list rather than
			// an error.
			if(HttpContext.Account.CheckPath(route.AccessPath) != AccessResult.Granted) {
				continue;
			}
			// Only the title is sent; the access path stays on the server.
			yield return new PageEntry(route.Title);
		}
	}

	/// <summary>
	/// Response type for the index API.
	/// </summary>
	private sealed class PageEntry : IBosMonSerializable {
		/// <summary>
		/// The title of the page that the entry is based on.
		/// </summary>
		public readonly string Title;

		public PageEntry(string title) {
			Title = title;
		}

		public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info) {
			writer.Begin();
			// The serialized entry carries the title only, under a single key.
			writer.Write(ResourceStrings.GetString(-2076576787), Title);
			writer.End();
		}

		public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info) {
			return ResourceStrings.GetString(-2076576784);
		}
	}

	/// <summary>
	/// A page that can be listed, with the path that guards its access.
	/// </summary>
	public sealed class PageRoute {
		/// <summary>
		/// The path that is checked against the account's rights.
		/// </summary>
		public readonly string AccessPath;

		/// <summary>
		/// The title of the page.
		/// </summary>
		public readonly string Title;

		public PageRoute(string accessPath, string title) {
			AccessPath = accessPath;
			Title = title;
		}
	}
}
