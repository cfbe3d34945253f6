/*
 * Keeps one process-wide access manager in a static field and forwards every instance member to
 * it, so any AccessManager object acts as a view of that shared instance. Instance must be set
 * before any forwarding member is called, since each one dereferences the field.
 */
using BosMon.Exceptions;

namespace BosMon.UserManagement
{
	public class AccessManager : IAccessManager
	{
		private static IAccessManager s_accessManager;

		public static IAccessManager GetInstance()
		{
			// Returns null until Instance has been assigned.
			return s_accessManager;
		}

		public static IAccessManager Instance
		{
			get { return s_accessManager; }
			// Assignment happens once: a second set throws even for the same value, and the
			// already-set check runs before the null check.
			set
			{
				if (s_accessManager != null)
				{
					throw new BosMonInternalException("not allowed");
				}
				if (value == null)
				{
					throw new BosMonArgumentNullException();
				}
				s_accessManager = value;
			}
		}

		public IAccessRules AccessRules { get { return s_accessManager.AccessRules; } }

		public ITagRules TagRules { get { return s_accessManager.TagRules; } }

		public IAccountCollection Accounts { get { return s_accessManager.Accounts; } }

		public IAccountTags AccountTags { get { return s_accessManager.AccountTags; } }

		public ITagsMappings TagsMappings { get { return s_accessManager.TagsMappings; } }

		public int? UnknownDeviceAccountId { get { return s_accessManager.UnknownDeviceAccountId; } }

		public void Save() { s_accessManager.Save(); }

		public AccessResult CheckPath(string userName, string path)
		{
			return s_accessManager.CheckPath(userName, path);
		}
	}
}
