using System;

// BosMon Imports
using BosMon;
using BosMon.Log;
using BosMon.Plugins;
using BosMon.Exceptions;
using BosMon.UserManagement;

namespace PushProvider
{
    /// <summary>
    /// Plugin entry point that owns one push provider host and forwards the plugin lifecycle to it.
    /// </summary>
    public class PushProviderPlugin : BosMonPlugin
    {
        #region PlugIn Identification

        /// <summary>
        /// Returns the Plugin Name.
        /// </summary>
        public override string PluginName
        {
            get { return Properties.Resources.ClassName; }
        }

        /// <summary>
        /// Returns the Short Plugin Description.
        /// </summary>
        public override string PluginDescription
        {
            get { return Properties.Resources.ClassName; }
        }

        /// <summary>
        /// Returns the Plugin Version.
        /// </summary>
        public override int PluginVersion
        {
            get { return 2; }
        }

        /// <summary>
        /// Returns the Type of this PlugIn.
        /// </summary>
        public override PluginType PluginType
        {
            get { return PluginType.TelegramEventListenerPlugin; }
        }
        #endregion

        private PushProviderHost pcOutboundPushProviderService;

        #region PlugIn Methodes

        /// <summary>
        /// The host is created here, not in the constructor, so StartPlugin relies on
        /// InitializePlugin having run first.
        /// </summary>
        public override void InitializePlugin()
        {
            base.InitializePlugin();

            // Create the push provider host
            pcOutboundPushProviderService =
                new PushProviderHost(this);
        }

        /// <summary>
        /// Starts the push provider host.
        /// </summary>
        public override void StartPlugin()
        {
            base.StartPlugin();

            // No null check here, unlike StopPlugin: starting after DeInitialize would throw.
            this.pcOutboundPushProviderService.Start();
        }

        /// <summary>
        /// Signal that this PlugIn should stop.
        /// </summary>
        public override void StopPlugin()
        {
            // The host may already be null after DeInitialize, so the stop is guarded with a
            // null-conditional call.
            base.StopPlugin();

            // Stop the push provider host
            this.pcOutboundPushProviderService?.Stop();
        }

        /// <summary>
        /// Do "nil-ing" in this method to prepare the object to be destroyed
        /// by the GC. This method get called when the plugin is unloaded.
        /// </summary>
        protected override void DeInitialize()
        {
            // Dispose errors are swallowed so unloading always reaches the reset of the field
            // below.
            base.DeInitialize();

            // Do nil-ing here to remove CircularReferences
            try
            {
                pcOutboundPushProviderService?.Dispose();
            }
            catch (Exception)
            {
                // nothing to do
            }

            // Clearing the field makes a later StopPlugin a no-op instead of touching a disposed
            // host.
            this.pcOutboundPushProviderService = null;
        }
        #endregion
    }

}
