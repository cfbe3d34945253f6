// Stand-in for the host program (the original is missing): a device account (a phone and the like).
using System.Collections.Generic;

using BosMon.UserManagement;

namespace StandInHost {
	/// <summary>
	/// A device account: an account (type Device) with a description and its addresses (phone number, push token, ...;
	/// the address manager names the lists by index). Serial number, device type and push data are plain values.
	/// </summary>
	public class DeviceAccount : Account, IDeviceAccountSettings {
		public DeviceAccount(int id, string loginName, string password) : base(id, loginName, password, AccountType.Device) { }

		public IAddressList Addresses { get; } = new AddressList();
		public string Description { get; set; }
		public bool PasswordLocked { get; set; }
		public string SerialNumber { get; set; }
		public bool PushRegistered { get; set; }
		public string PasswordAdditional { get { return null; } }
		public int RingToneVolume { get { return 100; } }
		public DEVICE_TYPE GetDeviceType() { return DEVICE_TYPE.None; }
		public bool IsCritical(int systemId) { return false; }
		public void Reset() { Reset(null); }
		public void Reset(string password) { Password = password; SerialNumber = null; PushRegistered = false; }
	}

	/// <summary>An account's addresses; setting one past the end widens the list.</summary>
	public class AddressList : List<string>, IAddressList {
		public new string this[int index] {
			get { return index < Count ? base[index] : null; }
			set { while (Count <= index) Add(string.Empty); base[index] = value; }
		}
	}
}
