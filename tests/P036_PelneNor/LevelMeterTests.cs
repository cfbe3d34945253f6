using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelneNor;
using Xunit;

namespace Tests.P036_PelneNor {
	public class LevelMeterTests {
		/// <summary>A level meter added through the plug-in's visualisation handler shows the input's peak in the status bar.</summary>
		[Fact]
		public void LevelMeterInTheStatusBarShowsThePeakOfItsInput() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var input = new DecodingTests.TestWaveSource { Id = 10 };
				c.GetWaveEventProcessor().Register(input);
				PelneNorPlugin.GetInstance().GetVisualisationHandler().AddGaugeGraph(input.Id);
				var bar = host.MainForm.Status.Items.OfType<ToolStripProgressBar>().Single(b => (int)b.Tag == input.Id);
				Assert.Contains(host.MainForm.Status.Items.OfType<ToolStripStatusLabel>(), l => l.Text == input.Description);
				DecodingTests.Feed(c.GetWaveEventProcessor(), input, new List<short> { 100, 0, -12000, 0, 500, 0, 700, 0 });
				Assert.True(RangeAlarmTests.Until(() => bar.Value == 12000));
				PelneNorPlugin.GetInstance().GetVisualisationHandler().DeleteGaugeGraph(input.Id);
				Assert.DoesNotContain(bar, host.MainForm.Status.Items.Cast<ToolStripItem>());
			}
		}
	}
}
