/*
 * Bit flags for account kinds; Human combines 1|8|16|32|64 = 121, and All adds 2 and 4 to reach
 * 127.
 */
using System;

namespace BosMon.UserManagement {
	[Flags]
	public enum AccountType {
		None = 0,
		GuestUser = 1,
		GuestDevice = 2,
		Device = 4,
		User = 8,
		Administrator = 16,
		Operator = 32,
		Observer = 64,

		// Other names the plug-ins use.
		USER = User,
		ADMIN = Administrator,
		Admin = Administrator,
		Human = GuestUser | User | Administrator | Operator | Observer,
		All = Human | GuestDevice | Device
	}
}
