/*
 * Exposes plugin settings backed by a configuration storage: the constructor applies this object
 * as a template of defaults and then reads the trace flag, the port and the host list. The setters
 * update the field and write the value to storage straight away.
 */
using System;
using BosMon.Prefs;

namespace BmConnect.Prefs
{
    class PluginConfiguration : IBosMonConfigurationTemplate
    {
        /// <summary>
        /// Comma-separated list, split into separate host names by ReadConfiguration.
        /// </summary>
        private const String DEFAULT_HOSTS = "relay1.connect.example,relay2.connect.example,relay3.connect.example";
        private const int DEFAULT_HOSTSPORT = 8000;

        private const String CFG_ENABLETRACE = "enableTrace";
        private const String CFG_HOSTS = "hosts";
        private const String CFG_HOSTSPORT = "hostsport";
        private const String CFG_HOSTNAME = "hostname";
        private const String CFG_USERNAME = "username";
        private const String CFG_PASSWORD = "password";
        private const String CFG_ENABLED = "enabled";
        
        IBosMonConfigurationStorage m_storage;

        string[] m_hosts;
        int m_hostsport;
        bool m_enabled;
        bool m_enableTrace;
        string m_hostname;
        string m_username;
        string m_password;
        
        public string[] Hosts
        {
            get { return m_hosts; }
            set
            {
                m_hosts = value;
                // The array is stored as one comma-joined string; for example, {"a","b"} is stored
                // as "a,b".
                string hosts = String.Join(",", value);
                m_storage.Write(CFG_HOSTS, hosts);
            }
        }

        public int HostsPort
        {
            get { return m_hostsport; }
            set
            {
                m_hostsport = value;
                m_storage.Write(CFG_HOSTSPORT, value);
            }
        }

        public bool EnableTrace
        {
            get { return m_enableTrace; }
            set
            {
                m_enableTrace = value;
                m_storage.Write(CFG_ENABLETRACE, value);
            }
        }

        public PluginConfiguration(IBosMonConfigurationStorage storage)
        {
            m_storage = storage;
            ReadConfiguration();
        }

        void ReadConfiguration()
        {
            // The template names each key with its default and is applied before the reads below.
            m_storage.ApplyTemplate(this);
            
            m_enableTrace = m_storage.ReadBoolean(CFG_ENABLETRACE);
            m_hostsport = m_storage.ReadInteger(CFG_HOSTSPORT);
            String hosts = m_storage.ReadString(CFG_HOSTS);
            // Split keeps empty entries: "a,,b" gives three hosts, one of them empty, and an empty
            // string gives a single empty host.
            m_hosts = hosts.Split(new Char[] { ',' });
        }

        void WriteConfiguration()
        {
        }

        #region IBosMonConfigurationTemplate Members

        public TKeyVal<bool>[] BoolVariables
        {
            // A new array is built on every access; the long-variable and section getters return
            // null.
            get { return new TKeyVal<bool>[] { 
                new TKeyVal<Boolean>(CFG_ENABLETRACE,false)} ; }
        }

        public TKeyVal<int>[] IntVariables
        {
            get { return new TKeyVal<int>[] { 
                new TKeyVal<Int32>(CFG_HOSTSPORT,DEFAULT_HOSTSPORT)}; }
        }

        public TKeyVal<long>[] LongVariables
        {
            get { return null; }
        }

        public TKeyVal<string>[] StringVariables
        {
            get { return new TKeyVal<string>[] { 
                new TKeyVal<String>(CFG_HOSTS,DEFAULT_HOSTS) }; }
        }

        public TKeyVal<bool>[] Sections
        {
            get { return null; }
        }
        #endregion
    }
}
