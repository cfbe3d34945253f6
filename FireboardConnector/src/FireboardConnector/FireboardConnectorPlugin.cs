/*
 * Implements a BosMon tracker plugin that the host drives through a fixed lifecycle. The host
 * first assigns PluginHost and ConfigurationStorage, then calls InitializePlugin, which builds
 * AppSettings from that storage and a global PluginHost helper that receives this plugin instance.
 * StartPlugin and StopPlugin only toggle the running flag, and each requires prior initialization.
 * Dispose runs Deinitialize once and clears the initialized flag.
 */
using BosMon.Plugins;
using System;
using global::BosMon.Exceptions;
using global::BosMon.Gui;
using global::BosMon.Prefs;

namespace FireboardConnector {
    public class FireboardConnectorPlugin : IBosMonPlugin, IDisposable {
        private IBosMonHost host = null;
        private IBosMonConfigurationStorage configurationStorage = null;
        private bool initialized = false;
        private bool disposed = false;
        private bool running = false;
        private AppSettings settings = null;
        private global::PluginHost pluginHost = null;
        public long BuildTimestamp => AppConstants.BuildSeed;
        public string PluginName {
            get {
                return StringResources.Lookup(-1378349483);
            }
        }
        public string PluginDescription {
            get {
                return StringResources.Lookup(-1378349441);
            }
        }
        public int PluginVersion {
            get {
                return 2;
            }
        }
        public PluginType PluginType {
            get {
                return PluginType.TRACKER;
            }
        }
        public int PluginFlags {
            get {
                return 0;
            }
        }
        public IBosMonHost PluginHost {
            get {
                return this.host;
            }
            set {
                // A null host is rejected with BosMonArgumentNullException. Unlike
                // ConfigurationStorage, the host may be reassigned any number of times.
                this.host = value ?? throw new BosMonArgumentNullException();
            }
        }
        public IBosMonConfigurationStorage ConfigurationStorage {
            get {
                return this.configurationStorage;
            }
            set {
                if (value == null) {
                    throw new BosMonArgumentNullException();
                }
                // Storage can be assigned only once. A second assignment throws even when it
                // passes the same object.
                if (this.configurationStorage != null) {
                    throw new BosMonInternalException(StringResources.Lookup(-1378349672));
                }
                this.configurationStorage = value;
            }
        }
        public string[] StartPluginAfter {
            get {
                return null;
            }
        }
        public void InitializePlugin() {
            // Both setters must have run before initialization. The host and storage checks come
            // before the initialized check, so a missing dependency is reported first.
            if (this.configurationStorage == null || this.host == null) {
                throw new BosMonArgumentNullException();
            }
            // InitializePlugin runs at most once. A second call throws instead of rebuilding
            // settings and the helper.
            if (this.initialized) {
                throw new BosMonInternalException();
            }
            this.settings = new AppSettings(this.configurationStorage);
            // The helper is built after settings exist, so it can reach them through GetConnector.
            this.pluginHost = new global::PluginHost(this);
            this.initialized = true;
        }
        public void StartPlugin() {
            // Calling start before InitializePlugin throws an internal exception instead of
            // silently doing nothing.
            if (!this.initialized) {
                throw new BosMonInternalException(StringResources.Lookup(-1378349640));
            }
            try {
                this.running = true;
            } catch (Exception ex) {
                BosMonErrorBox.Show(ex, StringResources.Lookup(-1378349658));
            }
        }
        /// <summary>
        /// Stop has the same initialization precondition as start and clears the running flag.
        /// </summary>
        public void StopPlugin() {
            if (!this.initialized) {
                throw new BosMonInternalException(StringResources.Lookup(-1378349640));
            }
            try {
                this.running = false;
            } catch (Exception ex) {
                BosMonErrorBox.Show(ex, StringResources.Lookup(-1378349658));
            }
        }
        /// <summary>
        /// Only the flag is cleared, so settings and pluginHost stay referenced after
        /// deinitialization.
        /// </summary>
        private void Deinitialize() {
            if (this.initialized) {
                this.initialized = false;
            }
        }
        /// <summary>
        /// Returns null until InitializePlugin has run.
        /// </summary>
        internal AppSettings GetConnector() {
            return this.settings;
        }
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposed flag makes repeated Dispose calls no-ops. Exceptions from Deinitialize are
        /// caught and discarded, so they do not escape Dispose.
        /// </summary>
        private void Dispose(bool disposing) {
            if (!this.disposed) {
                if (disposing) {
                    try {
                        this.Deinitialize();
                    } catch (Exception ) {
                    }
                }
                this.disposed = true;
            }
        }
    }
}
