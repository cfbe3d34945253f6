using System.Collections.Generic;
namespace BosMon.AccessManagement
{
	/// <summary>
	/// List of users
	/// </summary>
	/// A user has the same identification as an item version, i.e. item id + item version.
	/// The user has a password.
	/// A user has a list of access rights called AccessRules.
	public interface IUserSettings : ICollection<IUserSetting>, IList<IUserSetting>
	{
		/// <summary>
		/// A user setting identified by its name.
		/// </summary>
		IUserSetting this[string name] { get; set; }

		/// <summary>
		/// Looks up by user name, as the string indexer does. TryGetValue gets the item without a
		/// separate Exists call.
		/// </summary>
		bool Exists(string name);

		bool TryGetValue(string name, out IUserSetting item);
	}
}
