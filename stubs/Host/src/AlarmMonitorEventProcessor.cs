// Stand-in for the host program (the original is missing): the alarm-monitor event processor no part provides.
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

namespace StandInHost {
	/// <summary>The alarm-monitor processor no part provides (the alarm-monitor and map windows read it as they load):
	/// keeps the last action and raises it.</summary>
	public sealed class AlarmMonitorEventProcessor : IAlarmMonitorEventProcessor {
		public string Name => "Alarm-Monitor-Event-Processor";
		public event AlarmMonitorEventHandler AlarmMonitorEvent;
		public ALARM_MONITOR_ACTION CurrentAction { get; private set; }
		public ITelegram CurrentTelegram { get; private set; }
		public IVariablesCollection CurrentVariables { get; private set; }

		public void NewEvent(object sender, AlarmMonitorMessageEventArgs e) {
			CurrentAction = e.Action;
			CurrentTelegram = e.Telegram;
			CurrentVariables = e.Variables;
			AlarmMonitorEvent?.Invoke(sender, e);
		}

		public void Dispose() { }
	}
}
