/*
 * Registers the Response UI as a server plugin and drives a WebBrowserPlugin through the host's
 * lifecycle. The host is set first and the configuration storage once. InitializePlugin then
 * creates the WebBrowserPlugin from the host and this plugin. StartPlugin publishes the static
 * instance and initializes the manager, and StopPlugin shuts it down and clears the instance.
 */
using System;
using System.Linq;

namespace ResponseUI
{
    public class ResponseUIPlugin : BosMon.Plugins.IBosMonPlugin, IDisposable
    {
        private BosMon.Plugins.IBosMonHost _host;

        /// <summary>
        /// Set only between StartPlugin and StopPlugin, so GetInstance returns null before the
        /// first and after the second.
        /// </summary>
        private static ResponseUIPlugin _instance = null;

        private WebBrowserPlugin _responseUIManager;

        private BosMon.Prefs.IBosMonConfigurationStorage _configuration;
        #region IBosMonPlugin implementation

        public string PluginName { get { return "Response UI"; } }
        public string PluginDescription { get { return "RESPONSE User Interface"; } }
        public int PluginVersion { get { return 1; } }
        public BosMon.Plugins.PluginType PluginType { get { return BosMon.Plugins.PluginType.Server; } }
        public int PluginFlags { get { return 0; } }

        /// <summary>
        /// Names ResponseManagementPlugin as the plugin this one is listed to start after.
        /// </summary>
        public string[] StartPluginAfter { get { return new[] { "ResponseManagementPlugin" }; } }

        public BosMon.Plugins.IBosMonHost PluginHost
        {
            get
            {
                return _host;
            }
            set
            {
                // The host is assigned after the plugins are loaded but before any plugins
                // are initialized.
                _host = value;
            }
        }

        public BosMon.Prefs.IBosMonConfigurationStorage ConfigurationStorage
        {
            get
            {
                return _configuration;
            }
            set
            {
                if (value == null)
                    // From the BosMon.Exceptions namespace.
                    throw new BosMon.Exceptions.BosMonArgumentNullException();
                // The storage can be assigned only once; a second assignment throws even if it
                // passes the same object.
                if (_configuration != null)
                    throw new BosMon.Exceptions.BosMonInternalException("Configuration has already been assigned");
                _configuration = value; 
            }
        }

        public void InitializePlugin()
        {
            // Reads _host, so the host must already be assigned when this runs.
            _responseUIManager = new WebBrowserPlugin(_host, this);
        }

        // Called on a plugin when BosMon is shutting down.
        public void StopPlugin()
        {
            // Relies on InitializePlugin having created the manager.
            _responseUIManager.Shutdown();
            _instance = null;
        }

        // This is from IDisposable, and is implemented on all plugins.
        public void Dispose()
        {
        }

        public static ResponseUIPlugin GetInstance()
        {
            return _instance;
        }

        public void StartPlugin()
        {
            // The instance is published before Initialize runs, so code reached from Initialize
            // can already get it through GetInstance.
            _instance = this;
            _responseUIManager.Initialize();
        }
        #endregion
    }
}
