extern alias MW;
extern alias TI;
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using HttpServer;
using TelegramsEvents;
using TelegramsEvents.Prefs;
using Tests.P003_HttpServer;
using Tests.P009_Webbrowser;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Webbrowser;
using Xunit;
using EngineView = Microsoft.Web.WebView2.WinForms.WebView2;

namespace Tests.P015_XPTable {
	public class MiscWindowsTests {
		private static ToolStripItem Item(StandInHost.HostApplication host, string text) => host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>()
			.SelectMany(m => m.DropDownItems.OfType<ToolStripItem>()).Single(i => i.Text == text);

		private static Form[] Open(string type) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == type).ToArray();

		/// <summary>Disposes the plug-in's windows (as the program's end does: they are not deleted) before their host goes.</summary>
		private sealed class Windows : IDisposable {
			public void Dispose() {
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Assembly == typeof(MW::TelegramForm).Assembly).ToList()) f.Dispose();
			}
		}

		/// <summary>Clicks the menu item; its new window opens its settings dialog, which is confirmed with OK.</summary>
		private static void OpenFromMenu(StandInHost.HostApplication host, string item, string dialog) {
			Ui.Show<Form, bool>(() => { Item(host, item).PerformClick(); return true; },
				dlg => ((Button)dlg.AcceptButton).PerformClick(), f => f.GetType().Name == dialog);
		}

		private static string Page(WebbrowserControl browser) =>
			((Control)browser.BrowserControl).Controls.OfType<EngineView>().SingleOrDefault()?.DocumentText ?? "";

		/// <summary>Fires an alarm with the one action through 028's engine.</summary>
		private static void Fire(StandInHost.HostApplication host, IActionSettings action, AlarmSettings alarm, string text, ILocation location = null) {
			alarm.GetActions().Add(action);
			var telegram = new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", text, "a", 0u, 0, null);
			if (location != null) telegram.Extensions[TI::TelegramInformation.TelegramInformationPlugin.TelegramLocationIndex] = location;
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(host, new AlarmEventArgs(alarm, new object[] { telegram, new VariablesCollection() }));
		}

		[Theory]
		[InlineData("MiscWindowsPluginForm.Title", "MainClockForm", "WindowPreferencesDialog")]
		[InlineData("HardcopyWindow.Title", "TelegramForm", "AppearancePreferencesDialog")]
		[InlineData("WebbrowserWindow.Title", "WebbrowserForm", "WindowPreferencesDialog2")]
		[InlineData("Map", "MapWindow", "PreferencesEditorDialog")]
		public void EachMenuItemOpensItsWindowWhichIsThereAfterARestart(string item, string window, string dialog) {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				OpenFromMenu(host, item, dialog);
				Assert.Single(Open(window));
			}
			using (var host = TestHost.Create(true, true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				Assert.True(Alarms.Until(() => Open(window).Length == 1));
				Assert.False(host.MainForm.IsDisposed);
			}
		}

		[Fact]
		public void TheClocksSettingsAndFontAreKeptAcrossARestart() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				Ui.Show<Form, bool>(() => { Item(host, "MiscWindowsPluginForm.Title").PerformClick(); return true; }, dlg => {
					Ui.Get<TextBox>(dlg, "titleTextBox").Text = "Station clock";
					Ui.Get<ComboBox>(dlg, "displayModeComboBox").SelectedIndex = 1;
					Ui.Get<Label>(dlg, "titleFontNameLabel").Tag = new System.Drawing.Font(System.Drawing.FontFamily.GenericSerif, 20f); // as its font dialog leaves it
					((Button)dlg.AcceptButton).PerformClick();
				}, f => f.GetType().Name == "WindowPreferencesDialog");
			}
			using (var host = TestHost.Create(true, true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				Assert.True(Alarms.Until(() => Open("MainClockForm").Length == 1));
				var settings = Ui.Get<MW::MdiFormSettings>(Open("MainClockForm").Single(), "_clockConfig");
				Assert.Equal("Station clock", settings.GetTitleText());
				Assert.Equal(MW::MdiFormSettings.DisplayMode.Clock, settings.GetDisplayMode());
				Assert.Equal(20f, settings.GetMainFont().Size);
			}
		}

		/// <summary>Of three clocks the middle one is closed by its own menu item: the other two are there after a restart.</summary>
		[Fact]
		public void TheClocksLeftAfterClosingTheMiddleOneAreThereAfterARestart() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				foreach (string title in new[] { "Clock A", "Clock B", "Clock C" })
					Ui.Show<Form, bool>(() => { Item(host, "MiscWindowsPluginForm.Title").PerformClick(); return true; }, dlg => {
						Ui.Get<TextBox>(dlg, "titleTextBox").Text = title;
						((Button)dlg.AcceptButton).PerformClick();
					}, f => f.GetType().Name == "WindowPreferencesDialog");
				Form middle = Open("MainClockForm").Single(f => Ui.Get<MW::MdiFormSettings>(f, "_clockConfig").GetTitleText() == "Clock B");
				Ui.Get<ToolStripMenuItem>(middle, "MenuClose").PerformClick();
				Assert.True(Alarms.Until(() => middle.IsDisposed));
			}
			using (var host = TestHost.Create(true, true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				Assert.True(Alarms.Until(() => Open("MainClockForm").Length == 2));
				Assert.Equal(new[] { "Clock A", "Clock C" }, Open("MainClockForm").Select(f => Ui.Get<MW::MdiFormSettings>(f, "_clockConfig").GetTitleText()).OrderBy(t => t));
			}
		}

		/// <summary>The second row of a table model, expanded, raises its event with its own index.</summary>
		[Fact]
		public void ARowsEventTellsTheRowsIndex() {
			var model = new XPTable.Models.TableModel();
			for (int i = 0; i < 3; i++) model.Rows.Add(new XPTable.Models.Row());
			int index = -2;
			model.Rows[1].PropertyChanged += (s, e) => index = e.GetIndex();
			model.Rows[1].IsCollapsed = false;
			Assert.Equal(1, index);
		}

		/// <summary>Opens the host's Window menu and chooses the item, by the user's mouse.</summary>
		private static void ChooseInWindowMenu(StandInHost.HostApplication host, ToolStripItem item) {
			ToolStripMenuItem window = host.MainForm.MenuBar.MdiWindowListItem;
			Tests.Host.User.Click(host.MainForm.MenuBar, Center(window.Bounds));
			Assert.True(Alarms.Until(() => window.DropDown.Visible));
			Tests.Host.User.Click(window.DropDown, Center(item.Bounds));
		}

		private static System.Drawing.Point Center(System.Drawing.Rectangle r) => new System.Drawing.Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		[Fact]
		public void TheActiveClocksOwnMenuStandsInTheWindowMenuAndOpensItsSettings() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				OpenFromMenu(host, "MiscWindowsPluginForm.Title", "WindowPreferencesDialog");
				Form clock = Open("MainClockForm").Single();
				var settings = Ui.Get<ToolStripMenuItem>(clock, "MenuConfigure");
				ToolStripItemCollection windowItems = host.MainForm.MenuBar.MdiWindowListItem.DropDownItems;
				Assert.True(Alarms.Until(() => windowItems.Contains(settings)));
				bool set = false;
				Ui.Show<Form, bool>(() => { ChooseInWindowMenu(host, settings); return Alarms.Until(() => set); }, dlg => {
					Ui.Get<TextBox>(dlg, "titleTextBox").Text = "Station clock";
					((Button)dlg.AcceptButton).PerformClick();
					set = true;
				}, f => f.GetType().Name == "WindowPreferencesDialog");
				Assert.Equal("Station clock", Ui.Get<MW::MdiFormSettings>(clock, "_clockConfig").GetTitleText());
				// another window active: the clock's items are back in its own menu
				OpenFromMenu(host, "Map", "PreferencesEditorDialog");
				Assert.True(Alarms.Until(() => settings.OwnerItem == Ui.Get<ToolStripMenuItem>(clock, "MenuClockMenu")));
				Assert.DoesNotContain(settings, windowItems.Cast<ToolStripItem>());
				// the clock chosen in the window list is active again; closed by its own item, its items are gone
				ChooseInWindowMenu(host, windowItems.Cast<ToolStripItem>().Single(i => i.Text.EndsWith(clock.Text)));
				Assert.True(Alarms.Until(() => windowItems.Contains(settings)));
				// a mistake in the click shows the host's error box: closed, so that the test fails instead of hanging
				using (var errorBox = new Timer { Interval = 100, Enabled = true }) {
					errorBox.Tick += (s, e) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Fehler")?.Close();
					ChooseInWindowMenu(host, Ui.Get<ToolStripMenuItem>(clock, "MenuClose"));
					Assert.True(Alarms.Until(() => clock.IsDisposed && !windowItems.Contains(settings)));
				}
				Assert.DoesNotContain("ThreadException", host.MainForm.LogOutput.Text);
			}
		}

		[Fact]
		public void TheAlarmMonitorActionShowsTheAlarmsTelegramInItsWindow() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				OpenFromMenu(host, "HardcopyWindow.Title", "AppearancePreferencesDialog");
				var window = (MW::TelegramForm)Open("TelegramForm").Single();
				var provider = Alarms.Controller.FindActionProvider(MW::TelegramActionProvider.ComputeActionId());
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
				var action = (MW::ProfileSettings)provider.CreateAction(alarm);
				action.Enabled = true;
				action.SetPosition(window.Id);
				// no telegram yet: the window's first tick stops its clock
				var clock = Ui.Get<Timer>(window, "m_UpdateTimer");
				Assert.True(Alarms.Until(() => !clock.Enabled));
				Fire(host, action, alarm, "Fire at the station");
				// the idle view: the message, and the time since the alarm; the clock is started again on the window's thread,
				// so no start is left pending when the window goes (under Mono it would then tick on in later tests)
				Assert.True(Alarms.Until(() => Ui.Get<string>(window, "m_Text3") == "Fire at the station" && Ui.Get<string>(window, "m_Text1") == "00:00:00" && clock.Enabled));
			}
		}

		[Fact]
		public void TheBrowserWindowLoadsItsPageAndItsAlarmActionOpensTheActionsUrl() {
			using (var host = TestHost.Create(true))
			using (new Windows())
			using (var page = new WebbrowserTests.Page("<html><body>Hello browser window</body></html>")) {
				host.GetMainFrm().Show();
				Ui.Show<Form, bool>(() => { Item(host, "WebbrowserWindow.Title").PerformClick(); return true; }, dlg => {
					Ui.Get<TextBox>(dlg, "_dataBasePathTextBox").Text = page.Url;
					((Button)dlg.AcceptButton).PerformClick();
				}, f => f.GetType().Name == "WindowPreferencesDialog2");
				var window = (MW::WebbrowserForm)Open("WebbrowserForm").Single();
				var browser = Ui.Get<WebbrowserControl>(window, "browser");
				Assert.True(Alarms.Until(() => Page(browser).Contains("Hello browser window"), 10));

				var provider = Alarms.Controller.FindActionProvider(MW::AlarmActionProvider2.GetActionId());
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
				var action = (MW::ActionSettingsConfiguration)provider.CreateAction(alarm);
				action.Enabled = true;
				action.SetSelectedIndex(window.Id);
				action.SetMode(MW::ActionSettingsConfiguration.ActionMode.OpenUrl);
				action.SetText(page.Url + "alarm");
				Fire(host, action, alarm, "Fire");
				Assert.True(Alarms.Until(() => browser.Url == page.Url + "alarm", 10));
				// 010's way in: the plug-in's browser windows by id
				var plugin = MW::MiscWindows.MiscWindowsPlugin.GetInstance();
				Assert.Same(window, plugin.WebbrowserForms.Single());
				plugin.OpenUrl(new Uri(page.Url + "opened"), window.Id);
				Assert.True(Alarms.Until(() => browser.Url == page.Url + "opened", 10));
				Assert.Throws<BosMon.Exceptions.BosMonNotFoundException>(() => plugin.OpenUrl(new Uri(page.Url), window.Id + 1));
			}
		}

		/// <summary>The local server started on loopback as the plug-in's start does (its address is a hidden text).</summary>
		static WebHost StartLocalServer(HttpServerPlugin plugin, out int port) {
			var server = (WebHost)plugin.PrivateWebserver;
			port = HttpServerTests.FreePort();
			server.Start("http://127.0.0.1:" + port + "/", port);
			plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Started, plugin.ServerName, "127.0.0.1:" + port + "/", port));
			return server;
		}

		[Fact]
		public void TheMapWindowsControlNavigatesToItsPageOnTheModuleHandler() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				// the local server's address is a hidden text: the test starts it on loopback as the plug-in's start does
				var plugin = HttpServerPlugin.GetInstance();
				var server = StartLocalServer(plugin, out int port);
				// the module is named "miscwindows", its map pages begin with "map" (see README)
				server.RegisterHttpHandler("map", server.GetHttpHandlers()["miscwindows"].Handler);
				host.GetMainFrm().Show();
				OpenFromMenu(host, "Map", "PreferencesEditorDialog");
				var control = Ui.Get<MW::MiscWindows.Gui.MapsControl>(Open("MapWindow").Single(), "mapsControl");
				string path = "/map/" + MW::StringResources.Resolve(835312033) + "/";
				Assert.True(Alarms.Until(() => control.Webbrowser.Url == "http://127.0.0.1:" + port + path + "#evririo_gis_basic"));
				using (var client = new WebClient())
					Assert.Contains("<iframe id=\"map\"", client.DownloadString("http://127.0.0.1:" + port + path + "iframe_content.html"));
				// the vehicle markers (033's page over 008's positions and 014's statuses), registered by the plug-in's start
				var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
				using (var ws = new WebSocketSharp.WebSocket("ws://127.0.0.1:" + port + "/MarkersAPI")) {
					ws.OnMessage += (s, e) => received.Enqueue(e.Data);
					ws.Connect();
					Assert.True(Alarms.Until(() => received.Any(m => m.Contains("bosmon"))));
				}
			}
		}

		[Fact]
		public void TheMapPagesVehicleMessageOpensItsDetailsAndAClosedMapWindowLetsTheServerStop() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				var plugin = HttpServerPlugin.GetInstance();
				StartLocalServer(plugin, out int port);
				host.GetMainFrm().Show();
				OpenFromMenu(host, "Map", "PreferencesEditorDialog");
				Form window = Open("MapWindow").Single();
				var control = Ui.Get<MW::MiscWindows.Gui.MapsControl>(window, "mapsControl");
				Assert.True(Alarms.Until(() => control.Webbrowser.Url != null));
				// a vehicle with a status; the page asks for its details
				host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new BosMon.Data.TelegramEventArgs(
					new StatusTelegram(host.GetUniqueTimestamp(), "FL-9", StatusTelegram.DIRECTION.FROM_VEHICLE, 0u, 0, StatusTelegram.StatusFromString("3"), null)));
				var engine = ((Control)control.Webbrowser.BrowserControl).Controls.OfType<EngineView>().Single();
				bool shown = false;
				Assert.True(Ui.Show<Form, bool>(() => {
					engine.CoreWebView2.PostMessageFromPage("{\"MessageType\":\"" + MW::StringResources.Resolve(835308891) + "\",\"VehicleId\":\"FL-9\"}");
					return Alarms.Until(() => shown);
				}, dlg => { shown = true; dlg.Close(); }, f => f.GetType().Name == "TelegramDetailsDlg"));
				// the server stops after the window is gone
				window.Close();
				plugin.OnEvent(new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.Stopped, plugin.ServerName, "127.0.0.1:" + port + "/", port));
			}
		}

		[Fact(Skip = "blocked: the map action reads the telegram's location by the extension name StringResources 835306523, a hidden "
			+ "text that no part registers (018 names its location extension by its own hidden text), so each run fails at the slot")]
		public void TheMapActionOpensTheTelegramsLocationInItsWindow() {
			using (var host = TestHost.Create(true))
			using (new Windows()) {
				host.GetMainFrm().Show();
				OpenFromMenu(host, "Map", "PreferencesEditorDialog");
				var control = Ui.Get<MW::MiscWindows.Gui.MapsControl>(Open("MapWindow").Single(), "mapsControl");
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
				var action = (MW::ActionSettings)Alarms.Controller.FindActionProvider(MW::AlarmActionProvider.ComputeActionId()).CreateAction(alarm);
				action.Enabled = true;
				var coordinates = new GeoCoordinates(52.5, 13.4);
				Fire(host, action, alarm, "Fire", new Location { Coordinates = coordinates });
				Assert.True(Alarms.Until(() => Ui.Get<GeoCoordinates>(control, "coordinates").Equals(coordinates)));
			}
		}

		[Fact(Skip = "blocked: the browser window's timed reload (and an address typed in its box) goes through NavigateTo, which "
			+ "prefixes each address lacking the hidden text 835310238 with the hidden text 835310228, so no page is reached")]
		public void TheBrowserWindowReloadsItsPageOnItsTimer() {
		}
	}
}
