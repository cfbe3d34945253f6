extern alias PP;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using BosMon.Data.Variables;
using TelegramsEvents;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;
using Stage = PP::SendRequestEventArgs.SendStage;
using Template = PP::ConfigurationTemplate;

namespace Tests.P027_PushProvider {
	public class PushProviderTests {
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

		/// <summary>Preferences > the templates page > New: the template dialog given a name, an address and a text, and OK.</summary>
		private static Template NewTemplate(StandInHost.HostApplication host, string name, string address, string text = "") {
			var page = host.ConfigPages.Select(p => p.Item3).OfType<PP::PushSettingsControl>().Single();
			bool refused = false; // a refused template shows an error box over the dialog: closed, and the test fails
			using (var guard = new Timer { Interval = 100 }) {
				guard.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Text == "Fehler").ToList().ForEach(f => { refused = true; f.Close(); });
				guard.Start();
				Ui.Show<Form, bool>(() => { host.MainForm.ShowPreferences(); return true; }, d => {
					TreeView tree = d.Controls.OfType<TreeView>().Single();
					tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.Tag == page);
					Ui.Show<PP::SettingsDialog, bool>(() => { Ui.Click(page, "m_ebBtnNewAction"); return true; }, dlg => {
						Ui.Get<TextBox>(dlg, "mDisplayName").Text = name;
						Ui.Get<TextBox>(dlg, "mAddress").Text = address;
						Ui.Get<TextBox>(dlg, "mTemplateText").Text = text;
						Ui.Click(dlg, "mOk");
						if (dlg.Visible) dlg.Close();
					});
					((Button)d.AcceptButton).PerformClick();
				}, f => f.Text == "Preferences");
			}
			Assert.False(refused);
			return PP::PushProviderHost.GetCurrent().GetStore().GetActions().Single(t => t.GetDisplayName() == name);
		}

		private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

		[Fact]
		public void ATemplateMadeInItsDialogIsListedAgainAfterARestart() {
			using (var host = TestHost.Create(true))
				Assert.NotNull(NewTemplate(host, "Pager service", "http://127.0.0.1/push").GetConfigFile());
			using (var host = TestHost.Create(true, true)) {
				PP::EntryStore store = PP::PushProviderHost.GetCurrent().GetStore();
				Template template = store.GetActions().Single(t => t.GetDisplayName() == "Pager service");
				try {
					Assert.NotNull(template.GetConfigFile());
					Assert.Equal("http://127.0.0.1/push", template.GetAddress());
					var page = host.ConfigPages.Select(p => p.Item3).OfType<PP::PushSettingsControl>().Single();
					page.LoadSettings();
					Assert.Contains("Pager service", page.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text));
				} finally {
					store.DelAction(template);
				}
			}
		}

		/// <summary>The action's recipients are the devices with an address in its address list: with none chosen (the
		/// dialog stores -1) no device is one, and a copy of the action (an alarm's copy) keeps the list.</summary>
		[Fact]
		public void TheRecipientsAreTheDevicesWithAnAddressInTheActionsAddressList() {
			using (var host = TestHost.Create(true)) {
				var device = new StandInHost.DeviceAccount(4211, "device4211", "x") { Description = "Device 4211" };
				device.Addresses[1] = "token";
				host.AccessManager.Accounts.Add(device);
				var action = (PP::NotifyActionSettings)Provider().CreateAction(null);
				action.SetDeviceAccounts(new BosMon.UserManagement.IDeviceAccountSettings[] { device });
				action.SetAddressIndex(-1);
				Assert.Empty(action.GetMatchingAccounts(true, true));
				action.SetAddressIndex(1);
				var copy = (PP::NotifyActionSettings)action.Clone();
				Assert.Equal(new[] { 4211 }, copy.GetMatchingAccounts(true, true).Select(a => a.Id));
			}
		}

		/// <summary>An action stored in the older layout (one section per device) has its devices moved into its list at
		/// the first start, and still has them at the next.</summary>
		[Fact]
		public void AnActionOfTheOlderLayoutKeepsItsDevicesAtTheNextStart() {
			using (var host = TestHost.Create(true)) {
				host.AccessManager.Accounts.Add(new StandInHost.DeviceAccount(4221, "device4221", "x"));
				var stored = host.Settings.AddSection("PushAction");
				stored.Write("SUBSCRIBER_COUNT", 1);
				stored.AddSection("Account_0").Write("accountId", 4221);
				foreach (int start in new[] { 1, 2 }) {
					var action = (PP::NotifyActionSettings)Provider().ReadAction(null, stored);
					Assert.Equal(new[] { 4221 }, action.GetDeviceAccounts().Select(a => a.Id));
				}
			}
		}

		[Fact]
		public void BehindTheGateAnAlarmSendsTheTemplatesGetToEachRecipient() {
			var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			using (var host = CountingProvider.Start(out var counting))
			using (var listener = new HttpListener()) {
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				var requests = new List<(string Method, string Path, System.Collections.Specialized.NameValueCollection Query, string Authorization)>();
				System.Threading.Tasks.Task.Run(() => {
					while (listener.IsListening) {
						HttpListenerContext context;
						try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (System.ObjectDisposedException) { return; }
						lock (requests) requests.Add((context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.QueryString, context.Request.Headers["Authorization"]));
						context.Response.Close();
					}
				});
				// the template's text is its address's query; the address's user and password go as Basic credentials
				Template template = NewTemplate(host, "Pager", "http://pager:secret@127.0.0.1:" + port + "/push", "to=MsgBreak_V&title=AlertType_V&text=RadarSystemName_V");
				try {
					foreach (var (id, token) in new[] { (4201, "token-a"), (4202, "token-b") }) {
						var device = new StandInHost.DeviceAccount(id, "device" + id, "x") { Description = "Device " + id };
						device.Addresses[0] = token;
						host.AccessManager.Accounts.Add(device);
					}
					var stages = new List<PP::SendRequestEventArgs>();
					PP::PushProviderHost.GetCurrent().GetRetryTimer().AddDispatchedHandler((s, e) => { lock (stages) stages.Add(e); });
					AlarmSettings alarm = Alarms.Create(counting, "Fire", 0);
					var action = (PP::NotifyActionSettings)Provider().CreateAction(alarm);
					action.SetTargetItem(template);
					action.SetDeviceAccounts(host.AccessManager.Accounts.Get<BosMon.UserManagement.IDeviceAccountSettings>().ToArray());
					action.SetLabel("Fire");
					action.SetComment("Smoke in hall 2");
					alarm.GetActions().Insert(0, action);
					var args = new AlarmEventArgs(alarm, new object[] { new VariablesCollection() });
					TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, args);
					Assert.True(Alarms.Until(() => counting.Count == 1));
					Assert.Empty(stages); // not licensed: nothing is sent

					// behind the gate, the tail of the action's ExecuteAction
					BosMon.Data.Variables.IVariablesCollection variables = args.GetAdditionalData<BosMon.Data.Variables.IVariablesCollection>();
					var request = new PP::ActionRequest();
					request.SetVariables(variables);
					request.SetTitle(variables.ReplaceVariables(action.GetLabel()));
					request.SetSource(action.FindTargetItem());
					request.SetAction(action);
					request.SetLevel(action.GetAddressIndex());
					request.SetBody(variables.ReplaceVariables(action.GetComment()));
					request.SetRecipients(action.GetMatchingAccounts(true, true));
					PP::PushProviderHost.GetCurrent().GetRetryTimer().Dispatch(request);
					Assert.True(Alarms.Until(() => { lock (stages) return stages.Count(e => e.Stage == Stage.Success) == 2; }));
					System.Threading.Thread.Sleep(300);
					lock (requests) {
						Assert.Equal(new[] { "token-a", "token-b" }, requests.Select(r => r.Query["to"]).OrderBy(t => t));
						Assert.All(requests, r => Assert.Equal(new[] { "GET", "/push", "Fire", "Smoke in hall 2", "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("pager:secret")) },
							new[] { r.Method, r.Path, r.Query["title"], r.Query["text"], r.Authorization }));
					}
				} finally {
					PP::PushProviderHost.GetCurrent().GetStore().DelAction(template);
				}
			}
		}
	}
}
