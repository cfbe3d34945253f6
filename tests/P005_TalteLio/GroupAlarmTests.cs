extern alias TL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using StandInRemote;
using TelegramsEvents;
using TelegramsEvents.Actions;
using Tests.P028_TelegramsEvents;
using Xunit;
using ConnectionEntry = TL::ConnectionEntry;

namespace Tests.P005_TalteLio {
	public class GroupAlarmTests {
		private static readonly Dictionary<string, string> Groups = new Dictionary<string, string> { { "g1", "Engine 1" }, { "g2", "Ladder" } };

		/// <summary>The group-alarm action as the alarm editor adds it, with the service's key and the given groups.</summary>
		private static TL::ActionSettings NewAction(AlarmSettings alarm, GroupAlarmService service, params string[] groups) {
			TL::PluginEventRouter.Current.Plugin.GetConfigBridge().SetServerUrl(service.BaseUrl.TrimEnd('/'));
			IActionProvider provider = ActionProviders.GetProviders().Single(p => p is TL::ActionProvider);
			var action = (TL::ActionSettings)provider.CreateAction(alarm);
			action.SetApiKey("key1");
			action.SetCommands(groups.Select(g => { var entry = new ConnectionEntry(); entry.SetIdentifier(g); return entry; }).ToArray());
			return action;
		}

		[Fact]
		public void AlarmSendsItsTextToEachChosenGroupAndAnUnknownGroupDoesNotStopTheOthers() {
			using (var service = new GroupAlarmService("key1", Groups))
			using (var host = CountingProvider.Start(out var counting)) {
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
				TL::ActionSettings action = NewAction(alarm, service, "g1", "gone", "g2");
				// the message template (its default is a hidden text, and no dialog edits it)
				action.SetNotificationFormatString("Alarm: %meldung%");
				alarm.GetActions().Add(action);
				var telegram = new PocsagTelegram(DateTime.Now.Ticks, "1234567", "Fire in hall 3", "a", 0, 1, null);
				var variables = new RootContainerVariablesCollection(telegram, DateTime.Now, telegram.Message, "POCSAG");
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, new object[] { variables, telegram }));
				Assert.True(LoopbackServer.Until(() => service.Messages.Count == 2));
				Assert.Equal(new[] { "g1", "g2" }, service.Messages.Select(m => m["GroupIdentifier"]));
				Assert.All(service.Messages, m => Assert.Equal("Alarm: Fire in hall 3", m["Text"]));
			}
		}

		[Fact]
		public void ConnectionsDialogNamesTheGroupsTheServiceReturnsAndAWrongKeyIsRefused() {
			using (var service = new GroupAlarmService("key1", Groups))
			using (var host = TestHost.Create(true)) {
				TL::ActionSettings action = NewAction(null, service, "g2", "gone");
				using (var form = new TL::ConnectionsForm(TL::PluginEventRouter.Current, action)) {
					form.Show();
					var refresh = (System.Threading.Tasks.Task)typeof(TL::ConnectionsForm).GetMethod("RefreshGroupsAsync", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, null);
					Assert.True(Alarms.Until(() => refresh.IsCompleted));
					refresh.Wait();
					var list = form.Controls.Find("S1148698212", true).OfType<ListView>().Single();
					Assert.Equal(new[] { "g2 Ladder", "gone " }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text));
				}
				var refused = Assert.Throws<AggregateException>(() => TL::ConnectionFactory.CreateGroupsClient("wrong").GetGroupsAsync(System.Threading.CancellationToken.None).Wait());
				Assert.IsType<BosMon.Exceptions.BosMonIOException>(refused.InnerException);
			}
		}
	}
}
