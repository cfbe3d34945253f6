using System;

using BosMon.Prefs;

namespace BosMon.Plugins {
	/// <summary>
	/// <para>Defines which instances get initialized and started by BosMon.Host.</para>
	/// <para>Each instance of a BosMon plugin is initialized and started automatically by the BosMon.Host application during startup.</para>
	/// </summary>
	public interface IBosMonPlugin : IDisposable {
		/// <summary>
		/// Gets the identifier of the plugin.
		/// </summary>
		string PluginName { get; }
		/// <summary>
		/// Gets the description of the plugin.
		/// </summary>
		string PluginDescription { get; }
		/// <summary>
		/// Gets the version of the plugin.
		/// </summary>
		/// <remarks>Numbers are interpreted by BosMon in the form of first byte (v1), second byte (.v2), thirds byte (.v3), last byte (.v4). e.g: Value 16777216 may be translated into version v3.0.0.0</remarks>
		int PluginVersion { get; }
		/// <summary>
		/// Gets the type of the plugin.
		/// </summary>
		PluginType PluginType { get; }
		/// <summary>
		/// Gets the specific plugin it.
		/// </summary>
		int PluginFlags { get; }
		/// <summary>
		/// Names of plugins that must be started before this one; this orders the StartPlugin
		/// calls.
		/// </summary>
		string[] StartPluginAfter { get; }
		/// <summary>
		/// <para>Gets or sets the host environment of BosMon,</para>
		/// <para>The instance is passed to IBosMonSignedPlugin implementations by BosMon.Host during startup.</para>
		/// </summary>
		IBosMonHost PluginHost { get; set; }
		/// <summary>
		/// Gets or sets the configuration storage.
		/// </summary>
		/// <remarks>Use this object to store your plugin relevant settings.</remarks>
		IBosMonConfigurationStorage ConfigurationStorage { get; set; }

		/// <summary>
		/// <para>Gets called when IBosMonSignedPlugin instances are created.</para>
		/// <para>Use this method to initialize your plugin.</para>
		/// </summary>
		void InitializePlugin();
		/// <summary>
		/// <para>Gets called after each IBosMonSignedPlugin instance has been successfully initialized (<see cref="InitializePlugin"/> gets called automatically for each IBosMonSignedPlugin instance after creation).</para>
		/// <para>Use this method to start timers or register further event handling.</para>
		/// </summary>
		void StartPlugin();
		/// <summary>
		/// <para>Gets called just before BosMon.Host is about to terminate.</para>
		/// <para>Use this method to stop all timers you have been started.</para>
		/// </summary>
		void StopPlugin();
	}
}
