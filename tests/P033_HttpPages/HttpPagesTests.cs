using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.UserManagement;
using HttpPages.Channels;
using HttpPages.Handlers;
using HttpPages.Menu;
using HttpPages.Templates;
using HttpServer;
using StandInHost;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;
using NetIOTests = Tests.P024_TelegramNetIO.TelegramNetIOTests;

namespace Tests.P033_HttpPages {
	public class HttpPagesTests {
		/// <summary>An account whose storage containers are kept (the host's accounts keep none).</summary>
		private sealed class StoreAccount : StandInHost.Account, IAccountSettings {
			public StoreAccount(int id, string name, string password, AccountType type) : base(id, name, password, type) { }
			public new IUserStorageCollection StorageContainers { get; } = new UserStorageCollection();
		}

		/// <summary>A child page for the multiplexer: answers each message with "echo:" and the message.</summary>
		private sealed class EchoController : BosMonWsControllerBase {
			public override Task WebsocketMessageReceivedAsync(string data, CancellationToken ct) => SendWebSocketAsync("echo:" + data, ct);
		}

		/// <summary>The default extension list is every registered telegram extension but 032's two descriptions; 032 cannot
		/// start here (hidden texts), so none is registered and the list starts empty.</summary>
		private sealed class LiveArguments : GenericChannelArguments {
			public LiveArguments(IBosMonHttpListenerContext context) : base(context) { }
			protected override void InitArguments(IBosMonHttpListenerContext context) { Extensions = new List<int>(); }
		}

		/// <summary>A live channel page as the telegram pages build theirs; <see cref="Push"/> queues a message to every client.</summary>
		private sealed class LiveChannel : HttpWsChannelPage<LiveArguments> {
			public LiveChannel() : base("/chan/live", "application/json", c => new LiveArguments(c)) { }
			protected override void CheckRequest(IBosMonHttpListenerContext context, CancellationToken ct) { }
			protected override string Serialize(IHttpChannelContext context, IBosMonSerializable data)
				=> new BosMonJsonSerializationWriterFactory(false, 0).CreateInstance().Serialize(data);
			public int Clients => ChannelContexts.Count;
			public void Push(string message) {
				foreach (var context in ChannelContexts) { context.TxQueue.Enqueue(message); context.Wakeup(); }
			}
		}

		/// <summary>An inbound channel page that ends its WebSocket session with a footer.</summary>
		private sealed class InChannel : HttpWsInChannelPage {
			public InChannel() : base("/chan/in", null) { }
			protected override WsChannelContext<GenericChannelArguments> CreateWsContext(IBosMonWebSocketListenerContext c)
				=> new WsChannelContext<GenericChannelArguments>(c, x => new LiveArguments(x));
			protected override string GetWsFooter(IBosMonHttpListenerContext c, IWsChannelContext w) => "footer";
			public IList<IHttpChannelContext> Clients => ChannelContexts;
		}

		/// <summary>An API page that handles each request with the status Accepted.</summary>
		private sealed class AcceptingApi : ApiPage {
			public override Task<HttpStatusCode?> HandleGet(IBosMonHttpListenerContext c, CancellationToken ct) => Task.FromResult<HttpStatusCode?>(HttpStatusCode.Accepted);
		}

		/// <summary>Runs the test with 003's public server listening on loopback (024's tests share it).</summary>
		private static void Run(bool authentication, Action<HostApplication, string> test) {
			NetIOTests.Run(test, authentication: authentication);
		}

		private static (int status, string body, WebHeaderCollection headers) Send(string method, string url, string body = null,
				string contentType = "application/x-www-form-urlencoded", string cookie = null, string ifNoneMatch = null) {
			var req = (HttpWebRequest)WebRequest.Create(url);
			req.Method = method;
			req.AllowAutoRedirect = false;
			req.Timeout = 10000;
			if (cookie != null) req.Headers.Add("Cookie", cookie);
			if (ifNoneMatch != null) req.Headers.Add("If-None-Match", ifNoneMatch);
			if (body != null) {
				req.ContentType = contentType;
				byte[] data = Encoding.UTF8.GetBytes(body);
				using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
			}
			using (HttpWebResponse resp = Response(req))
			using (var r = new StreamReader(resp.GetResponseStream()))
				return ((int)resp.StatusCode, r.ReadToEnd(), resp.Headers);
		}

		private static string Login(string user, string password) => "S303060605=" + user + "&S303060556=" + password;

		[Fact]
		public void LogInPageFormSessionCookieAndLogOut() {
			Run(false, (host, url) => {
				host.AccessManager.Accounts.Add(new StandInHost.Account(1, "operator", "secret", AccountType.Operator));
				// the log-in page at the server root: the standard layout with the form
				var page = Send("GET", url + "/login.html");
				Assert.Equal(200, page.status);
				Assert.Contains("action=\"/S303062107/login.json\"", page.body);

				NetIOTests.Alias("S303062107", "S303062095");
				Assert.Equal(401, Send("POST", url + "/S303062107/login.json", Login("operator", "wrong")).status);
				Assert.Equal(401, Send("POST", url + "/S303062107/login.json", Login("nobody", "secret")).status);
				var ok = Send("POST", url + "/S303062107/login.json", Login("operator", "secret") + "&S303060398=S303060794");
				Assert.Equal(200, ok.status);
				Assert.Contains("true", ok.body);
				string cookie = ok.headers["Set-Cookie"];
				Assert.Contains("expires", cookie, StringComparison.OrdinalIgnoreCase);
				string sid = cookie.Substring("S303060364=".Length).Split(';')[0];
				var store = HttpServerPlugin.GetInstance().GetSessionStore();
				Assert.Equal("operator", store[sid]["S303060605"]);

				NetIOTests.Alias("S303061830", "S303060252");
				var logout = Send("GET", url + "/S303061830/index.html", cookie: "sid_b=" + sid);
				Assert.Equal(302, logout.status);
				Assert.Equal("/user.html", logout.headers["Location"]);
				Assert.Null(store[sid]);
			});
		}

		[Fact]
		public void SettingsGiveTheUserNameAndTheMenuLinksTheAccountMayOpen() {
			var links = MenuProvider.GetInstance()["/"].Links;
			var open = new MenuLink("Telegrams", "Telegram list", "/probe/list.html", null);
			var closed = new MenuLink("Admin", "Accounts", "/admin/accounts.html", null);
			links.Add(open);
			links.Add(closed);
			try {
				Run(true, (host, url) => {
					host.AccessManager.Accounts.Add(new StandInHost.Account(1, "operator", "secret", AccountType.User));
					// the API's access rule names hidden paths: the test opens the route
					new AccessRule(-3301, "api", new[] { "/s303061509/*", "/probe/*" }, AccountType.User).Register();
					NetIOTests.Alias("S303061509", "S303061519");
					Assert.Equal(401, Send("GET", url + "/S303061509/settings.json", cookie: "BasicAuthUserPwd=operator:wrong").status);
					var settings = Send("GET", url + "/S303061509/settings.json", cookie: "BasicAuthUserPwd=operator:secret");
					Assert.Equal(200, settings.status);
					Assert.Contains("\"username\":\"operator\"", settings.body);
					Assert.Contains("Telegram list", settings.body);
					Assert.DoesNotContain("Accounts", settings.body);
				});
			} finally {
				links.Remove(open);
				links.Remove(closed);
			}
		}

		[Fact]
		public void FileStoreKeepsFlatEntriesUpToItsLimits() {
			Run(true, (host, server) => {
				var account = new StoreAccount(1, "operator", "secret", AccountType.User);
				host.AccessManager.Accounts.Add(account);
				new AccessRule(-3302, "files", new[] { "/s303061610/*" }, AccountType.User).Register();
				string url = server + "/S303061610/file.json?id=";
				NetIOTests.Alias("S303061610", "S303061519");
				string login = "BasicAuthUserPwd=operator:secret";
				Assert.Equal(200, Send("POST", url + "notes", "{\"a\":\"b\",\"n\":2}", "application/json", login).status);
				var got = Send("GET", url + "notes", cookie: login);
				Assert.Equal(200, got.status);
				Assert.Contains("\"a\":\"b\"", got.body);
				Assert.Equal(404, Send("GET", url + "other", cookie: login).status);
				Assert.Equal(400, Send("POST", url + "nested", "{\"a\":{\"b\":1}}", "application/json", login).status);
				Assert.Equal(415, Send("POST", url + "x", "{}", "text/html", login).status);
				Assert.Equal(413, Send("POST", url + "big", "{\"a\":\"" + new string('x', 65536) + "\"}", "application/json", login).status);
				for (int i = account.StorageContainers.Count; i < 100; i++)
					account.StorageContainers.GetOrCreate("c" + i);
				Assert.Equal(400, Send("POST", url + "one-more", "{}", "application/json", login).status);
				Assert.Equal(200, Send("POST", url + "notes", "{\"a\":\"c\"}", "application/json", login).status);
			});
		}

		[Fact]
		public void AssetsComeFromTheResourcesWithETagOrFromTheLocalFolder() {
			Run(false, (host, url) => {
				NetIOTests.Alias("main", "S303062382");
				var css = Send("GET", url + "/main/style.css");
				Assert.Equal(200, css.status);
				Assert.Equal("text/css", css.headers["Content-Type"]);
				Assert.Contains("max-age=3600", css.headers["Cache-Control"]);
				Assert.Equal(304, Send("GET", url + "/main/style.css", ifNoneMatch: css.headers["ETag"]).status);
				Assert.Equal(404, Send("GET", url + "/main/none.css").status);
				string folder = Directory.CreateDirectory(Path.Combine(TestHost.AppData, "pages", "main")).Parent.FullName;
				File.WriteAllText(Path.Combine(folder, "main", "style.css"), "local");
				ResourceFilesOrLocalHandler.LocalFolder = folder;
				try {
					Assert.Equal("local", Send("GET", url + "/main/style.css").body);
				} finally {
					ResourceFilesOrLocalHandler.LocalFolder = null;
				}
			});
		}

		[Fact]
		public void AFolderRouteServesLocalFilesWithEscapedNames() {
			Run(false, (host, url) => {
				string folder = Directory.CreateDirectory(Path.Combine(TestHost.AppData, "fsx")).FullName;
				File.WriteAllText(Path.Combine(folder, "a b.txt"), "spaced");
				var module = new HttpModuleHandler("fsx");
				// registered as ResourceAndFileSystemHandler registers its folder
				module.Add("/fsx/*", new FilesystemHandler(folder, "fsx").BosMonHttpRequestEventHandlerAsync);
				module.Register(HttpServerPlugin.GetInstance().PublicWebserver);
				try {
					Assert.Equal("spaced", Send("GET", url + "/fsx/a%20b.txt").body);
					// the resources asked first know no such file: the folder answers
					var both = new ResourceAndFileSystemHandler(new ResourceFilesOrLocalHandler(typeof(HttpModuleHandler).Assembly), new FilesystemHandler(folder, "fsx"), "fsx") { ResourceFirst = true };
					module.Remove("/fsx/*");
					module.Add("/fsx/*", both.BosMonHttpRequestEventHandlerAsync);
					Assert.Equal("spaced", Send("GET", url + "/fsx/a%20b.txt").body);
					new AcceptingApi().RegisterAsPage(module, "/fsx/api.json");
					Assert.Equal(202, Send("GET", url + "/fsx/api.json").status);
				} finally {
					module.Unregister();
				}
			});
		}

		[Fact]
		public void MultiplexerOpensAChildChannelPassesItsMessagesAndClosesIt() {
			Run(false, (host, url) => {
				var server = HttpServerPlugin.GetInstance().PublicWebserver;
				server.Add("/echo", () => new EchoController());
				// the multiplexer's path is a hidden text without the leading slash of a request path
				Assert.True(server.TryGetWebSocketHandler("S303062470", out var handler, out var router));
				server.RegisterWebSocketHandler("/s303062470", handler, router);
				var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
				using (var ws = new WebSocketSharp.WebSocket(url.Replace("http", "ws") + "/s303062470")) {
					ws.OnMessage += (s, e) => received.Enqueue(e.Data);
					// the server reports the connection to the main window: its messages are pumped meanwhile
					var connect = Task.Run(() => ws.Connect());
					Until(() => connect.IsCompleted);
					ws.Send("{\"cmd\":\"S303055708\",\"chan\":3,\"data\":\"/echo\"}");
					Until(() => received.Contains("3>S303055996"));
					ws.Send("{\"chan\":3,\"data\":\"hi\"}");
					Until(() => received.Contains("3>echo:\"hi\""));
					ws.Send("{\"cmd\":\"S303055708\",\"chan\":3,\"data\":\"/echo\"}");
					Until(() => received.Any(m => m.StartsWith("S303055527")));
					ws.Send("{\"cmd\":\"CloseChildWebSocket\",\"chan\":3}");
					Until(() => received.Any(m => m.StartsWith("!3 1000")));
					ws.Send("{\"chan\":3,\"data\":\"hi\"}");
					Until(() => received.Any(m => m.StartsWith("S303055358")));
					ws.Send("{\"cmd\":\"S303055708\",\"chan\":4,\"data\":\"/nothing\"}");
					Until(() => received.Contains("No handler found for ChildWebSocket with Id 4"));
				}
			});
		}

		[Fact]
		public void ChannelPageSendsTheLiveMarkThenQueuedMessagesAndRefusesBadArguments() {
			Run(false, (host, url) => {
				var server = HttpServerPlugin.GetInstance().PublicWebserver;
				var page = new LiveChannel();
				var module = new HttpModuleHandler("chan");
				page.RegisterHttpHandler(module);
				module.Register(server);
				page.RegisterWsHandler(server);
				var once = Send("GET", url + "/chan/live");
				Assert.Equal(200, once.status);
				Assert.Contains("timestamp", once.body, StringComparison.OrdinalIgnoreCase);
				Assert.Equal(400, Send("GET", url + "/chan/live?since=1&last=2").status);
				Assert.Equal(400, Send("GET", url + "/chan/live?timeout=-5").status);
				var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
				using (var ws = new WebSocketSharp.WebSocket(url.Replace("http", "ws") + "/chan/live")) {
					ws.OnMessage += (s, e) => received.Enqueue(e.Data);
					var connect = Task.Run(() => ws.Connect());
					Until(() => connect.IsCompleted && page.Clients == 1);
					Until(() => received.Any(m => m.IndexOf("timestamp", StringComparison.OrdinalIgnoreCase) >= 0));
					page.Push("telegram 1");
					Until(() => received.Contains("telegram 1"));
				}
				Until(() => page.Clients == 0);
				module.Unregister();
				page.UnregisterWsHandler();
			});
		}

		[Fact]
		public void InChannelPageSendsItsFooterBeforeTheCloseFrame() {
			Run(false, (host, url) => {
				var page = new InChannel();
				page.RegisterWsHandler(HttpServerPlugin.GetInstance().PublicWebserver);
				var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
				bool closed = false;
				using (var ws = new WebSocketSharp.WebSocket(url.Replace("http", "ws") + "/chan/in")) {
					ws.OnMessage += (s, e) => received.Enqueue(e.Data);
					ws.OnClose += (s, e) => closed = true;
					var connect = Task.Run(() => ws.Connect());
					Until(() => connect.IsCompleted && page.Clients.Count == 1);
					page.Clients[0].Close();
					Until(() => closed);
					Assert.Contains("footer", received);
				}
				page.UnregisterWsHandler();
			});
		}

		[Fact]
		public void MarkersPageSendsTheVehicleListOnOpening() {
			Run(false, (host, url) => {
				// registered as 015 registers it
				HttpServerPlugin.GetInstance().PublicWebserver.Add("/markersapi", () => new MarkersWsApiPage(new BosMonJsonSerializationWriterFactory(false, 0)));
				var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
				using (var ws = new WebSocketSharp.WebSocket(url.Replace("http", "ws") + "/markersapi")) {
					ws.OnMessage += (s, e) => received.Enqueue(e.Data);
					var connect = Task.Run(() => ws.Connect());
					Until(() => connect.IsCompleted && received.Any(m => m.Contains("bosmon")));
				}
			});
		}

		[Fact]
		public void TemplatesOutputVariablesMembersListsAndConditions() {
			var template = SmartyEngine.BuildTemplate("<p>\"{$title}\"</p>{foreach from=$links item=l}[{$l.Description}|{$l.Url}]{/foreach}" +
				"{if $user}hello {$user}{/if}{if !$user}log in{/if}{$MAIN.CONTENT}{$missing.member}", new Dictionary<string, Type>());
			var links = new[] { new MenuLink("c", "One", "/1", null), new MenuLink("c", "Two", "/2", null) };
			Assert.Equal("<p>\"T\"</p>[One|/1][Two|/2]hello opmain", template.RunTemplate(new Dictionary<string, object> {
				{ "title", "T" }, { "links", links }, { "user", "op" }, { "MAIN.CONTENT", "main" } }));
			Assert.Equal("<p>\"\"</p>log in", template.RunTemplate(null));
		}

		/// <summary>A tag's string literal keeps its umlaut (the scanner reads one character per byte).</summary>
		[Fact]
		public void ATagKeepsItsUmlauts() =>
			Assert.Equal("yes", SmartyEngine.BuildTemplate("{if $x == \"\u00dcbung\"}yes{/if}", new Dictionary<string, Type>())
				.RunTemplate(new Dictionary<string, object> { { "x", "\u00dcbung" } }));
	}
}
