using System.Collections.Generic;

using BosMon.Collections;

namespace BosMon.UserManagement {
	/// <summary>
	/// Describes a collection of access rules.
	/// </summary>
	public interface IAccessRules : IEnumerable<IAccessRule> {
		/// <summary>
		/// Position in the list; Get(int) looks up a rule by its Id instead.
		/// </summary>
		IAccessRule this[int index] { get; set; }
		IAccessRule Get(int id);
		IAccessRule[] Get(IEnumerable<int> ids);
		/// <summary>
		/// Finds the position of the rule with this Id, not the rule at this position.
		/// </summary>
		int IndexOf(int id);
		int IndexOf(IAccessRule item);
		bool Contains(int id);
		bool Contains(IAccessRule item);
		/// <summary>
		/// Number of rules in the collection.
		/// </summary>
		int Count { get; }
		bool TryGetValue(int id, out IAccessRule item);
		void Add(IAccessRule item);
		void AddRange(IEnumerable<IAccessRule> collection);
		bool Remove(IAccessRule item);
		/// <summary>
		/// Raised in case a collection instance gets modified/updated.
		/// </summary>
		event NotifyListChangedEventHandler<IAccessRule> OnModified;
	}
}
