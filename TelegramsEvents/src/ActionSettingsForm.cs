/*
 * Modal dialog that edits an ActionSettingsModel. On load it copies the model into the controls,
 * and only the OK path writes them back. The delay box shows the stored value divided by 1000.
 * That box is checked when focus leaves it and again on OK, where bad input restores the last
 * stored value and keeps the dialog open.
 */
using BosMon.Exceptions;
using BosMon.Gui;
using System;
using System.Windows.Forms;

internal sealed class ActionSettingsForm : Form
{
    private readonly ActionSettingsModel m_settings;
    private System.ComponentModel.IContainer components;
    private Button m_okButton;
    private Button m_cancelButton;
    private TextBox m_alertDelay;
    private Label label1;
    private Label m_minLabel;
    private CheckBox m_alertSound;
    private Button m_selectSoundFileButton;
    private TextBox m_soundFile;
    private Label label4;
    private BosMonSectionCheckBox m_alertSoundPanel;


    public ActionSettingsForm(MessageActionProvider plugin, ActionSettingsModel settings)
    {
        // A null model throws at once, before any control is built.
        m_settings = settings ?? throw new BosMonArgumentNullException(StringResolver.GetString(-1844672534));

        InitializeComponent();
    }

    void ReadSettings()
    {
        m_alertSoundPanel.Checked = m_settings.Enabled;
        // Integer division: a stored value of 2500 shows as 2 and, if OK is pressed, is saved back
        // as 2000.
        m_alertDelay.Text = ((m_settings.GetRepeatCount()) / 1000).ToString();
        m_alertSound.Checked = m_settings.IsSilent();
        m_soundFile.Text = m_settings.GetMessage();

    }

    void WriteSettings()
    {
        m_settings.Enabled = m_alertSoundPanel.Checked;

        // Convert.ToInt32 throws on non-numeric text; the OK handler checks the text before
        // calling this.
        int l_delay = Convert.ToInt32(m_alertDelay.Text);

        if (l_delay < 0)
        {
            throw new BosMonArgumentException(StringResolver.GetString(-1844672613));
        }

        m_settings.SetRepeatCount(l_delay * 1000);
        m_settings.SetMessage(m_soundFile.Text);
        m_settings.SetSilent(m_alertSound.Checked);

    }

    void m_cancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    void m_okButton_Click(object sender, EventArgs e)
    {
        int l_number;

        // Reuses the Leave handler to show the message and restore the box, then returns with
        // focus on the field instead of closing.
        if (!int.TryParse(m_alertDelay.Text, out l_number) || l_number < 0)
        {
            m_alertDelay_Leave(sender, e);
            m_alertDelay.Focus();
            return;
        }

        WriteSettings();
        DialogResult = DialogResult.OK;

        Close();
    }

    private void m_selectSoundFileButton_Click(object sender, EventArgs e)
    {
        OpenFileDialog l_ofd = new OpenFileDialog();

        l_ofd.Title = StringResolver.GetString(-1844673961);
        l_ofd.CheckFileExists = true;
        l_ofd.Filter = StringResolver.GetString(-1844673983);

        if (l_ofd.ShowDialog() == DialogResult.OK)
        {
            // CheckFileExists already makes the dialog reject missing files; this extra check sets
            // the text only for a file that exists now.
            if (System.IO.File.Exists(l_ofd.FileName))
            {
                m_soundFile.Text = l_ofd.FileName;
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.m_okButton = new System.Windows.Forms.Button();
        this.m_cancelButton = new System.Windows.Forms.Button();
        this.m_alertDelay = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.m_minLabel = new System.Windows.Forms.Label();
        this.m_alertSound = new System.Windows.Forms.CheckBox();
        this.m_selectSoundFileButton = new System.Windows.Forms.Button();
        this.m_soundFile = new System.Windows.Forms.TextBox();
        this.label4 = new System.Windows.Forms.Label();
        this.m_alertSoundPanel = new BosMon.Gui.BosMonSectionCheckBox();
        this.m_alertSoundPanel.ContentsPanel.SuspendLayout();
        this.m_alertSoundPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // m_okButton
        // 
        this.m_okButton.Location = new System.Drawing.Point(162, 157);
        this.m_okButton.Name = StringResolver.GetString(-1844666268);
        this.m_okButton.Size = new System.Drawing.Size(75, 23);
        this.m_okButton.TabIndex = 0;
        this.m_okButton.Text = StringResolver.GetString(-1844666344);
        this.m_okButton.UseVisualStyleBackColor = true;
        this.m_okButton.Click += new System.EventHandler(this.m_okButton_Click);
        // 
        // m_cancelButton
        // 
        this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.m_cancelButton.Location = new System.Drawing.Point(243, 157);
        this.m_cancelButton.Name = StringResolver.GetString(-1844666353);
        this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
        this.m_cancelButton.TabIndex = 1;
        this.m_cancelButton.Text = StringResolver.GetString(-1844666305);
        this.m_cancelButton.UseVisualStyleBackColor = true;
        this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
        // 
        // m_alertDelay
        // 
        this.m_alertDelay.Location = new System.Drawing.Point(101, 33);
        this.m_alertDelay.Name = StringResolver.GetString(-1844674000);
        this.m_alertDelay.Size = new System.Drawing.Size(38, 20);
        this.m_alertDelay.TabIndex = 43;
        this.m_alertDelay.Leave += new System.EventHandler(this.m_alertDelay_Leave);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(0, 36);
        this.label1.Name = StringResolver.GetString(-1844660635);
        this.label1.Size = new System.Drawing.Size(95, 15);
        this.label1.TabIndex = 42;
        this.label1.Text = StringResolver.GetString(-1844672848);
        // 
        // m_minLabel
        // 
        this.m_minLabel.AutoSize = true;
        this.m_minLabel.Location = new System.Drawing.Point(150, 36);
        this.m_minLabel.Name = StringResolver.GetString(-1844660664);
        this.m_minLabel.Size = new System.Drawing.Size(63, 15);
        this.m_minLabel.TabIndex = 44;
        this.m_minLabel.Text = StringResolver.GetString(-1844671609);
        // 
        // m_alertSound
        // 
        this.m_alertSound.AutoSize = true;
        this.m_alertSound.Location = new System.Drawing.Point(3, 5);
        this.m_alertSound.Name = StringResolver.GetString(-1844673833);
        this.m_alertSound.Size = new System.Drawing.Size(169, 19);
        this.m_alertSound.TabIndex = 41;
        this.m_alertSound.Text = StringResolver.GetString(-1844673797);
        this.m_alertSound.UseVisualStyleBackColor = true;
        // 
        // m_selectSoundFileButton
        // 
        this.m_selectSoundFileButton.Location = new System.Drawing.Point(279, 66);
        this.m_selectSoundFileButton.Name = StringResolver.GetString(-1844673894);
        this.m_selectSoundFileButton.Size = new System.Drawing.Size(24, 23);
        this.m_selectSoundFileButton.TabIndex = 37;
        this.m_selectSoundFileButton.Text = StringResolver.GetString(-1844673166);
        this.m_selectSoundFileButton.UseVisualStyleBackColor = true;
        this.m_selectSoundFileButton.Click += new System.EventHandler(this.m_selectSoundFileButton_Click);
        // 
        // m_soundFile
        // 
        this.m_soundFile.Location = new System.Drawing.Point(41, 68);
        this.m_soundFile.Name = StringResolver.GetString(-1844673917);
        this.m_soundFile.Size = new System.Drawing.Size(232, 20);
        this.m_soundFile.TabIndex = 40;
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Location = new System.Drawing.Point(0, 71);
        this.label4.Name = StringResolver.GetString(-1844659093);
        this.label4.Size = new System.Drawing.Size(35, 15);
        this.label4.TabIndex = 39;
        this.label4.Text = StringResolver.GetString(-1844673176);
        // 
        // m_alertSoundPanel
        // 
        this.m_alertSoundPanel.BackColor = System.Drawing.SystemColors.Window;
        this.m_alertSoundPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.m_alertSoundPanel.Checked = false;
        // 
        // m_alertSoundPanel.ContentsPanel
        // 
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.m_alertDelay);
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.m_alertSound);
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.label1);
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.label4);
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.m_minLabel);
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.m_soundFile);
        this.m_alertSoundPanel.ContentsPanel.Controls.Add(this.m_selectSoundFileButton);
        this.m_alertSoundPanel.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_alertSoundPanel.ContentsPanel.Enabled = true;
        this.m_alertSoundPanel.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.m_alertSoundPanel.ContentsPanel.Name = StringResolver.GetString(-1844658233);
        this.m_alertSoundPanel.ContentsPanel.Size = new System.Drawing.Size(313, 118);
        this.m_alertSoundPanel.ContentsPanel.TabIndex = 3;
        this.m_alertSoundPanel.ContentsPanel.Visible = true;
        this.m_alertSoundPanel.Location = new System.Drawing.Point(3, 3);
        this.m_alertSoundPanel.Name = StringResolver.GetString(-1844661638);
        this.m_alertSoundPanel.Size = new System.Drawing.Size(315, 148);
        this.m_alertSoundPanel.TabIndex = 48;
        this.m_alertSoundPanel.Title = StringResolver.GetString(-1844659934);
        // 
        // ActionSettingsForm
        // 
        this.AcceptButton = this.m_okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.m_cancelButton;
        this.ClientSize = new System.Drawing.Size(322, 183);
        this.Controls.Add(this.m_alertSoundPanel);
        this.Controls.Add(this.m_okButton);
        this.Controls.Add(this.m_cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-1844673873);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringResolver.GetString(-1844660827);
        this.Load += new System.EventHandler(this.ActionSettingsForm_Load);
        this.m_alertSoundPanel.ContentsPanel.ResumeLayout(false);
        this.m_alertSoundPanel.ContentsPanel.PerformLayout();
        this.m_alertSoundPanel.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    private void m_alertDelay_Leave(object sender, EventArgs e)
    {
        int l_number;

        if (!int.TryParse(m_alertDelay.Text, out l_number) || l_number < 0)
        {
            BosMonMessageBox.Show(StringResolver.GetString(-1844673649), StringResolver.GetString(-1844658524));

            // Falls back to the last stored value, not the rejected text.
            m_alertDelay.Text = (m_settings.GetRepeatCount() / 1000).ToString();
            m_alertDelay.SelectAll();
        }
    }

    private void ActionSettingsForm_Load(object sender, EventArgs e)
    {
        ReadSettings();
    }
}
