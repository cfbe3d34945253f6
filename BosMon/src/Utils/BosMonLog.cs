/*
 * Forwards each call unchanged to Log.BosMonLog, casting the severity, and is marked obsolete so
 * that callers use that class directly.
 */
using System;
using BosMon.Log;

namespace BosMon.Utils
{
	[Obsolete]
	public static class BosMonLog
	{
		public static void WriteLine(LogSeverity severity, string module, string method, string description)
		{
			Log.BosMonLog.WriteLine((Log.LogSeverity)severity, module, method, description);
		}
		public static void WriteException(LogSeverity severity, string module, string method, Exception ex)
		{
			Log.BosMonLog.WriteException((Log.LogSeverity)severity, module, method, ex);
		}
		public static void WriteException(LogSeverity severity, string module, string method, string description, Exception ex)
		{
			Log.BosMonLog.WriteException((Log.LogSeverity)severity, module, method, description, ex);
		}
	}
}
