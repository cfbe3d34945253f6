/*
 * Read-only view of a plugin's license state, expiry date and extra data.
 */
using System;

using BosMon.Prefs;
using BosMon.UserManagement;

namespace BosMon.Plugins {
	public interface IPluginLicenseInformation {
		bool IsLicensed { get; }
		DateTime Expires { get; }
		string FurtherData { get; }
	}
}
