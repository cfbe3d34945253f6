using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using Tests.P020_part;
using Xunit;
using Tests.P036_PelneNor;

namespace Tests.P037_WaveVisualisation {
	public class WaveVisualisationTests {
		private sealed class TestWaveSource : IWaveSource {
			public int Id => 3701;
			public string Description => "visualised input";
			public void SourceStart() { }
			public void SourceStop() { }
			public SourceState SourceState => SourceState.Running;
			public bool IsEnabled => true;
		}

		private static void Feed(IWaveEventProcessor wave, IWaveSource source, short level) {
			byte[] data = new byte[400];
			for (int i = 0; i < data.Length; i += 4) { data[i] = (byte)level; data[i + 1] = (byte)(level >> 8); }
			wave.NewEvent(source, new WaveEventArgs(source, new WavePacket(0, 22050, 16, 2, 0, data, data.Length)));
		}

		[Fact]
		public void ChosenSourceShowsItsLevelInTheStatusBarUntilDeselected() {
			using (var host = TestHost.Create(true))
			using (var form = new Form()) {
				var wave = host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor");
				var source = new TestWaveSource();
				wave.Register(source);
				var page = host.ConfigPages.Select(p => p.Item3).OfType<WaveSourcePickerControl>().Single();
				form.Controls.Add(page);
				form.Show();
				page.LoadSettings();
				var check = Ui.Get<CheckBox>(page, "enableWaveWindowCheckBox");
				try {
					Ui.Get<ListView>(page, "waveSourcesListView").Items.Cast<ListViewItem>().Single(i => i.Tag == source).Selected = true;
					Application.DoEvents();
					check.Checked = true;
					Assert.True(page.SaveSettings());

					ToolStripItemCollection items = host.MainForm.Status.Items;
					ToolStripItem label = items.OfType<ToolStripStatusLabel>().Single(l => l.Text == source.Description);
					var bar = (ToolStripProgressBar)items[items.IndexOf(label) + 1];
					Feed(wave, source, -12000);
					Assert.True(Sound.Until(() => bar.Value == 12000, 2000));
				} finally {
					check.Checked = false;
					Assert.True(page.SaveSettings());
				}
				Assert.DoesNotContain(host.MainForm.Status.Items.OfType<ToolStripStatusLabel>(), l => l.Text == source.Description);
			}
		}
	}
}
