/*
 * Declares the access manager contract: rule and user collections, saving, and per-user path
 * checks returning a three-way result.
 */
namespace BosMon.AccessManagement
{
	public enum AccessResult { Allowed, Denied, NotMatching }

	public interface IAccessManager
	{
		IAccessRules AccessRules { get; }

		IUserSettings UserSettings { get; }

		void Save();

		AccessResult CheckPath(string userName, string path);
	}
}
