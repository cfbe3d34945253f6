using System;
using System.Collections.Generic;
using BosMon.Plugins;
using HttpServer.Session;

namespace HttpServer
{
	/// <summary>
	/// The web server plug-in: the public server (HTTP, HTTPS, relay) and the local server for the
	/// program's own browser windows, on which the other parts register their handlers.
	/// </summary>
	public sealed class HttpServerPlugin : BosMonPlugin
	{
		private static HttpServerPlugin instance;
		private ServerController controller;
		private readonly Dictionary<string, ServerInfo> startedServers = new Dictionary<string, ServerInfo>();

		public override string PluginName { get { return "HttpServer"; } }
		public override string PluginDescription { get { return StringResolver.Resolve(-712205881); } }
		public override int PluginVersion { get { return 1 << 24; } }
		public override PluginType PluginType { get { return PluginType.Client; } }
		public override string[] StartPluginAfter { get { return new[] { "BmConnect" }; } }

		/// <summary>
		/// Raised when one of the servers has started or stopped.
		/// </summary>
		public event EventHandler<HttpServerStatusChangedEventArgs> ServerStatusChangedEvent;

		public static HttpServerPlugin GetInstance()
		{
			return instance;
		}

		public IBosMonWebServer PublicWebserver { get { return controller.GetWebServer(); } }

		public IBosMonWebServer PrivateWebserver { get { return controller.GetLocalServer(); } }

		/// <summary>
		/// The name under which the local server reports its state.
		/// </summary>
		public string ServerName { get { return ServerController.statusHttp; } }

		internal ServerController Controller { get { return controller; } }

		public IHttpSessionStore GetSessionStore()
		{
			return controller.GetSessionStore();
		}

		public IDictionary<string, object> GetVariables()
		{
			return controller.GetSessionValues();
		}

		public bool TryGetStartedServer(string name, out ServerInfo info)
		{
			lock (startedServers)
				return startedServers.TryGetValue(name, out info);
		}

		internal void OnEvent(HttpServerStatusChangedEventArgs e)
		{
			lock (startedServers)
			{
				if (e.State == HttpServerStatusChangedEventArgs.STATE.Started)
					startedServers[e.ServerName] = new ServerInfo(e.ServerName, e.ListenAddress, e.ListenPort);
				else
					startedServers.Remove(e.ServerName);
			}
			ServerStatusChangedEvent?.Invoke(this, e);
		}

		public override void InitializePlugin()
		{
			base.InitializePlugin();
			instance = this;
			controller = new ServerController(this);
		}

		public override void StartPlugin()
		{
			base.StartPlugin();
			controller.Start();
		}

		public override void StopPlugin()
		{
			base.StopPlugin();
			controller.Stop();
		}
	}
}
