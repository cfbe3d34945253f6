extern alias NIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BosMon.Data;
using BosMon.Data.Telegrams;
using StandInHost;
using StandInTelegramStream;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;

namespace Tests.P024_TelegramNetIO {
	public class TelegramNetIOTests {
		internal static NIO::TelegramBridge Bridge(HostApplication host) => ((NIO::TelegramNetIOPlugin)host.GetPlugin("TelegramNetIO")).Bridge;

		/// <summary>Telegrams raised on the host's telegram processor while the list is held.</summary>
		internal static List<ITelegram> Received() {
			var list = new List<ITelegram>();
			NIO::TelegramBridge.GetEventProcessor().TelegramEvent += (s, e) => { lock (list) list.Add(e.Telegram); };
			return list;
		}

		internal static string Xml(string address, string message, long unixMs) =>
			"<telegram>\n<type>pocsag</type>\n<address>" + address + "</address>\n<function>a</function>\n<message>" + message +
			"</message>\n<flags>0</flags>\n<timestamp>" + unixMs + "</timestamp>\n</telegram>\n";

		[Fact]
		public void PluginRegistersPagesProvidersAndActionAtStart() {
			using (var host = TestHost.Create(true)) {
				Assert.NotNull(Bridge(host));
				string[] pages = host.ConfigPages.Where(p => p.Item1 == "TelegramNetIO").Select(p => p.Item2).ToArray();
				Assert.Equal(new[] { "Channels", "Plugin configuration" }, pages);
				var providers = NIO::TelegramBridge.GetEventProcessor().Provider.ToArray();
				Assert.Equal(5, providers.Count(p => p.GetType().Assembly == typeof(NIO::TelegramNetIOPlugin).Assembly));
				Assert.Contains(TelegramsEvents.Actions.ActionProviders.GetProviders(), p => p.ActionId == 8 && p.Name == "Popup");
				Assert.Contains(Bridge(host).GetAccessRules(), r => r.AllowedPaths.Contains("/netio/channels/states/get"));
			}
		}

		/// <summary>Job 1: an HTTP stream input made by its provider and attached as its settings dialog does on OK reads the
		/// receiver's stream; each telegram becomes a telegram of the input on the processor.</summary>
		[Fact]
		public void HttpStreamTelegramsArriveOnTheProcessor() {
			using (var receiver = new TelegramStreamServer())
			using (var host = TestHost.Create(true)) {
				var received = Received();
				var bridge = Bridge(host);
				var input = (NIO::HttpTelegramInput)bridge.GetPrimaryInputProvider().CreateSettings();
				var settings = input.GetCurrentSettings();
				settings.SetStoredText("127.0.0.1");
				settings.SetTimeoutSeconds(receiver.Port);
				settings.SetAlarmLabel("rx1");
				bridge.AttachModule(input);
				try {
					Until(() => receiver.Clients == 1);
					Assert.Equal("GET /kap/rx1/debugInf?reset_buf_02_sAKfb3ypdubNcO HTTP/1.1", receiver.Requests[0]);
					receiver.Send("noise\n" + Xml("1234567", "Fire at the station", 1700000000000));
					Until(() => { lock (received) return received.Count == 1; });
					var telegram = Assert.IsType<PocsagTelegram>(received[0]);
					Assert.Equal("1234567", telegram.Address);
					Assert.Equal("Fire at the station", telegram.Message);
					Assert.Equal(settings.GetUid(), telegram.SourceId);
					Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20), new DateTime(telegram.Timestamp));
				} finally {
					input.Close2();
				}
			}
		}
	}
}
