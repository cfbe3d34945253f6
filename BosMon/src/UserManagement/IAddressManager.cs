/*
 * Gives access to the collection of address list descriptions.
 */
namespace BosMon.UserManagement {
	public interface IAddressManager {
		IAddressListDescriptions AddressListDescriptions { get; }
	}
}
