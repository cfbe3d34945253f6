extern alias PP;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using BosMon.Data.Variables;
using TelegramsEvents;
using Tests.P028_TelegramsEvents;
using Xunit;
using Stage = PP::SendRequestEventArgs.SendStage;
using Template = PP::ConfigurationTemplate;

namespace Tests.P027_PushProvider {
	public class PushProviderTests {
		private const string BlockedScript = "blocked: every template compiles its script into the script wrapper, a hidden text (Properties.Resources."
			+ "PushNotificationScript), so no template gets its script host: a new or edited one is refused, a stored one is not loaded, and "
			+ "the sender (which asks the script host first) fails; the request's method texts (CFG_MODE_*, RequestTypeGet/Post) are hidden too";

		private static PP::AlarmActionProvider Provider() => Alarms.Controller.GetActionProviders().OfType<PP::AlarmActionProvider>().Single();

		[Fact]
		public void ThePushActionIsOfferedAndStaysBehindTheLicenceGateAndTheDispatcherChecksEachRequest() {
			using (var host = CountingProvider.Start(out var counting)) {
				PP::AlarmActionProvider provider = Provider();
				var stages = new List<PP::SendRequestEventArgs>();
				PP::PushProviderHost.GetCurrent().GetRetryTimer().AddDispatchedHandler((s, e) => { lock (stages) stages.Add(e); });
				AlarmSettings alarm = Alarms.Create(counting, "Fire", 0);
				var action = (PP::NotifyActionSettings)provider.CreateAction(alarm);
				alarm.GetActions().Insert(0, action);
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, new object[] { new VariablesCollection() }));
				Assert.True(Alarms.Until(() => counting.Count == 1));
				Assert.Empty(stages); // not licensed: nothing is sent

				// past the gate, as the action hands its request on: a request without template, or whose template has a
				// set entry without a value, fails; one without recipients is dropped; an empty recipient list only starts
				PP::AlertDispatcher dispatcher = PP::PushProviderHost.GetCurrent().GetRetryTimer();
				var request = new PP::ActionRequest();
				request.SetAction(action);
				request.SetRecipients(new BosMon.UserManagement.IDeviceAccountSettings[0]);
				dispatcher.Dispatch(request);
				var template = new Template();
				template.GetEntries()[1] = new Template.SettingEntry("token", "secret", true);
				request.SetSource(template);
				dispatcher.Dispatch(request);
				template.GetEntries()[1].PendingValue = "value";
				dispatcher.Dispatch(request);
				request.SetRecipients(null);
				dispatcher.Dispatch(request);
				Assert.Equal(new[] { Stage.Failed, Stage.Failed, Stage.Started }, stages.Select(e => e.Stage).ToArray());
				Assert.Equal("MAIN_FND_PROVIDER_EXPINVALID", stages[0].token);
				Assert.Equal("UserVariableEmptytokenEnterValue", stages[1].token);
			}
		}

		[Fact]
		public void TheTemplatesPageListsTheStoredTemplatesAndADeletedOneIsGone() {
			using (var host = TestHost.Create(true)) {
				PP::EntryStore store = PP::PushProviderHost.GetCurrent().GetStore();
				var template = new Template();
				template.SetDisplayName("Pager service");
				template.GetEntries()[0] = new Template.SettingEntry("key", "", true) { PendingValue = "abc" };
				store.AddAction(template);
				Assert.True(File.Exists(template.GetFileName()));
				Assert.Equal("abc", template.GetStorage().ReadString("Account_Mask1"));

				var page = host.ConfigPages.Select(p => p.Item3).OfType<PP::PushSettingsControl>().Single();
				page.LoadSettings();
				ListView list = page.Controls.OfType<ListView>().Single();
				Assert.Equal("Pager service", list.Items.Cast<ListViewItem>().Single().Text);

				store.DelAction(template);
				Assert.False(File.Exists(template.GetFileName()));
				Assert.Empty(store.GetActions());
			}
		}

		[Fact(Skip = BlockedScript)]
		public void AStoredTemplateIsThereAfterARestart() {
			string name;
			using (var host = TestHost.Create(true)) {
				var template = new Template();
				template.SetConfigPath(string.Empty);
				PP::PushProviderHost.GetCurrent().GetStore().AddAction(template);
				name = template.GetFileName();
			}
			using (var host = TestHost.Create(true, true)) {
				Assert.Equal(name, PP::PushProviderHost.GetCurrent().GetStore().GetActions().Single().GetFileName());
			}
		}

		[Fact(Skip = BlockedScript)]
		public void ARequestPastTheGateReachesTheEndpointWithTheAlarmText() {
			using (var host = TestHost.Create(true))
			using (var listener = new HttpListener()) {
				listener.Prefixes.Add("http://127.0.0.1:18427/");
				listener.Start();
				var template = new Template();
				template.SetAddress("http://127.0.0.1:18427/push?title=AlertType_V");
				template.SetConfigPath(string.Empty);
				var request = new PP::ActionRequest();
				request.SetSource(template);
				request.SetTitle("Fire");
				request.SetRecipients(new BosMon.UserManagement.IDeviceAccountSettings[0]);
				PP::PushProviderHost.GetCurrent().GetRetryTimer().Dispatch(request);
				Assert.Equal("Fire", listener.GetContext().Request.QueryString["title"]);
			}
		}
	}
}
