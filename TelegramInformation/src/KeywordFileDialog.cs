using System;
using System.Windows.Forms;

/// <summary>
/// Settings dialog of the keyword provider: the CSV file of keywords (short form, long form per row).
/// OK sets the path on the provider, which loads it when started.
/// </summary>
internal sealed class KeywordFileDialog : Form
{
    private readonly KeywordSearchPlugin m_plugin;
    private readonly TextBox m_path = new TextBox { Left = 8, Top = 8, Width = 280 };

    public KeywordFileDialog(KeywordSearchPlugin plugin)
    {
        m_plugin = plugin;
        Text = "Keywords";
        ClientSize = new System.Drawing.Size(380, 72);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        m_path.Text = plugin.GetFilePath();
        Button browse = new Button { Text = "...", Left = 296, Top = 7, Width = 75 };
        browse.Click += delegate
        {
            OpenFileDialog dialog = new OpenFileDialog { CheckFileExists = true };
            if (dialog.ShowDialog() == DialogResult.OK) m_path.Text = dialog.FileName;
        };
        Button ok = new Button { Text = "OK", Left = 215, Top = 40, Width = 75 };
        ok.Click += delegate
        {
            m_plugin.SetFilePath(m_path.Text);
            DialogResult = DialogResult.OK;
        };
        Button cancel = new Button { Text = "Cancel", Left = 296, Top = 40, Width = 75, DialogResult = DialogResult.Cancel };
        Controls.AddRange(new Control[] { m_path, browse, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
    }
}
