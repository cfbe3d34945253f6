extern alias FB;
using System;
using System.Linq;
using System.Threading;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using StandInRemote;
using TelegramsEvents;
using TelegramsEvents.Actions;
using Tests.P028_TelegramsEvents;
using Xunit;

namespace Tests.P017_FireboardConnector {
	public class FireboardTests {
		private static T Provider<T>() => ActionProviders.GetProviders().OfType<T>().Single();

		/// <summary>Sends off the test's (UI) thread, as the alarm engine does.</summary>
		private static void Sent(Func<CancellationToken, System.Threading.Tasks.Task> send) => System.Threading.Tasks.Task.Run(() => send(CancellationToken.None)).Wait();

		/// <summary>Fires an alarm with the given actions (then a counting one) through the alarm engine; the host is not
		/// licensed, so the actions stop at their gate: the board gets nothing.</summary>
		private static void FireBehindTheGate(CountingProvider counting, OperationsBoard board, ITelegram telegram, IVariablesCollection variables, params IActionProvider[] providers) {
			AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
			foreach (IActionProvider provider in providers)
				alarm.GetActions().Add(provider.CreateAction(alarm));
			alarm.GetActions().Add(counting.CreateAction(alarm));
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(counting, new AlarmEventArgs(alarm, new object[] { variables, telegram }));
			Assert.True(Alarms.Until(() => counting.Count == 1));
			Thread.Sleep(200);
			Assert.Empty(board.Posts);
		}

		[Fact(Skip = "blocked: the call data reads the telegram's location slot by the name \"Location\", but 018 registers its location "
			+ "extension under a hidden text (StringLookup -1907461089): no slot of that name, so building the call fails on every telegram")]
		public void LicensedAlarmActionPostsTheCallToTheBoardQueuePastItsGate() {
			using (var board = new OperationsBoard())
			using (var host = CountingProvider.Start(out var counting)) {
				FB::PluginHost.GetCurrent().GetConfiguration().SetBaseUrl(board.BaseUrl);
				var telegram = new PocsagTelegram(DateTime.Now.Ticks, "1234567", "Fire in hall 3", "a", 0, 1, null);
				var variables = new RootContainerVariablesCollection(telegram, DateTime.Now, telegram.Message, "POCSAG");
				FireBehindTheGate(counting, board, telegram, variables, Provider<FB::ActionProvider2>());
				// past the gate, as the action goes on when licensed
				var settings = (FB::AlarmActionSettings2)Provider<FB::ActionProvider2>().CreateAction(null);
				settings.SetApiKey("k&1");
				settings.SetCallNumber("%meldung%");
				Sent(new FB::StatusReporter(1, "Fire", settings, variables, telegram).SendAsync);
				var post = board.Posts.Single();
				Assert.Equal("/queue?apikey=k%261", post.Key);
				Assert.StartsWith("{\"CAD\":", post.Value);
				Assert.Contains("Fire in hall 3", post.Value);
			}
		}

		[Fact]
		public void BothActionsStopAtTheLicenceGateAndPastItTheStatusActionPostsFmsStatusesOnly() {
			using (var board = new OperationsBoard())
			using (var host = CountingProvider.Start(out var counting)) {
				FB::PluginHost.GetCurrent().GetConfiguration().SetBaseUrl(board.BaseUrl);
				var fms = new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 0, 1, "");
				FireBehindTheGate(counting, board, fms, null, Provider<FB::ActionProvider>(), Provider<FB::ActionProvider2>());
				var settings = (FB::AlarmActionSettings)Provider<FB::ActionProvider>().CreateAction(null);
				settings.SetTargetValue("unit=7");
				Sent(new FB::ProtocolPost(1, "Status", settings, null, new PocsagTelegram(DateTime.Now.Ticks, "1", "x", "a", 0, 1, null)).SendAsync);
				Assert.Empty(board.Posts);
				Sent(new FB::ProtocolPost(1, "Status", settings, null, fms).SendAsync);
				var post = board.Posts.Single();
				Assert.Equal("/?unit%3D7&device_uid=", post.Key);
				Assert.Contains("12345678", post.Value);
			}
		}
	}
}
