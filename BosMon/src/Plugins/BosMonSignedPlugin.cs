/*
 * Extends the plugin base with license metadata that may be attached only before initialization.
 */
namespace BosMon.Plugins
{
    public abstract class BosMonSignedPlugin : BosMonPlugin, IBosMonSignedPlugin
    {

        #region fields
        private IPluginLicenseInformation       m_licenseInformation;
        /// <summary>
        /// Kept separate from the base class's private flag and set only after
        /// base.InitializePlugin succeeds, so a failed initialization leaves LicenseInformation
        /// still settable.
        /// </summary>
        private bool                            m_isInitialized;
        #endregion
        #region interface IBosMonSignedPlugin

        public abstract bool LicenseNeeded
        { get; }

        public override void InitializePlugin() 
        {
            base.InitializePlugin();
            this.m_isInitialized = true;
        }
        public IPluginLicenseInformation LicenseInformation 
        {
            get 
            {
                return this.m_licenseInformation;
            }
            set 
            {
                // Assignment is refused once the plugin is initialized or a non-null value is
                // stored; assigning null beforehand leaves the property open for another
                // assignment.
                if (this.m_isInitialized || this.m_licenseInformation != null)
                    throw new Exceptions.BosMonArgumentException("Already set");
                this.m_licenseInformation = value;
            }
        }

        public abstract long BuildTimestamp
        { get; }

        #endregion
    }

}
