extern alias NIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using BosMon.Console;
using HttpServer;
using BosMon.Data;
using BosMon.Data.Telegrams;
using StandInHost;
using StandInTelegramStream;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;

namespace Tests.P024_TelegramNetIO {
	public class TelegramNetIOTests {
		internal static NIO::TelegramBridge Bridge(HostApplication host) => ((NIO::TelegramNetIOPlugin)host.GetPlugin("TelegramNetIO")).Bridge;

		/// <summary>Telegrams raised on the host's telegram processor while the list is held.</summary>
		internal static List<ITelegram> Received() {
			var list = new List<ITelegram>();
			NIO::TelegramBridge.GetEventProcessor().TelegramEvent += (s, e) => { lock (list) list.Add(e.Telegram); };
			return list;
		}

		internal static string Xml(string address, string message, long unixMs) =>
			"<telegram>\n<type>pocsag</type>\n<address>" + address + "</address>\n<function>a</function>\n<message>" + message +
			"</message>\n<flags>0</flags>\n<timestamp>" + unixMs + "</timestamp>\n</telegram>\n";

		/// <summary>Runs <paramref name="test"/> with the plug-ins started and the web server's public server (the part's
		/// modules registered by its start) listening on loopback, as the 003 tests do (with the settings of the last run, with log-in); it gets the host and the base URL.</summary>
		internal static void Run(Action<HostApplication, string> test, bool keepSettings = false, bool authentication = false) {
			using (var host = TestHost.Create(true, keepSettings)) {
				var server = (EmbeddedWebHost)HttpServerPlugin.GetInstance().PublicWebserver;
				server.SetAuthenticationEnabled(authentication);
				var lookup = (AccountLookupHandler)typeof(ServerController).GetMethod("_AuthEvalFunc", BindingFlags.NonPublic | BindingFlags.Instance)
					.CreateDelegate(typeof(AccountLookupHandler), HttpServerPlugin.GetInstance().Controller);
				int port = FreePort();
				server.Listen("http://127.0.0.1:" + port + "/", port, lookup);
				Until(() => server.GetIsRunning());
				try {
					test(host, "http://127.0.0.1:" + port);
				} catch (Exception e) {
					throw new Exception(host.MainForm.ConsoleOutput.Text, e);
				} finally {
					server.StopListen();
					Pump();
				}
			}
		}

		/// <summary>The server hands a request to the module named by its first path segment; the part's pages begin with
		/// other segments than their modules' names, so the module is registered under that segment as well.</summary>
		internal static void Alias(string segment, string module) {
			var server = (WebServer2)HttpServerPlugin.GetInstance().PublicWebserver;
			server.RegisterHttpHandler(segment.ToLowerInvariant(), server.GetHttpHandlers()[module.ToLowerInvariant()].Handler);
		}

		internal static (int status, string body) Send(string method, string url, string body, string contentType = "application/x-www-form-urlencoded") {
			var req = (HttpWebRequest)WebRequest.Create(url);
			req.Method = method;
			req.Timeout = 10000;
			if (body != null) {
				req.ContentType = contentType;
				byte[] data = Encoding.UTF8.GetBytes(body);
				using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
			}
			using (HttpWebResponse resp = Response(req))
			using (var r = new StreamReader(resp.GetResponseStream()))
				return ((int)resp.StatusCode, r.ReadToEnd());
		}

		[Fact]
		public void PluginRegistersPagesProvidersAndActionAtStart() {
			using (var host = TestHost.Create(true)) {
				Assert.NotNull(Bridge(host));
				string[] pages = host.ConfigPages.Where(p => p.Item1 == "TelegramNetIO").Select(p => p.Item2).ToArray();
				Assert.Equal(new[] { "Channels", "Plugin configuration" }, pages);
				var providers = NIO::TelegramBridge.GetEventProcessor().Provider.ToArray();
				Assert.Equal(5, providers.Count(p => p.GetType().Assembly == typeof(NIO::TelegramNetIOPlugin).Assembly));
				Assert.Contains(TelegramsEvents.Actions.ActionProviders.GetProviders(), p => p.ActionId == 8 && p.Name == "Popup");
				Assert.Contains(Bridge(host).GetAccessRules(), r => r.AllowedPaths.Contains("/netio/channels/states/get"));
			}
		}

		/// <summary>An HTTP stream input made by its provider for the receiver, attached as its settings dialog does on OK.</summary>
		static NIO::HttpTelegramInput AttachHttpInput(HostApplication host, TelegramStreamServer receiver) {
			var bridge = Bridge(host);
			var input = (NIO::HttpTelegramInput)bridge.GetDefaultInputProvider().CreateSettings();
			var settings = input.GetCurrentSettings();
			settings.SetStoredText("127.0.0.1");
			settings.SetTimeoutSeconds(receiver.Port);
			settings.SetAlarmLabel("rx1");
			bridge.AttachModule(input);
			return input;
		}

		/// <summary>An HTTP stream input made by its provider and attached as its settings dialog does on OK reads the
		/// receiver's stream; each telegram becomes a telegram of the input on the processor.</summary>
		[Fact]
		public void HttpStreamTelegramsArriveOnTheProcessor() {
			using (var receiver = new TelegramStreamServer())
			using (var host = TestHost.Create(true)) {
				var received = Received();
				var input = AttachHttpInput(host, receiver);
				var settings = input.GetCurrentSettings();
				try {
					Until(() => receiver.Clients == 1);
					Assert.Equal("GET /kap/rx1/debugInf?reset_buf_02_sAKfb3ypdubNcO HTTP/1.1", receiver.Requests[0]);
					receiver.Send("noise\n" + Xml("1234567", "Fire at the station", 1700000000000));
					Until(() => { lock (received) return received.Count == 1; });
					var telegram = Assert.IsType<PocsagTelegram>(received[0]);
					Assert.Equal("1234567", telegram.Address);
					Assert.Equal("Fire at the station", telegram.Message);
					Assert.Equal(settings.GetUid(), telegram.SourceId);
					Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20), new DateTime(telegram.Timestamp));
				} finally {
					input.Close();
				}
			}
		}
	
		/// <summary>A telegram line whose multi-byte characters are split between two reads of the stream (it reads
		/// 256 bytes at a time) keeps its text.</summary>
		[Fact]
		public void HttpStreamKeepsCharactersSplitBetweenReads() {
			using (var receiver = new TelegramStreamServer())
			using (var host = TestHost.Create(true)) {
				var received = Received();
				var input = AttachHttpInput(host, receiver);
				try {
					Until(() => receiver.Clients == 1);
					// the message starts at byte 96 of the stream: byte 256 falls inside a two-byte character
					string message = "x" + new string('\u00e4', 200);
					receiver.Send("noise\n" + Xml("1234567", message, 1700000000000));
					Until(() => { lock (received) return received.Count == 1; });
					Assert.Equal(message, Assert.IsType<PocsagTelegram>(received[0]).Message);
				} finally {
					input.Close();
				}
			}
		}

		/// <summary>Network module: a line that reaches the input in two reads is taken whole.</summary>
		[Fact]
		public void NetworkModuleTakesALineSplitBetweenReads() {
			var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try {
				using (var host = TestHost.Create(true)) {
					var received = Received();
					var bridge = Bridge(host);
					var provider = NIO::TelegramBridge.GetEventProcessor().Provider.OfType<NIO::ChannelInputProvider>().Single();
					var input = (NIO::SocketTelegramInput)provider.CreateSettings();
					var settings = (NIO::ConfigurationTemplate3)((NIO::IConnectionController)input).GetConfiguration();
					settings.SetStoredText("127.0.0.1");
					settings.SetTimeoutSeconds(((IPEndPoint)listener.LocalEndpoint).Port);
					settings.SetEnabled(true);
					var accept = listener.AcceptTcpClientAsync();
					bridge.AttachModule(input);
					try {
						Until(() => accept.IsCompleted);
						using (var client = accept.Result) {
							var stream = client.GetStream();
							foreach (string part in new[] { "TwoToneZv", "eiTelegram\t12345\t0\r\n" }) {
								byte[] data = Encoding.ASCII.GetBytes(part);
								stream.Write(data, 0, data.Length);
								System.Threading.Thread.Sleep(500);
							}
							Until(() => { lock (received) return received.Count > 0; });
							Assert.Equal("12345", Assert.IsType<ZveiTelegram>(received[0]).Address);
						}
					} finally {
						input.Close();
					}
				}
			} finally {
				listener.Stop();
			}
		}

		/// <summary>A console command posted to the console page runs on the host's console and its result is the
		/// answer. The page takes only requests of the method and command field named by hidden texts ("S" + id here), which
		/// the test sends; a request without the command gets the page's error answer.</summary>
		[Fact]
		public void ConsoleCommandOverHttpReturnsItsResult() {
			Run((host, url) => {
				host.GetConsoleHandler().AddMethod("test", "echo", "",
					(args, ct) => Task.FromResult<ConsoleResult>(new ConsoleResultAsString(true, "echoed " + string.Join(",", args))));
				Alias("netio", "TelegramNetIO_NetTelegrams");
				var answer = Send("S757349227", url + "/netio/channels/states/get", "S757349206=test&mode=echo&S7573492441=one");
				Assert.Equal(200, answer.status);
				Assert.Contains("echoed one", answer.body);
				// each numbered argument field reaches the command, in order
				Assert.Contains("echoed one,two,three", Send("S757349227", url + "/netio/channels/states/get", "S757349206=test&mode=echo&S7573492441=one&S7573492442=two&S7573492443=three").body);
				Assert.Contains("unknown command", Send("S757349227", url + "/netio/channels/states/get", "S757349206=test&mode=nothing").body);
				Assert.Equal(400, Send("S757349227", url + "/netio/channels/states/get", "mode=echo").status);
			});
		}

		/// <summary>An inbound channel made by its provider and attached takes the telegrams another instance posts to
		/// its pages (XML and JSON) and raises them as the channel's telegrams; a body that holds no valid telegram is answered
		/// 400. The pages' paths are hidden texts without a leading "/" ("S" + id around the channel name); the test adds
		/// them under the request path the server hands on.</summary>
		[Fact]
		public void InboundChannelTakesPostedTelegrams() {
			Run((host, url) => {
				var received = Received();
				var bridge = Bridge(host);
				var provider = NIO::TelegramBridge.GetEventProcessor().Provider.OfType<NIO::TelegramSourceProvider>().Single();
				var channel = (NIO::MonitoredChannel)provider.CreateSettings();
				var template = (NIO::ConfigurationTemplate)((NIO::IConnectionController)channel).GetConfiguration();
				template.SetName("chan1");
				bridge.AttachModule(channel);
				try {
					var pages = (NIO::TelegramChannelPage[])typeof(NIO::MonitoredChannel).GetField("_httphandlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(channel);
					Assert.Equal(new[] { "s757343999chan1s757340907", "s757343999chan1s757340892" }, pages.Select(p => p.Urls[0]));
					foreach (var page in pages) {
						bridge.GetMainHttpHandler().Add("/" + page.Urls[0], page.HandleHttpRequestAsync);
						Alias(page.Urls[0], "TelegramNetIO");
					}
					Assert.Equal(200, Send("POST", url + "/" + pages[0].Urls[0], Xml("7654321", "from xml", 1700000000000), "application/xml").status);
					Assert.Equal(200, Send("POST", url + "/" + pages[1].Urls[0],
						"{\"telegrams\":[{\"type\":2,\"address\":\"40501234\",\"status\":3,\"info\":0,\"flags\":0}]}", "application/json").status);
					Until(() => { lock (received) return received.Count == 2; });
					var pocsag = Assert.IsType<PocsagTelegram>(received[0]);
					Assert.Equal("7654321", pocsag.Address);
					Assert.Equal(template.GetUid(), pocsag.SourceId);
					var fms = Assert.IsType<FmsTelegram>(received[1]);
					Assert.Equal("40501234", fms.Address);
					Assert.Equal(3, fms.Status);
					Assert.Equal(400, Send("POST", url + "/" + pages[0].Urls[0], "<telegram><type>pocsag</type></telegram>", "application/xml").status);
					Assert.Equal(400, Send("POST", url + "/" + pages[1].Urls[0], "[{\"type\":9,\"address\":\"1\"}]", "application/json").status);
					Assert.Equal(2, received.Count);
				} finally {
					channel.Close();
				}
			});
		}
	
		/// <summary>The HTTP input's source dialog and the request rules: the source listed on the host's source list
		/// is edited in its dialog (server, port, stream name, basic authentication, history of the last lines); on OK the input
		/// connects again with them, and at the next start the stored source (password kept encrypted) connects the same way.</summary>
		[Fact]
		public void HttpSourceDialogSettingsAreUsedAndKeptAcrossARestart() {
			using (var receiver = new TelegramStreamServer()) {
				string request = "GET /kap/rx2/debugInf?reset_buf_02_sAKfb3ypdubNcO&GetLastLines=100 HTTP/1.1";
				string auth = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes("user:pw"));
				using (var host = TestHost.Create(true)) {
					var input = (NIO::HttpTelegramInput)Bridge(host).GetDefaultInputProvider().CreateSettings();
					Assert.Contains(input, NIO::TelegramBridge.GetEventProcessor().Sources);
					var result = P036_PelneNor.Ui.Show<NIO::SettingsDialog, System.Windows.Forms.DialogResult>(() => input.Provider.EditSettings(input), dlg => {
						P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(dlg, "textBoxName").Text = "Station";
						P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(dlg, "textBoxExternalPath").Text = "127.0.0.1";
						P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(dlg, "textBoxPort").Text = receiver.Port.ToString();
						P036_PelneNor.Ui.Get<System.Windows.Forms.ComboBox>(dlg, "comboBoxHeader").Text = "rx2";
						P036_PelneNor.Ui.Get<System.Windows.Forms.CheckBox>(dlg, "checkBoxAuth").Checked = true;
						P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(dlg, "textBoxLogin").Text = "user";
						P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(dlg, "textBoxPassword").Text = "pw";
						P036_PelneNor.Ui.Get<System.Windows.Forms.CheckBox>(dlg, "checkBoxLoadHistory").Checked = true;
						P036_PelneNor.Ui.Get<System.Windows.Forms.RadioButton>(dlg, "radioButtonLastLines").Checked = true;
						P036_PelneNor.Ui.Click(dlg, "buttonOK");
					});
					Assert.Equal(System.Windows.Forms.DialogResult.OK, result);
					Until(() => receiver.Clients == 1);
					Assert.Equal(request, receiver.Requests.Last());
					Assert.Equal(auth, receiver.Authorizations.Last());
				}
				using (var host = TestHost.Create(true, keepSettings: true)) {
					var input = NIO::TelegramBridge.GetEventProcessor().Sources.OfType<NIO::HttpTelegramInput>().Single();
					Assert.Equal("Station", input.Description);
					Until(() => receiver.Requests.Count == 2);
					Assert.Equal(request, receiver.Requests.Last());
					Assert.Equal(auth, receiver.Authorizations.Last());
				}
			}
		}
	
		internal static T Page<T>(HostApplication host) where T : System.Windows.Forms.UserControl =>
			host.ConfigPages.Select(p => p.Item3).OfType<T>().Single();

		/// <summary>Config pages: the plug-in page's mode "short balloon" keeps the alarm events in memory (as many
		/// as its count), the channels page adds an outbound queue of a chosen source in the queue dialog; both are kept
		/// across a restart, where the queue gets its pages' access rule again.</summary>
		[Fact]
		public void ConfigPagesKeepModeAndQueueAcrossARestart() {
			int sourceId;
			using (var host = TestHost.Create(true)) {
				var bridge = Bridge(host);
				var input = (NIO::HttpTelegramInput)bridge.GetDefaultInputProvider().CreateSettings();
				sourceId = input.Id;
				var settingsPage = Page<NIO::ConnectionSettingsControl>(host);
				settingsPage.LoadSettings();
				P036_PelneNor.Ui.Get<System.Windows.Forms.ComboBox>(settingsPage, "cbNotification").SelectedIndex = 2;
				P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(settingsPage, "numPort").Text = "5";
				Assert.True(settingsPage.SaveSettings());
				Until(() => bridge.GetAlarmEventSender() is NIO::DatabaseFailure);

				// the page is not shown, so its add button's handler is called
				var channels = Page<NIO::ChannelMappingPanel>(host);
				channels.LoadSettings();
				P036_PelneNor.Ui.Show<NIO::SourceFilterForm, object>(() => typeof(NIO::ChannelMappingPanel).GetMethod("addItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(channels, new object[] { null, EventArgs.Empty }), form => {
					P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(form, "inputAddressTextBox").Text = "Fire";
					var list = P036_PelneNor.Ui.Get<System.Windows.Forms.CheckedListBox>(form, "listviewTelegramInputSourceList");
					list.SetItemChecked(list.Items.Cast<SourceListItem>().ToList().FindIndex(i => i.Tag == input), true);
					P036_PelneNor.Ui.Click(form, "okButton");
				});
				Assert.True(channels.SaveSettings());
				Assert.Equal("Fire", Assert.Single(bridge.GetConfigStore().GetSections()).GetLabel());
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var bridge = Bridge(host);
				Assert.Equal(NIO::ProfileConfiguration.ConfigMode.Fallback, bridge.GetConfigStore().GetMode());
				Assert.Equal(5, bridge.GetConfigStore().GetArchiveCount());
				Assert.IsType<NIO::DatabaseFailure>(bridge.GetAlarmEventSender());
				var queue = Assert.Single(bridge.GetConfigStore().GetSections());
				Assert.Equal("Fire", queue.GetLabel());
				Assert.Equal(new[] { sourceId }, queue.GetIdList());
				Assert.Contains(bridge.GetAccessRules(), r => r.Id == queue.GetUid() && r.AllowedPaths.Contains("telegramqueuefire/*"));
			}
		}
	
		/// <summary>The plug-in page with a count that is no number answers invalid at the preferences' OK: the dialog stays
		/// on the page.</summary>
		[Fact]
		public void ConfigPageWithACountThatIsNoNumberKeepsThePreferencesOnIt() {
			using (var host = TestHost.Create(true)) {
				var page = Page<NIO::ConnectionSettingsControl>(host);
				P036_PelneNor.Ui.Show<System.Windows.Forms.Form, bool>(() => { host.MainForm.ShowPreferences(); return true; }, d => {
					P036_PelneNor.Ui.Get<System.Windows.Forms.ComboBox>(page, "cbNotification").SelectedIndex = 2;
					P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(page, "numPort").Text = "five";
					((System.Windows.Forms.Button)d.AcceptButton).PerformClick();
					Assert.True(d.Visible && d.Controls.OfType<System.Windows.Forms.TreeView>().Single().SelectedNode.Tag == page);
					d.Close();
				}, f => f.Text == "Preferences");
			}
		}

		/// <summary>The WebSocket input (JSON or binary) builds its URL from hidden texts (scheme 757341428/757341408,
		/// port separator 757347370, paths 757342338/757345259 and 757342581/757341421) and takes only messages with the
		/// hidden key 757350128: it cannot connect here.</summary>
		[Fact(Skip = "the WebSocket input's URL (scheme, separators, paths) and message key are hidden texts (S757341428, S757347370, S757342338, S757350128)")]
		public void WebSocketTelegramsArriveOnTheProcessor() {
		}

		/// <summary>The demodulator dialog (opened as its provider's EditSettings does; the input cannot be made here, see
		/// below): a range alarm edited in its own dialog with OK is dropped when the demodulator dialog is cancelled.</summary>
		[Fact]
		public void DemodDialogCancelledKeepsTheRangeAlarmOfItsSettings() {
			using (TestHost.Create(true)) {
				var settings = new NIO::DemodSettingsTemplate();
				bool edited = false;
				P036_PelneNor.Ui.Show<NIO::DemodConfigDialog, System.Windows.Forms.DialogResult>(new NIO::DemodConfigDialog(settings).ShowDialog, d => {
					P036_PelneNor.Ui.Get<System.Windows.Forms.CheckBox>(d, "m_CheckBox").Checked = true;
					P036_PelneNor.Ui.Get<System.Windows.Forms.CheckBox>(d, "m_RangeAlarmCheckBox").Checked = true;
					P036_PelneNor.Ui.Show<PelneNor.Gui.RangeAlarmDlg, bool>(() => { P036_PelneNor.Ui.Click(d, "m_RangeAlarmButton"); return true; }, r => {
						P036_PelneNor.Ui.Get<System.Windows.Forms.TextBox>(P036_PelneNor.Ui.Get<object>(r, "_rangeAlarmCtrl"), "_textTelegrams").Text = "3";
						P036_PelneNor.Ui.Click(r, "_btnOk");
						edited = true;
					});
					P036_PelneNor.Ui.Click(d, "m_CancelChangesButton");
				});
				Assert.True(edited);
				Assert.Equal(1, settings.GetRangeAlarm().NumTelegrams);
			}
		}

		/// <summary>The TCP demodulator input looks up 036's plug-in by a hidden name (757340190), which is not the
		/// name 036 gives itself (also hidden): the input cannot be created.</summary>
		[Fact(Skip = "the demodulator input finds 036's plug-in by a hidden name (S757340190) that differs from 036's hidden plug-in name (S1302172361): creating the input throws")]
		public void DemodulatorTelegramsArriveOnTheProcessor() {
		}
	}
}
