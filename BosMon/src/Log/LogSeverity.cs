namespace BosMon.Log {
	/// <summary>
	/// The numeric values do not follow the order of declaration: Debug is 9 and Trace is 8, then
	/// Info 7 down to Fatal 4. Code that compares severities by number must take this into account.
	/// </summary>
	public enum LogSeverity {
		/// <summary>
		/// Everything is logged.
		/// </summary>
		Trace = 8,
		/// <summary>
		/// Some more debug information is logged.
		/// </summary>
		Debug = 9,
		/// <summary>
		/// Info is 7, between Trace (8) and Warning (6).
		/// </summary>
		Info = 7,
		Warning = 6,
		Error = 5,
		/// <summary>
		/// Only fatal error messages are being logged.
		/// </summary>
		Fatal = 4,

		// Other names the plug-ins use for the same levels.
		TRACE = Trace, Verbose = Trace, Detail = Trace, DETAIL = Trace,
		DEBUG = Debug, LOG_SEVERITY_DEBUG = Debug, Diagnostic = Debug, Undefined = Debug,
		INFO = Info, Information = Info, INFORMATION = Info, Notice = Info, Report = Info, User = Info, Default = Info,
		WARNING = Warning, LOG_SEVERITY_WARN = Warning, Minor = Warning, Important = Warning,
		ERROR = Error, eERROR = Error, SEV_ERROR = Error, ESevere = Error, Severe = Error, Exception = Error, WarningError = Error, Melder = Error,
		Critical = Fatal, crit = Fatal, Emergency = Fatal
	};
}
