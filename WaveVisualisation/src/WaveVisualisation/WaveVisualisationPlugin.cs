using System;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.Exceptions;

namespace WaveVisualisation {
	/// <summary>
	/// Plugin entry point that reports fixed metadata to the host. The host must set PluginHost and
	/// ConfigurationStorage, then call InitializePlugin, which creates the controller, before
	/// StartPlugin is allowed. StartPlugin and StopPlugin use isEnabled so that the controller's
	/// Start and Stop run only on a real change of state. Dispose stops a running controller and
	/// disposes it once.
	/// </summary>
	public class WaveVisualisationPlugin : IBosMonPlugin, IDisposable {
		#region IBosMonPlugin Members
		public String PluginName {
			get { 
				return "WaveVisualisation";
			}
		}

		public String PluginDescription {
			get { 
				return "Shows a noise trace for a certain wave source";
			}
		}

		public Int32 PluginVersion {
			get { 
				return 1;
			}
		}

		public PluginType PluginType {
			get { 
				return PluginType.GlobalPlugin;
			}
		}

		public String[] StartPluginAfter {
			get {
				return null;
			}
		}

		public Int32 PluginFlags {
			get { 
				return 0;
			}
		}

		public IBosMonHost PluginHost {
			get {
				return this.pluginHost;
			}
			set {
				if (value == null)
					throw new BosMonArgumentNullException();

				this.pluginHost = value;
			}
		}

		public IBosMonConfigurationStorage ConfigurationStorage {
			get {
				return this.storage;
			}
			set {
				// Storage can be assigned only once; a second non-null assignment throws.
				if (value == null)
					throw new BosMonArgumentNullException();
				else if (this.storage != null)
					throw new BosMonInternalException("Configuration storage already set for this plugin");

				this.storage = value;
			}
		}

		public void InitializePlugin() {
			if (this.storage == null || this.pluginHost == null)
				throw new BosMonInternalException("Host/Plugin environment not properly initialized");

			// The controller receives this plugin as its owner and is created once per
			// InitializePlugin call.
			this.plugin = new WaveVisualisationController(this);
			this.initialized = true;
		}
		#endregion

		#region IDisposable

		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Private Methods
		
		private void Dispose(Boolean disposing) {
			if (!this.disposed) {
				// Stopping comes before disposal so that Stop runs on a live controller. Clearing
				// plugin and setting disposed make any later call a no-op.
				if (disposing && this.plugin != null) {
					this.StopPlugin();
					this.plugin.Dispose();
					this.plugin = null;
				}
			}
			this.disposed = true;
		}
		#endregion

		#region Public Methods
		public void StartPlugin() {
			if (!this.initialized)
				throw new BosMonInternalException("Plugin not initialized");

			// A second StartPlugin while running does nothing.
			if (!this.isEnabled) {
				this.plugin.Start();
				this.isEnabled = true;
			}
		}

        internal Boolean IsStarted() {
            return this.isEnabled;
        }

		public void StopPlugin() {
			// Also a no-op before InitializePlugin, because isEnabled is still false.
			if (this.isEnabled) {
				this.plugin.Stop();
				this.isEnabled = false;
			}
		}
		#endregion

		private IBosMonHost pluginHost;
		private IBosMonConfigurationStorage storage;
		private WaveVisualisationController plugin;
		private bool initialized;
		private bool disposed;
		private bool isEnabled;
		}
}
