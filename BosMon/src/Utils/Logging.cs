using System;
using System.Reflection;

namespace BosMon.Utils
{
	public enum MessageType
	{
		EventInfo,
		EventAlert,
		Message,
		Info,
		Warning,
		Error,
		Trace,
		// names callers use for the same types
		Normal = Message, Standard = Message, Protocol = Message,
		INFO = Info, Information = Info, INFORMATION = Info, Status = Info,
		WARN = Warning, ERROR = Error, FAILURE = Error
	}

#if OBSOLETE_UTILS_LOGSEVERITY // duplicate of BosMon.Log.LogSeverity, which is built
	[Obsolete]
	public enum LogSeverity
	{
		/// <summary>
		/// Numbers do not follow declaration order: Trace 8 and Debug 9 sit above Info 7, and Fatal
		/// is lowest at 4.
		/// </summary>
		Trace = 8,
		Debug = 9,
		Info = 7,
		Warning = 6,
		Error = 5,
		Fatal = 4,
	}
#endif
}
