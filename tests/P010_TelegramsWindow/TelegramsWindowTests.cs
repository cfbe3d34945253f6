extern alias TW;
extern alias TU;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Printing;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using Tests.P028_TelegramsEvents;
using AddTelegramDescriptions;
using TelegramFilter.Filter;
using HttpServer;
using Tests.P003_HttpServer;
using Tests.P036_PelneNor;
using Tests.P007_TetraInput;
using TetraInput;
using Xunit;

namespace Tests.P010_TelegramsWindow {
	public class TelegramsWindowTests {
		private static TW::TelegramsForm[] Windows() => TW::TelegramsPlugin.GetInstance().GetWindows();

		/// <summary>Opens a new window as the menu item does, without its settings dialog (which a restored window skips too).</summary>
		internal static TW::TelegramsForm Open(Action<TW::MainFormConfiguration> setUp = null) {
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

		/// <summary>Opens the row menu as a right click on the selected row does and clicks the item (Mono's PerformClick of a menu
		/// item raises only its own Click, not the menu's ItemClicked that a mouse click raises).</summary>
		private static void RowMenu(TW::TelegramsForm window, string item) {
			var menu = Ui.Get<ContextMenuStrip>(window, "contextMenuStrip");
			var clicked = Ui.Get<ToolStripMenuItem>(window, item);
			menu.Show(window, System.Drawing.Point.Empty);
			Assert.True(clicked.Available);
			typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(clicked) });
			menu.Close();
		}

		[Fact]
		public void ATelegramRaisedOnTheProcessorAppearsWithItsTimeInAWindowOpenedFromTheMenuWhichIsThereAfterARestart() {
			using (var host = TestHost.Create(true)) {
				host.GetMainFrm().Show();
				TW::TelegramsForm window = OpenFromMenu(host);
				window.GetFormConfiguration().SetPageNumbers(new[] { 0 }); // the sources it shows: the one the test's telegrams come from
				window.GetFormConfiguration().SetDateFormat("dd.MM.yyyy HH:mm:ss");
				long time = host.GetUniqueTimestamp();
				Raise(host, new PocsagTelegram(time, "1234567", "fire", "a", 0u, 0, null));
				Assert.True(Alarms.Until(() => window.GetTelegramList().GetCount() == 1));
				Assert.Equal(new DateTime(time).ToString("dd.MM.yyyy HH:mm:ss"), Ui.Get<DataGridView>(window, "telegramsDataGrid").Rows[0].Cells[1].Value); // the Timestamp column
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
	
		[Fact]
		public void TheRowMenusDetailsDialogEditsTheRowsDescriptionAndDeleteRemovesTheRow() {
			using (var host = TestHost.Create(true)) {
				// descriptions are 032's, which cannot start here (README): its slot registered, the description set as 032 would
				int slot = TelegramExtensionManager.GetInstance().Add(new DescriptionExtensionProvider());
				AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(slot);
				try {
					host.GetMainFrm().Show();
					TW::TelegramsForm window = Open();
					Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), "7654321", "other", "a", 0u, 0, null));
					var telegram = new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "fire", "a", 0u, 0, null);
					telegram.Extensions[slot] = new PocsagDescription(new PocsagAddressDescription("1234567a", null, "Engine 1", null), null);
					Raise(host, telegram);
					Assert.True(Alarms.Until(() => window.GetTelegramList().GetCount() == 2));
					var grid = Ui.Get<DataGridView>(window, "telegramsDataGrid");
					grid.ClearSelection();
					grid.Rows[0].Selected = true; // the newest
					Ui.Show<Form, bool>(() => { RowMenu(window, "openTelegramDetailsToolStripMenuItem"); return true; }, dlg => {
						Control editor = Ui.Get<Panel>(dlg, "pnDescription").Controls[0];
						Func<string, TextBox> box = name => (TextBox)editor.GetType().BaseType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
						Assert.Equal("Engine 1", box("shortDescrTBox").Text);
						box("shortDescrTBox").Text = "Engine 2";
						box("locationTBox").Text = "Main street";
						Ui.Click(dlg, "btnOk");
					}, f => f is TW::TelegramsWindow.Gui.TelegramDetailsDlg);
					Assert.Equal("Main street", grid.Rows[0].Cells[3].Value); // the address column shows the location, the status description column the short text
					Assert.Equal("Engine 2", grid.Rows[0].Cells[19].Value);
					RowMenu(window, "deleteSelectedTelegramToolStripMenuItem");
					Assert.Equal("7654321", window.GetTelegramList().Single().GetTelegram().Address);
				} finally {
					AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(-1);
				}
			}
		}

		[Fact]
		public void TheRowMenuSendsANonSdsRowsTextAsAnSdsThroughTheDefaultRadio() {
			using (var host = TestHost.Create(true))
			using (var radio = Tetra.Radio())
			using (var source = Tetra.Connect(host.Plugins.OfType<TetraInputPlugin>().Single(), radio)) {
				// the licence limit keeps the source out of the plug-in's ports (007); added there, and chosen as the default radio
				var session = host.Plugins.OfType<TetraInputPlugin>().Single().Session;
				((System.Collections.Generic.List<TetraSource>)typeof(TetraInputSession).GetField("_sources", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session)).Add(source);
				TetraInputPlugin.SdsDefaultPort = source;
				host.GetMainFrm().Show();
				TW::TelegramsForm window = Open();
				Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "Hallo", "a", 0u, 0, null));
				Assert.True(Alarms.Until(() => window.GetTelegramList().GetCount() == 1));
				Ui.Get<DataGridView>(window, "telegramsDataGrid").Rows[0].Selected = true;
				Ui.Show<TU::SendSdsDlg, bool>(() => { RowMenu(window, "sendSDStoTetraPortToolStripMenuItem"); return true; }, d => {
					Assert.Equal("Hallo", d.MessageText.Text);
					d.RecipientsBox.Text = "7654321";
					d.MessageTypeCombo.SelectedIndex = 0; // a simple text: a text with transport layer waits for the radio's report (blocked, 007)
					d.SendButton.PerformClick();
					Assert.True(Alarms.Until(() => !d.Visible, 20), string.Join(" | ", radio.Commands));
				});
				Assert.Contains(radio.Commands, c => c.StartsWith("AT+CMGS=07654321,"));
				Assert.EndsWith("48616C6C6F", radio.SdsData.Single());
			}
		}

		/// <summary>Needs a printer (Mono's preview stops without one): run.sh starts a private CUPS queue.</summary>
		[Fact]
		public void PrintFromTheFileMenuPreviewsTheSelectedRows() {
			using (var host = TestHost.Create(true)) {
				host.GetMainFrm().Show();
				TW::TelegramsForm window = Open();
				foreach (string address in new[] { "1111111", "2222222", "3333333" })
					Raise(host, new PocsagTelegram(host.GetUniqueTimestamp(), address, "fire", "a", 0u, 0, null));
				Assert.True(Alarms.Until(() => window.GetTelegramList().GetCount() == 3));
				var grid = Ui.Get<DataGridView>(window, "telegramsDataGrid");
				grid.ClearSelection();
				grid.Rows[0].Selected = grid.Rows[1].Selected = true; // neither one nor all rows: no question before printing
				window.Activate(); // its file menu merges into the host's
				ToolStripItem print = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == StandInHost.MainForm.FileMenu)
					.DropDownItems.OfType<ToolStripItem>().Single(i => i.Text == "Print");
				int pages = 0;
				Ui.Get<PrintDocument>(window, "printDoc").PrintPage += (s, e) => pages++;
				Ui.Show<PrintPreviewDialog, bool>(() => { print.PerformClick(); return true; }, preview => {
					Assert.True(Alarms.Until(() => pages > 0));
					preview.Close();
				});
				Assert.Equal(1, pages);
				Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().Name.Contains("MessageBox"));
			}
		}
	}
}
