using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Telegrams;
using PelneNor;
using PelneNor.Gui;
using PelneNor.RangeAlarm;
using Xunit;

namespace Tests.P036_PelneNor {
	/// <summary>Range alarm (RangeAlarmMonitor): fewer than N telegrams from the listed addresses within the timeout is a failure.</summary>
	public class RangeAlarmTests {
		private const long Minute = 60000 * 10000L;

		internal static bool Until(Func<bool> done) {
			for (int i = 0; i < 150 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
			return done();
		}

		[Fact]
		public void MissingTelegramsRaiseAFailureOnTheAlarmProcessorTheStatusIconAndTheOverview() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				c.GetWaveEventProcessor().Register(new DecodingTests.TestWaveSource { Id = 9 });
				var zvei = (ZveiReceiver)c.GetNetworkProvider().CreateSettings();
				zvei.SetDuration(9);
				c.RefreshSources();
				var states = new List<RANGE_ALARM_STATE>();
				var processor = host.GetEventProcessor<IRangeAlarmEventProcessor>("any");
				processor.RangeAlarmEvent += (s, e) => { lock (states) states.Add(e.State); };
				long now = 0;
				var monitor = new RangeAlarmMonitor(zvei.Id, zvei.Id, 60000, 2, new[] { "12345" }, () => now);
				monitor.Start();
				Assert.True(Until(() => states.Contains(RANGE_ALARM_STATE.Unknown)));
				now = Minute + 1;
				c.GetTelegramEventProcessor().NewEvent(zvei, new TelegramEventArgs(new ZveiTelegram(1, "12345", 0, zvei.Id, null)));
				Assert.True(Until(() => states.Contains(RANGE_ALARM_STATE.Failed)));

				ToolStripItem icon = null;
				Assert.True(Until(() => (icon = host.MainForm.Status.Items.OfType<ToolStripStatusLabel>().FirstOrDefault(i => (i.ToolTipText ?? "").StartsWith("S1302179945"))) != null));
				icon.PerformClick();
				var overview = Application.OpenForms.OfType<RangeAlarmOverviewFrm>().Single();
				var row = Ui.Get<ListView>(overview, "LVW_ALARM_OVERVIEW").Items.Cast<ListViewItem>().Single();
				Assert.Equal(zvei.SourceDescription, row.Text);
				Assert.Equal(RANGE_ALARM_STATE.Failed, row.SubItems[1].Tag);
				overview.Close();
				monitor.Stop();
				Assert.Empty(processor.Handlers);
			}
		}

		private static RangeAlarmMonitor Monitor(Func<long> clock, int count, params string[] addresses) {
			return new RangeAlarmMonitor(1, 1, 60000, count, addresses, clock);
		}

		[Fact]
		public void StateFollowsTheCountOfListedTelegramsInsideTheTimeoutAfterAGracePeriod() {
			long now = 0;
			var m = Monitor(() => now, 2, "12345");
			m.EvaluateAlarmState(false);
			Assert.Equal(RANGE_ALARM_STATE.Unknown, m.AlarmState);
			m.AddTelegram(new ZveiTelegram(1, "12345", 0, 1, null));
			m.AddTelegram(new ZveiTelegram(1, "99999", 0, 1, null));
			now = Minute - 1;
			m.EvaluateAlarmState(true);
			Assert.Equal(RANGE_ALARM_STATE.Unknown, m.AlarmState);
			now = Minute;
			m.EvaluateAlarmState(true);
			Assert.Equal(RANGE_ALARM_STATE.Failed, m.AlarmState);
			m.AddTelegram(new ZveiTelegram(1, "12345", 0, 1, null));
			m.EvaluateAlarmState(false);
			Assert.Equal(RANGE_ALARM_STATE.Ok, m.AlarmState);
			now = 2 * Minute + 1;
			m.EvaluateAlarmState(true);
			Assert.Equal(RANGE_ALARM_STATE.Failed, m.AlarmState);
		}

		[Fact]
		public void PocsagEntriesMatchTheRicAloneWithStarOrWithTheFunction() {
			long now = 0;
			var m = Monitor(() => now, 3, "1234567", "2345678*", "3456789b");
			m.EvaluateAlarmState(false);
			Action<string> add = t => m.AddTelegram(new PocsagTelegram(1, t.Substring(0, 7), "", t.Substring(7), 0, 1, null));
			add("1234567c"); add("2345678a"); add("3456789a");
			now = Minute;
			m.EvaluateAlarmState(true);
			Assert.Equal(RANGE_ALARM_STATE.Failed, m.AlarmState);
			add("3456789b");
			m.EvaluateAlarmState(false);
			Assert.Equal(RANGE_ALARM_STATE.Ok, m.AlarmState);
			Assert.Throws<BosMon.Exceptions.BosMonFormatException>(() => new RangeAlarmMonitor(1, 1, 60000, 0, null));
			Assert.Throws<BosMon.Exceptions.BosMonArgumentException>(() => new RangeAlarmMonitor(1, 1, 59999, 1, null));
		}
	}
}
