using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Telegrams;
using PelneNor;
using Xunit;

namespace Tests.P036_PelneNor {
	public class SourceDialogTests {
		/// <summary>Each provider on the host's source list creates its source and edits it in its dialog.</summary>
		[Fact]
		public void ProvidersOnTheSourceListCreateAndEditTheirSourcesInTheirDialogs() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var input = new DecodingTests.TestWaveSource();
				c.GetWaveEventProcessor().Register(input);
				ITelegramInputProvider[] list = c.GetTelegramEventProcessor().Provider.ToArray();

				var zp = list.OfType<TelegramInputProviderPrimary>().Single();
				var zvei = (ZveiReceiver)zp.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<WaveSourceDialog, DialogResult>(() => zp.EditSettings(zvei), d => {
					Ui.Get<ComboBox>(d, "comboSource").SelectedIndex = 0;
					((Button)d.AcceptButton).PerformClick();
				}));
				Assert.Equal(input.Id, zvei.GetDuration());

				var fp = list.OfType<TelegramInputProviderSecondary>().Single();
				var fms = (ChannelSettings)fp.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<DeviceSelectionDialog, DialogResult>(() => fp.EditSettings(fms), d => {
					Ui.Get<ComboBox>(d, "comboBox1").SelectedIndex = 0;
					Ui.Get<CheckBox>(d, "checkBox1").Checked = true;
					Ui.Click(d, "button_ok");
				}));
				Assert.Equal(input.Id, fms.GetDuration());
				Assert.True(fms.GetSecondaryEnabled());

				var pp = list.OfType<SerialInputProvider>().Single();
				var pocsag = (PocsagWaveDecoder)pp.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<WaveSourceSettingsDialog, DialogResult>(() => pp.EditSettings(pocsag), d => {
					Ui.Get<ComboBox>(d, "cboWaveSource").SelectedIndex = 0;
					Ui.Get<ComboBox>(d, "cboBaudRate").SelectedIndex = 1;
					Ui.Click(d, "btnOk");
				}));
				Assert.Equal(PocsagWaveDecoder.BaudRate.Baud1200, pocsag.GetBaudRate());

				var sp = list.OfType<TelegramInputSettingsProvider>().Single();
				var custom = (ProviderSettings)sp.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<TelegramSourceDialog, DialogResult>(() => sp.EditSettings(custom), d => {
					Ui.Get<TextBox>(d, "textName").Text = "custom";
					((Button)d.AcceptButton).PerformClick();
				}));
				Assert.Equal("custom", custom.GetSourceName());

				var gp = list.OfType<PocsagInputProvider>().Single();
				var group = (GroupedTelegramSource)gp.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<TelegramSourceDialog2, DialogResult>(() => gp.EditSettings(group), d => {
					Ui.Get<TextBox>(d, "nameBox").Text = "group";
					Ui.Show<SourceSelectionDialog, bool>(() => { Ui.Click(d, "newButton"); return true; }, s => {
						var devices = Ui.Get<ComboBox>(s, "cboDevice");
						devices.SelectedIndex = devices.Items.Cast<TextHolder>().ToList().FindIndex(h => h.Tag == pocsag);
						Ui.Click(s, "cmdOK");
					});
					Ui.Click(d, "buttonOK");
				}));
				Assert.Equal("group", group.GetSourceName());
				Assert.Equal(pocsag.Id, group.GetSourceSlots().Single().GetSourceId());

				// the decoder runs with the dialog's settings: a message at 1200 Bd
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.Pocsag(pcm, 1200, 1234567, 3, "Hello");
				DecodingTests.Feed(c.GetWaveEventProcessor(), input, pcm);
				Assert.Contains(received, t => t is PocsagTelegram && t.Address == "1234567" && t.SourceId == pocsag.Id);
				gp.DeleteSettings(group);
			}
		}
	}
}
