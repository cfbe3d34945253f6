/*
 * Device platform kinds: None = 0, Android = 1, Ios = 2.
 */
namespace BosMon.UserManagement {
	public enum DEVICE_TYPE {
		None,
		Android,
		Ios
	}
}
