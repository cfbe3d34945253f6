using System.Windows.Forms;
using BosMon.Data.Telegrams;

/// <summary>
/// Shows the extensions of a call's calling party, one line each (written from its caller, the call log).
/// </summary>
internal sealed class TelegramDetailsDlg : Form
{
    public TelegramDetailsDlg(IWin32Window owner, ITelegramExtensionsCollection extensions)
    {
        Text = TetraUI.Properties.Resources.MenuTelegramDetails;
        var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        list.Columns.Add(string.Empty, 150);
        list.Columns.Add(string.Empty, 300);
        foreach (var extension in extensions)
        {
            if (extension != null)
                list.Items.Add(new ListViewItem(new[] { extension.ExtensionName, extension.ToString() }));
        }
        Controls.Add(list);
        StartPosition = FormStartPosition.CenterParent;
    }
}
