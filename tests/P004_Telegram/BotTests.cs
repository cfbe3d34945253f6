extern alias TB;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BosMon.Data.Location;
using BosMon.UserManagement;
using StandInBotApi;
using StandInHost;
using Tests.P028_TelegramsEvents;
using Tests.P036_PelneNor;
using Xunit;
using TelegramBotIntegration = TB::TelegramBotIntegration;
using TelegramBotSource = TB::TelegramBotSource;

namespace Tests.P004_Telegram {
	/// <summary>
	/// The bot plug-in loaded by the host, against the bot API stand-in. The host is not licensed, so the plug-in does
	/// not start the bot (the licence gate); the tests start the bot source behind the gate as StartMonitor does.
	/// </summary>
	public class BotTests {
		internal const string Token = "4711:stand-in-token";

		/// <summary>The plug-in's bot, pointed at the stand-in, started behind the gate.</summary>
		internal static TelegramBotSource StartBot(BotApiServer server) {
			var storage = TelegramBotIntegration.GetInstance().Configuration.GetItems()[0].Storage;
			storage.Write("url", server.Url);
			storage.Write("token", Token);
			var source = new TelegramBotSource(new TB::BotConfiguration(storage));
			Run(() => source.StartAsync());
			// pending updates are dropped at the start: the long poll proper has begun once it waits
			Assert.True(server.WaitFor("getupdates", 5000, a => (int)a["timeout"] > 0));
			return source;
		}

		/// <summary>Waits for the bot's task while the host's window runs (the bot reports to it).</summary>
		internal static void Run(Func<Task> work) {
			Task task = Task.Run(work);
			while (!task.IsCompleted) Application.DoEvents();
			task.Wait();
		}

		internal static bool Sent(BotApiServer server, long chat, string text) {
			return server.WaitFor("sendmessage", 5000, a => (long)a["chat_id"] == chat && (string)a["text"] == text);
		}

		[Fact]
		public void WithoutALicenceThePluginDoesNotStartTheBot() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				var integration = TelegramBotIntegration.GetInstance();
				integration.StopMonitor();
				integration.StartMonitor(integration.Configuration.GetItems()[0]);
				Assert.False(integration.HasLicense);
				Assert.Null(integration.GetMonitor());
			}
		}

		[Fact]
		public void TheBotLongPollsUpdatesAndKeepsTheGroupChatsItIsWrittenInAcrossARestart() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				server.AddChat(-1001, "Crew");
				var source = StartBot(server);
				Assert.Equal("standin_bot", source.GetBotUser().Username);
				server.SendText(5, -1001, "hello");
				Assert.True(Alarms.Until(() => source.GetChatSessions().ContainsKey(-1001)));
				Assert.True(Alarms.Until(() => source.GetChatSessions()[-1001].GetChatTitle() == "Crew"));
				source.StopBot();

				var again = StartBot(server);
				Assert.Equal("Crew", again.GetChatSessions()[-1001].GetChatTitle());
				again.StopBot();
			}
		}

		[Fact]
		public void AnUnlinkedUserIsAskedForItsContactAndAnUnknownNumberIsRefused() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				var source = StartBot(server);
				server.SendText(42, 42, "/time");
				Assert.True(server.WaitFor("sendmessage", 5000, a => (long)a["chat_id"] == 42
					&& (bool)a["reply_markup"]["keyboard"][0][0]["request_contact"]));
				server.SendContact(42, "+49170123", 43);
				Assert.True(Sent(server, 42, "S694532713"));   // someone else's contact
				server.SendContact(42, "+49170123", 42);
				Assert.True(Sent(server, 42, "GetLocalizedString8"));   // no account has the number
				source.StopBot();
			}
		}

		/// <summary>A device account of the host with its phone number in the bot's address list (0).</summary>
		internal static DeviceAccount AddPhone(HostApplication host, int id, string number) {
			var phone = new DeviceAccount(id, "phone" + id, "x") { Description = "Phone " + id };
			phone.Addresses[0] = number;
			host.AccessManager.Accounts.Add(phone);
			return phone;
		}

		[Fact]
		public void AContactLinksTheAccountAndTheTimeCommandAnswers() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				var phone = AddPhone(host, 4001, "0170123");
				var source = StartBot(server);
				server.SendContact(42, "49170123", 42);   // the stored 0170123 without its leading 0
				Assert.True(Sent(server, 42, "GetLocalizedString2"));   // linked
				Assert.Same(phone, source.FindAccountByChatId(42));
				var saved = new AccountManager();   // the link is kept in the settings and read back by the plug-in's provider
				saved.Load(host.Settings.GetSection("AccessManager"));
				Assert.Equal(4001, saved.Accounts.GetByExtension<IDeviceAccountSettings, IAccountExtension>("S694523756", (a, e) => true)?.Id);
				server.SendContact(42, "49170123", 42);
				Assert.True(Sent(server, 42, "GetLocalizedString7"));   // the same account again
				server.SendText(42, 42, "/time");
				Assert.True(server.WaitFor("sendmessage", 5000, a => (long)a["chat_id"] == 42 && ((string)a["text"]).StartsWith("S694528451")));
				source.StopBot();
			}
		}

		[Fact]
		public void ALinkedAccountsCommandRunsTheConsoleMethodOfItsTemplateWithItsDigits() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				string[] got = null;
				host.GetConsoleHandler().AddMethod("pump2", "start", "", (args, ct) => { got = args; return Task.FromResult<BosMon.Console.ConsoleResult>(new BosMon.Console.ConsoleResultAsString(true, "started")); });
				AddPhone(host, 4003, "0170125");
				var source = StartBot(server);
				Ui.Get<TB::CommandRegistry>(source, "CommandsStore").Register(new TB::TelegramConsoleCommand("/pump", "pump2 start 5", null));
				server.SendContact(44, "49170125", 44);
				Assert.True(Sent(server, 44, "GetLocalizedString2"));
				server.SendText(44, 44, "/pump");
				Assert.True(Sent(server, 44, "started"));
				Assert.Equal(new[] { "5" }, got);
				source.StopBot();
			}
		}

		[Fact]
		public void AnInlineButtonPressReachesTheWaitingJob() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				var source = StartBot(server);
				var job = new TB::CallbackQueryHandler(source, 77, DateTime.MaxValue) { MessageText = "Alarm" };
				Run(() => source.SubmitRequestAsync(job, CancellationToken.None));
				Assert.True(server.WaitFor("sendmessage", 5000, a => (string)a["text"] == "Alarm" && a["reply_markup"]["inline_keyboard"] != null));
				server.PressButton(77, 77, "0S694527680");
				Assert.True(Sent(server, 77, "S694527653"));   // the user has no linked account
				Assert.True(Alarms.Until(job.IsCompleted));
				source.StopBot();
			}
		}

		[Fact]
		public void AnInlineButtonPressOfALinkedAccountSetsItsResponse() {
			using (var server = new BotApiServer())
			using (HostApplication host = TestHost.Create(true)) {
				var phone = AddPhone(host, 4002, "+49170777");
				var source = StartBot(server);
				server.SendContact(78, "49170777", 78);
				Assert.True(Sent(server, 78, "GetLocalizedString2"));
				var job = new TB::CallbackQueryHandler(source, 78, DateTime.MaxValue) { MessageText = "Alarm" };
				Run(() => source.SubmitRequestAsync(job, CancellationToken.None));
				Assert.True(server.WaitFor("sendmessage", 5000, a => (string)a["text"] == "Alarm"));
				server.PressButton(78, 78, "0S694527680");
				Assert.True(Alarms.Until(job.IsCompleted));
				var responses = host.GetEventProcessor<ResponseManager.IResponseEventProcessor>("Response");
				Assert.Same(ResponseManager.ResponseManagementPlugin.GetInstance().Statuses[1], responses.GetResponseAccount(phone).Response.Status);
				source.StopBot();
			}
		}
	}

}
