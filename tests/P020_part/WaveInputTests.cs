using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using PelneNor;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P020_part {
	public class WaveInputTests {
		private const string Device = "WAV file";

		/// <summary>Configures an input on the stand-in card in the program's settings (as a first run), then starts the program again with the WAV file in the card.</summary>
		private static StandInHost.HostApplication StartWith(List<short> pcm, FrequencyEntry entry) {
			using (var host = TestHost.Create(true)) {
				new WaveInputConfigurationStorage(host.Settings.GetSection("WaveInput")).AddProfile(entry);
			}
			Environment.SetEnvironmentVariable("WAVEIN_FILE", Sound.Wav(pcm));
			return TestHost.Create(true, keepSettings: true);
		}

		private static void Remove(StandInHost.HostApplication host, int id) {
			var storage = new WaveInputConfigurationStorage(host.Settings.GetSection("WaveInput"));
			foreach (FrequencyEntry e in storage.GetProfiles().Where(e => e.GetId() == id)) storage.RemoveProfile(e);
			Environment.SetEnvironmentVariable("WAVEIN_FILE", null);
		}

		[Fact]
		public void FmsTelegramInTheWavFileIsCapturedFromTheSoundCardAndDecoded() {
			var pcm = new List<short>();
			Pcm.Silence(pcm, 300);
			Pcm.Fms(pcm, 6, 2, 0x34, 0x1234, 3, 0);
			Pcm.Silence(pcm, 300);
			var entry = new FrequencyEntry(Guid.NewGuid(), ChannelKind.Right, Device, true);
			var received = new List<ITelegram>();
			using (var host = StartWith(pcm, entry)) {
				try {
					IWaveSource source = host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor").WaveSources.Single(s => s.Id == entry.GetId());
					Assert.Equal(SourceState.Running, source.SourceState);
					// an FMS decoder on the input; the input is restarted, so the card plays the file from its start
					var controller = WaveDemodController.GetInstance();
					((ChannelSettings)controller.GetWaveProvider().CreateSettings()).SetDuration(entry.GetId());
					controller.RefreshSources();
					controller.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
					source.SourceStop();
					Assert.Equal(SourceState.Stopped, source.SourceState);
					source.SourceStart();
					Assert.True(Sound.Until(() => { lock (received) return received.OfType<FmsTelegram>().Any(); }, 10000));
					lock (received) Assert.Equal(3, received.OfType<FmsTelegram>().Single().Status);
				} finally {
					Remove(host, entry.GetId());
				}
			}
		}

		[Fact]
		public void ConfigPageAddsAnInputWithChannelGaugeAndTimeoutAndKeepsItOnLaterSaves() {
			using (var host = TestHost.Create(true))
			using (var form = new Form()) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<FrequencyListPanel>().Single();
				form.Controls.Add(page);
				form.Show();
				page.LoadSettings();
				var timer = new Timer { Interval = 100 };
				timer.Tick += (s, e) => {
					ConfigDialog dialog = Application.OpenForms.OfType<ConfigDialog>().FirstOrDefault();
					if (dialog == null) return;
					timer.Stop();
					Assert.Contains(Device, ((ComboBox)dialog.Controls["comboDevice"]).Items.Cast<string>());
					((ComboBox)dialog.Controls["comboDevice"]).Text = Device;
					((ComboBox)dialog.Controls["comboChannel"]).SelectedItem = ChannelKind.Left;
					((CheckBox)dialog.Controls["checkGauge"]).Checked = true;
					((Button)dialog.Controls["buttonOk"]).PerformClick();
				};
				timer.Start();
				Ui.Get<Button>(page, "buttonAdd").PerformClick();
				Ui.Get<CheckBox>(page, "checkBoxIgnoreDevice").Checked = true;
				Ui.Get<TextBox>(page, "textBoxTimeout").Text = "5";
				Assert.True(page.SaveSettings());

				var storage = new WaveInputConfigurationStorage(host.Settings.GetSection("WaveInput"));
				FrequencyEntry entry = storage.GetProfiles().Single();
				try {
					Assert.Equal(Device, entry.GetName());
					Assert.Equal(ChannelKind.Left, entry.GetKind());
					Assert.True(entry.IsEnabled() && entry.IsVisible() && storage.IsEnabled());
					Assert.Equal(5000, storage.GetPollInterval());
					// saving rebuilt the tasks: the new input captures, with its gauge in the status bar
					IWaveSource source = host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor").WaveSources.Single(s => s.Id == entry.GetId());
					Assert.Equal(SourceState.Running, source.SourceState);
					Assert.Contains(host.MainForm.Status.Items.OfType<ToolStripProgressBar>(), b => (int)b.Tag == entry.GetId());
					// saving again while the page stays open keeps the input
					foreach (string timeout in new[] { "6", "7" }) {
						Ui.Get<TextBox>(page, "textBoxTimeout").Text = timeout;
						Assert.True(page.SaveSettings());
					}
					storage = new WaveInputConfigurationStorage(host.Settings.GetSection("WaveInput"));
					Assert.Equal(entry.GetId(), storage.GetProfiles().Single().GetId());
					Assert.Equal(7000, storage.GetPollInterval());
				} finally {
					Remove(host, entry.GetId());
				}
			}
		}

		[Fact]
		public void ConfigPageOpenedAndSavedUnchangedKeepsTheRunningTask() {
			var entry = new FrequencyEntry(Guid.NewGuid(), ChannelKind.Left, Device, true);
			using (var host = StartWith(new List<short>(), entry)) {
				try {
					var page = host.ConfigPages.Select(p => p.Item3).OfType<FrequencyListPanel>().Single();
					ScanItem task = Ui.Get<WaveInputManager>(page, "pluginRef").GetTasks().Single();
					page.LoadSettings();
					Assert.True(page.SaveSettings());
					Assert.Same(task, Ui.Get<WaveInputManager>(page, "pluginRef").GetTasks().Single());
				} finally {
					Remove(host, entry.GetId());
				}
			}
		}

		[Fact]
		public void ConfigPageSaveWithATimeoutThatIsNoNumberFailsAndKeepsTheInputRunning() {
			var entry = new FrequencyEntry(Guid.NewGuid(), ChannelKind.Left, Device, true);
			using (var host = StartWith(new List<short>(), entry)) {
				try {
					var page = host.ConfigPages.Select(p => p.Item3).OfType<FrequencyListPanel>().Single();
					page.LoadSettings();
					Ui.Get<TextBox>(page, "textBoxTimeout").Text = "x";
					Assert.False(Ui.Show<Form, bool>(() => page.SaveSettings(), box => box.Close(), box => box.GetType().Name.Contains("MessageBox")));
					var wave = host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor");
					Assert.Equal(SourceState.Running, wave.WaveSources.Single(s => s.Id == entry.GetId()).SourceState);
				} finally {
					Remove(host, entry.GetId());
				}
			}
		}

		[Fact]
		public void LeavingTheTimeoutBoxEmptyShowsTheErrorAndStoresNothing() {
			using (var host = TestHost.Create(true))
			using (var form = new Form()) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<FrequencyListPanel>().Single();
				form.Controls.Add(page);
				form.Show();
				page.LoadSettings();
				Ui.Get<TextBox>(page, "textBoxTimeout").Focus();
				Ui.Get<TextBox>(page, "textBoxTimeout").Text = "";
				Ui.Show<Form, bool>(() => Ui.Get<Control>(page, "deviceList").Focus(), box => box.Close(), box => box.GetType().Name.Contains("MessageBox"));
				Assert.Equal(30000, new WaveInputConfigurationStorage(host.Settings.GetSection("WaveInput")).GetPollInterval());
			}
		}

		[Fact]
		public void EachInputWithGaugeShowsItsLevelInTheStatusBar() {
			var pcm = new List<short>();
			Sound.Tone(pcm, 3000, 1000, 10000);
			var shown = new FrequencyEntry(Guid.NewGuid(), ChannelKind.LeftRight, Device, true);
			using (var host = StartWith(pcm, shown)) {
				try {
					ToolStripProgressBar bar = host.MainForm.Status.Items.OfType<ToolStripProgressBar>().Single(b => (int)b.Tag == shown.GetId());
					Assert.True(Sound.Until(() => bar.Value > 9000, 5000));
					Assert.True(bar.Value <= 10000);
				} finally {
					Remove(host, shown.GetId());
				}
			}
		}

		[Fact]
		public void DisabledInputIsNotCaptured() {
			var entry = new FrequencyEntry(Guid.NewGuid(), ChannelKind.Left, Device, false);
			using (var host = StartWith(new List<short>(), entry)) {
				try {
					var wave = host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor");
					int events = 0;
					wave.WaveEvent += (s, e) => { if (e.Source.Id == entry.GetId()) events++; };
					Assert.Equal(SourceState.Stopped, wave.WaveSources.Single(s => s.Id == entry.GetId()).SourceState);
					Sound.Until(() => false, 300);
					Assert.Equal(0, events);
				} finally {
					Remove(host, entry.GetId());
				}
			}
		}
	}
}
