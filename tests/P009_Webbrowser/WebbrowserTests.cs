using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Plugins;
using Microsoft.Web.WebView2.Core;
using Webbrowser;
using Xunit;
using EngineView = Microsoft.Web.WebView2.WinForms.WebView2;

namespace Tests.P009_Webbrowser {
	public class WebbrowserTests {
		/// <summary>Serves one page on loopback for as long as it lives.</summary>
		internal sealed class Page : IDisposable {
			private readonly HttpListener m_listener = new HttpListener();
			private readonly string m_content;
			public readonly string Url;

			public Page(string content) {
				var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				l.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/page/";
				l.Stop();
				m_content = content;
				m_listener.Prefixes.Add(Url);
				m_listener.Start();
				m_listener.BeginGetContext(Serve, null);
			}

			private void Serve(IAsyncResult ar) {
				try {
					HttpListenerContext c = m_listener.EndGetContext(ar);
					m_listener.BeginGetContext(Serve, null);
					byte[] body = Encoding.UTF8.GetBytes(m_content);
					c.Response.KeepAlive = false;
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				} catch (Exception) {
				}
			}

			public void Dispose() {
				m_listener.Close();
			}
		}

		private static bool Pump(Func<bool> done, int ms = 10000) {
			Stopwatch sw = Stopwatch.StartNew();
			while (!done() && sw.ElapsedMilliseconds < ms) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return done();
		}

		/// <summary>The control in a shown window, the way a part embeds it.</summary>
		private static Form Show(WebbrowserControl browser) {
			var form = new Form();
			form.Controls.Add(browser);
			browser.Dock = DockStyle.Fill;
			form.Show();
			return form;
		}

		private static EngineView Engine(WebbrowserControl browser) {
			return ((Control)browser.BrowserControl).Controls.OfType<EngineView>().SingleOrDefault();
		}

		[Fact]
		public void EmbeddedBrowserNavigatesAndPassesMessagesBothWays() {
			using (TestHost.Create(true))
			using (var page = new Page("<html><body>Hello from the test page</body></html>"))
			using (var browser = new WebbrowserControl((BrowserSettings)null))
			using (Form form = Show(browser)) {
				string starting = null, navigated = null, completed = null, received = null;
				browser.Navigating += (s, e) => starting = e.Url.ToString();
				browser.Navigated += (s, e) => navigated = e.Url.ToString();
				browser.Completed += (s, e) => completed = e.Url.ToString();
				browser.MessageReceived += (s, e) => received = e.JsonMessage;

				browser.Navigate(page.Url);
				Assert.True(Pump(() => completed != null));
				Assert.Equal(page.Url, starting);
				Assert.Equal(page.Url, navigated);
				Assert.Equal(page.Url, browser.Url);
				Assert.Contains("Hello from the test page", Engine(browser).DocumentText);

				browser.PostWebMessageAsJson("{\"Command\":\"filter-vehicles\"}");
				browser.PostWebMessageAsString("plain");
				Assert.Equal(new[] { "{\"Command\":\"filter-vehicles\"}", "plain" }, Engine(browser).CoreWebView2.PageMessages);
				Engine(browser).CoreWebView2.PostMessageFromPage("{\"type\":\"vehicle\"}");
				Assert.Equal("{\"type\":\"vehicle\"}", received);
				Assert.Throws<BosMonArgumentException>(() => browser.PostWebMessageAsJson("{not json"));

				// A pop-up opens in the same view.
				EngineView engine = Engine(browser);
				engine.CoreWebView2.OpenWindowFromPage(page.Url + "popup");
				Assert.True(Pump(() => completed == page.Url + "popup"));
				Assert.Same(engine, Engine(browser));
			}
		}

		[Fact]
		public void NavigationCancelledByAHandlerLoadsNothing() {
			using (TestHost.Create(true))
			using (var page = new Page("never shown"))
			using (var browser = new WebbrowserControl())
			using (Form form = Show(browser)) {
				int starts = 0;
				bool completed = false;
				browser.Navigating += (s, e) => { starts++; e.Cancel = true; };
				browser.Completed += (s, e) => completed = true;
				Assert.True(Pump(() => Engine(browser) != null));
				browser.Navigate(page.Url);
				Assert.False(Pump(() => completed, 500));
				Assert.Equal(1, starts);
				Assert.Equal("", Engine(browser).DocumentText);
			}
		}

		[Fact]
		public void FailedProcessesAreRecoveredAtMostThreeTimesAMinute() {
			using (TestHost.Create(true))
			using (var page = new Page("recovered page"))
			using (var browser = new WebbrowserControl())
			using (Form form = Show(browser)) {
				int completed = 0;
				browser.Completed += (s, e) => completed++;
				browser.Navigate(page.Url);
				Assert.True(Pump(() => completed == 1));

				// A failed browser process: the engine is rebuilt and loads the page again.
				EngineView first = Engine(browser);
				first.CoreWebView2.FailProcess(CoreWebView2ProcessFailedKind.BrowserProcessExited, CoreWebView2ProcessFailedReason.Crashed, 1);
				Assert.True(Pump(() => completed == 2));
				Assert.True(first.IsDisposed);
				Assert.NotSame(first, Engine(browser));
				Assert.Contains("recovered page", Engine(browser).DocumentText);

				// A failed render process: the page is reloaded.
				Engine(browser).CoreWebView2.FailProcess(CoreWebView2ProcessFailedKind.RenderProcessExited, CoreWebView2ProcessFailedReason.Crashed, 1);
				Assert.True(Pump(() => completed == 3));
				Engine(browser).CoreWebView2.FailProcess(CoreWebView2ProcessFailedKind.RenderProcessExited, CoreWebView2ProcessFailedReason.Crashed, 1);
				Assert.True(Pump(() => completed == 4));

				// A fourth failure within the minute is refused.
				Engine(browser).CoreWebView2.FailProcess(CoreWebView2ProcessFailedKind.RenderProcessExited, CoreWebView2ProcessFailedReason.Crashed, 1);
				Assert.False(Pump(() => completed == 5, 1000));
			}
		}

		[Fact]
		public void PluginLoadsAndEachBrowserTypeGetsItsProfileFolder() {
			using (var host = TestHost.Create(true)) {
				IBosMonPlugin plugin = host.Plugins.OfType<WebbrowserPlugin>().Single();
				Assert.Equal(PluginType.BrowserControl, plugin.PluginType);

				using (var browser = new WebbrowserControl())
				using (Form form = Show(browser)) {
					Assert.True(Pump(() => Engine(browser) != null));
					string folder = Path.Combine(BosMonEnvironment.AppDataPath, "WebbrowserWebView2Control");
					Assert.Equal(folder, Engine(browser).Environment.UserDataFolder);
					Assert.True(Directory.Exists(folder));
				}
			}
		}
	}
}
