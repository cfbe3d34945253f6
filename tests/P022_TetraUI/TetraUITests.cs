extern alias MW;
extern alias TU;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using HttpServer;
using StandInHost;
using TetraInput;
using Tests.P007_TetraInput;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P022_TetraUI {
	/// <summary>The TETRA windows and dialogs as the program joins them: the plug-in loaded by the host, 007's source
	/// connected to the radio stand-in past its hidden connection texts (<see cref="Tetra.Connect"/>).</summary>
	public class TetraUITests {
		private const string Calls = "blocked: calls reach the windows only through 007's call tracking, whose reports (TX grant and the like) "
			+ "are parsed under hidden texts (e.g. 444647647, separator 444649922), so no call comes from the radio";

		private static TetraInputPlugin Input(HostApplication host) => host.Plugins.OfType<TetraInputPlugin>().Single();

		/// <summary>The open windows of that type (MDI children of the main window, or free).</summary>
		private static int Open<T>(HostApplication host) => host.MainForm.MdiChildren.OfType<T>().Concat(Application.OpenForms.OfType<T>()).Distinct().Count();

		/// <summary>The three menu items open the call, log and groups windows (each first with its settings dialog);
		/// a restart of the program restores them from the plug-in's settings.</summary>
		[Fact]
		public void WindowsOpenedFromTheMenuAreRestoredAfterRestart() {
			using (var host = TestHost.Create(true)) {
				var items = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Menu 4").DropDownItems.OfType<ToolStripMenuItem>().ToList();
				Assert.Equal(3, items.Count);
				foreach (var item in items) {
					Ui.Show<Form, int>(() => { item.PerformClick(); return 0; }, d => d.Close(), f => f.Modal);
				}
				Assert.Equal(1, Open<TU::TalkingInfoForm>(host));
				Assert.Equal(1, Open<TU::TelegramLogForm>(host));
				Assert.Equal(1, Open<TU::TetraGroupsForm>(host));
			}
			using (var host = TestHost.Create(true, true)) {
				Assert.Equal(1, Open<TU::TalkingInfoForm>(host));
				Assert.Equal(1, Open<TU::TelegramLogForm>(host));
				Assert.Equal(1, Open<TU::TetraGroupsForm>(host));
			}
		}

		/// <summary>A click on the source's status icon opens the device popup with the radio's data; its send button
		/// opens the send dialog, where an SDS typed to an ISSI reaches the radio, its groups button the group selection; a
		/// second click closes the popup.</summary>
		[Fact]
		public void StatusIconOpensTheDevicePopupWhoseSendDialogSendsATypedSds() {
			using (var host = TestHost.Create(true))
			using (var radio = Tetra.Radio())
			using (var source = Tetra.Connect(Input(host), radio)) {
				var icon = Ui.Get<ToolStripStatusLabel>(source, "statusLabel");
				icon.PerformClick();
				var popup = Application.OpenForms.OfType<TU::DeviceInfoForm>().Single();
				var rows = Ui.Get<ListView>(popup, "m_ListView").Items;
				Assert.Equal("Sepura", rows[0].SubItems[1].Text);
				Assert.Equal("SRG3900", rows[1].SubItems[1].Text);
				Ui.Show<TU::SendSdsDlg, int>(() => { Ui.Click(popup, "m_ShowSendSdsDlg"); return 0; }, d => {
					d.RecipientsBox.Text = "1234567";
					d.MessageText.Text = "Hallo";
					d.MessageTypeCombo.SelectedIndex = 0; // a simple text: a text with transport layer waits for the radio's report, which is blocked (007)
					d.SendButton.PerformClick();
					Assert.True(Alarms.Until(() => !d.Visible, 20), string.Join(" | ", radio.Commands));
				});
				Assert.Contains(radio.Commands, c => c.StartsWith("AT+CMGS=01234567,"));
				Assert.EndsWith("48616C6C6F", radio.SdsData.Single());
				Ui.Show<TU::GroupSelectionForm, int>(() => { Ui.Click(popup, "m_ShowCommunicationDialogButton"); return 0; }, d => d.Close());
				icon.PerformClick();
				Assert.Empty(Application.OpenForms.OfType<TU::DeviceInfoForm>());
			}
		}

		/// <summary>The simple send dialog (used by other windows with their recipients) sends the typed text through the
		/// chosen radio to the given ISSI.</summary>
		[Fact]
		public void SimpleSendDialogSendsToTheGivenIssi() {
			using (var host = TestHost.Create(true))
			using (var radio = Tetra.Radio())
			using (var source = Tetra.Connect(Input(host), radio)) {
				// the licence limit keeps the source out of the plug-in's list of ports; the test adds it there
				var session = Input(host).Session;
				((System.Collections.Generic.List<TetraSource>)typeof(TetraInputSession).GetField("_sources", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session)).Add(source);
				using (var dlg = new TU::TetraUI.Gui.SimpleSendSdsDlg(new[] { "7654321" })) {
					Ui.Show<TU::TetraUI.Gui.SimpleSendSdsDlg, DialogResult>(() => dlg.ShowDialog(), d => {
						Ui.Get<ComboBox>(d, "_messageTypeCombo").SelectedIndex = 0; // a simple text (see above)
						Ui.Get<TextBox>(d, "_textBox").Text = "Hallo";
						Ui.Get<Button>(d, "_sendButton").PerformClick();
						Assert.True(Alarms.Until(() => !d.Visible, 20), string.Join(" | ", radio.Commands));
					});
				}
				Assert.Contains(radio.Commands, c => c.StartsWith("AT+CMGS=07654321,"));
			}
		}

		/// <summary>A template added on the SDS templates page is stored in the TETRA plug-in's templates and is there
		/// after a restart.</summary>
		[Fact]
		public void TemplateAddedOnThePageIsKeptAcrossRestart() {
			using (var host = TestHost.Create(true)) {
				var page = (TU::SdsTemplatesControl)host.ConfigPages.Single(p => p.Item3 is TU::SdsTemplatesControl).Item3;
				using (var form = new Form()) {
					form.Controls.Add(page);
					form.Show();
					page.LoadSettings();
					Ui.Show<TU::SdsTemplateForm, int>(() => { Ui.Click(page, "buttonAddSdsTemplate"); return 0; }, d => {
						Ui.Get<TextBox>(d, "shortDescriptionTextBox").Text = "Alarm";
						Ui.Get<TextBox>(d, "messageTextBox").Text = "Bitte melden";
						Ui.Click(d, "okButton");
					});
					Assert.Equal("Alarm", Ui.Get<ListView>(page, "listSdsTemplates").Items.Cast<ListViewItem>().Single().SubItems[1].Text);
					form.Controls.Remove(page);
				}
			}
			using (var host = TestHost.Create(true, true)) {
				var template = TetraInputPlugin.SdsTemplates.Single();
				Assert.Equal("Alarm", template.ShortDescription);
				Assert.Equal("Bitte melden", template.Text);
			}
		}

		/// <summary>A template edited on the SDS templates page (its dialog's OK) keeps the change after a restart.</summary>
		[Fact]
		public void TemplateEditedOnThePageKeepsTheChangeAcrossRestart() {
			using (var host = TestHost.Create(true)) {
				TetraInputPlugin.SdsTemplates.Add(new TetraInput.Models.SdsTemplate { ShortDescription = "Alarm", Text = "Bitte melden" });
				var page = (TU::SdsTemplatesControl)host.ConfigPages.Single(p => p.Item3 is TU::SdsTemplatesControl).Item3;
				using (var form = new Form()) {
					form.Controls.Add(page);
					form.Show();
					page.LoadSettings();
					Ui.Get<ListView>(page, "listSdsTemplates").Items[0].Selected = true;
					Ui.Show<TU::SdsTemplateForm, int>(() => { Ui.Click(page, "buttonEditSdsTemplate"); return 0; }, d => {
						Ui.Get<TextBox>(d, "messageTextBox").Text = "Sofort melden";
						Ui.Click(d, "okButton");
					});
					form.Controls.Remove(page);
				}
			}
			using (var host = TestHost.Create(true, true)) {
				Assert.Equal("Sofort melden", TetraInputPlugin.SdsTemplates.Single().Text);
			}
		}

		/// <summary>The plug-in's web controller (a module under its hidden route's stand-in), on a loopback server, serves the
		/// map page that the cell monitor adds to it (the monitor is left out: nothing opens it).</summary>
		[Fact]
		public void WebControllerServesTheCellMonitorsMapPage() {
			using (var host = TestHost.Create(true))
			using (var map = new MW::MiscWindows.Gui.MapsControl()) {
				var plugin = host.Plugins.OfType<TU::TetraUI.TetraUIPlugin>().Single();
				var handler = ((TU::PluginHost)typeof(TU::TetraUI.TetraUIPlugin).GetField("ui", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin)).GetLayoutStore();
				Assert.Equal("s831890812", handler.ModuleName);
				var server = (WebHost)HttpServerPlugin.GetInstance().PrivateWebserver;
				int port = Tests.P003_HttpServer.HttpServerTests.FreePort();
				server.Start("http://127.0.0.1:" + port + "/", port);
				handler.Register(server);
				// as the monitor registers it: its hidden path prefix and the window title; 003 dispatches by the first segment
				string path = "/" + TU::StringTable.Get(831894143) + "Cells/";
				server.RegisterHttpHandler(path.Trim('/').ToLower(), server.GetHttpHandlers()["s831890812"].Handler);
				map.RegisterAtHttpServer(handler, path);
				string page = "http://127.0.0.1:" + port + path + "iframe_content.html";
				using (var client = new WebClient()) {
					// the server starts listening on a task of its own
					Tests.P003_HttpServer.HttpServerTests.Until(() => { try { client.DownloadString(page); return true; } catch (WebException) { return false; } });
					Assert.Contains("<iframe id=\"map\"", client.DownloadString(page));
				}
				handler.Unregister();
			}
		}

		[Fact(Skip = Calls)]
		public void CallWindowShowsTheCurrentCall() { }

		[Fact(Skip = Calls)]
		public void CallLogListsEndedCallsAndResendsAnSds() { }

		[Fact(Skip = "blocked: the group select command is a hidden text (007: 444651823, 444650334), so the radio cannot switch groups")]
		public void GroupSwitchedInTheGroupsWindowIsSentAndConfirmed() { }
	}
}
