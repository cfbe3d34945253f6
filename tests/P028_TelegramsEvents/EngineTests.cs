using System;
using System.Linq;
using BosMon.Data;
using BosMon.Data.Telegrams;
using TelegramsEvents;
using TimeFilter.Filter;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	public class EngineTests {
		[Fact]
		public void QueuedAlarmRunsItsActionsOnceInsideTheBlindTimeAndTicksTheActionQueues() {
			using (var host = CountingProvider.Start(out var provider)) {
				AlarmSettings alarm = Alarms.Create(provider, "Fire", 60000);
				int ticks = 0;
				EventHandler<EventArgs> tick = (s, e) => ticks++;
				TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick += tick;
				var args = new AlarmEventArgs(alarm, new object[] { "data" });
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, args);
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, args);
				Assert.True(Alarms.Until(() => provider.Count == 1 && ticks > 1));
				System.Threading.Thread.Sleep(300);
				Assert.Equal(1, provider.Count);
				Assert.Equal("data", provider.Runs[0].GetAdditionalData<string>());
				Assert.Equal("Fire", Alarms.Controller.GetEventProcessor().AlarmEvents.Single().Description);
				TelegramsEventsHelper.GetInstance().AlarmEventProcessor.Tick -= tick;
				Assert.Same(Alarms.Controller.GetEventProcessor(), host.GetEventProcessor("TN"));
			}
		}

		[Fact]
		public void WithoutBlindTimeEachQueuedAlarmRuns() {
			using (var host = CountingProvider.Start(out var provider)) {
				AlarmSettings alarm = Alarms.Create(provider, "Fire", 0);
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, null));
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, null));
				Assert.True(Alarms.Until(() => provider.Count == 2));
			}
		}

		[Fact]
		public void QueuedAlarmRunsAfterTheEngineIsStoppedAndStartedAgain() {
			using (var host = CountingProvider.Start(out var provider)) {
				AlarmSettings alarm = Alarms.Create(provider, "Fire", 0);
				Alarms.Controller.GetEventProcessor().Stop();
				System.Threading.Thread.Sleep(300); // the stopped worker ends
				Alarms.Controller.GetEventProcessor().Start();
				TelegramsEventsPlugin.GetInstance().EnqueueAlarm(this, new AlarmEventArgs(alarm, null));
				Assert.True(Alarms.Until(() => provider.Count == 1));
			}
		}

		[Fact]
		public void TimedAlarmFiresAtItsMinute() {
			using (var host = CountingProvider.Start(out var provider)) {
				if (DateTime.Now.Second > 50)
					System.Threading.Thread.Sleep((61 - DateTime.Now.Second) * 1000);
				AlarmSettings alarm = Alarms.Create(provider, "Daily", 0);
				alarm.GetExcludedTimeFilter().Add(new TimeFilterItem { EnableMinute = true, Minute = Tuple.Create(DateTime.Now.Minute, DateTime.Now.Minute),
					EnableHour = true, Hour = Tuple.Create(DateTime.Now.Hour, DateTime.Now.Hour) });
				AlarmSettings later = Alarms.Create(provider, "Later", 0);
				int minute = (DateTime.Now.Minute + 30) % 60;
				later.GetExcludedTimeFilter().Add(new TimeFilterItem { EnableMinute = true, Minute = Tuple.Create(minute, minute) });
				Alarms.Controller.GetEventProcessor().UpdateActiveRules();
				Assert.True(Alarms.Until(() => provider.Count == 1));
				System.Threading.Thread.Sleep(300);
				Assert.Same(alarm, provider.Runs.Single().AlarmSettings);
			}
		}

		[Fact(Skip = "blocked: 032 cannot start (its FMS direction addresses are hidden texts), so the telegrams carry no description slot: "
			+ "filter items and the alarm's description of the telegram (AlarmEventSubscriber.BuildDescription) fail on it")]
		public void MatchingFmsTelegramFiresTheAlarmOnceInsideTheBlindTimeAndAFilteredOneDoesNot() {
			using (var host = CountingProvider.Start(out var provider)) {
				AlarmSettings alarm = Alarms.Create(provider, "Fms", 60000);
				alarm.GetTelegramFilter().Add(new TelegramFilter.Filter.FmsFilterItem(true, "^1234", null, null, null));
				var telegrams = host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("TelegramEventProcessor");
				telegrams.NewEvent(host, new TelegramEventArgs(new FmsTelegram(DateTime.Now.Ticks, "87654321", 3, 0, 0, 1, "")));
				telegrams.NewEvent(host, new TelegramEventArgs(new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 0, 1, "")));
				telegrams.NewEvent(host, new TelegramEventArgs(new FmsTelegram(DateTime.Now.Ticks, "12345678", 3, 0, 0, 1, "")));
				Assert.True(Alarms.Until(() => provider.Count == 1));
				System.Threading.Thread.Sleep(300);
				Assert.Equal(1, provider.Count);
			}
		}
	}
}
