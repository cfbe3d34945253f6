using System;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Dialog that lists alarms with check boxes (export and import choose the alarms with it).
/// </summary>
internal sealed class ItemSelectionDialog : Form
{
    private readonly CheckedListBox m_list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

    /// <param name="items">the alarms listed</param>
    /// <param name="checkAll">all start checked</param>
    /// <param name="selected">the alarms that start checked (besides checkAll)</param>
    public ItemSelectionDialog(AlarmSettings[] items, bool checkAll, AlarmSettings[] selected = null)
    {
        StartPosition = FormStartPosition.CenterParent;
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        foreach (AlarmSettings item in items)
        {
            m_list.Items.Add(item, checkAll || (selected != null && Array.IndexOf(selected, item) >= 0));
        }
        Controls.Add(m_list);
        Controls.Add(ok);
        AcceptButton = ok;
    }

    public AlarmSettings[] GetSelectedItems()
    {
        return m_list.CheckedItems.Cast<AlarmSettings>().ToArray();
    }
}
