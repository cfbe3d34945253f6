/*
 * Edits a RestartChannelActionSettings object in place. On load, the combo is filled with a fixed
 * first entry followed by one Holder per monitored source, and the stored source and enabled state
 * are selected. OK writes the values back only if a change event fired after loading; otherwise it
 * returns DialogResult.Ignore and leaves the settings untouched. A SourceId of 0 stands for the
 * first combo entry.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Data;

namespace TelegramsEvents.Gui
{
    /// <summary>
    /// Summary description for EditRestartChannelActionDlg.
    /// </summary>
    internal partial class EditRestartChannelActionDlg : System.Windows.Forms.Form
    {
        private readonly Prefs.RestartChannelActionSettings m_settings;

        /// <summary>
        /// Set by the combo and checkbox change handlers. It is reset at the end of Load because
        /// filling the controls can itself raise those events.
        /// </summary>
        private bool m_modified = false;

        public EditRestartChannelActionDlg(Prefs.RestartChannelActionSettings settings)
        {
            // A null settings object throws before the form is built.
            m_settings = settings ?? throw new BosMonArgumentNullException("settings");

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        private bool CheckSettings()
        {
            // The index stays at -1 when the stored SourceId matched no monitored source and the
            // user picked nothing, so OK keeps the dialog open.
            if (this.channelsCombo.SelectedIndex < 0)
            {
                BosMonMessageBox.Show("Kein Kanal ausgewählt.", "Fehler");
                return false;
            }
            return true;
        }

        private void LoadChannelsCombo()
        {
            int selIndex = -1;
            this.channelsCombo.SuspendLayout();
            try
            {
                this.channelsCombo.Items.Clear();
                // Index 0 is reserved for this entry, so Holders start at index 1 and okBtn_Click
                // maps index 0 back to SourceId 0.
                this.channelsCombo.Items.Add("[Auslösender Kanal]");

                IMonitoredSourceCollection sources = Instance.Host.GetMonitoredSources().Sources;
                foreach (IMonitoredSource source in sources)
                {
                    if (m_settings.SourceId == source.MonitoredSourceId)
                        selIndex = this.channelsCombo.Items.Add(new Holder(source));
                    else
                        this.channelsCombo.Items.Add(new Holder(source));
                }
            }
            finally
            {
                this.channelsCombo.ResumeLayout();
            }

            // A SourceId of 0 selects entry 0. A non-zero id that is no longer monitored leaves
            // the combo without a selection.
            if (m_settings.SourceId == 0)
                this.channelsCombo.SelectedIndex = 0;
            else
            if (selIndex >= 0)
                this.channelsCombo.SelectedIndex = selIndex;
        }

        private void EditRestartChannelActionDlg_Load(object sender, System.EventArgs e)
        {
            LoadChannelsCombo();
            this.settingsGroupBox.Checked = m_settings.Enabled;
            // Clears the flag that the selection and Checked assignments above may have set.
            m_modified = false;
        }

        private void okBtn_Click(object sender, System.EventArgs e)
        {
            if (!CheckSettings())
                return; // besser nicht schliessen

            if (!m_modified)
            {
                this.DialogResult = DialogResult.Ignore;
            }
            else
            {
                m_settings.Enabled = this.settingsGroupBox.Checked;
                // Every entry after index 0 is a Holder, so the cast in the else branch matches
                // how the combo was filled.
                if (this.channelsCombo.SelectedIndex == 0)
                {
                    m_settings.SourceId = 0;
                }
                else
                {
                    m_settings.SourceId = ((Holder)this.channelsCombo.SelectedItem).Source.MonitoredSourceId;
                }
                this.DialogResult = DialogResult.OK;
            }
        }

        private void enabledCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            m_modified = true;
        }

        private void cancelBtn_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Wraps a source so that the combo shows "group - name" through ToString while keeping the
        /// source for okBtn_Click.
        /// </summary>
        class Holder
        {
            public IMonitoredSource Source;

            public Holder(IMonitoredSource source)
            {
                this.Source = source;
            }

            public override string ToString()
            {
                return Source.MonitoredSourceGroupName + " - " + Source.MonitoredSourceName;
            }
        }

        private void channelsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }

        private void settingsGroupBox_CheckedChanged(object sender, EventArgs e)
        {
            m_modified = true;
        }
    }
}
