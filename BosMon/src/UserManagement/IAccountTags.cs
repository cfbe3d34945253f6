/*
 * Read-only list of AccountTag widened with mutation through a settable indexer, Add, AddRange and
 * Remove. It adds lookups by id or by name and batch conversions between ids, names and tags.
 * OnModified signals changes to the list.
 */
using System.Collections.Generic;

using BosMon.Collections;

namespace BosMon.UserManagement {
	/// <summary>
	/// Describes account tags lookup collection.
	/// </summary>
	public interface IAccountTags : IReadOnlyList<AccountTag> {
		int Revision { get; }
		/// <summary>
		/// Redeclares the IReadOnlyList indexer and Count, and adds a setter to the indexer.
		/// </summary>
		AccountTag this[int index] { get; set; }
		AccountTag Get(int id);
		AccountTag Get(string name);
		int IndexOf(int id);
		int IndexOf(AccountTag item);
		bool Contains(int id);
		bool Contains(AccountTag item);
		int Count { get; }
		bool TryGetValue(int id, out AccountTag item);
		void Add(AccountTag item);
		void AddRange(IEnumerable<AccountTag> collection);
		bool Remove(AccountTag item);
		AccountTag[] Get(IEnumerable<int> ids);
		AccountTag[] Get(IEnumerable<string> names);
		/// <summary>
		/// Maps a set of IAccountTag items to their integer ids in one call.
		/// </summary>
		int[] GetIds(IEnumerable<IAccountTag> tags);

		/// <summary>
		/// Raised in case a collection instance gets modified/updated.
		/// </summary>
		event NotifyListChangedEventHandler<AccountTag> OnModified;
	}
}
