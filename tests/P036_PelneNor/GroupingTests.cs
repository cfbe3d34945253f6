using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using PelneNor;
using PelneNor.Gui;
using PelneNor.TelegramGrouping;
using Xunit;

namespace Tests.P036_PelneNor {
	/// <summary>Telegram grouping (TelegramGroupingHandler): telegrams between start and stop RICs take the stop telegram's text.</summary>
	public class GroupingTests {
		[Fact]
		public void GroupingSetInTheDecoderDialogJoinsTheStopTelegramsTextToTheAlarm() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var input = new DecodingTests.TestWaveSource { Id = 8 };
				c.GetWaveEventProcessor().Register(input);
				var provider = c.GetSerialProvider();
				var pocsag = (PocsagWaveDecoder)provider.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<WaveSourceSettingsDialog, DialogResult>(() => provider.EditSettings(pocsag), d => {
					Ui.Get<ComboBox>(d, "cboWaveSource").SelectedIndex = 0;
					Ui.Get<ComboBox>(d, "cboBaudRate").SelectedIndex = 0;
					Ui.Get<CheckBox>(d, "chkTelegramGrouping").Checked = true;
					Ui.Show<TelegramGroupingDlg, bool>(() => { Ui.Click(d, "btnTelegramGroupingConfigure"); return true; }, g => {
						var control = Ui.Get<TelegramGroupingControl>(g, "GRP_CONFIG");
						Ui.Get<TextBox>(control, "FLD_STOP_RICS").Text = "1200001";
						Ui.Get<ComboBox>(control, "CBX_FILLUP_MODE").SelectedIndex = 1;
						Ui.Click(g, "BTN_SAVE");
					});
					Ui.Click(d, "btnOk");
				}));
				var received = new List<PocsagTelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) if (e.Telegram is PocsagTelegram p) received.Add(p); };
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.Pocsag(pcm, 512, 1234567, 3, "Fire ");
				Pcm.Pocsag(pcm, 512, 1200001, 3, "Street 1");
				DecodingTests.Feed(c.GetWaveEventProcessor(), input, pcm);
				Assert.True(Until(() => received.Count == 2));
				Assert.Equal(new[] { "1234567:Fire Street 1", "1200001:Street 1" }, received.Select(t => t.Address + ":" + t.Message));
			}
		}

		internal static bool Until(Func<bool> done) {
			for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(20);
			return done();
		}

		private static (TelegramGroupingHandler, List<PocsagTelegram>) Handler(string[] start, bool hideStartStop, int timeoutMs) {
			var worker = new BackgroundWorker(false);
			worker.Start();
			var h = new TelegramGroupingHandler(start, new[] { "7654321" }, hideStartStop, true, TelegramGroupingConfiguration.APPEND_MODE.STOP_ALARM, timeoutMs, worker);
			var list = new List<PocsagTelegram>();
			h.TelegramEvent += (s, e) => { lock (list) list.Add((PocsagTelegram)e.Telegram); };
			h.Start();
			return (h, list);
		}

		private static PocsagTelegram T(string ric, string message, uint flags = 0x100000u) { return new PocsagTelegram(1, ric, message, "a", flags, 1, null); }

		private static string[] Texts(List<PocsagTelegram> list) { lock (list) return list.Select(t => t.Address + ":" + t.Message).ToArray(); }

		[Fact]
		public void OnlyTelegramsAfterAStartRicAreGroupedAndTheStopsCheckResultIsTakenOver() {
			var (h, list) = Handler(new[] { "1111111" }, true, 60000);
			h.AddTelegram(T("1234567", "before"));
			h.AddTelegram(T("1111111", "start"));
			var alarm = T("1234567", "Fire");
			h.AddTelegram(alarm);
			h.AddTelegram(T("7654321", "Street ", 0x200000u));
			Assert.True(Until(() => list.Count == 2));
			h.Stop();
			Assert.Equal(new[] { "1234567:before", "1234567:Street Fire" }, Texts(list));
			Assert.Equal(0x200000u, alarm.Flags & 0x300000u);
		}

		[Fact]
		public void CollectedTelegramsPassUnchangedAfterTheTimeoutAndALateStopJoinsNone() {
			var (h, list) = Handler(null, false, 300);
			h.AddTelegram(T("1234567", "Fire"));
			Thread.Sleep(100);
			Assert.Empty(Texts(list));
			Assert.True(Until(() => list.Count == 1));
			h.AddTelegram(T("7654321", "Street"));
			Assert.True(Until(() => list.Count == 2));
			h.Stop();
			Assert.Equal(new[] { "1234567:Fire", "7654321:Street" }, Texts(list));
		}
	}
}
