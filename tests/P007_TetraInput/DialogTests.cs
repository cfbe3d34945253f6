using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using TetraInput;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P007_TetraInput {
	public class DialogTests {
		/// <summary>The source list's provider edits a source in its settings dialog, which refuses a connection text it
		/// cannot open and stores the rest (the serial prefix is a hidden text: "S444658286" stands for it).</summary>
		[Fact]
		public void SettingsDialogRefusesAnUnusableConnectionAndStoresTheSettings() {
			using (var host = TestHost.Create(false)) {
				var plugin = Tetra.StartPlugin(host);
				var provider = host.GetEventProcessor<ITelegramEventProcessor>(null).Provider.OfType<TelegramInputProvider>().Single();
				using (var source = new TetraSource(plugin.Session, new BosMonSettings())) {
					Assert.Equal(DialogResult.OK, Ui.Show<TetraSettingsForm, DialogResult>(() => provider.EditSettings(source), d => {
						Ui.Get<TextBox>(d, "tbSdsPrefix").Text = "SDS";
						Ui.Get<ComboBox>(d, "cbSerialPortName").Text = "COM3";
						Assert.Throws<BosMonFormatException>(() => Ui.Click(d, "btnApply"));
						Ui.Get<ComboBox>(d, "cbSerialPortName").Text = "S4446582863";
						Ui.Get<ComboBox>(d, "cbFrequency").SelectedIndex = (int)BosMonSettings.RadioBrand.SEPURA;
						Ui.Click(d, "btnApply");
					}));
					Assert.Equal("S4446582863", source.GetSettings().GetProfileName());
					Assert.Equal(BosMonSettings.RadioBrand.SEPURA, source.GetSettings().GetBrand());
				}
				plugin.StopPlugin();
			}
		}

		/// <summary>The monitor window and the communication dialog (its telegram box) send command lines to the radio; a click on the
		/// source's status-bar icon raises the plug-in's StatusIconClick with the port.</summary>
		[Fact]
		public void MonitorAndCommunicationDialogSendCommandsAndStatusIconClickNamesThePort() {
			using (var host = TestHost.Create(false))
			using (var radio = Tetra.Radio()) {
				var plugin = Tetra.StartPlugin(host);
				using (var source = Tetra.Connect(plugin, radio))
				using (var monitor = new TetraMonitorForm(source)) {
					monitor.Show();
					Ui.Get<TextBox>(monitor, "tbRawCommand").Text = "AT+CSQ?";
					Ui.Click(monitor, "bSendRaw");
					Assert.True(radio.WaitFor("AT+CSQ?"));
					Ui.Show<MessageForm, DialogResult>(() => TetraInputPlugin.ShowCommunicationDialog(source), d => {
						Ui.Get<TextBox>(d, "textBox_telegram").Text = "AT+CBC?";
						Ui.Click(d, "button_sendBosCommand");
						Assert.True(radio.WaitFor("AT+CBC?"));
						Ui.Click(d, "button_close");
					});

					ITetraPort clicked = null;
					System.EventHandler<StatusIconClickEventArgs> onClick = (s, e) => clicked = e.Port;
					TetraInputPlugin.StatusIconClick += onClick;
					Ui.Get<ToolStripStatusLabel>(source, "statusLabel").PerformClick();
					TetraInputPlugin.StatusIconClick -= onClick;
					Assert.Same(source, clicked);
					monitor.Close();
				}
				plugin.StopPlugin();
			}
		}
	}
}
