/*
 * Declares an indexed collection of access rules, looked up by position, by rule Id or by
 * instance, grown singly or by range, and observable for list changes.
 */
using System.Collections.Generic;
using BosMon.Collections;

namespace BosMon.AccessManagement
{
	public interface IAccessRules
	{

		IAccessRule this[int index] { get; set; }

		IAccessRule Get(int id);

		int IndexOf(int id);

		int IndexOf(IAccessRule item);

		bool Contains(int id);

		bool Contains(IAccessRule item);

		int Count { get; }

		bool TryGetValue(int id, out IAccessRule item);

		void Add(IAccessRule item);

		IEnumerator<IAccessRule> GetEnumerator();

		void AddRange(IEnumerable<IAccessRule> collection);

		bool Remove(IAccessRule item);

		event NotifyListChangedEventHandler<IAccessRule> ObservableListModifiedEvent;
	}
}
