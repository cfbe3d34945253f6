// Stand-in for EmbedIO's Unosquare.Labs.EmbedIO.WebServer: serves one URL prefix (http or https) with
// websocket-sharp's HttpListener and hands every request to the registered modules in order.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Net;

namespace Unosquare.Labs.EmbedIO
{
	public class WebServer : IDisposable
	{
		readonly WebSocketSharp.Net.HttpListener listener = new WebSocketSharp.Net.HttpListener();
		readonly List<WebModuleBase> modules = new List<WebModuleBase>();

		public WebServer(string urlPrefix, RoutingStrategy routingStrategy = RoutingStrategy.Wildcard)
			: this(urlPrefix, null, routingStrategy)
		{
		}

		public WebServer(string urlPrefix, X509Certificate certificate, RoutingStrategy routingStrategy = RoutingStrategy.Wildcard)
		{
			RoutingStrategy = routingStrategy;
			UrlPrefix = urlPrefix.EndsWith("/") ? urlPrefix : urlPrefix + "/"; // a prefix without its closing slash is taken with one
			listener.Prefixes.Add(UrlPrefix);
			if (certificate != null)
				listener.SslConfiguration.ServerCertificate = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
		}

		public string UrlPrefix { get; }
		public RoutingStrategy RoutingStrategy { get; }
		public IReadOnlyList<WebModuleBase> Modules => modules;

		public void RegisterModule(WebModuleBase module)
		{
			module.Server = this;
			modules.Add(module);
		}

		/// <summary>Starts listening, calls onStarted, and serves until cancelled or disposed.</summary>
		public async Task RunAsync(CancellationToken ct = default(CancellationToken), Action onStarted = null)
		{
			listener.Start();
			using (ct.Register(Dispose))
			{
				onStarted?.Invoke();
				while (listener.IsListening && !ct.IsCancellationRequested)
				{
					WebSocketSharp.Net.HttpListenerContext inner;
					try
					{
						inner = await Task.Factory.FromAsync(listener.BeginGetContext, listener.EndGetContext, null).ConfigureAwait(false);
					}
					catch (Exception) when (!listener.IsListening || ct.IsCancellationRequested)
					{
						break;
					}
					var context = new HttpListenerContext(inner);
					_ = Task.Run(() => HandleClientRequest(context, ct));
				}
			}
		}

		async Task HandleClientRequest(HttpListenerContext context, CancellationToken ct)
		{
			try
			{
				var path = context.Request.Url.AbsolutePath;
				var verb = context.Request.HttpMethod;
				bool handled = false;
				foreach (var module in modules)
				{
					foreach (var h in module.Handlers)
					{
						if (!WebModuleBase.Matches(h.Item1, path))
							continue;
						if (h.Item2 != HttpVerbs.Any && !string.Equals(h.Item2.ToString(), verb, StringComparison.OrdinalIgnoreCase))
							continue;
						if (await h.Item3(context, ct).ConfigureAwait(false))
						{
							handled = true;
							break;
						}
					}
					if (handled)
						break;
				}
				if (!handled && !context.WebSocketAccepted && !context.Response.HeadersSent)
					context.Response.StatusCode = 404;
			}
			catch (Exception)
			{
				if (!context.WebSocketAccepted && !context.Response.HeadersSent)
					context.Response.StatusCode = 500;
			}
			finally
			{
				if (!context.WebSocketAccepted)
				{
					try { context.Response.Close(); } catch (Exception) { }
				}
			}
		}

		public void Dispose()
		{
			if (listener.IsListening)
				listener.Stop();
		}
	}
}
