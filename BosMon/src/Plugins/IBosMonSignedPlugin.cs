using BosMon.Prefs;

namespace BosMon.Plugins {
	/// <summary>
	/// Each instance of a BosMon plugin is initialized and started automatically by the BosMon.Host application during startup.
	/// </summary>
	public interface IBosMonSignedPlugin : IBosMonPlugin {
		/// <summary>
		/// Write only: the host sets it, and the plugin cannot read it back through this interface.
		/// </summary>
		IPluginLicenseInformation LicenseInformation { set; }
		/// <summary>
		/// Indicates whether the host should require a license for this plugin.
		/// </summary>
		bool LicenseNeeded { get; }
		/// <summary>
		/// Time the plugin was built, as a long value.
		/// </summary>
		long BuildTimestamp { get; }
	}
}
