/*
 * Describes a session: its id, a value bag indexed by name with key listing and clearing, and a
 * settable last-access time.
 */
using System;
using System.Collections.Generic;

namespace HttpServer.Session
{
	/// <summary>
	/// Represents an HttpSession.
	/// </summary>
	public interface IHttpSession
	{
		string SessionId { get; }

		object this[string name]
		{
			get;
			set;
		}

		DateTime Accessed
		{
			get;
			set;
		}

		void Clear();

		IEnumerable<string> Keys { get; }
	}
}
