using System.Windows.Forms;
using BosMon.Data.Telegrams;

/// <summary>
/// The details of a vehicle clicked on a map window's page (missing in the source; written from its caller, MapWindow):
/// the extensions of the vehicle's last status telegram, one line each.
/// </summary>
internal sealed class TelegramDetailsDlg : Form
{
	public TelegramDetailsDlg(IWin32Window owner, ITelegramExtensionsCollection extensions)
	{
		var list = new ListBox { Dock = DockStyle.Fill };
		for (int i = 0; i < extensions.Count; i++)
		{
			if (extensions[i] != null)
				list.Items.Add(extensions[i].ToString());
		}
		Controls.Add(list);
		StartPosition = FormStartPosition.Manual;
		Text = MiscWindows.Res.Strings.TRACK_WINDOW_HEAD;
	}
}
