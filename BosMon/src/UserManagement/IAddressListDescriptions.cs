/*
 * Enumerable description strings with a settable indexer and a Count.
 */
using System.Collections.Generic;

namespace BosMon.UserManagement {
	public interface IAddressListDescriptions : IEnumerable<string> {
		string this[int index] { get; set; }
		int Count { get; }
	}
}
