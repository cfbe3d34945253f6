#region Using

using System.Collections.Generic;
using BosMon.UserManagement;
using HttpPages.Library;
using HttpPages.Menu;

#endregion

/// <summary>
/// The menu trees are stored by root id, and the constructor always adds the admin root.
/// </summary>
sealed class MenuHandler : Dictionary<string, MenuLink>, IMenuHandler
{
	#region	Constructor

	public MenuHandler () {
		this[Const.MenuLink_Admin] = new MenuLink(Const.MenuLink_Admin);
	}

	#endregion
	#region	IMenuHandler members

	/// <summary>
	///     Returns all MenuLinks for the indicated user, available for this handler
	/// </summary>
	/// <param name="accountSettings">Account for which to check</param>
	/// <returns>Flat list (rendering needs to add the tree structure) of all menulinks for this user</returns>
	public IEnumerable<MenuLink> GetAllLinksForUser (IAccountSettings accountSettings) {
		// Returns null when the admin root has been removed from the dictionary, so callers must
		// handle null.
		return this.TryGetValue(Const.MenuLink_Admin, out MenuLink menu) ? menu.GetAllLinksForUser(accountSettings) : null;
	}

	/// <summary>
	/// An unknown rootid gives null, not an empty list.
	/// </summary>
	public IEnumerable<MenuLink> GetLinksForUser (string rootid, IAccountSettings accountSettings) {
		if (this.TryGetValue(rootid, out MenuLink menu)) {
			return menu.GetLinksForUser(accountSettings);
		}
		
		return null;
	}

	#endregion
}
