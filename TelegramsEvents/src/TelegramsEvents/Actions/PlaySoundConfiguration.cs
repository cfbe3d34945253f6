/*
 * Binds the sound action's configuration to its storage by applying itself as a template at
 * construction, after rejecting null storage. It declares no bool, int, long or string variables
 * and no sections, because every template property returns null, and ReadConfiguration reads
 * nothing.
 */
using BosMon;
using BosMon.Prefs;
using BosMon.Data;
using BosMon.Exceptions;

namespace TelegramsEvents.Actions
{
    class PlaySoundConfiguration : IBosMonConfigurationTemplate
    {
        private IBosMonConfigurationStorage m_storage;

        public PlaySoundConfiguration(IBosMonConfigurationStorage storage)
        {
            if( storage == null ) { throw new BosMonArgumentNullException(); }

            m_storage = storage;
            // The template is applied before ReadConfiguration, so the storage already knows this
            // template when reading starts.
            m_storage.ApplyTemplate(this);
            ReadConfiguration();
        }

        private void ReadConfiguration()
        {
        }

        #region IBosMonConfigurationTemplate Members

        public TKeyVal<bool>[] BoolVariables
        {
            get 
            {
                return null;
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get 
            {
                return null;
            }
        }

        public TKeyVal<long>[] LongVariables
        {
            get 
            {
                return null;
            }
        }

        public TKeyVal<string>[] StringVariables
        {
            get
            {
                return null;
            }
        }

        public TKeyVal<bool>[] Sections
        {
            get 
            {
                return null;
            }
        }
        #endregion
    }
}
