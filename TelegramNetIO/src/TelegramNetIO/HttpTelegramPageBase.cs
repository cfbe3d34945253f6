using HttpPages.Handlers;
using HttpServer;

namespace TelegramNetIO
{
	/// <summary>
	/// An HTTP page of this part under a name: its paths (by default "/" + the name, a request path) go on a module handler
	/// of that name, which <see cref="Register"/> puts on the given web servers.
	/// </summary>
	public abstract class HttpTelegramPageBase : HttpPageBase
	{
		private readonly HttpModuleHandler module;

		protected HttpTelegramPageBase(string name)
		{
			module = new HttpModuleHandler(name);
			AbsoulutePaths = new[] { "/" + name };
		}

		public void Register(params IBosMonWebServer[] servers)
		{
			RegisterHttpHandler(module);
			module.Register(servers);
		}

		public void Unregister()
		{
			Unregister(module);
			module.Unregister();
		}
	}
}
