using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BosMon.Data.Variables;
using BosMon.Gui;
using BosMon.UserManagement;
using ResponseManager;
using TelegramsEvents;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P031_ResponseManager {
	public class AlarmTests {
		[Fact]
		public void TheResponseActionEditedInItsDialogSetsTheStatusOfTheTaggedAccountsWhenTheAlarmFires() {
			using (var host = CountingProvider.Start(out var counting)) {
				var tag = new AccountTag(0, "Crew");
				((ICollection<AccountTag>)host.AccessManager.AccountTags).Add(tag);
				var crew = ResponseTests.AddAccount(host, 31011, "crew", tag);
				var other = ResponseTests.AddAccount(host, 31012, "other");
				ResponseTests.SetStatus(2, RESPONSE_STATUS_TYPE.Available, "Alarmed");
				var provider = Alarms.Controller.GetActionProviders().OfType<ResponseActionProvider>().Single();
				var alarm = Alarms.Create(counting, "Response", 0);
				var action = (ActionSettings)provider.CreateAction(alarm);
				Ui.Show<AccountStatusDialog, DialogResult>(() => provider.EditAction(action), f => {
					Ui.Get<BosMonSectionCheckBox>(f, "enabledSection").Checked = true;
					Ui.Get<ComboBox>(f, "statusComboBox").SelectedIndex = 2;
					Ui.Get<TagsControlConnector<AccountTag>>(f, "tagsConnector").Items = new[] { tag };
					Ui.Get<Button>(f, "okButton").PerformClick();
				});
				Assert.Equal(2, action.GetStatusCode());
				Assert.Equal(new[] { tag }, action.GetAccountTags());
				alarm.GetActions().Add(action);

				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, new object[0]));
				var processor = ResponseTests.Context.GetAccountManager();
				Assert.True(Alarms.Until(() => processor.GetResponseAccount(crew).Response.Status == ResponseTests.Statuses[2]));
				Assert.Same(ResponseTests.Statuses[0], processor.GetResponseAccount(other).Response.Status);
			}
		}

		[Fact]
		public void AResponseRaisesTheAlarmsWhoseResponseSourceNamesItsStatusWithItsVariables() {
			using (var host = CountingProvider.Start(out var counting)) {
				var crew = ResponseTests.AddAccount(host, 31013, "crew");
				var source = Alarms.Controller.GetEventSourceProviders().OfType<ResponseEventSourceProvider>().Single();
				var alarm = Alarms.Create(counting, "On response", 0);
				var settings = (TelegramsEventSourceConfiguration)source.CreateEventSource(alarm);
				settings.SetEventSourceIds(new[] { 2 });
				alarm.GetEventSources().Add(settings);
				var account = ResponseTests.Context.GetAccountManager().GetResponseAccount(crew);

				account.Update(new Response(ResponseTests.Statuses[3]));
				account.Update(new Response(ResponseTests.Statuses[2]));
				Assert.True(Alarms.Until(() => counting.Count == 1));
				System.Threading.Thread.Sleep(200);
				Assert.Equal(1, counting.Count);
				Assert.True(counting.Runs[0].GetAdditionalData<IVariablesCollection>().TryGetValue(null, "S1770924516", out string name));
				Assert.Equal("crew", name);
			}
		}
	}
}
