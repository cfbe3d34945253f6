using System;
using System.Windows.Forms;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

namespace TelegramsEvents.Gui
{
    /// <summary>
    /// Edits a play-sound action: the sound file, the delay in ms and concurrent plays. The settings take the values only on OK.
    /// </summary>
    internal class EditPlaySoundActionDlg : Form
    {
        private readonly PlaySoundSettings m_settings;
        private readonly TextBox m_filename = new TextBox { Name = "tbFilename", Width = 300 };
        private readonly NumericUpDown m_delay = new NumericUpDown { Name = "nudDelay", Maximum = int.MaxValue };
        private readonly CheckBox m_concurrent = new CheckBox { Name = "cbConcurrent", Text = "Parallel", AutoSize = true };

        public EditPlaySoundActionDlg(PlaySoundActionProvider provider, PlaySoundSettings settings)
        {
            m_settings = settings;
            Text = provider.Name;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            m_filename.Text = settings.PlaySoundFilename;
            m_delay.Value = settings.PlaySoundDelay;
            m_concurrent.Checked = settings.PlaySoundsConcurrent;
            Button browse = new Button { Text = "...", AutoSize = true };
            browse.Click += (s, e) =>
            {
                using (OpenFileDialog dlg = new OpenFileDialog { FileName = m_filename.Text })
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        m_filename.Text = dlg.FileName;
            };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.Click += (s, e) =>
            {
                m_settings.PlaySoundFilename = m_filename.Text;
                m_settings.PlaySoundDelay = (int)m_delay.Value;
                m_settings.PlaySoundsConcurrent = m_concurrent.Checked;
            };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { m_filename, browse, m_delay, m_concurrent, ok,
                new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel } });
            Controls.Add(panel);
            AcceptButton = ok;
        }
    }
}
