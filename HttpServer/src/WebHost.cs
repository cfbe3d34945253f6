using System;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Log;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;

/// <summary>
/// The local web server for the program's own browser windows: the registered handlers, without
/// log-in.
/// </summary>
internal sealed class WebHost : WebServer2
{
	private WebServer server;

	public bool GetIsRunning()
	{
		return server != null;
	}

	public void Start(string address, int port)
	{
		if (server != null)
		{
			return;
		}
		WebServer value = new WebServer(address, RoutingStrategy.Wildcard);
		value.RegisterModule(new AuthorizedWebModule(this, null));
		value.RegisterModule(new DiagnosticsModule(this, new ItemHolder()));
		server = value;
		Task.Run(async delegate
		{
			try
			{
				await value.RunAsync(default(CancellationToken), () => OnStarted(true)).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				BosMonLog.WriteException(LogSeverity.Error, "HttpServerPlugin", "WebHost.Start", e);
			}
			finally
			{
				server = null;
				OnStopped(true);
			}
		});
	}

	public void Stop()
	{
		server?.Dispose();
	}
}
