using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using PelneNor;
using Xunit;

namespace Tests.P036_PelneNor {
	public class DecodingTests {
		internal sealed class TestWaveSource : IWaveSource {
			public int Id { get; set; } = 7;
			public string Description => "test input";
			public void SourceStart() { }
			public void SourceStop() { }
			public SourceState SourceState => SourceState.Unknown;
			public bool IsEnabled => true;
		}

		/// <summary>Feeds the PCM to the host's wave processor in 100 ms packets, as a sound card source would.</summary>
		internal static void Feed(IWaveEventProcessor wave, IWaveSource source, List<short> pcm) {
			int n = Pcm.Rate / 10;
			long time = 1000;
			for (int at = 0; at < pcm.Count; at += n, time += 100) {
				int count = Math.Min(n, pcm.Count - at);
				byte[] data = new byte[count * 2];
				for (int i = 0; i < count; i++) { data[2 * i] = (byte)pcm[at + i]; data[2 * i + 1] = (byte)(pcm[at + i] >> 8); }
				wave.NewEvent(source, new WaveEventArgs(source, new WavePacket(time, Pcm.Rate, 16, 1, 0, data, data.Length)));
			}
		}

		[Fact]
		public void ZveiFmsAndPocsagAreDecodedFromWaveDataPerConfiguredDecoder() {
			using (var host = TestHost.Create(true)) {
				var controller = WaveDemodController.GetInstance();
				Assert.NotNull(controller);
				var wave = controller.GetWaveEventProcessor();
				var source = new TestWaveSource();
				wave.Register(source);
				var received = new List<ITelegram>();
				controller.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };

				var zvei = (ZveiReceiver)controller.GetNetworkProvider().CreateSettings();
				zvei.SetDuration(source.Id);
				var fms = (ChannelSettings)controller.GetWaveProvider().CreateSettings();
				fms.SetDuration(source.Id);
				var pocsag = (PocsagWaveDecoder)controller.GetSerialProvider().CreateSettings();
				pocsag.SetDuration(source.Id);
				pocsag.SetBaudRate(PocsagWaveDecoder.BaudRate.Baud512);
				controller.RefreshSources();

				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.ZveiSequence(pcm, "12245");
				Pcm.Silence(pcm, 300);
				Pcm.Fms(pcm, 6, 2, 0x34, 0x1234, 3, 0);
				Pcm.Silence(pcm, 200);
				Pcm.Pocsag(pcm, 512, 1234567, 3, "Hello");
				Feed(wave, source, pcm);

				Assert.Contains(received, t => t is ZveiTelegram && t.Address == "12245");
				var f = received.OfType<FmsTelegram>().Single();
				Assert.Equal(3, f.Status);
				Assert.Equal(((uint)((6 << 28) | (2 << 24) | (0x34 << 16) | 0x1234)).ToString("S1302172283"), f.Address);
				var p = received.OfType<PocsagTelegram>().Single();
				Assert.Equal("1234567", p.Address);
				Assert.Equal("d", p.Func);
				Assert.Equal("Hello", p.Message);
				Assert.True(p.IsFlagSet(0x100000u)); // check bits good
			}
		}

		[Fact]
		public void DecoderSectionWrittenThroughItsDialogIsLoadedAtTheNextStartAndDecodes() {
			var source = new TestWaveSource { Id = 13 };
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				c.GetWaveEventProcessor().Register(source);
				var provider = c.GetSerialProvider();
				var created = provider.CreateSettings();
				Assert.Equal(DialogResult.OK, Ui.Show<WaveSourceSettingsDialog, DialogResult>(() => provider.EditSettings(created), d => {
					Ui.Get<ComboBox>(d, "cboWaveSource").SelectedIndex = 0;
					Ui.Get<ComboBox>(d, "cboBaudRate").SelectedIndex = 1;
					Ui.Click(d, "btnOk");
				}));
			}
			using (var host = TestHost.Create(true, keepSettings: true)) {
				var c = WaveDemodController.GetInstance();
				var decoder = c.GetSourceRegistry().GetMainSections().OfType<PocsagWaveDecoder>().Single();
				Assert.Equal(PocsagWaveDecoder.BaudRate.Baud1200, decoder.GetBaudRate());
				c.GetWaveEventProcessor().Register(source);
				c.RefreshSources();
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.Pocsag(pcm, 1200, 1234567, 3, "Hello");
				Feed(c.GetWaveEventProcessor(), source, pcm);
				Assert.Contains(received, t => t is PocsagTelegram && t.Address == "1234567" && t.SourceId == decoder.Id);
			}
		}

		/// <summary>FMS frames whose check bits fail are dropped: a minute of noise gives none, a frame after it decodes.</summary>
		[Fact]
		public void NoiseGivesNoFmsTelegramWhileAnFmsFrameDecodes() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var source = new TestWaveSource { Id = 14 };
				c.GetWaveEventProcessor().Register(source);
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				((ChannelSettings)c.GetWaveProvider().CreateSettings()).SetDuration(source.Id);
				c.RefreshSources();
				var pcm = new List<short>();
				var random = new Random(3); // noise in which the decoder finds a sync and a frame after it
				for (int i = 0; i < Pcm.Rate * 60; i++) pcm.Add((short)random.Next(-8000, 8000));
				Pcm.Fms(pcm, 6, 2, 0x34, 0x1234, 3, 0);
				Feed(c.GetWaveEventProcessor(), source, pcm);
				Assert.Equal(3, received.OfType<FmsTelegram>().Single().Status);
			}
		}

		[Fact]
		public void ZveiSequenceFollowedByDtmfKeyGivesCombinedTelegram() {
			var t = ZveiThenDtmfKey(12, 'A', new List<ITelegram>());
			Assert.NotNull(t);
			Assert.Equal("23456", t.Address);
			Assert.Equal(DtmfTelegram.FIREALARM, t.DtmfTone);
		}

		/// <summary>A DTMF key that is no alarm tone (#) gives no DTMF telegram: the ZVEI passes on without one.</summary>
		[Fact]
		public void ZveiSequenceFollowedByHashKeyPassesWithoutDtmf() {
			var received = new List<ITelegram>();
			var t = ZveiThenDtmfKey(16, '#', received);
			Assert.Equal("", t.DtmfTone);
			Assert.False(t.IsFlagSet(4u)); // not Mixed
			lock (received) Assert.DoesNotContain(received, x => x is DtmfTelegram);
		}

		/// <summary>Feeds ZVEI 23456 and then the DTMF key to a ZVEI receiver on a new wave source; answers the combined telegram.</summary>
		static ZveiDtmfTelegram ZveiThenDtmfKey(int sourceId, char key, List<ITelegram> received) {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var source = new TestWaveSource { Id = sourceId };
				c.GetWaveEventProcessor().Register(source);
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				((ZveiReceiver)c.GetNetworkProvider().CreateSettings()).SetDuration(source.Id);
				c.RefreshSources();
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.ZveiSequence(pcm, "23456");
				Pcm.Silence(pcm, 100);
				Pcm.Dtmf(pcm, key, 400);
				Pcm.Silence(pcm, 200);
				Feed(c.GetWaveEventProcessor(), source, pcm);
				ZveiDtmfTelegram t = null;
				for (int i = 0; i < 80 && t == null; i++) {
					System.Threading.Thread.Sleep(100);
					lock (received) t = received.OfType<ZveiDtmfTelegram>().FirstOrDefault();
				}
				return t;
			}
		}

		/// <summary>A decoder on wave source 0 does not keep the decoders after it from being bound.</summary>
		[Fact]
		public void DecoderAfterOneOnWaveSourceZeroDecodes() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var source = new TestWaveSource { Id = 17 };
				c.GetWaveEventProcessor().Register(source);
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				foreach (int id in new[] { 0, source.Id })
					((ChannelSettings)c.GetWaveProvider().CreateSettings()).SetDuration(id);
				c.RefreshSources();
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.Fms(pcm, 6, 2, 0x34, 0x1234, 3, 0);
				Feed(c.GetWaveEventProcessor(), source, pcm);
				Assert.Equal(3, received.OfType<FmsTelegram>().Single().Status);
			}
		}

		[Fact]
		public void PocsagDecodersAt1200And2400BdShareOneInput() {
			using (var host = TestHost.Create(true)) {
				var c = WaveDemodController.GetInstance();
				var source = new TestWaveSource { Id = 11 };
				c.GetWaveEventProcessor().Register(source);
				var received = new List<ITelegram>();
				c.GetTelegramEventProcessor().TelegramEvent += (s, e) => { lock (received) received.Add(e.Telegram); };
				foreach (var rate in new[] { PocsagWaveDecoder.BaudRate.Baud1200, PocsagWaveDecoder.BaudRate.Baud2400 }) {
					var p = (PocsagWaveDecoder)c.GetSerialProvider().CreateSettings();
					p.SetDuration(source.Id);
					p.SetBaudRate(rate);
				}
				c.RefreshSources();
				var pcm = new List<short>();
				Pcm.Silence(pcm, 200);
				Pcm.Pocsag(pcm, 1200, 1111111, 0, "One");
				Pcm.Pocsag(pcm, 2400, 1222222, 1, "Two");
				Feed(c.GetWaveEventProcessor(), source, pcm);
				Assert.Equal(new[] { "1111111:One", "1222222:Two" }, received.OfType<PocsagTelegram>().Select(t => t.Address + ":" + t.Message));
			}
		}
	}
}
