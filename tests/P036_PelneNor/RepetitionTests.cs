using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using PelneNor;
using PelneNor.RepeatitionHandling;
using Xunit;

namespace Tests.P036_PelneNor {
	/// <summary>The POCSAG repetition filter (PocsagRepeatFilter); a repetition carries the program's repeat bit 1.</summary>
	public class RepetitionTests {
		private const uint Good = 0x100000u, Bad = 0x200000u;

		[Fact]
		public void ModeChosenOnTheConfigPageMarksRepeatedRicsOfTheDecoder() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				Ui.Show<Form, bool>(() => { host.MainForm.ShowPreferences(); return true; }, d => {
					TreeView tree = d.Controls.OfType<TreeView>().Single();
					var page = host.ConfigPages.Select(p => p.Item3).OfType<RepetitionPreferencesControl>().Single();
					tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.Tag == page);
					Ui.Get<ComboBox>(page, "cmbRepetitionMode").SelectedIndex = 2;
					((Button)d.AcceptButton).PerformClick();
				}, f => f.Text == "Preferences");
				Assert.Equal(REPEATITION_MODE.RicEqual, c.GetSourceRegistry().GetRepetitionMode());

				var input = new DecodingTests.TestWaveSource();
				c.GetWaveEventProcessor().Register(input);
				var pocsag = (PocsagWaveDecoder)c.GetSerialProvider().CreateSettings();
				pocsag.SetDuration(input.Id);
				pocsag.SetBaudRate(PocsagWaveDecoder.BaudRate.Baud512);
				c.RefreshSources();
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.Pocsag(pcm, 512, 1234567, 3, "Fire");
				Pcm.Pocsag(pcm, 512, 1234567, 3, "Smoke");
				DecodingTests.Feed(c.GetWaveEventProcessor(), input, pcm);
				Assert.Equal(new[] { "Fire", "Smoke" }, received.OfType<PocsagTelegram>().Select(t => t.Message));
				Assert.Equal(new[] { false, true }, received.Select(t => t.IsFlagSet(1u)));
			}
		}

		private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) {
			foreach (TreeNode n in nodes) { yield return n; foreach (TreeNode m in Nodes(n.Nodes)) yield return m; }
		}

		private sealed class Filter {
			public long Now;
			public readonly PocsagRepeatFilter Handler;
			public readonly List<PocsagTelegram> Out = new List<PocsagTelegram>();
			public Filter(REPEATITION_MODE mode) {
				Handler = new PocsagRepeatFilter(mode, 5000, new BackgroundWorker(false), () => Now);
				Handler.TelegramEvent += (s, e) => Out.Add((PocsagTelegram)e.Telegram);
			}
			public void Add(string message, uint flags = Good, string func = "a", string ric = "1234567") { Handler.AddTelegram(new PocsagTelegram(1, ric, message, func, flags, 1, null)); }
			public string[] Repeats() { return Out.Select(t => t.Message + (t.IsFlagSet(1u) ? "+" : "")).ToArray(); }
		}

		[Fact]
		public void RicModesMarkRepeatsOfOneRicAndFunctionWithinTheTimeout() {
			var equal = new Filter(REPEATITION_MODE.RicEqual);
			var prefix = new Filter(REPEATITION_MODE.RicEqualMessageLessOrEqual);
			foreach (var f in new[] { equal, prefix }) {
				f.Add("FIRE AT X");
				f.Add("FIRE");
				f.Add("SMOKE");
				f.Add("SMOKE", func: "b");
				f.Add("SMOKE", ric: "7654321");
				f.Now += 5000 * 10000L;
				f.Add("SMOKE");
			}
			Assert.Equal(new[] { "FIRE AT X", "FIRE+", "SMOKE+", "SMOKE", "SMOKE", "SMOKE" }, equal.Repeats());
			Assert.Equal(new[] { "FIRE AT X", "FIRE+", "SMOKE", "SMOKE", "SMOKE", "SMOKE" }, prefix.Repeats());
		}

		[Fact]
		public void BestTelegramHoldsFaultyTelegramsUntilTheTimeoutOrAGoodOneAndMarksAllButTheLongest() {
			var f = new Filter(REPEATITION_MODE.BestTelegram);
			f.Add("FIRE", Bad);
			f.Add("FIRE AT X", Bad);
			Assert.Empty(f.Out);
			f.Now += 5001 * 10000L;
			f.Handler.FlushExpired();
			Assert.Equal(new[] { "FIRE+", "FIRE AT X" }, f.Repeats());
			f.Out.Clear();
			f.Add("ALARM", Bad, ric: "7654321");
			f.Add("ALARM 2", Good, ric: "7654321");
			Assert.Equal(new[] { "ALARM 2", "ALARM+" }, f.Repeats());
		}
	}
}
