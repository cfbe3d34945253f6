/*
 * A keyed store of menu links that also selects, per menu or across all menus, the links a given
 * account gets.
 */
using BosMon.UserManagement;
using System;
using System.Collections.Generic;

namespace HttpPages.Menu {
	public interface IMenuHandler : IDictionary<String, MenuLink> {
		IEnumerable<MenuLink> GetLinksForUser(string menuName, IAccountSettings account);
		IEnumerable<MenuLink> GetAllLinksForUser(IAccountSettings account);
	}
}
