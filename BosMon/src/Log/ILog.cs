/*
 * Disposable logger that holds a severity and a module name; WriteLine either takes the module
 * explicitly or omits it.
 */
using System;

namespace BosMon.Log {
	public interface ILog : IDisposable {
		LogSeverity Severity { get; set; }
		string Module { get; set; }

		void WriteLine(LogSeverity severity, string module, string method, string description);
		void WriteLine(LogSeverity severity, string method, string description);
	}
}
