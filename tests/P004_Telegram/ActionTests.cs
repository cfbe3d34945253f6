extern alias TB;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BosMon.Data.Location;
using BosMon.Gui;
using StandInBotApi;
using StandInHost;
using TelegramsEvents;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;
using TelegramBotIntegration = TB::TelegramBotIntegration;

namespace Tests.P004_Telegram {
	public class ActionTests {

		[Fact]
		public void TheBotActionFiredThroughTheAlarmsStopsAtTheLicenceAndItsJobsSendTheLocationAndTheMessage() {
			using (var server = new BotApiServer())
			using (HostApplication host = CountingProvider.Start(out var counting)) {
				var source = BotTests.StartBot(server);
				// the running bot as StartMonitor registers it behind the licence gate
				typeof(TelegramBotIntegration).GetField("Source", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(TelegramBotIntegration.GetInstance(), source);
				var provider = Alarms.Controller.GetActionProviders().OfType<TB::TelegramActionProvider>().Single();
				var alarm = Alarms.Create(counting, "Fire", 0);
				var action = (TB::TelegramActionSettings)provider.CreateAction(alarm);
				var recipient = new TB::RecipientConfiguration();
				recipient.SetRecipientType(TB::TelegramBot.Prefs.RECIPIENT_TYPE.ChatId);
				recipient.SetChatId(42);
				action.SetAccounts(new[] { recipient });
				alarm.GetActions().Add(action);

				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, new object[0]));
				Assert.True(Alarms.Until(() => counting.Count == 1));
				Assert.False(server.WaitFor("sendmessage", 1000));   // not licensed

				// behind the gate: the jobs the action queues for the recipient, location first
				BotTests.Run(() => source.SubmitRequestAsync(new TB::LocationCommand(source, 42, DateTime.MaxValue) { Coordinates = new GeoCoordinates(52.5, 13.25) }, CancellationToken.None));
				BotTests.Run(() => source.SubmitRequestAsync(new TB::MessageResponse(source, 42, DateTime.MaxValue) { Text = action.GetMessageText(), Format = action.GetParseMode() }, CancellationToken.None));
				Assert.True(server.WaitFor("sendlocation", 5000, a => (long)a["chat_id"] == 42 && (double)a["latitude"] == 52.5 && (double)a["longitude"] == 13.25));
				Assert.True(server.WaitFor("sendmessage", 5000, a => (string)a["text"] == "S694532239"));
				source.StopBot();
			}
		}

		[Fact]
		public void ThePreferencesPageKeepsTheTokenNotEnabledWithoutALicenceAndTheStatusWindowSaysSo() {
			using (HostApplication host = TestHost.Create(true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<TB::TelegramBotSettingsControl>().Single();
				page.LoadSettings();
				Ui.Get<TextBox>(page, "m_txtCode").Text = BotTests.Token;
				var enabled = Ui.Get<BosMonSectionCheckBox>(page, "m_chkEnabled");
				Ui.Show<Form, int>(() => { enabled.Checked = true; return 0; }, f => f.Close(), f => f.Text == "S694529531");
				Assert.False(enabled.Checked);
				Assert.True(page.SaveSettings());

				var file = host.MainForm.MenuBar.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == StandInHost.MainForm.FileMenu);
				file.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text == "S694533322").PerformClick();
				var status = Application.OpenForms.OfType<TB::StatusForm>().Single();
				Assert.Equal("Not licensed", Ui.Get<ListBox>(status, "list").Items[0]);
				status.Close();
			}
			using (HostApplication host = TestHost.Create(true, keepSettings: true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<TB::TelegramBotSettingsControl>().Single();
				page.LoadSettings();
				Assert.Equal(BotTests.Token, Ui.Get<TextBox>(page, "m_txtCode").Text);
				Assert.Null(TelegramBotIntegration.GetInstance().GetMonitor());
			}
		}

		[Fact]
		public void OkOnTheNoticeOfTheEnableBoxUnticksItAndThePreferencesStoreItNotEnabled() {
			using (HostApplication host = TestHost.Create(true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<TB::TelegramBotSettingsControl>().Single();
				var enabled = Ui.Get<BosMonSectionCheckBox>(page, "m_chkEnabled");
				bool ticked = true;
				EditorTests.Steps(() => host.MainForm.ShowPreferences(),
					f => {
						TreeView tree = f.Controls.OfType<TreeView>().Single();
						tree.SelectedNode = Tests.Host.PreferencesTests.Nodes(tree.Nodes).Single(n => n.Tag == page);
						Ui.Get<TextBox>(page, "m_txtCode").Text = BotTests.Token;
						f.BeginInvoke((Action)(() => Tests.Host.User.Click(enabled.Controls.OfType<CheckBox>().Single())));
						return true;
					},
					f => f.Text == "S694529531" && EditorTests.Press(f, "OK"),
					f => f.Text == "Fehler" && EditorTests.Press(f, "OK"), // the licence page can't be opened here
					f => {
						ticked = enabled.Checked;
						((Button)f.AcceptButton).PerformClick();
						return true;
					});
				Assert.False(ticked);
				Assert.False(TelegramBotIntegration.GetInstance().Configuration.GetItems()[0].IsEnabled());
			}
		}

		[Fact]
		public void ACommandTemplateAddedInTheAccountListIsKeptAndBecomesAChatCommand() {
			using (var server = new BotApiServer()) {
				using (HostApplication host = TestHost.Create(true)) {
					var page = host.ConfigPages.Select(p => p.Item3).OfType<TB::TelegramBotSettingsControl>().Single();
					Ui.Show<TB::AccountListForm, int>(() => { page.GetType().GetMethod("m_cmdSendCode_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, null }); return 0; }, list => {
						Ui.Show<TB::AccountEditDialog, int>(() => { Ui.Click(list, "addButton"); return 0; }, edit => {
							Ui.Get<TextBox>(edit, "TextBoxName").Text = "/pump";
							Ui.Get<TextBox>(edit, "TextBoxPath").Text = "pump start {{0}}";
							Ui.Click(edit, "ButtonOk");
						});
						Ui.Click(list, "okButton");
					});
				}
				using (HostApplication host = TestHost.Create(true, keepSettings: true)) {
					var source = BotTests.StartBot(server);
					var command = (TB::TelegramConsoleCommand)Ui.Get<TB::CommandRegistry>(source, "CommandsStore").FindByPrefix("/pump fast");
					Assert.Equal("pump start {{0}}", command.GetTemplate());
					source.StopBot();
				}
			}
		}

		[Fact]
		public void ATagClosedInTheAccountDialogIsDroppedFromTheAccountAtOk() {
			using (HostApplication host = TestHost.Create(true)) {
				var tag = new BosMon.UserManagement.AccountTag(0, "Crew");
				((System.Collections.Generic.ICollection<BosMon.UserManagement.AccountTag>)host.AccessManager.AccountTags).Add(tag);
				var account = new TB::AccountPrefsConfiguration();
				account.SetCommandName("/pump");
				account.SetTemplate("pump start");
				account.SetAccountTags(new[] { tag });
				var settings = TelegramBotIntegration.GetInstance().Configuration;
				settings.SaveItems(new[] { account });
				var page = host.ConfigPages.Select(p => p.Item3).OfType<TB::TelegramBotSettingsControl>().Single();
				Ui.Show<TB::AccountListForm, int>(() => { page.GetType().GetMethod("m_cmdSendCode_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, null }); return 0; }, list => {
					Ui.Get<ListView>(list, "devicesListView").Items[0].Selected = true;
					Ui.Show<TB::AccountEditDialog, int>(() => { Ui.Click(list, "editButton"); return 0; }, edit => {
						var tags = Ui.Get<TagsControl>(edit, "mTagsControlTags");
						var item = tags.Items.Single();
						var close = (System.Drawing.Rectangle)typeof(TagsControl).GetMethod("GetCloseButtonBounds", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tags, new object[] { item });
						Tests.Host.User.Click(tags, new System.Drawing.Point(close.X + close.Width / 2, close.Y + close.Height / 2));
						for (int i = 0; i < 100 && tags.Items.Count > 0; i++) { Application.DoEvents(); Thread.Sleep(20); }
						Assert.Empty(tags.Items);
						Ui.Click(edit, "ButtonOk");
					});
					Ui.Click(list, "okButton");
				});
				Assert.Empty(settings.GetLoadedItems().Single().GetAccountTags());
			}
		}

		[Fact]
		public void TheConsoleProgramRefusesAMadeUpLicenceAndItsSendingPostsTheMessageAsHtml() {
			Assert.False(new TelegramBot.LicenseClass().LicensOK(new string('7', 45), "123456789", "@SampleVendor", DateTime.Now.AddDays(1), "0000", "mail=user@example.org"));
			using (var server = new BotApiServer()) {
				var program = typeof(TelegramBot.LicenseClass).Assembly.GetType("TelegramBot.Program");
				var send = program.GetMethod("SendTelegramMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(string), typeof(string) }, null);
				send.Invoke(null, new object[] { server.Url + "bot" + BotTests.Token + "/sendMessage?chat_id=123456789", "Position changed", "Quik" });
				Assert.True(server.WaitFor("sendmessage", 5000, a => (string)a["chat_id"] == "123456789" && (string)a["parse_mode"] == "HTML"
					&& ((string)a["text"]).Contains("<pre>Position changed</pre>")));
			}
		}
	}
}
