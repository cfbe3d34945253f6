using System;
using System.Collections.Generic;

using BosMon.Collections;

namespace BosMon.UserManagement {
	/// <summary>
	/// An account that can be observed, has a name and an id, and must be disposed by its owner.
	/// </summary>
	public interface IAccountSettings : IObservableItem<IAccountSettings>, IUserName, IDisposable, IId {
		/// <summary>
		/// Check if a specified user has the rights to monitor a specified path.
		/// </summary>
		/// <param name="path">Path to check</param>
		AccessResult CheckPath(string path);

		/// <summary>
		/// Gets all effective access rules.
		/// </summary>
		IEnumerable<IAccessRule> GetEffectiveAccessRules();

		/// <summary>
		/// The access rules assigned to this account; GetEffectiveAccessRules returns the ones
		/// actually applied.
		/// </summary>
		IAccessRule[] AccessRules { get; set; }

		AccountTag[] Tags { get; set; }
		/// <summary>
		/// Tag Ids matching Tags; they can be resolved through IAccountTags.
		/// </summary>
		int[] TagIds { get; set; }
		IEnumerable<AccountTag> GetTags();
		bool ContainsAnyTagOf(IEnumerable<AccountTag> tags);

		IAccountExtensionCollection Extensions { get; }

		/// <summary>
		/// Redeclares the Id from IId.
		/// </summary>
		int Id { get; }
		bool IsActive { get; set; }
		string Details { get; }
		/// <summary>
		/// Hides the UserName inherited from IUserName.
		/// </summary>
		new string UserName { get; }
		string Password { get; set; }

		/// <summary>
		/// Checks a password without reading the Password property.
		/// </summary>
		bool CheckPassword(string password);
		string GetValue();
		void SetValue(string value);

		/// <summary>
		/// A parent account, so accounts can form a hierarchy.
		/// </summary>
		IAccountSettings Parent { get; set; }
		IUserStorageCollection StorageContainers { get; }
	}
}
