extern alias TSI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using SerialReceiverStandIn;
using Xunit;

namespace Tests.P030_TelegramSerialInput {
	/// <summary>The serial input's sources made through their providers on the host's telegram processor, reading the
	/// receiver stand-in over TCP loopback.</summary>
	public class SerialInputTests {
		private static ITelegramEventProcessor Processor(StandInHost.HostApplication host) =>
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor");

		[Fact]
		public void TcpSourceDecodesThePocsagLinesOfTheReceiverIntoTelegrams() {
			using (var host = TestHost.Create(true))
			using (var receiver = new Receiver()) {
				ITelegramEventProcessor processor = Processor(host);
				var provider = processor.Provider.OfType<TSI::InputProvider2>().Single();
				var source = (TSI::TelegramSource)provider.CreateSettings();
				TSI::BasicSettings settings = source.GetSourceConfig();
				settings.HostAddress = receiver.PortName;
				settings.GetAlarmListDictionary().Add("1234567a", "1234567b");
				var got = new List<PocsagTelegram>();
				processor.TelegramEvent += (s, e) => { if (e.Telegram is PocsagTelegram p) lock (got) got.Add(p); };
				var holder = (TSI::ISettingsHolder)source;
				holder.Reload();
				holder.Start();
				Assert.True(receiver.WaitForClient(5000));
				receiver.SendMessage(new DateTime(2026, 12, 13, 21, 0, 0), "1234567a", "Einsatz Stra~e"); // the German 7-bit set: ~ is sharp s
				for (int i = 0; i < 50 && got.Count == 0; i++) Thread.Sleep(100);
				holder.Stop();
				PocsagTelegram t = Assert.Single(got);
				Assert.Equal("1234567", t.Address);
				Assert.Equal("b", t.Func);
				Assert.Equal("Einsatz Stra\u00dfe", t.Message);
				Assert.Equal(source.Id, t.SourceId);
			}
		}
	}
}
