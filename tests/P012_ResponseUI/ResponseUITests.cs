extern alias RUI;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HttpServer;
using ResponseManager;
using StandInHost;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;
using static Tests.P024_TelegramNetIO.TelegramNetIOTests;
using static Tests.P031_ResponseManager.ResponseTests;
using static Tests.P032_AddTelegramDescriptions.WindowTests;
using Tests.P036_PelneNor;

namespace Tests.P012_ResponseUI {
	public class ResponseUITests {
		/// <summary>The server whose address the windows show: its name is a hidden text ("S" + id), none of 003's servers
		/// has it; the test reports the loopback server started under that name, as 003 does for its own.</summary>
		static void ServerStarted(string url) {
			var args = new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.STARTED, "S-151792018", url + "/", new Uri(url).Port);
			typeof(HttpServerPlugin).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(HttpServerPlugin.GetInstance(), new object[] { args });
		}

		static RUI::BrowserMdiForm[] Windows(HostApplication host) => host.MainForm.MdiChildren.OfType<RUI::BrowserMdiForm>().ToArray();

		/// <summary>Opens a window with the menu item; its settings dialog chooses the profile and title and OK applies them.</summary>
		static RUI::BrowserMdiForm OpenWindow(HostApplication host, IResponseProfile profile, string title) {
			ToolStripMenuItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
				.Single(i => i.Text == "S-151792054"); // the item's hidden caption
			WhenShown(f => f is RUI::SettingsForm, f => {
				Ui.Get<TextBox>(f, "_AllCloseTitleTextBox").Text = title;
				Ui.Get<ComboBox>(f, "_SpecificProfileComboBox").SelectedItem = profile;
				Ui.Get<Button>(f, "_OKButton").PerformClick();
			});
			item.PerformClick();
			return Windows(host).Single(w => w.Text == title);
		}

		static IResponseProfile AddProfile(string name) {
			var profile = new global::Account();
			ResponseManagementPlugin.GetInstance().ResponseProfiles.Add(profile);
			return profile;
		}

		/// <summary>A window opened from the menu, its profile chosen in its settings dialog, shows the browser on
		/// its page of the program's server (a notice while no server runs), and is opened again at the next start.</summary>
		[Fact]
		public void AWindowFromTheMenuShowsItsPageAndIsBackAfterARestart() {
			Run((host, url) => {
				host.MainForm.Show(); // the program's main window: its MDI children load once it shows
				var window = OpenWindow(host, AddProfile("Engine"), "Lage");
				var browser = Ui.Get<Webbrowser.WebbrowserControl>(window, "wb");
				Assert.Null(browser.Parent); // no server of that name yet: the notice
				Assert.Equal("S-151792609", Ui.Get<Label>(window, "lblAlertText").Text);
				ServerStarted(url);
				Pump();
				Assert.Same(window, browser.Parent);
				Assert.Equal(url + "/{ResponsePageName}S-151792032LageS-151792623", browser.Url);
			});
			using (var host = TestHost.Create(true, keepSettings: true)) {
				host.MainForm.Show();
				Assert.Equal(new[] { "Lage" }, Windows(host).Select(w => w.Text));
			}
		}
	

		/// <summary>A window's account tags (here two) are back with the window after a restart.</summary>
		[Fact]
		public void AWindowsAccountTagsAreBackAfterARestart() {
			using (var host = TestHost.Create(true)) {
				host.MainForm.Show();
				var tags = new[] { new BosMon.UserManagement.AccountTag(0, "Crew"), new BosMon.UserManagement.AccountTag(0, "Driver") };
				foreach (var tag in tags)
					((System.Collections.Generic.ICollection<BosMon.UserManagement.AccountTag>)host.AccessManager.AccountTags).Add(tag);
				host.AccessManager.Save();
				Ui.Get<RUI::AccessTagConfiguration>(OpenWindow(host, AddProfile("Engine"), "Lage"), "conf").SetAlarmAccountTags(tags);
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				host.MainForm.Show();
				var window = Windows(host).Single();
				Assert.Equal(new[] { "Crew", "Driver" }, Ui.Get<RUI::AccessTagConfiguration>(window, "conf").GetAlarmAccountTags().Select(t => t.Name));
			}
		}

		/// <summary>A window (on a profile) showing the responses of an account that answered; <paramref name="test"/> gets the
		/// window's JSON channel page, its path made reachable: the path is a hidden text without a leading "/", so the test adds
		/// it under the request path the server hands on (and the module under the path's first segment).</summary>
		static void WithAccountPage(Action<HostApplication, string, RUI::AccountCachePage, IResponseAccount> test) {
			Run((host, url) => {
				host.MainForm.Show();
				var processor = host.GetEventProcessor<IResponseEventProcessor>("Response");
				var account = processor.GetResponseAccount(AddAccount(host, 12001, "firefighter"));
				account.Update(new Response(Statuses[2]));
				var window = OpenWindow(host, AddProfile("Engine"), "Lage");
				var page = Ui.Get<RUI::AccountCachePage>(window, "jsonStatusChannel");
				Ui.Get<RUI::WebBrowserPlugin>(window, "plugin").GetHandlerRegistry().Add("/" + page.Urls[0], page.HandleHttpRequestAsync);
				Alias(page.Urls[0], "{ResponsePageName}");
				var server = HttpServerPlugin.GetInstance().PublicWebserver;
				Assert.True(server.TryGetWebSocketHandler(page.Urls[0], out var handler, out var router));
				var handle = page.GetType().BaseType.GetMethod("HandleWsRequestAsync", BindingFlags.NonPublic | BindingFlags.Instance);
				server.RegisterWebSocketHandler("/" + page.Urls[0], (BosMonWebSocketRequestEventHandlerAsync)handle.CreateDelegate(typeof(BosMonWebSocketRequestEventHandlerAsync), page), router);
				test(host, url + "/" + page.Urls[0], page, account);
			});
		}

		/// <summary>The window's account page answers with the response group's accounts as JSON.</summary>
		[Fact]
		public void TheAccountPageReturnsTheAccountsAsJson() {
			WithAccountPage((host, url, page, account) => {
				var answer = Send("GET", url, null);
				Assert.Equal(200, answer.status);
				Assert.StartsWith("{", answer.body);
				Assert.Contains("firefighter", answer.body);
			});
		}

		/// <summary>The account page's WebSocket channel sends the group on opening and each account's status change.</summary>
		[Fact]
		public void TheWebSocketChannelSendsAStatusChange() {
			WithAccountPage((host, url, page, account) => {
				var received = new ConcurrentQueue<string>();
				using (var ws = new WebSocketSharp.WebSocket(url.Replace("http", "ws"))) {
					ws.OnMessage += (s, e) => received.Enqueue(e.Data);
					var connect = System.Threading.Tasks.Task.Run(() => ws.Connect());
					Until(() => connect.IsCompleted && received.Any(m => m.Contains("firefighter"))); // the group on opening
					int count = received.Count;
					account.Update(new Response(Statuses[3]));
					Until(() => received.Skip(count).Any(m => m.Contains("firefighter")));
				}
			});
		}

		/// <summary>The window's own page (LocalTemplatePage) is built from its template with the page's variables; the
		/// variable's name is a hidden text ("S-151792008"), no valid template identifier, so the template does not compile.</summary>
		[Fact(Skip = "blocked: the window page's template variable is named by hidden text -151792008")]
		public void TheWindowPageShowsItsTitle() {
			WithAccountPage((host, url, page, account) => {
				var window = Windows(host).Single();
				var own = Ui.Get<RUI::LocalTemplatePage>(window, "windowPage");
				string path = "/" + own.AbsolutePaths[0];
				Ui.Get<RUI::WebBrowserPlugin>(window, "plugin").GetHandlerRegistry().Add(path, own.HttpRequestEventHandlerAsync);
				Alias(own.AbsolutePaths[0], "{ResponsePageName}");
				Assert.Contains("S-151792086Lage", Send("GET", url.Substring(0, url.IndexOf('/', 8)) + path + "?fullscreen=true", null).body);
			});
		}
	}
}
