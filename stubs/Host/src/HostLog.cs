// Stand-in for the host program (the original is missing): the core log (BosMonLog.Logger) of the program.
using System;

using BosMon.Log;

namespace StandInHost {
	/// <summary>Writes each log line at or above <see cref="Severity"/> to the main window's log box.</summary>
	public class HostLog : ILog {
		private readonly MainForm m_form;

		public HostLog(MainForm form) {
			m_form = form;
		}

		public LogSeverity Severity { get; set; } = LogSeverity.Info;
		public string Module { get; set; }

		public void WriteLine(LogSeverity severity, string module, string method, string description) {
			if (Rank(severity) <= Rank(Severity)) {
				m_form.WriteLog(DateTime.Now.ToString("HH:mm:ss") + " [" + Name(severity) + "] " + module + " " + method + ": " + description);
			}
		}

		public void WriteLine(LogSeverity severity, string method, string description) {
			WriteLine(severity, Module, method, description);
		}

		/// <summary>From Fatal (4, most severe) to Trace (10, everything): Trace's number lies between Info and Debug.</summary>
		private static int Rank(LogSeverity severity) {
			return severity == LogSeverity.Trace ? 10 : (int)severity;
		}

		/// <summary>The level's name (the enum has several names per level).</summary>
		private static string Name(LogSeverity severity) {
			string[] names = { "Fatal", "Error", "Warning", "Info", "", "Debug", "Trace" };
			int i = Rank(severity) - 4;
			return i >= 0 && i < names.Length ? names[i] : ((int)severity).ToString();
		}

		public void Dispose() {
		}
	}
}
