/*
 * Central per-plugin object that owns the background worker, the configuration read from the
 * plugin's storage, a trace buffer and at most one dispatcher. Start turns the configured host
 * list into host/port pairs and launches a dispatcher; Stop shuts it down so Start can run again.
 * Trace lines are appended from network callback threads and drained by the trace dialog's timer
 * through GetTrace(true). The trace dialog and the config page are kept as single instances and
 * released through the helper.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BosMon;
using BosMon.Plugins;
using System.Net;
using System.Net.Sockets;
using BosMon.Gui;
using BosMon.Utils;
using System.Net.NetworkInformation;
using BosMon.Exceptions;
using BmConnect.Gui;
using BmConnect.Prefs;
using BosMon.Prefs;
using BosMon.Filter;

namespace BmConnect
{
    class BmConnectPluginHelper
    {
        BackGroundWorker m_backGroundWorker = new BackGroundWorker();
        BmConnect.Gui.PluginConfigControl m_configControl;
        StringBuilder m_traceBuffer = new StringBuilder();
        IBosMonHost m_host;

        BmConnectPlugin m_plugin;
        BmConnectDispatcher m_dispatcher = null;
        PluginConfiguration m_configuration = null;

        TraceDlg m_traceDlg = null;


        public BackGroundWorker BackgroundWorker
        {
            get { return m_backGroundWorker; }
        }

        public PluginConfiguration Configuration
        {
            get { return m_configuration; }
        }

        public BmConnectPlugin Plugin
        {
            get { return m_plugin; }
        }

        public IBosMonHost Host
        {
            get { return m_host; }
        }

        public BmConnectDispatcher Dispatcher
        {
            get { return m_dispatcher; }
        }

        /// <summary>
        /// Throws when plugin is null; the host and the configuration storage are taken from it, so
        /// the plugin must provide both by this point.
        /// </summary>
        public BmConnectPluginHelper(BmConnectPlugin plugin)
        {
            if (plugin == null)
                throw new BosMonArgumentNullException();

            m_plugin = plugin;
            m_host = m_plugin.PluginHost;

            m_backGroundWorker = new BackGroundWorker();
            // Reading the configuration here means the host list and port are ready before Start
            // is called.
            m_configuration = new PluginConfiguration(m_plugin.ConfigurationStorage);
        }

        public void AddTrace(String line)
        {
            // Locking on the builder itself keeps appends from socket threads from interleaving
            // with reads and clears on the UI thread.
            lock (m_traceBuffer)
            {
                m_traceBuffer.AppendLine(line);
            }
        }

        public String GetTrace(bool clear)
        {
            // Reading and clearing under one lock means a line appended by another thread lands
            // either in this result or in the next one, and is never lost in between.
            lock (m_traceBuffer)
            {
                var str = m_traceBuffer.ToString();
                if (clear)
                    m_traceBuffer.Length = 0;
                return str;
            }
        }

        public void ClearTrace()
        {
            lock (m_traceBuffer)
            {
                m_traceBuffer.Length = 0;
            }
        }

        /// <summary>
        /// With no dispatcher running, this reports false and sets remoteIP to IPAddress.Any.
        /// </summary>
        public Boolean TryGetBmConnectClient(int port, out IPAddress remoteIP)
        {
            if (m_dispatcher != null)
                return m_dispatcher.TryGetBmConnectClient(port, out remoteIP);
            else
            {
                remoteIP = IPAddress.Any;
                return false;
            }
        }

        /// <summary>
        /// Throws if a dispatcher already exists. Each configured host is paired with the single
        /// HostsPort; for example, hosts "a,b" with port 8000 give (a,8000) and (b,8000). The
        /// credentials are set before Start.
        /// </summary>
        public void Start(String username, String password, String hostname)
        {
            if (m_dispatcher != null)
                throw new BosMonInternalException("Old instance still running");

            System.Tuple<String, int>[] hosts = new System.Tuple<String, int>[m_configuration.Hosts.Length];
            for (int i = 0; i < m_configuration.Hosts.Length; ++i)
                hosts[i] = new System.Tuple<String, int>(m_configuration.Hosts[i], m_configuration.HostsPort);

            m_dispatcher = new BmConnectDispatcher(hosts);
            m_dispatcher.ClientHostname = hostname;
            m_dispatcher.UserName = username;
            m_dispatcher.Password = password;
            m_dispatcher.Start();
        }

        public void Stop()
        {
            // Does nothing when nothing is running; clearing the field afterwards is what allows a
            // later Start.
            if (m_dispatcher != null)
            {
                m_dispatcher.Stop();
                m_dispatcher = null;
            }
        }

        public void ShowTraceDialog()
        {
            // Only one dialog is kept; later calls just show the existing instance again.
            if (m_traceDlg == null)
            {
                m_traceDlg = new TraceDlg(this);
                m_traceDlg.Show();
            }
            else
            {
                m_traceDlg.Show();
            }
        }

        public void CloseTraceDialog()
        {
            var tmp = m_traceDlg;
            if (tmp != null)
            {
                // The field is cleared before Close because Close raises FormClosing, whose
                // handler calls this method again; that second call then finds null and returns.
                m_traceDlg = null;
                tmp.Close();
            }
        }

        private void RegisterConfigPages()
        {
            m_configControl = new PluginConfigControl(this);
            // Registers the page under the "Server,Client" category path; UnregisterConfigPages
            // undoes this.
            m_host.RegisterConfigPage("Server,Client", "BmConnect", m_configControl);
        }

        private void UnregisterConfigPages()
        {
            // This tolerates being called without an earlier registration.
            if (m_configControl != null)
            {
                m_host.UnRegisterConfigPage(m_configControl);
            }
            m_configControl = null;
        }

    }
}
