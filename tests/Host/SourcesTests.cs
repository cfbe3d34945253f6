using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using PelneNor;
using StandInHost;
using Tests.P020_part;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.Host {
	public class SourcesTests {
		/// <summary>Opens File > Sources...; <paramref name="act"/> works on the dialog, which is closed after it.</summary>
		private static void OnSources(HostApplication host, Action<SourcesDialog> act) {
			Ui.Show<SourcesDialog, bool>(() => { host.MainForm.ShowSources(); return true; }, d => { act(d); d.Close(); });
		}

		private static string[] Listed(SourcesDialog d) {
			return d.Sources.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
		}

		[Fact]
		public void ZveiDecoderAddedOnTheSourceListIsKeptAcrossARestartAndDecodesTheSoundCardInput() {
			var entry = new FrequencyEntry(Guid.NewGuid(), ChannelKind.Right, "WAV file", true);
			var pcm = new List<short>();
			Pcm.Silence(pcm, 500);
			Pcm.ZveiSequence(pcm, "12345");
			Pcm.Silence(pcm, 300);
			using (var host = TestHost.Create(true)) {
				new WaveInputConfigurationStorage(host.Settings.GetSection("WaveInput")).AddProfile(entry);
			}
			string zvei = null;
			Environment.SetEnvironmentVariable("WAVEIN_FILE", Sound.Wav(pcm));
			try {
				using (var host = TestHost.Create(true, keepSettings: true)) {
					OnSources(host, d => {
						ListViewItem provider = d.Providers.Items.Cast<ListViewItem>().Single(i => i.Tag == WaveDemodController.GetInstance().GetNetworkProvider());
						zvei = provider.Text;
						provider.Selected = true;
						// a source whose settings are cancelled is not kept
						Ui.Show<WaveSourceDialog, bool>(() => { ((Button)d.Controls.Find("Add", true).Single()).PerformClick(); return true; }, w => ((Button)w.CancelButton).PerformClick());
						Assert.Empty(WaveDemodController.GetInstance().GetSourceRegistry().GetMainSections());
						Ui.Show<WaveSourceDialog, bool>(() => { ((Button)d.Controls.Find("Add", true).Single()).PerformClick(); return true; }, w => {
							ComboBox combo = Ui.Get<ComboBox>(w, "comboSource");
							combo.SelectedIndex = combo.Items.Cast<TextHolder>().ToList().FindIndex(h => ((IWaveSource)h.Tag).Id == entry.GetId());
							((Button)w.AcceptButton).PerformClick();
						});
						Assert.Equal(new[] { zvei }, Listed(d));
					});
				}
				using (var host = TestHost.Create(true, keepSettings: true)) {
					OnSources(host, d => Assert.Equal(new[] { zvei }, Listed(d)));
					var received = new List<ITelegram>();
					host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
					// the input starts again, so the card plays the file from its start
					IWaveSource input = host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor").WaveSources.Single(s => s.Id == entry.GetId());
					input.SourceStop();
					input.SourceStart();
					Assert.True(Sound.Until(() => { lock (received) return received.OfType<ZveiTelegram>().Any(t => t.Address == "12345"); }, 10000));
					OnSources(host, d => {
						d.Sources.Items[0].Selected = true;
						((Button)d.Controls.Find("Remove", true).Single()).PerformClick();
						Assert.Empty(Listed(d));
					});
				}
			} finally {
				Environment.SetEnvironmentVariable("WAVEIN_FILE", null);
			}
		}
	}
}
