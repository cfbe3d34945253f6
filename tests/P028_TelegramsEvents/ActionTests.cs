using System.Collections.Generic;
using System.Linq;
using BosMon.Data;
using TelegramsEvents;
using TelegramsEvents.Prefs;
using Xunit;

namespace Tests.P028_TelegramsEvents {
	/// <summary>The alarm actions of 028, each run by an alarm through the engine.</summary>
	public class ActionTests {
		/// <summary>A new alarm with one action of the attached provider <paramref name="actionId"/>, set up by <paramref name="setup"/>.</summary>
		internal static AlarmSettings Alarm<T>(int actionId, System.Action<T> setup) where T : IActionSettings {
			AlarmSettings alarm = Alarms.Controller.GetAlarmSettingsStore().CreateSection();
			alarm.SetDescription("Action " + actionId);
			var action = (T)Alarms.Controller.FindActionProvider(actionId).CreateAction(alarm);
			setup(action);
			alarm.GetActions().Add(action);
			return alarm;
		}

		internal static void Fire(AlarmSettings alarm, params object[] data) =>
			TelegramsEventsPlugin.GetInstance().EnqueueAlarm(null, new AlarmEventArgs(alarm, data));

		[Fact]
		public void RestartChannelStopsAndStartsTheChosenRunningSource() {
			using (var host = CountingProvider.Start(out _)) {
				var steps = new List<string>();
				var source = new MonitoredSource(4712, "restarted", "group");
				source.OnStartRequested += (s, e) => { lock (steps) steps.Add("start"); source.SourceState = SourceState.Running; };
				source.OnStopRequested += (s, e) => { lock (steps) steps.Add("stop"); source.SourceState = SourceState.Stopped; };
				MonitoredSourcesManager.GetInstance().Sources.Add(source);
				source.SourceStart();
				Fire(Alarm<TimeoutActionSettings>(12, a => a.SetTimeoutSeconds(4712)));
				Assert.True(Alarms.Until(() => { lock (steps) return steps.Count == 3; }));
				Assert.Equal(new[] { "start", "stop", "start" }, steps);
				Fire(Alarm<TimeoutActionSettings>(12, a => a.SetTimeoutSeconds(4799))); // no such source: only a message
				System.Threading.Thread.Sleep(300);
				Assert.Equal(3, steps.Count);
				MonitoredSourcesManager.GetInstance().Sources.Remove(source);
			}
		}
	}
}
