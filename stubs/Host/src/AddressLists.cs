// Stand-in for the host program (the original is missing): its address manager, the names of the accounts' address
// lists (phone numbers and the like). The host keeps no device accounts, so it names none.
using System.Collections.Generic;
using BosMon.UserManagement;

namespace StandInHost {
	public class AddressLists : List<string>, IAddressManager, IAddressListDescriptions {
		public IAddressListDescriptions AddressListDescriptions { get { return this; } }
	}
}
