using System;
using System.Windows.Forms;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Gui
{
    /// <summary>
    /// Edits an exec action: the command line (variables allowed), the delay in ms, a hidden window and concurrent runs.
    /// The settings take the values only on OK.
    /// </summary>
    internal class EditExecAlarmActionDlg : Form
    {
        private readonly ExecSettings m_settings;
        private readonly TextBox m_filename = new TextBox { Name = "tbFilename", Width = 300 };
        private readonly NumericUpDown m_delay = new NumericUpDown { Name = "nudDelay", Maximum = int.MaxValue };
        private readonly CheckBox m_hidden = new CheckBox { Name = "cbHidden", Text = "Versteckt", AutoSize = true };
        private readonly CheckBox m_concurrent = new CheckBox { Name = "cbConcurrent", Text = "Parallel", AutoSize = true };

        public EditExecAlarmActionDlg(ExecActionProvider provider, ExecSettings settings)
        {
            m_settings = settings;
            Text = provider.Name;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            m_filename.Text = settings.ExecFilename;
            m_delay.Value = settings.ExecDelay;
            m_hidden.Checked = settings.ExecHidden;
            m_concurrent.Checked = settings.ExecConcurrent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.Click += (s, e) => Save();
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { m_filename, m_delay, m_hidden, m_concurrent, ok,
                new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel } });
            Controls.Add(panel);
            AcceptButton = ok;
        }

        private void Save()
        {
            m_settings.ExecFilename = m_filename.Text;
            m_settings.ExecDelay = (int)m_delay.Value;
            m_settings.ExecHidden = m_hidden.Checked;
            m_settings.ExecConcurrent = m_concurrent.Checked;
        }
    }
}
