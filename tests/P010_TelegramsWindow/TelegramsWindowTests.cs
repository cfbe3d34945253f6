extern alias TW;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using Tests.P028_TelegramsEvents;
using AddTelegramDescriptions;
using TelegramFilter.Filter;
using HttpServer;
using Tests.P003_HttpServer;
using Xunit;

namespace Tests.P010_TelegramsWindow {
	public class TelegramsWindowTests {
		private static TW::TelegramsForm[] Windows() => TW::TelegramsPlugin.GetInstance().GetWindows();

		/// <summary>Opens a new window as the menu item does, without its settings dialog (which a restored window skips too).</summary>
		private static TW::TelegramsForm Open(Action<TW::MainFormConfiguration> setUp = null) {
			var plugin = TW::TelegramsPlugin.GetInstance();
			TW::MainFormConfiguration configuration = plugin.GetConfigStorage().AddSection();
			configuration.SetPageNumbers(new[] { 0 }); // the sources it shows: the one the test's telegrams come from
			setUp?.Invoke(configuration);
			return (TW::TelegramsForm)typeof(TW::TelegramsPlugin).GetMethod("AddNewWindow", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(plugin, new object[] { configuration, false });
		}

		/// <summary>Clicks the plug-in's menu item; the new window opens its settings dialog, which is confirmed with OK.</summary>
		private static TW::TelegramsForm OpenFromMenu(StandInHost.HostApplication host) {
			ToolStripItem item = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripItem>())
				.Single(i => i.Text == "S-2076579342");
			Tests.P036_PelneNor.Ui.Show<Form, bool>(() => { item.PerformClick(); return true; }, dlg => {
				dlg.GetType().GetMethod("OkButtonClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { null, EventArgs.Empty });
			}, f => f.GetType().Name == "FilterPreferencesDialog");
			return Windows().Single();
		}

		private static void Raise(StandInHost.HostApplication host, ITelegram telegram) =>
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));

		[Fact]
		public void ATelegramRaisedOnTheProcessorAppearsInAWindowOpenedFromTheMenuWhichIsThereAfterARestart() {
			using (var host = TestHost.Create(true)) {
				host.GetMainFrm().Show();
				TW::TelegramsForm window = OpenFromMenu(host);
				window.GetFormConfiguration().SetPageNumbers(new[] { 0 }); // the sources it shows: the one the test's telegrams come from
				Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "fire", "a", 0u, 0, null));
				Assert.True(Alarms.Until(() => window.GetTelegramList().GetCount() == 1));
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				host.GetMainFrm().Show();
				Assert.True(Alarms.Until(() => Windows().Length == 1));
			}
		}
	
		[Fact]
		public void AWindowsFilterHidesTheTelegramsItDoesNotMatch() {
			using (var host = TestHost.Create(true)) {
				// filters read 032's description slot, which 032 cannot register here (README): registered as its start would
				AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(TelegramExtensionManager.GetInstance().Add(new DescriptionExtensionProvider()));
				try {
					host.GetMainFrm().Show();
					TW::TelegramsForm window = Open(c => c.GetPrimaryFilters().Add(new PocsagFilterItem(true, "^77", null, null, null)));
					Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "hidden", "a", 0u, 0, null));
					Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), "7712345", "shown", "a", 0u, 0, null));
					Assert.True(Alarms.Until(() => window.GetTelegramList().GetCount() == 1));
					Assert.Equal("7712345", window.GetTelegramList()[0].GetTelegram().Address);
				} finally {
					AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(-1);
				}
			}
		}
	
		[Fact]
		public void AShownTelegramIsReportedAsProcessedAndFlaggedForThePopupsWhereTheWindowAsksForThem() {
			using (var host = TestHost.Create(true)) {
				host.GetMainFrm().Show();
				TW::TelegramsForm window = Open(c => c.SetPrintHeader(true)); // the popup option (read by 034 through the flag)
				ITelegram processed = null;
				TW::TelegramsPlugin.GetInstance().GetEventProcessor().TelegramProcessedEvent += (s, e) => processed = e.Telegram;
				var telegram = new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "fire", "a", 0u, 0, null);
				Raise(host, telegram);
				Assert.Same(telegram, processed);
				Assert.True(telegram.IsFlagSet(0x20000000u));
				Assert.Same(TW::TelegramsPlugin.GetInstance().GetEventProcessor(), host.GetEventProcessor<ITelegramProcessedEventProcessor>(null));
			}
		}
	
		[Fact]
		public void AWindowsWebSocketStreamSendsANewTelegram() {
			using (var host = TestHost.Create(true)) {
				host.GetMainFrm().Show();
				TW::TelegramsForm window = Open();
				var plugin = HttpServerPlugin.GetInstance();
				var server = (EmbeddedWebHost)plugin.PublicWebserver;
				server.SetAuthenticationEnabled(false);
				var lookup = (AccountLookupHandler)typeof(ServerController).GetMethod("_AuthEvalFunc", BindingFlags.NonPublic | BindingFlags.Instance)
					.CreateDelegate(typeof(AccountLookupHandler), plugin.Controller);
				int port = HttpServerTests.FreePort();
				server.Listen("http://127.0.0.1:" + port + "/", port, lookup);
				HttpServerTests.Until(() => server.GetIsRunning());
				var received = new ConcurrentQueue<string>();
				try {
					string url = "ws://127.0.0.1:" + port + "/BosMon/Telegrams/" + window.GetFormConfiguration().WindowTitle.Trim() + "/ws";
					using (var ws = new WebSocketSharp.WebSocket(url)) {
						ws.OnMessage += (s, e) => received.Enqueue(e.Data);
						var connect = Task.Run(() => ws.Connect());
						Assert.True(Alarms.Until(() => connect.IsCompleted && received.Count > 0)); // the live marker after the (empty) replay
						Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), "7712345", "fire", "a", 0u, 0, null));
						Assert.True(Alarms.Until(() => received.Any(m => m.Contains("7712345"))));
					}
				} finally {
					server.StopListen();
					HttpServerTests.Pump();
				}
			}
		}
	}
}
