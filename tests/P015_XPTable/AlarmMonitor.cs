using System.IO;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

namespace Tests.P015_XPTable {
	/// <summary>The host's alarm-monitor processor ("Alarm-Monitor-Event-Processor"), which the host stand-in does not own yet
	/// (the alarm-monitor and map windows read it as they load): keeps the last action and raises it.</summary>
	internal sealed class AlarmMonitor : IAlarmMonitorEventProcessor {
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

		/// <summary>A host as <see cref="TestHost.Create"/> makes it, owning the alarm-monitor processor.</summary>
		public static StandInHost.HostApplication Host(bool keepSettings = false) {
			if (!keepSettings) File.Delete(Path.Combine(Directory.CreateDirectory(TestHost.AppData).FullName, "settings.xml"));
			var host = new StandInHost.HostApplication(TestHost.PluginFolder, TestHost.AppData);
			var monitor = new AlarmMonitor();
			host.RegisterEventProcessor(monitor.Name, monitor);
			host.Start();
			return host;
		}
	}
}
