using System;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents.Actions;

namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Settings of a network event action: the format, the address (host and port for a socket, URL for HTTP), SSL and
    /// the users (comma-separated, variables allowed) written into the event.
    /// </summary>
    class NetworkSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings
    {
        private const string NAME = "Netzwerkereignis";
        private static readonly string CFG_ACTION_ID = StringResolver.GetString(-1844668745);
        private const string CFG_ENABLED = "enabled";
        private const string CFG_FORMAT = "networkFormat";
        private const string CFG_HOSTNAME = "networkHostname";
        private const string CFG_PORT = "networkPort";
        private const string CFG_URL = "networkUrl";
        private const string CFG_SSL = "useSSL";
        private const string CFG_USER = "networkUser";

        private IBosMonConfigurationStorage m_configBackend;
        private readonly NetworkActionProvider m_provider;
        private bool m_enabled = true;
        private NETWORK_EVENT_FORMAT m_format = NETWORK_EVENT_FORMAT.WEB_FULL_JSON;
        private string m_hostname = "";
        private int m_port;
        private string m_url = "";
        private bool m_useSSL;
        private string m_user = "";

        public NetworkSettings(NetworkActionProvider provider) : base(NAME, null)
        {
            m_provider = provider ?? throw new BosMonArgumentNullException();
        }

        public NetworkSettings(NetworkActionProvider provider, IBosMonConfigurationStorage configBackend) : base(NAME, null)
        {
            if (configBackend == null || provider == null)
                throw new BosMonArgumentNullException();
            m_provider = provider;
            m_configBackend = configBackend;
            m_configBackend.ApplyTemplate(this);
            m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
            m_format = (NETWORK_EVENT_FORMAT)m_configBackend.ReadInteger(CFG_FORMAT);
            m_hostname = m_configBackend.ReadString(CFG_HOSTNAME);
            m_port = m_configBackend.ReadInteger(CFG_PORT);
            m_url = m_configBackend.ReadString(CFG_URL);
            m_useSSL = m_configBackend.ReadBoolean(CFG_SSL);
            m_user = m_configBackend.ReadString(CFG_USER);
        }

        public IActionProvider ActionProvider => m_provider;

        public IBosMonConfigurationStorage Storage
        {
            get { return m_configBackend; }
            set
            {
                m_configBackend = value;
                if (value == null)
                    return;
                value.Write(CFG_ACTION_ID, m_provider.ActionId);
                value.Write(CFG_ENABLED, m_enabled);
                value.Write(CFG_FORMAT, (int)m_format);
                value.Write(CFG_HOSTNAME, m_hostname);
                value.Write(CFG_PORT, m_port);
                value.Write(CFG_URL, m_url);
                value.Write(CFG_SSL, m_useSSL);
                value.Write(CFG_USER, m_user);
            }
        }

        public bool Enabled { get { return m_enabled; } set { m_enabled = value; m_configBackend?.Write(CFG_ENABLED, value); } }

        public NETWORK_EVENT_FORMAT NetworkFormat { get { return m_format; } set { m_format = value; m_configBackend?.Write(CFG_FORMAT, (int)value); } }

        public string NetworkHostname { get { return m_hostname; } set { m_hostname = value; m_configBackend?.Write(CFG_HOSTNAME, value); } }

        public int NetworkPort { get { return m_port; } set { m_port = value; m_configBackend?.Write(CFG_PORT, value); } }

        public string NetworkUrl { get { return m_url; } set { m_url = value; m_configBackend?.Write(CFG_URL, value); } }

        public bool UseSSL { get { return m_useSSL; } set { m_useSSL = value; m_configBackend?.Write(CFG_SSL, value); } }

        public string NetworkUser { get { return m_user; } set { m_user = value; m_configBackend?.Write(CFG_USER, value); } }

        public TKeyVal<bool>[] BoolVariables => new[] { new TKeyVal<bool>(CFG_ENABLED, true), new TKeyVal<bool>(CFG_SSL, false) };

        public TKeyVal<int>[] IntVariables => new[] { new TKeyVal<int>(CFG_ACTION_ID, -1), new TKeyVal<int>(CFG_FORMAT, (int)NETWORK_EVENT_FORMAT.WEB_FULL_JSON), new TKeyVal<int>(CFG_PORT, 0) };

        public TKeyVal<long>[] LongVariables => null;

        public TKeyVal<string>[] StringVariables => new[] { new TKeyVal<string>(CFG_HOSTNAME, ""), new TKeyVal<string>(CFG_URL, ""), new TKeyVal<string>(CFG_USER, "") };

        public TKeyVal<bool>[] Sections => null;

        /// <summary>The copy has no store.</summary>
        public object Clone()
        {
            NetworkSettings copy = (NetworkSettings)MemberwiseClone();
            copy.m_configBackend = null;
            return copy;
        }
    }
}
