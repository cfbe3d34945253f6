using BosMon.Collections;

namespace BosMon.UserManagement {
	/// <summary>
	/// Gives access to rules, tags and accounts. Call Save to persist changes.
	/// </summary>
	public interface IAccessManager {
		IAccessRules AccessRules { get; }
		ITagRules TagRules { get; }
		IAccountCollection Accounts { get; }
		IAccountTags AccountTags { get; }
		ITagsMappings TagsMappings { get; }

		/// <summary>
		/// Null means no account is assigned to unknown devices.
		/// </summary>
		int? UnknownDeviceAccountId { get; }

		void Save();

		/// <summary>
		/// Check if a specified user has the rights to monitor a specified path
		/// </summary>
		/// <param name="userName">User's login name</param>
		/// <param name="path">Path to check</param>
		AccessResult CheckPath(string userName, string path);
	}
}
