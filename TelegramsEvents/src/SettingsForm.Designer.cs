using System;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using System.Drawing;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon;

internal sealed class SettingsForm : System.Windows.Forms.Form
{
    private readonly MonitorSettings settings;

    private readonly SpeakActionProvider provider;

    public SettingsForm(SpeakActionProvider provider, MonitorSettings settings)
    {
        if (settings == null)
        {
            throw new BosMonArgumentNullException(StringResolver.GetString(-1844672534));
        }
        this.settings = settings;

        if (provider == null)
        {
            throw new BosMonArgumentNullException(StringResolver.GetString(-1844659399));
        }
        this.provider = provider;

        InitializeComponent();
    }

    private void LoadSettings()
    {
        receiveEventsSection.Checked = settings.Enabled;

        saveTelegramCheckBox.Checked = settings.GetAutoClose();
        delayBeforeTextBox.Text = (settings.GetInterval() / 1000).ToString();
        delayAfterTextBox.Text = (settings.GetRetryLimit() / 1000).ToString();
        saveFileTextBox.Text = settings.GetTitle();
        playAfterEventCheckBox.Checked = settings.GetMuted();
        playerFileTextBox.Text = settings.GetSoundFile();
        playerOptionCheckBox.Checked = settings.GetVisible();
        saveAttachmentCheckBox.Checked = settings.GetRepeat();
        attachmentFileTextBox.Text = settings.GetMessage();
        attachmentAppendCheckBox.Checked = settings.GetLogging();

        int selectedIndex = -1;
        try
        {
            waveSourceComboBox.BeginUpdate();
            waveSourceComboBox.Items.Clear();
            IWaveSource[] sources = BosMon.Instance.Host.GetEventProcessor<IWaveEventProcessor>(StringResolver.GetString(-1844665089)).WaveSources;
            if (null != sources)
            {
                foreach (IWaveSource source in sources)
                {
                    DisplayItem item = new DisplayItem(source.Description);
                    item.tag = source.Id;
                    if (source.Id == settings.GetTimeout())
                    {
                        selectedIndex = waveSourceComboBox.Items.Add(item);
                    }
                    else
                    {
                        waveSourceComboBox.Items.Add(item);
                    }
                }
            }
        }
        finally
        {
            waveSourceComboBox.EndUpdate();
        }

        if (selectedIndex >= 0)
        {
            waveSourceComboBox.SelectedIndex = selectedIndex;
        }
        else
        {
            if (waveSourceComboBox.Items.Count > 0)
            {
                waveSourceComboBox.SelectedIndex = 0;
            }
        }
    }

    private void SaveSettings()
    {
        int delayBefore = 0;
        int delayAfter = 0;

        if (!int.TryParse(delayAfterTextBox.Text, out delayAfter) || 0 > delayAfter)
        {
            if (receiveEventsSection.Checked)
            {
                throw new BosMonArgumentException(StringResolver.GetString(-1844674520));
            }
        }

        if (!int.TryParse(delayBeforeTextBox.Text, out delayBefore) || 0 > delayBefore)
        {
            if (receiveEventsSection.Checked)
            {
                throw new BosMonArgumentException(StringResolver.GetString(-1844674360));
            }
        }

        if (receiveEventsSection.Checked && playAfterEventCheckBox.Checked)
        {
            if (string.IsNullOrEmpty(playerFileTextBox.Text))
                throw new BosMonArgumentException(StringResolver.GetString(-1844674335));
        }

        if (receiveEventsSection.Checked && saveAttachmentCheckBox.Checked)
        {
            if (string.IsNullOrEmpty(attachmentFileTextBox.Text))
                throw new BosMonArgumentException(StringResolver.GetString(-1844674384));
        }

        if (receiveEventsSection.Checked)
        {
            if (string.IsNullOrEmpty(saveFileTextBox.Text))
                throw new BosMonArgumentException(StringResolver.GetString(-1844666498));
        }

        DisplayItem selected = waveSourceComboBox.SelectedItem as DisplayItem;
        if (null != selected)
        {
            settings.SetTimeout((int)selected.tag);
        }

        settings.SetInterval(delayBefore * 1000);
        settings.SetRetryLimit(delayAfter * 1000);
        
        settings.SetAutoClose(saveTelegramCheckBox.Checked);
        settings.SetTitle(saveFileTextBox.Text);
        settings.Enabled = receiveEventsSection.Checked;
        settings.SetMessage(attachmentFileTextBox.Text);
        
        settings.SetRepeat(saveAttachmentCheckBox.Checked);
        settings.SetVisible(playerOptionCheckBox.Checked);
        settings.SetMuted(playAfterEventCheckBox.Checked);
        settings.SetSoundFile(playerFileTextBox.Text);
        settings.SetLogging(attachmentAppendCheckBox.Checked);
    }

    private void OnCancelClick(object sender, System.EventArgs e)
    {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
    }

    private void OnOkClick(object sender, System.EventArgs e)
    {
        SaveSettings();

        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
    }

    private void OnDelayBeforeLeave(object sender, System.EventArgs e)
    {
        int value = 0;

        if (!int.TryParse(delayBeforeTextBox.Text, out value) || 0 > value)
        {
            BosMonMessageBox.Show(StringResolver.GetString(-1844666404), StringResolver.GetString(-1844658524));
            delayBeforeTextBox.Text = (settings.GetInterval() / 1000).ToString();
            delayBeforeTextBox.SelectAll();
        }
    }

    private void OnDelayAfterLeave(object sender, System.EventArgs e)
    {
        int value = 0;

        if (!int.TryParse(delayAfterTextBox.Text, out value) || 0 > value)
        {
            BosMonMessageBox.Show(StringResolver.GetString(-1844666397), StringResolver.GetString(-1844658524));
            delayAfterTextBox.Text = (settings.GetRetryLimit() / 1000).ToString();
            delayAfterTextBox.SelectAll();
        }
    }

    private void OnSaveAttachmentCheckedChanged(object sender, System.EventArgs e)
    {
        attachmentGroupBox.Enabled = saveAttachmentCheckBox.Checked;
    }

    private void OnFormLoad(object sender, System.EventArgs e)
    {
        LoadSettings();
    }

    private void OnPlayerBrowseClick(object sender, System.EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Title = StringResolver.GetString(-1844672938);
        dialog.Filter = StringResolver.GetString(-1844672899);

        if (DialogResult.OK == dialog.ShowDialog())
        {
            if (System.IO.File.Exists(dialog.FileName))
            {
                playerFileTextBox.Text = StringResolver.GetString(-1844672974) + dialog.FileName + StringResolver.GetString(-1844672974);
            }
        }
    }

    private void OnAttachmentBrowseClick(object sender, System.EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Title = StringResolver.GetString(-1844672938);
        dialog.Filter = StringResolver.GetString(-1844672899);

        if (DialogResult.OK == dialog.ShowDialog())
        {
            if (System.IO.File.Exists(dialog.FileName))
            {
                attachmentFileTextBox.Text = StringResolver.GetString(-1844672974) + dialog.FileName + StringResolver.GetString(-1844672974);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && null != components)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        okButton = new System.Windows.Forms.Button();
        cancelButton = new System.Windows.Forms.Button();
        telegramGroupBox = new System.Windows.Forms.GroupBox();
        saveTelegramCheckBox = new System.Windows.Forms.CheckBox();
        delayAfterTextBox = new System.Windows.Forms.TextBox();
        delayAfterLabel = new System.Windows.Forms.Label();
        delayBeforeUnitLabel = new System.Windows.Forms.Label();
        delayBeforeLabel = new System.Windows.Forms.Label();
        saveFileTextBox = new System.Windows.Forms.TextBox();
        delayAfterUnitLabel = new System.Windows.Forms.Label();
        saveFileBrowseButton = new System.Windows.Forms.Button();
        delayBeforeTextBox = new System.Windows.Forms.TextBox();
        waveSourceComboBox = new System.Windows.Forms.ComboBox();
        saveFileLabel = new System.Windows.Forms.Label();
        waveSourceLabel = new System.Windows.Forms.Label();
        saveAttachmentCheckBox = new System.Windows.Forms.CheckBox();
        attachmentGroupBox = new System.Windows.Forms.GroupBox();
        attachmentAppendCheckBox = new System.Windows.Forms.CheckBox();
        attachmentFileLabel = new System.Windows.Forms.Label();
        attachmentBrowseButton = new System.Windows.Forms.Button();
        attachmentFileTextBox = new System.Windows.Forms.TextBox();
        playAfterEventCheckBox = new System.Windows.Forms.CheckBox();
        playerGroupBox = new System.Windows.Forms.GroupBox();
        playerOptionCheckBox = new System.Windows.Forms.CheckBox();
        playerFileLabel = new System.Windows.Forms.Label();
        playerBrowseButton = new System.Windows.Forms.Button();
        playerFileTextBox = new System.Windows.Forms.TextBox();
        receiveEventsSection = new BosMon.Gui.BosMonSectionCheckBox();
        telegramGroupBox.SuspendLayout();
        attachmentGroupBox.SuspendLayout();
        playerGroupBox.SuspendLayout();
        receiveEventsSection.ContentsPanel.SuspendLayout();
        receiveEventsSection.SuspendLayout();
        SuspendLayout();
        //
        // okButton
        //
        okButton.Location = new System.Drawing.Point(187, 376);
        okButton.Name = StringResolver.GetString(-1844666268);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 0;
        okButton.Text = StringResolver.GetString(-1844666344);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(OnOkClick);
        //
        // cancelButton
        //
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(268, 376);
        cancelButton.Name = StringResolver.GetString(-1844666353);
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 1;
        cancelButton.Text = StringResolver.GetString(-1844666305);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += new System.EventHandler(OnCancelClick);
        //
        // telegramGroupBox
        //
        telegramGroupBox.Controls.Add(saveTelegramCheckBox);
        telegramGroupBox.Controls.Add(delayAfterTextBox);
        telegramGroupBox.Controls.Add(delayAfterLabel);
        telegramGroupBox.Controls.Add(delayBeforeUnitLabel);
        telegramGroupBox.Controls.Add(delayBeforeLabel);
        telegramGroupBox.Controls.Add(saveFileTextBox);
        telegramGroupBox.Controls.Add(delayAfterUnitLabel);
        telegramGroupBox.Controls.Add(saveFileBrowseButton);
        telegramGroupBox.Controls.Add(delayBeforeTextBox);
        telegramGroupBox.Controls.Add(waveSourceComboBox);
        telegramGroupBox.Controls.Add(saveFileLabel);
        telegramGroupBox.Controls.Add(waveSourceLabel);
        telegramGroupBox.Location = new System.Drawing.Point(3, 90);
        telegramGroupBox.Name = StringResolver.GetString(-1844661565);
        telegramGroupBox.Size = new System.Drawing.Size(328, 151);
        telegramGroupBox.TabIndex = 65;
        telegramGroupBox.TabStop = false;
        telegramGroupBox.Text = StringResolver.GetString(-1844666448);
        //
        // saveTelegramCheckBox
        //
        saveTelegramCheckBox.AutoSize = true;
        saveTelegramCheckBox.Location = new System.Drawing.Point(14, 19);
        saveTelegramCheckBox.Name = StringResolver.GetString(-1844666463);
        saveTelegramCheckBox.Size = new System.Drawing.Size(209, 19);
        saveTelegramCheckBox.TabIndex = 61;
        saveTelegramCheckBox.Text = StringResolver.GetString(-1844666807);
        saveTelegramCheckBox.UseVisualStyleBackColor = true;
        //
        // delayAfterTextBox
        //
        delayAfterTextBox.Location = new System.Drawing.Point(101, 68);
        delayAfterTextBox.Name = StringResolver.GetString(-1844666782);
        delayAfterTextBox.Size = new System.Drawing.Size(38, 20);
        delayAfterTextBox.TabIndex = 51;
        delayAfterTextBox.Leave += new System.EventHandler(OnDelayAfterLeave);
        //
        // delayAfterLabel
        //
        delayAfterLabel.AutoSize = true;
        delayAfterLabel.Location = new System.Drawing.Point(15, 71);
        delayAfterLabel.Name = StringResolver.GetString(-1844660291);
        delayAfterLabel.Size = new System.Drawing.Size(44, 15);
        delayAfterLabel.TabIndex = 52;
        delayAfterLabel.Text = StringResolver.GetString(-1844666871);
        //
        // delayBeforeUnitLabel
        //
        delayBeforeUnitLabel.AutoSize = true;
        delayBeforeUnitLabel.Location = new System.Drawing.Point(145, 45);
        delayBeforeUnitLabel.Name = StringResolver.GetString(-1844660911);
        delayBeforeUnitLabel.Size = new System.Drawing.Size(63, 15);
        delayBeforeUnitLabel.TabIndex = 53;
        delayBeforeUnitLabel.Text = StringResolver.GetString(-1844671609);
        //
        // delayBeforeLabel
        //
        delayBeforeLabel.AutoSize = true;
        delayBeforeLabel.Location = new System.Drawing.Point(16, 45);
        delayBeforeLabel.Name = StringResolver.GetString(-1844658746);
        delayBeforeLabel.Size = new System.Drawing.Size(79, 15);
        delayBeforeLabel.TabIndex = 49;
        delayBeforeLabel.Text = StringResolver.GetString(-1844666820);
        //
        // saveFileTextBox
        //
        saveFileTextBox.Location = new System.Drawing.Point(68, 121);
        saveFileTextBox.Name = StringResolver.GetString(-1844666840);
        saveFileTextBox.Size = new System.Drawing.Size(224, 20);
        saveFileTextBox.TabIndex = 60;
        //
        // delayAfterUnitLabel
        //
        delayAfterUnitLabel.AutoSize = true;
        delayAfterUnitLabel.Location = new System.Drawing.Point(145, 71);
        delayAfterUnitLabel.Name = StringResolver.GetString(-1844658402);
        delayAfterUnitLabel.Size = new System.Drawing.Size(63, 15);
        delayAfterUnitLabel.TabIndex = 54;
        delayAfterUnitLabel.Text = StringResolver.GetString(-1844671609);
        //
        // saveFileBrowseButton
        //
        saveFileBrowseButton.Location = new System.Drawing.Point(298, 119);
        saveFileBrowseButton.Name = StringResolver.GetString(-1844666669);
        saveFileBrowseButton.Size = new System.Drawing.Size(24, 23);
        saveFileBrowseButton.TabIndex = 59;
        saveFileBrowseButton.Text = StringResolver.GetString(-1844673166);
        saveFileBrowseButton.UseVisualStyleBackColor = true;
        saveFileBrowseButton.Click += new System.EventHandler(
            (object sender, System.EventArgs e) => 
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Title = StringResolver.GetString(-1844666599);
                dialog.Filter = StringResolver.GetString(-1844666562);
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    saveFileTextBox.Text = dialog.FileName;
                }
            });
        //
        // delayBeforeTextBox
        //
        delayBeforeTextBox.Location = new System.Drawing.Point(101, 44);
        delayBeforeTextBox.Name = StringResolver.GetString(-1844666629);
        delayBeforeTextBox.Size = new System.Drawing.Size(38, 20);
        delayBeforeTextBox.TabIndex = 50;
        delayBeforeTextBox.Leave += new System.EventHandler(OnDelayBeforeLeave);
        //
        // waveSourceComboBox
        //
        waveSourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        waveSourceComboBox.FormattingEnabled = true;
        waveSourceComboBox.Location = new System.Drawing.Point(68, 94);
        waveSourceComboBox.Name = StringResolver.GetString(-1844666651);
        waveSourceComboBox.Size = new System.Drawing.Size(152, 21);
        waveSourceComboBox.TabIndex = 58;
        //
        // saveFileLabel
        //
        saveFileLabel.AutoSize = true;
        saveFileLabel.Location = new System.Drawing.Point(16, 124);
        saveFileLabel.Name = StringResolver.GetString(-1844660531);
        saveFileLabel.Size = new System.Drawing.Size(35, 15);
        saveFileLabel.TabIndex = 55;
        saveFileLabel.Text = StringResolver.GetString(-1844673176);
        //
        // waveSourceLabel
        //
        waveSourceLabel.AutoSize = true;
        waveSourceLabel.Location = new System.Drawing.Point(15, 97);
        waveSourceLabel.Name = StringResolver.GetString(-1844660098);
        waveSourceLabel.Size = new System.Drawing.Size(42, 15);
        waveSourceLabel.TabIndex = 57;
        waveSourceLabel.Text = StringResolver.GetString(-1844666743);
        //
        // saveAttachmentCheckBox
        //
        saveAttachmentCheckBox.AutoSize = true;
        saveAttachmentCheckBox.Location = new System.Drawing.Point(10, 248);
        saveAttachmentCheckBox.Name = StringResolver.GetString(-1844666692);
        saveAttachmentCheckBox.Size = new System.Drawing.Size(285, 19);
        saveAttachmentCheckBox.TabIndex = 62;
        saveAttachmentCheckBox.Text = StringResolver.GetString(-1844666718);
        saveAttachmentCheckBox.UseVisualStyleBackColor = true;
        saveAttachmentCheckBox.CheckedChanged += new System.EventHandler(OnSaveAttachmentCheckedChanged);
        //
        // attachmentGroupBox
        //
        attachmentGroupBox.Controls.Add(attachmentAppendCheckBox);
        attachmentGroupBox.Controls.Add(attachmentFileLabel);
        attachmentGroupBox.Controls.Add(attachmentBrowseButton);
        attachmentGroupBox.Controls.Add(attachmentFileTextBox);
        attachmentGroupBox.Enabled = false;
        attachmentGroupBox.Location = new System.Drawing.Point(3, 249);
        attachmentGroupBox.Name = StringResolver.GetString(-1844667023);
        attachmentGroupBox.Size = new System.Drawing.Size(328, 78);
        attachmentGroupBox.TabIndex = 64;
        attachmentGroupBox.TabStop = false;
        //
        // attachmentAppendCheckBox
        //
        attachmentAppendCheckBox.AutoSize = true;
        attachmentAppendCheckBox.Location = new System.Drawing.Point(19, 50);
        attachmentAppendCheckBox.Name = StringResolver.GetString(-1844667109);
        attachmentAppendCheckBox.Size = new System.Drawing.Size(169, 19);
        attachmentAppendCheckBox.TabIndex = 52;
        attachmentAppendCheckBox.Text = StringResolver.GetString(-1844672787);
        attachmentAppendCheckBox.UseVisualStyleBackColor = true;
        //
        // attachmentFileLabel
        //
        attachmentFileLabel.AutoSize = true;
        attachmentFileLabel.Location = new System.Drawing.Point(16, 26);
        attachmentFileLabel.Name = StringResolver.GetString(-1844659093);
        attachmentFileLabel.Size = new System.Drawing.Size(35, 15);
        attachmentFileLabel.TabIndex = 48;
        attachmentFileLabel.Text = StringResolver.GetString(-1844673176);
        //
        // attachmentBrowseButton
        //
        attachmentBrowseButton.Location = new System.Drawing.Point(298, 21);
        attachmentBrowseButton.Name = StringResolver.GetString(-1844667083);
        attachmentBrowseButton.Size = new System.Drawing.Size(24, 23);
        attachmentBrowseButton.TabIndex = 50;
        attachmentBrowseButton.Text = StringResolver.GetString(-1844673166);
        attachmentBrowseButton.UseVisualStyleBackColor = true;
        attachmentBrowseButton.Click += new System.EventHandler(OnAttachmentBrowseClick);
        //
        // attachmentFileTextBox
        //
        attachmentFileTextBox.Location = new System.Drawing.Point(69, 24);
        attachmentFileTextBox.Name = StringResolver.GetString(-1844666915);
        attachmentFileTextBox.Size = new System.Drawing.Size(223, 20);
        attachmentFileTextBox.TabIndex = 49;
        //
        // playAfterEventCheckBox
        //
        playAfterEventCheckBox.AutoSize = true;
        playAfterEventCheckBox.Location = new System.Drawing.Point(10, 2);
        playAfterEventCheckBox.Name = StringResolver.GetString(-1844666943);
        playAfterEventCheckBox.Size = new System.Drawing.Size(249, 19);
        playAfterEventCheckBox.TabIndex = 62;
        playAfterEventCheckBox.Text = StringResolver.GetString(-1844666904);
        playAfterEventCheckBox.UseVisualStyleBackColor = true;
        playAfterEventCheckBox.CheckedChanged += new System.EventHandler(
            (object sender, System.EventArgs e) => 
            {
                playerGroupBox.Enabled = playAfterEventCheckBox.Checked;
            });
        //
        // playerGroupBox
        //
        playerGroupBox.Controls.Add(playerOptionCheckBox);
        playerGroupBox.Controls.Add(playerFileLabel);
        playerGroupBox.Controls.Add(playerBrowseButton);
        playerGroupBox.Controls.Add(playerFileTextBox);
        playerGroupBox.Enabled = false;
        playerGroupBox.Location = new System.Drawing.Point(3, 6);
        playerGroupBox.Name = StringResolver.GetString(-1844666950);
        playerGroupBox.Size = new System.Drawing.Size(328, 78);
        playerGroupBox.TabIndex = 63;
        playerGroupBox.TabStop = false;
        //
        // playerOptionCheckBox
        //
        playerOptionCheckBox.AutoSize = true;
        playerOptionCheckBox.Location = new System.Drawing.Point(10, 49);
        playerOptionCheckBox.Name = StringResolver.GetString(-1844666971);
        playerOptionCheckBox.Size = new System.Drawing.Size(169, 19);
        playerOptionCheckBox.TabIndex = 51;
        playerOptionCheckBox.Text = StringResolver.GetString(-1844672787);
        playerOptionCheckBox.UseVisualStyleBackColor = true;
        //
        // playerFileLabel
        //
        playerFileLabel.AutoSize = true;
        playerFileLabel.Location = new System.Drawing.Point(7, 26);
        playerFileLabel.Name = StringResolver.GetString(-1844658977);
        playerFileLabel.Size = new System.Drawing.Size(35, 15);
        playerFileLabel.TabIndex = 48;
        playerFileLabel.Text = StringResolver.GetString(-1844673176);
        //
        // playerBrowseButton
        //
        playerBrowseButton.Location = new System.Drawing.Point(298, 21);
        playerBrowseButton.Name = StringResolver.GetString(-1844667328);
        playerBrowseButton.Size = new System.Drawing.Size(24, 23);
        playerBrowseButton.TabIndex = 50;
        playerBrowseButton.Text = StringResolver.GetString(-1844673166);
        playerBrowseButton.UseVisualStyleBackColor = true;
        playerBrowseButton.Click += new System.EventHandler(OnPlayerBrowseClick);
        //
        // playerFileTextBox
        //
        playerFileTextBox.Location = new System.Drawing.Point(68, 24);
        playerFileTextBox.Name = StringResolver.GetString(-1844667287);
        playerFileTextBox.Size = new System.Drawing.Size(224, 20);
        playerFileTextBox.TabIndex = 49;
        //
        // receiveEventsSection
        //
        receiveEventsSection.BackColor = System.Drawing.SystemColors.Window;
        receiveEventsSection.BorderStyle = BorderStyle.FixedSingle;
        receiveEventsSection.Checked = false;
        //
        // receiveEventsSection.ContentsPanel
        //
        receiveEventsSection.ContentsPanel.Controls.Add(playAfterEventCheckBox);
        receiveEventsSection.ContentsPanel.Controls.Add(telegramGroupBox);
        receiveEventsSection.ContentsPanel.Controls.Add(playerGroupBox);
        receiveEventsSection.ContentsPanel.Controls.Add(saveAttachmentCheckBox);
        receiveEventsSection.ContentsPanel.Controls.Add(attachmentGroupBox);
        receiveEventsSection.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        receiveEventsSection.ContentsPanel.Enabled = true;
        receiveEventsSection.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        receiveEventsSection.ContentsPanel.Name = StringResolver.GetString(-1844658233);
        receiveEventsSection.ContentsPanel.Size = new System.Drawing.Size(336, 336);
        receiveEventsSection.ContentsPanel.TabIndex = 3;
        receiveEventsSection.ContentsPanel.Visible = true;
        receiveEventsSection.Location = new System.Drawing.Point(3, 3);
        receiveEventsSection.Name = StringResolver.GetString(-1844661638);
        receiveEventsSection.Size = new System.Drawing.Size(338, 366);
        receiveEventsSection.TabIndex = 48;
        receiveEventsSection.Title = StringResolver.GetString(-1844659934);
        //
        // SettingsForm
        //
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(346, 405);
        Controls.Add(receiveEventsSection);
        Controls.Add(okButton);
        Controls.Add(cancelButton);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResolver.GetString(-1844667378);
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = StringResolver.GetString(-1844660827);
        Load += new System.EventHandler(OnFormLoad);
        telegramGroupBox.ResumeLayout(false);
        telegramGroupBox.PerformLayout();
        attachmentGroupBox.ResumeLayout(false);
        attachmentGroupBox.PerformLayout();
        playerGroupBox.ResumeLayout(false);
        playerGroupBox.PerformLayout();
        receiveEventsSection.ContentsPanel.ResumeLayout(false);
        receiveEventsSection.ContentsPanel.PerformLayout();
        receiveEventsSection.ResumeLayout(false);
        ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.Button okButton;

    private System.Windows.Forms.Button cancelButton;

    private System.Windows.Forms.CheckBox saveTelegramCheckBox;

    private System.Windows.Forms.TextBox saveFileTextBox;

    private System.Windows.Forms.Button saveFileBrowseButton;

    private System.Windows.Forms.ComboBox waveSourceComboBox;

    private System.Windows.Forms.Label waveSourceLabel;

    private System.Windows.Forms.Label saveFileLabel;

    private System.Windows.Forms.TextBox delayBeforeTextBox;

    private System.Windows.Forms.Label delayAfterUnitLabel;

    private System.Windows.Forms.Label delayBeforeLabel;

    private System.Windows.Forms.Label delayBeforeUnitLabel;

    private System.Windows.Forms.Label delayAfterLabel;

    private System.Windows.Forms.TextBox delayAfterTextBox;

    private System.Windows.Forms.CheckBox playAfterEventCheckBox;

    private System.Windows.Forms.GroupBox attachmentGroupBox;

    private System.Windows.Forms.Label attachmentFileLabel;

    private System.Windows.Forms.CheckBox saveAttachmentCheckBox;

    private System.Windows.Forms.Button attachmentBrowseButton;

    private System.Windows.Forms.TextBox attachmentFileTextBox;

    private System.Windows.Forms.GroupBox playerGroupBox;

    private System.Windows.Forms.Label playerFileLabel;

    private System.Windows.Forms.Button playerBrowseButton;

    private System.Windows.Forms.TextBox playerFileTextBox;

    private System.Windows.Forms.GroupBox telegramGroupBox;

    private System.Windows.Forms.CheckBox attachmentAppendCheckBox;

    private System.Windows.Forms.CheckBox playerOptionCheckBox;

    private BosMon.Gui.BosMonSectionCheckBox receiveEventsSection;
}
