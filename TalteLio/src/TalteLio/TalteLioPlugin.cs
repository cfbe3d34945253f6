using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Prefs;
using TalteLio.Models;
using System;

namespace TalteLio
{
    /// <summary>
    /// BosMon Plugin for connecting to NorraRel from E-Mobil-Dienst
    /// </summary>
    public class TalteLioPlugin : IBosMonPlugin, IDisposable
    {
        /// <summary>
        /// Host Reference
        /// </summary>
        private IBosMonHost _pluginHost;
        /// <summary>
        /// Reference to Configuration Storage
        /// </summary>
        private IBosMonConfigurationStorage _configurationStorage;
        /// <summary>
        /// Plugin Initialized or not?
        /// </summary>
        private bool _pluginInitialized;
        /// <summary>
        /// Disposed or not?
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Started or not
        /// </summary>
        private bool _pluginStarted;
        /// <summary>
        /// Plugin Configuration
        /// </summary>
        private NorraRelConfiguration _pluginConfiguration;
        /// <summary>
        /// Plugin Event Router
        /// </summary>
        private PluginEventRouter _eventRouter;

        /// <summary>
        /// Plugin Name
        /// </summary>
        public string PluginName => Translations.PluginName;

        /// <summary>
        /// Plugin Description
        /// </summary>
        public string PluginDescription => Translations.PluginDescription;

        /// <summary>
        /// Plugin Version
        /// </summary>
        public int PluginVersion => 1;

        /// <summary>
        /// Plugin Type
        /// </summary>
        public PluginType PluginType => PluginType.Connector;

        /// <summary>
        /// Plugin Flags
        /// </summary>
        public int PluginFlags => 0;

        /// <summary>
        /// Reference to BosMon Host
        /// </summary>
        public IBosMonHost PluginHost
        {
            get => _pluginHost;
            // Null throws. Unlike ConfigurationStorage, the host may be replaced later.
            set => _pluginHost = value ?? throw new BosMonArgumentNullException();
        }

        /// <summary>
        /// Reference to BosMon ConfigurationStorage
        /// </summary>
        public IBosMonConfigurationStorage ConfigurationStorage
        {
            get => _configurationStorage;
            set
            {
                if (value == null)
                    throw new BosMonArgumentNullException();
                // Storage may be assigned only once. A second assignment throws, even with the
                // same instance.
                if (_configurationStorage != null)
                    throw new BosMonInternalException(Translations.ConfigurationStorageAlreadyGiven);
                _configurationStorage = value;
            }
        }

        /// <summary>
        /// Plugins, this plugin is depended on (Not supported!)
        /// </summary>
        public string[] StartPluginAfter => null;

        /// <summary>
        /// Initialize Plugin
        /// </summary>
        public void InitializePlugin()
        {
            // Both the host and the storage must be set before initialization.
            if (_configurationStorage == null || _pluginHost == null)
                throw new BosMonArgumentNullException();
            // Initialization runs once. A second call throws until CleanupPlugin resets the flag.
            if (_pluginInitialized)
                throw new BosMonInternalException();
            _pluginConfiguration = new NorraRelConfiguration(_configurationStorage);
            _eventRouter = new PluginEventRouter(this);
            _pluginInitialized = true;
        }

        /// <summary>
        /// Start Plugin
        /// </summary>
        public void StartPlugin()
        {
            if (!_pluginInitialized)
                throw new BosMonInternalException(Translations.PluginNotInitialized);
            try
            {
                // Starting only sets the flag, and it does not check whether the plugin is already
                // started.
                _pluginStarted = true;
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex, Translations.ErrorStartingPlugin);
            }
        }

        /// <summary>
        /// Stop Plugin
        /// </summary>
        public void StopPlugin()
        {
            // Only initialization is checked, so stopping a plugin that never started does not
            // throw.
            if (!_pluginInitialized)
                throw new BosMonInternalException(Translations.PluginNotInitialized);
            try
            {
                _pluginStarted = false;
            }
            catch (Exception ex)
            {
                BosMonErrorBox.Show(ex, Translations.ErrorStartingPlugin);
            }
        }

        /// <summary>
        /// Cleanup after plugin shutdown. Called after StopPlugin() by BosMon
        /// </summary>
        private void CleanupPlugin()
        {
            // Only the flag is cleared. _pluginConfiguration and _eventRouter keep their
            // references.
            if (_pluginInitialized)
            {
                _pluginInitialized = false;
            }
        }

        /// <summary>
        /// Return Plugin Configuration
        /// </summary>
        /// <returns></returns>
        internal NorraRelConfiguration GetConfigBridge() => _pluginConfiguration;

        /// <summary>
        /// Dispose of unused assets
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Actual Dispose Plugin
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // After the first call, further Dispose calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    try
                    {
                        // Exceptions from cleanup are swallowed, so Dispose does not throw out of
                        // this block.
                        CleanupPlugin();
                    }
                    catch (Exception)
                    {
                    }
                }
                // The flag is set even when cleanup failed or disposing is false, so cleanup is
                // attempted at most once.
                _disposed = true;
            }
        }
    }
}
