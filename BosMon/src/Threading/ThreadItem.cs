using System;

using BosMon.Log;

namespace BosMon.Threading {
	/// <summary>A named piece of work; its lines go to the log under its name until it is disposed.</summary>
	public sealed class ThreadItem : IDisposable {
		public readonly string Name;

		public ThreadItem(string name) {
			Name = name;
			Log("started");
		}

		public void Log(string text) {
			BosMonLog.WriteLine(LogSeverity.Diagnostic, "Thread", Name, text);
		}

		public void Dispose() {
			Log("ended");
		}
	}
}
