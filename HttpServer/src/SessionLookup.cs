using System.Collections.Concurrent;
using System.Security.Principal;
using BosMon.UserManagement;

/// <summary>
/// Local sessions by the client port of their connection.
/// </summary>
internal static class SessionLookup
{
	private static readonly ConcurrentDictionary<int, SessionEntry> sessions = new ConcurrentDictionary<int, SessionEntry>();

	/// <summary>
	/// The session whose connection uses the given port, or null.
	/// </summary>
	public static SessionEntry Find(int port, object scope)
	{
		sessions.TryGetValue(port, out SessionEntry entry);
		return entry;
	}

	internal sealed class SessionEntry
	{
		private readonly IAccountSettings account;
		private readonly SecurityIdentifier owner;

		public SessionEntry(IAccountSettings account, SecurityIdentifier owner)
		{
			this.account = account;
			this.owner = owner;
		}

		public IAccountSettings GetAccountSettings()
		{
			return account;
		}

		public SecurityIdentifier GetOwner()
		{
			return owner;
		}
	}
}
