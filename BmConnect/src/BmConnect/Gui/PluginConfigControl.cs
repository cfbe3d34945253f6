/*
 * Settings page that shows the trace option and a live status of the dispatcher's connections.
 * LoadSettings fills the checkbox from the configuration and starts a 500 ms timer that rebuilds
 * the status text, and SaveSettings writes the checkbox back and stops the timer. The checkbox
 * only enables the button that opens the trace dialog.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.Exceptions;

namespace BmConnect.Gui
{
    partial class PluginConfigControl : UserControl, IPreferencesUserControl
    {
        BmConnectPluginHelper m_helper;

        public PluginConfigControl(BmConnectPluginHelper helper)
        {
            // A null helper throws before InitializeComponent runs, so no controls are created.
            if (helper == null)
                throw new BosMonArgumentNullException();

            m_helper = helper;

            InitializeComponent();
        }


        #region IPreferencesUserControl Members

        public void LoadSettings()
        {
            enableTraceCheckBox.Checked = m_helper.Configuration.EnableTrace;

            UpdateStatus();
            // The status refresh keeps running until SaveSettings turns the timer off.
            timer1.Enabled = true;
        }

        /// <summary>
        /// Always reports success; the trace flag is written to storage right away by the
        /// configuration setter.
        /// </summary>
        public bool SaveSettings()
        {
            m_helper.Configuration.EnableTrace = enableTraceCheckBox.Checked;

            timer1.Enabled = false;
            return true;
        }

        public void ResetSettings()
        {

        }

        private void UpdateStatus()
        {
            // The whole status text is rebuilt on every call, with one block per connector: its
            // state, the last error when it is disconnected, and the byte counts divided by 1024.
            // Without a dispatcher it shows a single inactive line.
            StringBuilder sb = new StringBuilder();

            var dispatcher = m_helper.Dispatcher;
            if (dispatcher != null)
            {
                foreach (var conn in m_helper.Dispatcher.GetConnectors())
                {
                    sb.Append("Verbindung zu " + conn.Hostname + ":");
                    switch (conn.ConnectionState)
                    {
                        case BmConnectConnector.BmConnectConnectorState.Connected:
                            sb.AppendLine(" verbunden");
                            break;

                        case BmConnectConnector.BmConnectConnectorState.Connecting:
                            sb.AppendLine(" verbinde");
                            break;

                        case BmConnectConnector.BmConnectConnectorState.Disconnected:
                            sb.AppendLine("  nicht verbunden");
                            var ex = conn.LastError;
                            if (ex != null)
                            {
                                sb.AppendLine("  Fehler \"" + ex.Message + "\"");
                            }
                            break;
                    }
                    sb.AppendLine("  Übertragene Daten: " + (conn.BytesReceived / 1024) + " kb Empfangen, " + (conn.BytesSent / 1024) + " kb gesendet");
                }
            }
            else
            {
                sb.AppendLine("Nicht aktiv");
            }
            statusTBox.Text = sb.ToString();
        }

        #endregion

        private void showTraceFrmBtn_Click(object sender, EventArgs e)
        {
            try
            {
                m_helper.ShowTraceDialog();
            }
            catch (Exception ex)
            {
                BosMon.Gui.BosMonErrorBox.Show(ex);
            }
        }

        private void enableTraceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Only the button follows the checkbox; the stored setting changes only when
                // SaveSettings runs.
                showTraceFrmBtn.Enabled = enableTraceCheckBox.Checked;
            }
            catch (Exception ex)
            {
                BosMon.Gui.BosMonErrorBox.Show(ex);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Errors are shown in a box instead of escaping from the timer tick.
                UpdateStatus();
            }
            catch (Exception ex)
            {
                BosMon.Gui.BosMonErrorBox.Show(ex);
            }
        }
    }
}
