extern alias RUI;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HttpServer;
using ResponseManager;
using StandInHost;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;
using static Tests.P024_TelegramNetIO.TelegramNetIOTests;

namespace Tests.P012_ResponseUI {
	public class ResponseUITests {
		/// <summary>The server whose address the windows show: its name is a hidden text ("S" + id), none of 003's servers
		/// has it; the test reports the loopback server started under that name, as 003 does for its own.</summary>
		static void ServerStarted(string url) {
			var args = new HttpServerStatusChangedEventArgs(HttpServerStatusChangedEventArgs.STATE.STARTED, "S-151792018", url + "/", new Uri(url).Port);
			typeof(HttpServerPlugin).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(HttpServerPlugin.GetInstance(), new object[] { args });
		}

		static RUI::BrowserMdiForm[] Windows(HostApplication host) => host.MainForm.MdiChildren.OfType<RUI::BrowserMdiForm>().ToArray();

		static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

		/// <summary>Runs the action once on the first shown form that matches (a UI timer, so it also runs inside a modal loop).</summary>
		static void WhenShown(Func<Form, bool> match, Action<Form> action) {
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
				if (form == null)
					return;
				timer.Dispose();
				action(form);
			};
			timer.Start();
		}

		/// <summary>Opens a window with the menu item; its settings dialog chooses the profile and title and OK applies them.</summary>
		static RUI::BrowserMdiForm OpenWindow(HostApplication host, IResponseProfile profile, string title) {
			ToolStripMenuItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
				.Single(i => i.Text == "S-151792054"); // the item's hidden caption
			WhenShown(f => f is RUI::SettingsForm, f => {
				Field<TextBox>(f, "_AllCloseTitleTextBox").Text = title;
				Field<ComboBox>(f, "_SpecificProfileComboBox").SelectedItem = profile;
				Field<Button>(f, "_OKButton").PerformClick();
			});
			item.PerformClick();
			return Windows(host).Single(w => w.Text == title);
		}

		static IResponseProfile AddProfile(string name) {
			var profile = new global::Account();
			ResponseManagementPlugin.GetInstance().ResponseProfiles.Add(profile);
			return profile;
		}

		/// <summary>Jobs 1 and 2: a window opened from the menu, its profile chosen in its settings dialog, shows the browser on
		/// its page of the program's server (a notice while no server runs), and is opened again at the next start.</summary>
		[Fact]
		public void AWindowFromTheMenuShowsItsPageAndIsBackAfterARestart() {
			Run((host, url) => {
				host.MainForm.Show(); // the program's main window: its MDI children load once it shows
				var window = OpenWindow(host, AddProfile("Engine"), "Lage");
				var browser = Field<Webbrowser.WebbrowserControl>(window, "wb");
				Assert.Null(browser.Parent); // no server of that name yet: the notice
				Assert.Equal("S-151792609", Field<Label>(window, "lblAlertText").Text);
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
	}
}
