/*
 * Modal dialog that picks a wave source and a secondary flag for one ChannelSettings object,
 * taking the list of sources from the WaveDemodController. Load fills the controls from the
 * settings and clears m_bUIChanged, and the change handlers set it again. OK validates the choice,
 * writes the values back and returns OK only if something changed; otherwise it returns Ignore.
 */
using System;
using System.Windows.Forms;

using System.Drawing;

sealed class DeviceSelectionDialog : Form
{
    #region Fields (10)
    private ChannelSettings m_configExtended;
    /// <summary>
    /// True once the user changes the combo box or check box after Load; decides whether OK writes
    /// the values back.
    /// </summary>
    private bool m_bUIChanged;
    private WaveDemodController m_configMain;
    private System.ComponentModel.IContainer components;
    private Label label_waveformat;
    private ComboBox comboBox1;
    private Button button_cancel;
    private Button button_ok;
    private CheckBox checkBox1;
    private BosMon.Gui.BosMonSectionBox section_waveformat;
    #endregion Fields

    #region Constructors (1)

    public DeviceSelectionDialog(WaveDemodController configMain, ChannelSettings configExtended)
    {
        InitializeComponent();
        m_configExtended = configExtended;
        m_configMain = configMain;
    }

    #endregion Constructors

    #region Methods

    // Event Handlers (5)

    private void Button_cancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }

    private void PelneNorSettingsForm_Load(object sender, EventArgs e)
    {
        WaveSourceComboHelper.FillWaveSources(this.comboBox1, m_configMain.GetWaveEventProcessor().WaveSources, m_configExtended.GetDuration());
        this.checkBox1.Checked = m_configExtended.GetSecondaryEnabled();
        // Cleared last because filling the combo box and setting Checked can raise the change
        // handlers, which would otherwise mark an untouched dialog as changed.
        m_bUIChanged = false;
    }

    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        m_bUIChanged = true;
    }

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
        m_bUIChanged = true;
    }

    // Helpers (1)
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion Methods

    private void button_ok_Click(object sender, EventArgs e)
    {
        if (this.comboBox1.SelectedIndex < 0)
        {
            // With no entry selected, the exception leaves the click handler and DialogResult is
            // left unset.
            throw new Exception("Keine Signalquelle ausgewählt!");
        }

        int idWaveSource = WaveSourceComboHelper.GetSelectedWaveSource(this.comboBox1).Id;
        // The duplicate check runs before any setter, so if it throws, the settings keep their old
        // values.
        WaveSourceComboHelper.CheckDuplicateId<ChannelSettings>(m_configMain.GetSourceRegistry().GetWaveSourceReplays(), m_configExtended, idWaveSource, "Signalquelle");

        if (this.m_bUIChanged)
        {
            m_configExtended.SetDuration(idWaveSource);
            m_configExtended.SetSecondaryEnabled(this.checkBox1.Checked);
            this.m_bUIChanged = false;

            this.DialogResult = DialogResult.OK;
        }
        else
        {
            // Ignore lets the caller tell "OK with nothing changed" apart from Cancel.
            this.DialogResult = DialogResult.Ignore;
        }
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.label_waveformat = new System.Windows.Forms.Label();
        this.comboBox1 = new System.Windows.Forms.ComboBox();
        this.button_cancel = new System.Windows.Forms.Button();
        this.button_ok = new System.Windows.Forms.Button();
        this.checkBox1 = new System.Windows.Forms.CheckBox();
        this.section_waveformat = new BosMon.Gui.BosMonSectionBox();
        this.section_waveformat.ContentsPanel.SuspendLayout();
        this.section_waveformat.SuspendLayout();
        this.SuspendLayout();
        // 
        // label_waveformat
        // 
        this.label_waveformat.AutoSize = true;
        this.label_waveformat.Location = new System.Drawing.Point(12, 15);
        this.label_waveformat.Name = "label_waveformat";
        this.label_waveformat.Size = new System.Drawing.Size(76, 15);
        this.label_waveformat.TabIndex = 1;
        this.label_waveformat.Text = "Signalquelle:";
        // 
        // comboBox1
        // 
        this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBox1.FormattingEnabled = true;
        this.comboBox1.Location = new System.Drawing.Point(94, 12);
        this.comboBox1.Name = "comboBox1";
        this.comboBox1.Size = new System.Drawing.Size(197, 21);
        this.comboBox1.TabIndex = 0;
        this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
        // 
        // button_cancel
        // 
        this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.button_cancel.Location = new System.Drawing.Point(224, 121);
        this.button_cancel.Name = "button_cancel";
        this.button_cancel.Size = new System.Drawing.Size(75, 23);
        this.button_cancel.TabIndex = 10;
        this.button_cancel.Text = "&Abbruch";
        this.button_cancel.UseVisualStyleBackColor = true;
        this.button_cancel.Click += new System.EventHandler(this.Button_cancel_Click);
        // 
        // button_ok
        // 
        this.button_ok.Location = new System.Drawing.Point(143, 121);
        this.button_ok.Name = "button_ok";
        this.button_ok.Size = new System.Drawing.Size(75, 23);
        this.button_ok.TabIndex = 9;
        this.button_ok.Text = "&OK";
        this.button_ok.UseVisualStyleBackColor = true;
        this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
        // 
        // checkBox1
        // 
        this.checkBox1.AutoSize = true;
        this.checkBox1.Location = new System.Drawing.Point(94, 51);
        this.checkBox1.Name = "checkBox1";
        this.checkBox1.Size = new System.Drawing.Size(154, 19);
        this.checkBox1.TabIndex = 3;
        this.checkBox1.Text = "Externe Signalquelle";
        this.checkBox1.UseVisualStyleBackColor = true;
        this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
        // 
        // section_waveformat
        // 
        this.section_waveformat.BackColor = System.Drawing.SystemColors.Window;
        this.section_waveformat.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        // 
        // section_waveformat.ContentsPanel
        // 
        this.section_waveformat.ContentsPanel.Controls.Add(this.checkBox1);
        this.section_waveformat.ContentsPanel.Controls.Add(this.comboBox1);
        this.section_waveformat.ContentsPanel.Controls.Add(this.label_waveformat);
        this.section_waveformat.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.section_waveformat.ContentsPanel.Enabled = true;
        this.section_waveformat.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.section_waveformat.ContentsPanel.Name = "ContentsPanel";
        this.section_waveformat.ContentsPanel.Size = new System.Drawing.Size(294, 82);
        this.section_waveformat.ContentsPanel.TabIndex = 3;
        this.section_waveformat.ContentsPanel.Visible = true;
        this.section_waveformat.Location = new System.Drawing.Point(3, 3);
        this.section_waveformat.Name = "section_waveformat";
        this.section_waveformat.Size = new System.Drawing.Size(296, 112);
        this.section_waveformat.TabIndex = 12;
        this.section_waveformat.Title = "Audioquelle";
        // 
        // DeviceSelectionDialog
        // 
        this.AcceptButton = this.button_ok;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.button_cancel;
        this.ClientSize = new System.Drawing.Size(304, 149);
        this.Controls.Add(this.section_waveformat);
        this.Controls.Add(this.button_cancel);
        this.Controls.Add(this.button_ok);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PelneNorSettingsForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "PelneNor Einstellungen";
        this.Load += new System.EventHandler(this.PelneNorSettingsForm_Load);
        this.section_waveformat.ContentsPanel.ResumeLayout(false);
        this.section_waveformat.ContentsPanel.PerformLayout();
        this.section_waveformat.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion
}
