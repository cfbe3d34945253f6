/*
 * Modal dialog that edits a TimeoutActionSettings through an enable check box and a combo box. The
 * combo box picks either all monitored sources or one source by id. The load handler fills the
 * combo box from the host's monitored sources, preselects the stored id and resets the change
 * flag. The OK handler requires a selection and writes back only when a control changed, answering
 * OK or Ignore.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Gui;

internal sealed class RestartChannelSettingsDialog : Form
{
    private bool m_changed = false;
    private readonly TimeoutActionSettings m_settings;

    private System.ComponentModel.IContainer components;

    private Button m_okButton;
    private Button m_cancelButton;
    private ComboBox m_mpDataProviders;
    private Label m_groupLabel;
    private BosMonSectionCheckBox m_sectionTimeStamps;

    public RestartChannelSettingsDialog(TimeoutActionSettings a)
    {
        m_settings = a ?? throw new BosMonArgumentNullException("a_DataCore");

        InitializeComponent();
    }

    private bool ValidateInput()
    {
        if (m_mpDataProviders.SelectedIndex < 0)
        {
            BosMonMessageBox.Show("Bitte eine gültige Auswahl treffen", "Hinweis");
            return false;
        }

        return true;
    }


    /// <summary>
    /// Index 0 is the all entry and stands for id 0; each source follows as a SourceItem. A stored
    /// 0 selects index 0 and a matching id selects that item. An id with no match leaves nothing
    /// selected, which ValidateInput later rejects.
    /// </summary>
    private void FillDataProviders()
    {
        m_mpDataProviders.SuspendLayout();

        int iSelectedIndex = -1;

        try
        {
            m_mpDataProviders.Items.Clear();

            m_mpDataProviders.Items.Add("*** Alle ***");

            foreach (IMonitoredSource oSourceHlp in BosMon.Instance.Host.GetMonitoredSources().Sources)
            {
                if (m_settings.GetTimeoutSeconds() == oSourceHlp.MonitoredSourceId)
                {
                    iSelectedIndex = m_mpDataProviders.Items.Add(new SourceItem(oSourceHlp));
                }
                else
                {
                    m_mpDataProviders.Items.Add(new SourceItem(oSourceHlp));
                }
            }
        }
        finally
        {
            m_mpDataProviders.ResumeLayout();
        }

        // Set the selected index
        if (m_settings.GetTimeoutSeconds() == 0)
        {
            m_mpDataProviders.SelectedIndex = 0;
        }
        else if (iSelectedIndex >= 0)
        {
            m_mpDataProviders.SelectedIndex = iSelectedIndex;
        }
    }

    private void SettingsDialog_Load(object a, EventArgs as1)
    {
        FillDataProviders();
        m_sectionTimeStamps.Checked = m_settings.Enabled;
        // Filling the list and setting Checked fire the change handlers, so the flag is cleared
        // afterwards and counts only user edits.
        m_changed = false;
    }

    private void OkButton_Click(object a, EventArgs as1)
    {
        // Returning without setting DialogResult keeps the dialog open.
        if (ValidateInput() == false)
        {
            return;
        }

        if (m_changed == false)
        {
            // Nothing changed, so the settings are left untouched and the caller gets Ignore
            // instead of OK.
            DialogResult = DialogResult.Ignore;
        }
        else
        {
            m_settings.Enabled = m_sectionTimeStamps.Checked;
            if (m_mpDataProviders.SelectedIndex == 0)
            {
                m_settings.SetTimeoutSeconds(0);
            }
            else
            {
                // Every index above 0 holds a SourceItem, so the cast holds, and its source id is
                // stored through SetTimeoutSeconds.
                m_settings.SetTimeoutSeconds(((SourceItem)m_mpDataProviders.SelectedItem).Source.MonitoredSourceId);
            }

            DialogResult = DialogResult.OK;
        }
    }

    private void CancelButton_Click(object a, EventArgs as1)
    {
        DialogResult = DialogResult.Cancel;
    }

    private void DataProviders_SelectedIndexChanged(object a, EventArgs as1)
    {
        m_changed = true;
    }

    private void SectionTimeStamps_CheckedChanged(object a, EventArgs as1)
    {
        m_changed = true;
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    /// <summary>
    /// Builds the controls. The combo box and its label sit in the check box section's contents
    /// panel. The OK button has no DialogResult of its own, so the dialog closes on OK only when
    /// OkButton_Click sets one.
    /// </summary>
    private void InitializeComponent()
    {
        m_okButton = new Button();
        m_cancelButton = new Button();
        m_mpDataProviders = new ComboBox();
        m_groupLabel = new Label();
        m_sectionTimeStamps = new BosMonSectionCheckBox();
        m_sectionTimeStamps.ContentsPanel.SuspendLayout();
        m_sectionTimeStamps.SuspendLayout();
        SuspendLayout();
        //
        // m_okButton
        //
        m_okButton.Location = new Point(65, 85);
        m_okButton.Name = "m_okButton";
        m_okButton.Size = new Size(75, 23);
        m_okButton.TabIndex = 0;
        m_okButton.Text = "&OK";
        m_okButton.UseVisualStyleBackColor = true;
        m_okButton.Click += OkButton_Click;
        //
        // m_cancelButton
        //
        m_cancelButton.DialogResult = DialogResult.Cancel;
        m_cancelButton.Location = new Point(146, 85);
        m_cancelButton.Name = "m_cancelButton";
        m_cancelButton.Size = new Size(75, 23);
        m_cancelButton.TabIndex = 1;
        m_cancelButton.Text = "&Abbrechen";
        m_cancelButton.UseVisualStyleBackColor = true;
        m_cancelButton.Click += CancelButton_Click;
        //
        // m_mpDataProviders
        //
        m_mpDataProviders.DropDownStyle = ComboBoxStyle.DropDownList;
        m_mpDataProviders.FormattingEnabled = true;
        m_mpDataProviders.Location = new Point(57, 10);
        m_mpDataProviders.Name = "m_mpDataProviders";
        m_mpDataProviders.Size = new Size(154, 21);
        m_mpDataProviders.TabIndex = 4;
        m_mpDataProviders.SelectedIndexChanged += DataProviders_SelectedIndexChanged;
        //
        // label1
        //
        m_groupLabel.AutoSize = true;
        m_groupLabel.Location = new Point(5, 13);
        m_groupLabel.Name = "label1";
        m_groupLabel.Size = new Size(42, 15);
        m_groupLabel.TabIndex = 5;
        m_groupLabel.Text = "Gruppe:";
        //
        // m_sectionTimeStamps
        //
        m_sectionTimeStamps.BackColor = SystemColors.Window;
        m_sectionTimeStamps.BorderStyle = BorderStyle.FixedSingle;
        m_sectionTimeStamps.Checked = false;
        m_sectionTimeStamps.ContentsPanel.Controls.Add(m_mpDataProviders);
        m_sectionTimeStamps.ContentsPanel.Controls.Add(m_groupLabel);
        m_sectionTimeStamps.ContentsPanel.Dock = DockStyle.Fill;
        m_sectionTimeStamps.ContentsPanel.Enabled = true;
        m_sectionTimeStamps.ContentsPanel.Location = new Point(0, 28);
        m_sectionTimeStamps.ContentsPanel.Name = "m_sectionTimeStamps.ContentsPanel";
        m_sectionTimeStamps.ContentsPanel.Size = new Size(216, 46);
        m_sectionTimeStamps.ContentsPanel.TabIndex = 3;
        m_sectionTimeStamps.ContentsPanel.Visible = true;
        m_sectionTimeStamps.Location = new Point(3, 3);
        m_sectionTimeStamps.Name = "m_sectionTimeStamps";
        m_sectionTimeStamps.Size = new Size(218, 76);
        m_sectionTimeStamps.TabIndex = 7;
        m_sectionTimeStamps.Title = "Aktiviert";
        m_sectionTimeStamps.CheckedChanged += SectionTimeStamps_CheckedChanged;
        //
        // BosMonSetDPLD10Events
        //
        AcceptButton = m_okButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = m_cancelButton;
        ClientSize = new Size(224, 112);
        Controls.Add(m_sectionTimeStamps);
        Controls.Add(m_cancelButton);
        Controls.Add(m_okButton);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "BosMonSetDPLD10Events";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Meldung 10 Events";
        Load += SettingsDialog_Load;
        m_sectionTimeStamps.ContentsPanel.ResumeLayout(false);
        m_sectionTimeStamps.ContentsPanel.PerformLayout();
        m_sectionTimeStamps.ResumeLayout(false);
        ResumeLayout(false);
    }

    private sealed class SourceItem
    {
        public IMonitoredSource Source;

        public SourceItem(IMonitoredSource a)
        {
            Source = a;
        }


        public override string ToString()
        {
            // Supplies the combo box display text as the group name, an arrow, then the source
            // name.
            return Source.MonitoredSourceGroupName + " --> " + Source.MonitoredSourceName;
        }
    }
}
