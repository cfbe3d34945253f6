using System.Linq;
using BosMon.Data;
using BosMon.Data.Telegrams;
using PelneNor;
using PelneNor.RangeAlarm;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;
using Tests.P036_PelneNor;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	public class EventSourceTests {
		private const long Minute = 60000 * 10000L;

		[Fact]
		public void RaisedRangeAlarmFiresTheAlarmsWithARangeAlarmSourceAndWithdrawnOnlyWhereChosen() {
			using (var host = CountingProvider.Start(out var provider)) {
				var c = WaveDemodController.GetInstance();
				c.GetWaveEventProcessor().Register(new DecodingTests.TestWaveSource { Id = 9 });
				var zvei = (ZveiReceiver)c.GetNetworkProvider().CreateSettings();
				c.RefreshSources();
				IEventSourceProvider range = Alarms.Controller.GetEventSourceProviders().Single(p => p is RangeAlarmEventSourceProvider);
				AlarmSettings raised = Alarms.Create(provider, "Raised", 0);
				raised.GetEventSources().Add(range.CreateEventSource(raised));
				AlarmSettings withdrawn = Alarms.Create(provider, "Withdrawn", 0);
				var settings = (RangeAlarmEventSourceSettings)range.CreateEventSource(withdrawn);
				settings.ExecuteWhenRaised = false;
				settings.ExecuteWhenWithDrawn = true;
				settings.LimitChannels = true;
				settings.Channels = new[] { zvei.Id };
				withdrawn.GetEventSources().Add(settings);
				AlarmSettings otherChannel = Alarms.Create(provider, "Other channel", 0);
				var other = (RangeAlarmEventSourceSettings)range.CreateEventSource(otherChannel);
				other.ExecuteWhenWithDrawn = true;
				other.LimitChannels = true;
				other.Channels = new[] { zvei.Id + 1 };
				otherChannel.GetEventSources().Add(other);

				long now = 0;
				var monitor = new RangeAlarmMonitor(zvei.Id, zvei.Id, 60000, 1, new[] { "12345" }, () => now);
				monitor.Start();
				Assert.True(Alarms.Until(() => monitor.AlarmState == RANGE_ALARM_STATE.Unknown));
				c.GetTelegramEventProcessor().NewEvent(zvei, new TelegramEventArgs(new ZveiTelegram(1, "12345", 0, zvei.Id, null)));
				Assert.True(Alarms.Until(() => provider.Count == 1));
				Assert.Equal("Withdrawn", provider.Runs[0].AlarmSettings.Description);
				now = 3 * Minute;
				monitor.EvaluateAlarmState(true); // the monitor's worker does this after its minute without telegrams
				Assert.True(Alarms.Until(() => provider.Count == 2));
				System.Threading.Thread.Sleep(300);
				Assert.Equal(new[] { "Withdrawn", "Raised" }, provider.Runs.Select(r => r.AlarmSettings.Description));
				monitor.Stop();
			}
		}
	}
}
