using System;
using System.Windows.Forms;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Gui
{
    /// <summary>
    /// Edits a network event action: format, host and port (socket formats), URL (HTTP formats), SSL and users.
    /// The settings take the values only on OK.
    /// </summary>
    internal class EditNetworkAlarmActionDlg : Form
    {
        private readonly NetworkSettings m_settings;
        private readonly ComboBox m_format = new ComboBox { Name = "cbFormat", DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(NETWORK_EVENT_FORMAT)) };
        private readonly TextBox m_hostname = new TextBox { Name = "tbHostname", Width = 300 };
        private readonly NumericUpDown m_port = new NumericUpDown { Name = "nudPort", Maximum = 65535 };
        private readonly TextBox m_url = new TextBox { Name = "tbUrl", Width = 300 };
        private readonly CheckBox m_ssl = new CheckBox { Name = "cbSSL", Text = "SSL", AutoSize = true };
        private readonly TextBox m_user = new TextBox { Name = "tbUser", Width = 300 };

        public EditNetworkAlarmActionDlg(NetworkActionProvider provider, NetworkSettings settings)
        {
            m_settings = settings;
            Text = provider.Name;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            m_hostname.Text = settings.NetworkHostname;
            m_port.Value = settings.NetworkPort;
            m_url.Text = settings.NetworkUrl;
            m_ssl.Checked = settings.UseSSL;
            m_user.Text = settings.NetworkUser;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.Click += (s, e) => Save();
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { m_format, m_hostname, m_port, m_url, m_ssl, m_user, ok,
                new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel } });
            Controls.Add(panel);
            AcceptButton = ok;
            Load += (s, e) => m_format.SelectedItem = settings.NetworkFormat;
        }

        private void Save()
        {
            m_settings.NetworkFormat = (NETWORK_EVENT_FORMAT)m_format.SelectedItem;
            m_settings.NetworkHostname = m_hostname.Text;
            m_settings.NetworkPort = (int)m_port.Value;
            m_settings.NetworkUrl = m_url.Text;
            m_settings.UseSSL = m_ssl.Checked;
            m_settings.NetworkUser = m_user.Text;
        }
    }
}
