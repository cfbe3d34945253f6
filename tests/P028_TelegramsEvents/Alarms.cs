using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Prefs;
using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

namespace Tests.P028_TelegramsEvents {
	/// <summary>An action provider of another plug-in, as it adds itself (ActionProviders.Add) before the alarm plug-in starts: it counts its runs.</summary>
	internal sealed class CountingProvider : IActionProvider {
		public readonly List<AlarmEventArgs> Runs = new List<AlarmEventArgs>();
		public string Name => "Count";
		public string Description => "Count";
		public string Category => "Test";
		public Image Image => null;
		public int ActionId => 990001;
		public void Init(IBosMonConfigurationStorage storage, TelegramsEventsPlugin plugin) { }
		public DialogResult EditAction(IActionSettings item) => DialogResult.OK;
		public IActionSettings CreateAction(IAlarmSettings alarmSettings) => new CountingAction(this);
		public IActionSettings ReadAction(IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) => new CountingAction(this) { Storage = storage };
		public void ExecuteAction(IActionSettings settings, AlarmEvent alarmEvent, string description, AlarmEventArgs args) { lock (Runs) Runs.Add(args); }
		public void Dispose() { }

		public int Count { get { lock (Runs) return Runs.Count; } }

		/// <summary>A host with the alarm plug-in started and this provider attached.</summary>
		public static StandInHost.HostApplication Start(out CountingProvider provider, bool keepSettings = false) {
			provider = new CountingProvider();
			ActionProviders.Add(provider);
			return TestHost.Create(true, keepSettings);
		}
	}

	internal sealed class CountingAction : IActionSettings {
		public CountingAction(IActionProvider provider) { ActionProvider = provider; }
		public bool Enabled { get; set; } = true;
		public IActionProvider ActionProvider { get; }
		public string Name => "Count";
		public string Description => "Count";
		public int Id { get; } = BosMon.Utils.Misc.CreateUID();
		public IBosMonConfigurationStorage Storage { get; set; }
		public object Clone() => MemberwiseClone();
	}

	internal static class Alarms {
		public static TelegramsPluginController Controller => TelegramsEventsPlugin.GetInstance().Controller;

		/// <summary>A new enabled alarm with one counting action and the blind time in ms.</summary>
		public static AlarmSettings Create(CountingProvider provider, string description, int blindTime) {
			AlarmSettings alarm = Controller.GetAlarmSettingsStore().CreateSection();
			alarm.SetDescription(description);
			alarm.SetRetryCount(blindTime);
			alarm.GetActions().Add(provider.CreateAction(alarm));
			return alarm;
		}

		public static bool Until(Func<bool> done, int seconds = 5) {
			for (int i = 0; i < seconds * 50 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
			return done();
		}
	}
}
