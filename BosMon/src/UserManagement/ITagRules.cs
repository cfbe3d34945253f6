/*
 * Declares tag rules, each with an id, description, parent rule and raw values, and a collection
 * of rules that carries a revision and raises OnModified on list changes.
 */
using System.Collections.Generic;
using BosMon.Collections;
using BosMon.Data;
using BosMon.UserManagement;

namespace BosMon.UserManagement
{
	public interface ITagRule : IId
	{
		string Description { get; }
		ITagRule Parent { get; }
		// gets the rule raw values
		IEnumerable<object> Values { get; }
		IEnumerable<T> GetValues<T>();

		void Register();
		void Unregister();
	}

	public interface ITagRules : IEnumerable<TagRule>
	{
		int Revision { get; }

		void Add(TagRule rule);
		bool Remove(TagRule rule);
		/// <summary>
		/// A rule can be removed either as an object or by its IId Id.
		/// </summary>
		bool Remove(int id);

		event NotifyListChangedEventHandler<TagRule> OnModified;
	}
}
