// Stand-in for EmbedIO's Unosquare.Labs.EmbedIO.WebModuleBase and ModuleMap: a module is a list of (path, verb, handler).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Net;

namespace Unosquare.Labs.EmbedIO
{
	/// <summary>Handles a request; true ends the module chain.</summary>
	public delegate Task<bool> WebHandler(HttpListenerContext context, CancellationToken ct);

	public static class ModuleMap
	{
		public const string AnyPath = "*";
	}

	public abstract class WebModuleBase
	{
		internal readonly List<Tuple<string, HttpVerbs, WebHandler>> Handlers = new List<Tuple<string, HttpVerbs, WebHandler>>();

		public abstract string Name { get; }

		public WebServer Server { get; internal set; }

		public void AddHandler(string path, HttpVerbs verb, WebHandler handler)
		{
			if (path == null || handler == null)
				throw new ArgumentNullException(path == null ? nameof(path) : nameof(handler));
			Handlers.Add(Tuple.Create(path, verb, handler));
		}

		/// <summary>Wildcard routing: "*" matches every path, "/a/*" every path below /a/, anything else the path itself.</summary>
		internal static bool Matches(string route, string path)
		{
			if (route == ModuleMap.AnyPath)
				return true;
			if (route.EndsWith("*"))
				return path.StartsWith(route.Substring(0, route.Length - 1), StringComparison.OrdinalIgnoreCase);
			return string.Equals(route, path, StringComparison.OrdinalIgnoreCase);
		}
	}
}
