/*
 * Holds the on/off setting for the action that serves telegrams through the web server, and
 * mirrors it into a configuration storage once one is attached. The storage-backed constructor
 * applies this object as a template, whose only declared variable is enabled with a default of
 * true. It then reads the value back. The other constructor keeps the value in memory only. Once a
 * storage is attached, each change to Enabled is written to it at once.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Web;
using BosMon.Web.Request;
using System.Security.Cryptography;
using TelegramsEvents.Actions;
using TelegramsEvents.TelegramsEvents;

namespace TelegramsEvents.Prefs
{
    class WebserverSettings : ActionSettings, IBosMonConfigurationTemplate
    {
        /// <summary>
        /// Display name handed to the base settings class.
        /// </summary>
        private const string NAME = "Über Server bereitstellen";

        /// <summary>
        /// Key under which WriteConfiguration stores the action id; it is resolved once, when the
        /// type is initialized.
        /// </summary>
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        private const string CFG_ENABLED = "enabled";

        IAlarmSettings m_parent;

        bool m_enabled = true;

        IBosMonConfigurationStorage m_configBackend;
        WebserverActionProvider m_provider;

        public WebserverSettings(WebserverActionProvider provider, IAlarmSettings alarmSettings)
            : base(NAME, alarmSettings)
        {
            if (provider == null) throw new BosMonArgumentNullException();
            m_provider = provider;
            // With no storage, Enabled keeps its field default of true until it is set, and
            // nothing is written anywhere.
            m_configBackend = null;
        }


        public WebserverSettings(WebserverActionProvider provider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage configBackend)
            : base(NAME, alarmSettings)
        {
            if (configBackend == null || provider == null) throw new BosMonArgumentNullException();
            m_provider = provider;
            m_configBackend = configBackend;

            // The template, which declares enabled with a default of true, is applied before
            // ReadConfiguration reads that key back.
            m_configBackend.ApplyTemplate(this);
            ReadConfiguration();
        }

        public IActionProvider ActionProvider
        {
            get
            {
                return m_provider;
            }
        }

        public int ActionId
        {
            get
            {
                // Fixed id 6, the same value WriteConfiguration stores under the action-id key.
                return 6;
            }
        }

        public IBosMonConfigurationStorage Storage
        {
            get
            {
                return m_configBackend;
            }
            set
            {
                m_configBackend = value;
                // Attaching a storage writes the current id and enabled state into it; assigning
                // null only detaches it.
                if (value != null) WriteConfiguration();
            }
        }

        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
                // Copied to a local first, so a concurrent Storage = null between the null check
                // and the Write cannot cause a null dereference.
                IBosMonConfigurationStorage backend = m_configBackend;
                if (backend != null) backend.Write(CFG_ENABLED, value);
            }
        }
        
        private void ReadConfiguration()
        {
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
        }

        private void WriteConfiguration()
        {
            m_configBackend.Write(CFG_ACTION_ID, 6);
            m_configBackend.Write(CFG_ENABLED, m_enabled);
        }

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // The only template variable is the key enabled with a default of true; the other
                // variable lists and Sections return null because none are declared.
                return new TKeyVal<bool>[1] { new TKeyVal<bool>(CFG_ENABLED, true) };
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

        public object Clone()
        {
            // The copy shares the provider and parent with the original but has no storage.
            // Changes to the clone are not written into the original's storage; assigning the
            // clone a storage later writes the clone's own values.
            var m = (WebserverSettings)MemberwiseClone();
            m.m_configBackend = null;
            return m;
        }
    }
}
