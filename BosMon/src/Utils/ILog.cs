using System;

namespace BosMon.Utils
{
	/// <summary>
	/// Interface ILog - provide an log interface to the logfile.
	/// </summary>
	public interface ILog : IDisposable
	{
		/// <summary>
		/// global log severity, used for default log level, if no other is provided.
		/// </summary>
		LogSeverity Severity
		{
			// Applies to calls that give no severity of their own.
			get;
			set;
		}

		/// <summary>
		/// global log module, used for default module, if no other is provided.
		/// </summary>
		String Module
		{
			// Applies to WriteLine calls that give no module, such as the three-argument overload.
			get;
			set;
		}

		/// <summary>
		/// Write a line to the log file.
		/// </summary>
		/// <param name="severity">An absolute LogSeverity enum, what to log.</param>
		/// <param name="module">Small Description of the module</param>
		/// <param name="method">Small Description of the method</param>
		/// <param name="description">Description text</param>
		void WriteLine(LogSeverity severity, String module, String method, String description);

		/// <summary>
		/// Write a line to the log file.
		/// </summary>
		/// <param name="severity">An absolute LogSeverity enum, what to log.</param>
		/// <param name="method">Small Description of the method</param>
		/// <param name="description">Description text</param>
		void WriteLine(LogSeverity severity, String method, String description);
	}
}
