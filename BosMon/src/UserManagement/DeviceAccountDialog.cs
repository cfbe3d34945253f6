using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BosMon.UserManagement
{
    /// <summary>
    /// Chooses a device account of the access manager for a list (one of the given ids is not offered again); given an
    /// account, it shows that one.
    /// </summary>
    public class DeviceAccountDialog : Form
    {
        private readonly ListBox m_accounts = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Description" };

        public DeviceAccountDialog(IDeviceAccountSettings account, int[] usedIds)
        {
            Text = "Device account";
            ClientSize = new Size(320, 240);
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(m_accounts);
            Controls.Add(ok);
            AcceptButton = ok;
            if (account != null)
                m_accounts.Items.Add(account);
            else
                m_accounts.Items.AddRange(AccessManager.GetInstance().Accounts.Get<IDeviceAccountSettings>()
                    .Where(a => usedIds == null || !usedIds.Contains(a.Id)).Cast<object>().ToArray());
            if (m_accounts.Items.Count > 0)
                m_accounts.SelectedIndex = 0;
            ok.Click += (s, e) => { if (GetAccount() == null) DialogResult = DialogResult.Cancel; };
        }

        public IDeviceAccountSettings GetAccount()
        {
            return m_accounts.SelectedItem as IDeviceAccountSettings;
        }
    }
}
