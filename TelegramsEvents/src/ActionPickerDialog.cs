using System.Windows.Forms;
using TelegramsEvents.Actions;

/// <summary>
/// Dialog that lists the attached action providers and returns the one picked.
/// </summary>
internal sealed class ActionPickerDialog : Form
{
    private readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill };

    public ActionPickerDialog(TelegramsPluginController controller)
    {
        Text = StringResolver.GetString(-1844670530);
        StartPosition = FormStartPosition.CenterParent;
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        m_list.DisplayMember = "Name";
        m_list.Items.AddRange(controller.GetActionProviders());
        m_list.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
        Controls.Add(m_list);
        Controls.Add(ok);
        AcceptButton = ok;
    }

    public IActionProvider GetSelectedProvider()
    {
        return m_list.SelectedItem as IActionProvider;
    }
}
