/*
 * Enumerable list of address strings with a settable indexer, Count and Clear.
 */
using System.Collections.Generic;

namespace BosMon.UserManagement {
	public interface IAddressList : IEnumerable<string> {
		string this[int index] { get; set; }
		int Count { get; }
		void Clear();
	}
}
