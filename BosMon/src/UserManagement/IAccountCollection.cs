/*
 * Observable list of account settings, addressable by position, id, login name, extension or
 * address. The lookups are generic, so callers receive a specific IAccountSettings subtype.
 * Try-forms return success as a bool instead of the item, and Revision exposes an int alongside
 * the change notifications.
 */
using System;
using System.Collections.Generic;

using BosMon.Collections;

namespace BosMon.UserManagement {
	public interface IAccountCollection : IList<IAccountSettings>, INotifyListChanged<IAccountSettings>, IObservableItem<IAccountSettings> {
		int Revision { get; }
		IAccountSettings this[string loginName] { get; set; }
		T Get<T>(int id) where T : IAccountSettings;
		T GetByLoginName<T>(string name) where T : IAccountSettings;
		IEnumerable<T> Get<T>() where T : IAccountSettings;

		/// <summary>
		/// Looks up an account of type T by extension name, with func testing each candidate
		/// account against its U extension.
		/// </summary>
		T GetByExtension<T, U>(string name, Func<T, U, bool> func)
			where T : IAccountSettings
			where U : IAccountExtension;

		T GetByAddress<T>(int idx, string searchFor) where T : IDeviceAccountSettings;
		/// <summary>
		/// This overload takes a predicate over address strings in place of a fixed searchFor
		/// value.
		/// </summary>
		T GetByAddress<T>(int idx, Func<string, bool> func) where T : IDeviceAccountSettings;

		bool ExistsByLoginName(string name);
		bool Exists(int id);
		bool TryGetByLoginName<T>(string name, out T item) where T : IAccountSettings;
		bool TryGetValue<T>(int id, out T item) where T : IAccountSettings;
	}
}
