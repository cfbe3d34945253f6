/*
 * EmbedIO module that answers HEAD, GET and every other verb on its registered path with a
 * redirect to the target base plus the request's raw URL. Once the redirect is written, each
 * request is passed to the owning server's HandleRequestAsync with the current local time, and the
 * handler reports it as handled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using HttpServer;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Net;

internal sealed class RedirectModule : WebModuleBase
{
	private readonly WebServer2 server;

	private readonly string target;

	public override string Name
	{
		get
		{
			return StringResolver.Resolve(-712197609);
		}
	}

	public RedirectModule(WebServer2 server, string target)
		: base()
	{
		this.server = server;
		// If target ends with the resolved suffix, its final character is removed before raw URLs
		// are appended to it.
		this.target = (target.EndsWith(StringResolver.Resolve(-712206186)) ? target.Substring(0, target.Length - 1) : target);
		AddHandler(StringResolver.Resolve(-712210923), HttpVerbs.Head, HandleHeadAsync);
		AddHandler(StringResolver.Resolve(-712210923), HttpVerbs.Get, HandleGetAsync);
		AddHandler(StringResolver.Resolve(-712210923), HttpVerbs.Any, HandleAnyAsync);
	}

	private async Task<bool> RedirectAsync(HttpListenerContext httpContext, CancellationToken ct, bool withBody)
	{
		BmHttpListenerContext context = new BmHttpListenerContext(httpContext);
		await context.RespondWithRedirectAsync(target + context.Request.RawUrl, false, ct);
		// Called after RespondWithRedirectAsync completes, so the context passed on already
		// carries the redirect response.
		await server.HandleRequestAsync(DateTime.Now, context).ConfigureAwait(false);
		return true;
	}

	private Task<bool> HandleHeadAsync(HttpListenerContext httpContext, CancellationToken ct)
	{
		return RedirectAsync(httpContext, ct, false);
	}

	private Task<bool> HandleGetAsync(HttpListenerContext httpContext, CancellationToken ct)
	{
		return RedirectAsync(httpContext, ct, true);
	}

	private Task<bool> HandleAnyAsync(HttpListenerContext httpContext, CancellationToken ct)
	{
		return RedirectAsync(httpContext, ct, true);
	}
}
