using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BosMon.Data.Telegrams;
using HttpServer;
using TelegramsEvents;
using Xunit;
using static Tests.P003_HttpServer.HttpServerTests;

namespace Tests.P028_TelegramsEvents {
	/// <summary>The live alarm endpoints and the action that publishes to them (id 6).</summary>
	public class LiveEndpointTests {
		/// <summary>A started host whose public server listens on loopback, an alarm "Fire" with the publish action saved as
		/// the editor saves it, and a WebSocket client at the alarm's endpoint <paramref name="path"/>; <paramref name="test"/> gets the client's messages.</summary>
		private static void Run(string path, Action<ConcurrentQueue<string>> test) {
			using (var host = TestHost.Create(true)) {
				var server = (EmbeddedWebHost)HttpServerPlugin.GetInstance().PublicWebserver;
				server.SetAuthenticationEnabled(false);
				var lookup = (AccountLookupHandler)typeof(ServerController).GetMethod("_AuthEvalFunc", BindingFlags.NonPublic | BindingFlags.Instance)
					.CreateDelegate(typeof(AccountLookupHandler), HttpServerPlugin.GetInstance().Controller);
				int port = FreePort();
				server.Listen("http://127.0.0.1:" + port + "/", port, lookup);
				Until(() => server.GetIsRunning());
				try {
					AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
					alarm.SetDescription("Fire");
					alarm.GetActions().Add(TelegramHandlerActionProvider.GetInstance().CreateAction(alarm));
					Alarms.Controller.RaiseAlarmsModified(null, AlarmsModifiedEventArgs.Empty);
					var received = new ConcurrentQueue<string>();
					using (var ws = new WebSocketSharp.WebSocket("ws://127.0.0.1:" + port + path)) {
						ws.OnMessage += (s, e) => received.Enqueue(e.Data);
						var connect = Task.Run(() => ws.Connect());
						Until(() => connect.IsCompleted && received.Count > 0);
						test(received);
					}
				} catch (Exception e) {
					throw new Exception(host.MainForm.ConsoleOutput.Text, e);
				} finally {
					server.StopListen();
					Pump();
				}
			}
		}

		[Fact]
		public void EachAlarmHasALiveEndpointThatGreetsItsClient() {
			Run("/fire", received => Assert.StartsWith("<timestamp>", received.First()));
			Run("/fire/json", received => Assert.StartsWith("{\"timestamp\"", received.First()));
		}

		[Fact]
		public void TheFiredAlarmsTelegramReachesTheClientOfItsEndpoint() {
			Run("/fire", received => {
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(Alarms.Controller.GetAlarmSettingsStore()
					.GetSections().Single(), new object[] { new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 0, 1, "") }));
				Until(() => received.Any(m => m.Contains("12345678")));
			});
		}
	}
}
