using System;

namespace BosMon.Plugins
{
	/// <summary>
	/// Interface ILicensedPlugin - defines a license-checked plugin.
	/// </summary>
	public interface IBosMonLicensedPlugin : IBosMonPlugin, IDisposable
	{
		/// <summary>
		/// License info setter
		/// </summary>
		IPluginLicenseInformation LicenseInformation
		{
			// Write-only: the host hands over the license data, and the plugin cannot return it
			// through this contract.
			set;
		}

		/// <summary>
		/// License needed getter. If this plugin license is not needed, its a BosMon license-free plugin.
		/// </summary>
		bool LicenseNeeded 
		{
			// False marks a plugin that runs without a license.
			get;
		}

		/// <summary>
		/// The time when this plugin was build. 
		/// Used to plausibilize if the license write date is not before. The use the plugin, the 
		/// build date must not be after the license date.
		/// The build date is expected to be the UTC ticks. The timestamp graps time to Ticks Jan 1 1970.
		/// See http://msdn.microsoft.com/en-us/library/system.datetime.ticks.aspx ff.
		/// </summary>
		long BuildTimestamp 
		{
			// Compared with the license write date; a build later than that date makes the license
			// unusable for this plugin.
			get;
		}
	}
}
