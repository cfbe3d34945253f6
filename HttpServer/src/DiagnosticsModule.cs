using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Log;
using BosMon.UserManagement;
using HttpServer;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using HttpListenerContext = Unosquare.Net.HttpListenerContext;

/// <summary>
/// The last module of a server: hands each HTTP request to the handler registered for the first
/// segment of its path (<see cref="WebServer2.RegisterHttpHandler"/>), after the account checks,
/// and writes the request to the access log.
/// </summary>
internal sealed class DiagnosticsModule : WebModuleBase
{
	private readonly WebServer2 server;
	private readonly ItemHolder holder;

	public DiagnosticsModule(WebServer2 server, ItemHolder holder)
	{
		this.server = server;
		this.holder = holder;
		AddHandler(ModuleMap.AnyPath, HttpVerbs.Any, OnRequest);
	}

	public override string Name { get { return "Module for the registered http handlers"; } }

	private async Task<bool> OnRequest(HttpListenerContext context, CancellationToken ct)
	{
		BmHttpListenerContext httpContext = new BmHttpListenerContext(context);
		HttpStatusCode? response = HttpStatusCode.NotFound;
		try
		{
			string requestPath = httpContext.RequestPath;
			if (server.AuthenticationEnabled)
			{
				AccountContext sec = holder.Get();
				IAccountSettings account = sec != null && sec.Source == default ? sec.AccountSettings : null;
				if (account == null && (!AccessManager.GetInstance().Accounts.TryGetByLoginName<IAccountSettings>("Public", out account) || !account.IsActive))
					account = null;
				if (account == null)
				{
					httpContext.Respond((int)HttpStatusCode.Unauthorized, HttpStatusCode.Unauthorized.ToString());
					await server.HandleRequestAsync(DateTime.Now, httpContext).ConfigureAwait(false);
					return true;
				}
				httpContext.Account = account;
				if (account.CheckPath(requestPath) == AccessResult.Denied)
				{
					await httpContext.RespondWithForbiddenAsync(ct).ConfigureAwait(false);
					await server.HandleRequestAsync(DateTime.Now, httpContext).ConfigureAwait(false);
					return true;
				}
			}

			string[] segments = requestPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			WebServer2.HttpHandlerEntry entry = null;
			lock (server.GetHttpHandlers())
				if (!server.GetHttpHandlers().TryGetValue(segments.Length > 0 ? segments[0] : string.Empty, out entry))
					server.GetHttpHandlers().TryGetValue(string.Empty, out entry); // a module of empty name serves the root's other paths
			if (entry != null)
			{
				int key = CertificateDates.CreateRandomInt();
				server.Connections.TryAdd(key, httpContext);
				try
				{
					response = await entry.Handler(httpContext, ct).ConfigureAwait(false);
				}
				finally
				{
					server.Connections.TryRemove(key, out _);
				}
			}
		}
		catch (HttpServer.Exceptions.HttpException e)
		{
			response = e.HttpStatusCode; // a handler's refusal (bad request arguments) answers with its status
		}
		catch (Exception e)
		{
			response = HttpStatusCode.InternalServerError;
			BosMonLog.WriteException(LogSeverity.Error, "EmbeddedServerCore", "DiagnosticsModule.OnRequest", e);
		}

		if (response != null && !context.Response.HeadersSent)
			httpContext.Respond((int)response.Value, response.ToString());
		await server.HandleRequestAsync(DateTime.Now, httpContext).ConfigureAwait(false);
		return true;
	}
}
