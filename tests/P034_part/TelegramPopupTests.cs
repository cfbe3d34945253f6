extern alias TP;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon.Console;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using TelegramsEvents;
using TelegramsEvents.Prefs;
using Tests.P028_TelegramsEvents;
using Xunit;
using Controller = TP::TelegramPopupController;
using NotifyFrm2 = TP::TelegramPopup.Gui.NotifyFrm2;

namespace Tests.P034_part {
	public class TelegramPopupTests {
		private const string Blocked032 = "blocked from the start: the popup text reads 032's description slot, and 032 cannot start here (its FMS "
			+ "direction addresses are hidden texts), so each popup fails at the slot look-up (logged) and the popup thread ends";
		private const string Group = "S-275997019", Command = "S-275996967"; // the console command's hidden group and name

		private static Controller Popups(StandInHost.HostApplication host) => ((TP::TelegramPopup.TelegramPopupPlugin)host.GetPlugin("TelegramPopup")).Controller;

		private static int Shown() => Application.OpenForms.OfType<NotifyFrm2>().Count(f => f.Visible);

		/// <summary>Runs the test with 032's description slot registered as 032's start would (see Blocked032).</summary>
		private static void WithDescriptionSlot(Action test) {
			int index = TelegramExtensionManager.GetInstance().Add(new DescriptionExtensionProvider());
			AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(index);
			try {
				test();
			} finally {
				AddTelegramDescriptionsPlugin.SetTelegramDescriptionIndex(-1);
				foreach (NotifyFrm2 f in Application.OpenForms.OfType<NotifyFrm2>().ToList()) f.Close();
			}
		}

		private static void Post(StandInHost.HostApplication host, uint flags) {
			var telegram = new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "a", "Fire", 0u, 0, null);
			telegram.Flags = flags;
			host.GetEventProcessor<ITelegramEventProcessor>("TelegramEventProcessor").NewEvent(host, new TelegramEventArgs(telegram));
		}

		[Fact]
		public void NewTelegramsPopUpOnlyWhileTheMainWindowIsMinimised() {
			using (var host = TestHost.Create(true)) WithDescriptionSlot(() => {
				host.GetMainFrm().Show();
				Post(host, 0x20000000);
				Assert.False(Alarms.Until(() => Shown() > 0, 1));
				// the main window's Resize starts the popups when it is minimised: Xvfb has no window manager to minimise it,
				// so the test starts them as that branch does
				Popups(host).GetPopupWindow().Start();
				Post(host, 0x10000000 | 0x20000000); // loaded from storage
				Post(host, 0);
				Post(host, 0x20000000);
				Assert.True(Alarms.Until(() => Shown() == 1));
				Assert.False(Alarms.Until(() => Shown() > 1, 1));
				Assert.Equal(Color.LightGray.ToArgb(), Application.OpenForms.OfType<NotifyFrm2>().First().NotifyBackColor.ToArgb());
				host.GetMainFrm().Width -= 10; // not minimised: stops them
				Assert.False(Popups(host).GetPopupWindow().IsActive());
			});
		}

		[Fact(Skip = Blocked032)]
		public void ANewTelegramPopsUpFromTheStart() {
			using (var host = TestHost.Create(true)) {
				Popups(host).GetPopupWindow().Start();
				Post(host, 0x20000000);
				Assert.True(Alarms.Until(() => Shown() == 1));
			}
		}

		[Fact]
		public void TheConsoleCommandQueuesTheTestTelegramsItIsAskedFor() {
			using (var host = TestHost.Create(true)) WithDescriptionSlot(() => {
				IConsoleManager console = host.GetConsoleHandler();
				ConsoleResult result = console.ExecuteMethodAsync(Group, Command, new[] { "3" }, default).Result;
				Assert.Equal("S-275997407", ((ConsoleResultAsString)result).Text); // the hidden answer, formatted with the count
				Assert.True(Alarms.Until(() => Shown() == 3));
				foreach (string count in new[] { "0", "101", "x" }) {
					var error = Assert.Throws<AggregateException>(() => console.ExecuteMethodAsync(Group, Command, new[] { count }, default).Wait());
					Assert.IsType<BosMonArgumentException>(error.InnerException);
					Assert.Contains("from 1 to 100", error.InnerException.Message);
				}
				Assert.Throws<AggregateException>(() => console.ExecuteMethodAsync(Group, Command, new string[0], default).Wait());
				Assert.False(Alarms.Until(() => Shown() > 3, 1));
			});
		}

		[Fact]
		public void TheTickerActionRunsThroughTheAlarmEngineWithTheActionText() {
			using (var host = TestHost.Create(true)) {
				var provider = (TP::TelegramPopupActionProvider)Alarms.Controller.FindActionProvider(4);
				AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
				alarm.SetDescription("Fire");
				var action = (TP::AlarmSettingsTemplate)provider.CreateAction(alarm);
				action.SetCustomText("Fire at the station");
				alarm.GetActions().Add(action);
				var telegram = new PocsagTelegram(host.GetUniqueTimestamp(), "1234567", "a", "Fire", 0u, 0, null);
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, new object[] { telegram, new VariablesCollection() }));
				FieldInfo text = typeof(TP::MessageTickerForm).GetField("tickerText", BindingFlags.NonPublic | BindingFlags.Instance);
				Func<TP::MessageTickerForm> ticker = () => Application.OpenForms.OfType<TP::MessageTickerForm>().FirstOrDefault();
				Assert.True(Alarms.Until(() => ticker() != null && ((string)text.GetValue(ticker())).StartsWith("Fire at the station")));
				ticker().Close();
				action.Enabled = false;
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, new object[] { telegram, new VariablesCollection() }));
				Assert.False(Alarms.Until(() => ticker() != null, 1));
			}
		}

		[Fact]
		public void TheConfigPageKeepsFontAndColoursAcrossARestart() {
			using (var host = TestHost.Create(true)) {
				var page = host.ConfigPages.Select(p => p.Item3).OfType<TP::NotificationSettingsControl>().Single();
				page.LoadSettings();
				Assert.Equal(KnownColor.Black, page.ForeColorBox.GetSelectedColor());
				page.ForeColorBox.SelectColor(KnownColor.Yellow);
				page.BackColorBox.SelectColor(KnownColor.DarkRed);
				page.MessageFont = new Font(FontFamily.GenericSerif, 14f, FontStyle.Bold);
				Assert.True(page.SaveSettings());
			}
			using (var host = TestHost.Create(true, true)) {
				var config = Popups(host).GetConfiguration();
				Assert.Equal(KnownColor.Yellow, config.GetForeColor().ToKnownColor());
				Assert.Equal(KnownColor.DarkRed, config.GetBackColor().ToKnownColor());
				Assert.Equal(FontFamily.GenericSerif.Name, config.GetMessageFont().FontFamily.Name);
				Assert.Equal(14f, config.GetMessageFont().SizeInPoints);
				Assert.Equal(FontStyle.Bold, config.GetMessageFont().Style);
			}
		}
	}
}
