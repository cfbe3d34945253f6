using System;
using System.Windows.Forms;

/// <summary>
/// Edits the "FireBoard" status action: enabled and the target that the status post carries.
/// </summary>
internal sealed class ActionEditForm : Form
{
    private readonly AlarmActionSettings m_settings;
    private readonly CheckBox m_enabled = new CheckBox { Text = "Enabled", Left = 12, Top = 12, AutoSize = true };
    private readonly TextBox m_target = new TextBox { Left = 12, Top = 40, Width = 300 };

    public ActionEditForm(PluginHost host, AlarmActionSettings settings)
    {
        m_settings = settings;
        Button ok = new Button { Text = "OK", Left = 156, Top = 72, DialogResult = DialogResult.OK };
        Button cancel = new Button { Text = "Cancel", Left = 237, Top = 72, DialogResult = DialogResult.Cancel };
        ok.Click += (sender, e) =>
        {
            m_settings.Enabled = m_enabled.Checked;
            m_settings.SetTargetValue(m_target.Text);
        };
        Controls.AddRange(new Control[] { m_enabled, m_target, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
        ClientSize = new System.Drawing.Size(324, 107);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        Text = settings.Name;
        m_enabled.Checked = settings.Enabled;
        m_target.Text = settings.GetTargetValue();
    }
}

/// <summary>
/// Names of the telegram extensions the actions read.
/// </summary>
internal static class TelegramExtension
{
    /// <summary>The name of the telegram's location extension.</summary>
    public const string LOCATION = "Location";
}
