/*
 * Dialog that edits an ActionSettingsConfiguration. On load it copies the enabled flag, the URL
 * text, the chosen browser window and the action mode into the controls. On OK it checks the
 * choices and writes them back. Every control's change handler sets the modified flag, and OK
 * writes to the configuration only when that flag is set, so an untouched dialog leaves the
 * configuration as it was. The window list comes from WindowPluginController, and each entry
 * carries the window object so that its Id can be stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Gui;

sealed class AlertSettingsForm : Form
{
    private ActionSettingsConfiguration configuration;
    /// <summary>
    /// Set by every change handler and cleared at the end of Load; okButton_Click uses it to decide
    /// whether anything is written back.
    /// </summary>
    private bool modified;
    private IContainer components;
    private Button okButton;
    private Button cancelButton;
    private Label windowLabel;
    private ComboBox windowComboBox;
    private Label noWindowsLabel;
    private RadioButton showWindowRadioButton;
    private TextBox urlTextBox;
    private RadioButton openUrlRadioButton;
    private Label hintLabel;
    private BosMonSectionCheckBox enabledSectionCheckBox;

    /// <exception cref="BosMon.Exceptions.BosMonArgumentNullException"></exception>
    public AlertSettingsForm(ActionSettingsConfiguration configuration)
    {
        // A null configuration is rejected here, so the other methods use the field without
        // checks.
        this.configuration = configuration ?? throw new BosMon.Exceptions.BosMonArgumentNullException(StringResources.aum(835307476));
        InitializeComponent();
    }

    private void FillWindowList()
    {
        int i;

        var windows = WindowPluginController.GetInstance().GetWebBrowserWindows();

        // With no windows the combo box stays empty and disabled, and the red label is shown
        // instead; OK then fails the selection check whenever the section is enabled and something
        // changed.
        if (windows == null || windows.Length == 0)
        {
            windowComboBox.Enabled = false;
            noWindowsLabel.Visible = true;
            return;
        }

        using (var updateHelper = new ComboBoxBeginEndUpdateHelper(windowComboBox))
        {
            windowComboBox.Items.Clear();
            var list = windows;

            for (i = 0; i < list.Length; i++)
            {
                var window = list[i];
                // Each item shows the window's text and keeps the window itself as its value,
                // which okButton_Click casts back to read the Id.
                var item = new NamedValue(window.Text);
                item.SetValue(window);

                var index = windowComboBox.Items.Add(item);

                // The stored Id, not a list position, picks the entry: windows with Ids 4 and 7
                // and a stored 7 select index 1.
                if (window.Id == configuration.GetSelectedIndex())
                {
                    windowComboBox.SelectedIndex = index;
                }
            }

            // If no window matches the stored Id, the first entry is chosen.
            if (windowComboBox.SelectedIndex < 0 && windowComboBox.Items.Count > 0)
            {
                windowComboBox.SelectedIndex = 0;
            }
        }
    }

    private void ShowMode()
    {
        // Any other mode leaves both radio buttons unchecked.
        switch (configuration.GetMode())
        {
            case ActionSettingsConfiguration.ActionMode.ShowWindow:
                showWindowRadioButton.Checked = true;
                break;
            case ActionSettingsConfiguration.ActionMode.OpenUrl:
                openUrlRadioButton.Checked = true;
                break;
        }
    }

    private void AlertSettingsForm_Load(object sender, EventArgs e)
    {
        enabledSectionCheckBox.Checked = configuration.Enabled;
        urlTextBox.Text = configuration.GetText();
        FillWindowList();
        ShowMode();

        // Filling the controls above fires their change handlers, so the flag is cleared only
        // after all of them are set.
        modified = false;
    }

    private void windowComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        modified = true;
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        // Without changes the configuration is not touched and the dialog ends as cancelled.
        if (modified)
        {
            if (enabledSectionCheckBox.Checked)
            {
                if (windowComboBox.SelectedIndex < 0)
                {
                    BosMonMessageBox.Show(StringResources.aum(835307811), StringResources.aum(835309098));
                    return;
                }

                // The URL is required only in URL mode; in window mode the text is still saved as
                // typed.
                if (openUrlRadioButton.Checked && urlTextBox.Text.Length == 0)
                {
                    BosMonMessageBox.Show(StringResources.aum(835310540), StringResources.aum(835309098));
                    return;
                }

                configuration.SetSelectedIndex(((WebbrowserForm)((NamedValue)windowComboBox.SelectedItem).GetValue()).Id);

                if (showWindowRadioButton.Checked)
                {
                    configuration.SetMode(ActionSettingsConfiguration.ActionMode.ShowWindow);
                }
                else if (openUrlRadioButton.Checked)
                {
                    configuration.SetMode(ActionSettingsConfiguration.ActionMode.OpenUrl);
                }

                configuration.SetText(urlTextBox.Text);

                DialogResult = DialogResult.OK;
            }

            // The enabled flag is written on both paths; when the section is unchecked, the other
            // settings keep their old values.
            configuration.Enabled = enabledSectionCheckBox.Checked;
        }
        else
        {
            DialogResult = DialogResult.Cancel;
        }

        Close();
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void openUrlRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // The URL box starts disabled in InitializeComponent and can only be edited while URL mode
        // is chosen.
        urlTextBox.Enabled = openUrlRadioButton.Checked;
        modified = true;
    }

    private void showWindowRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        modified = true;
    }

    private void enabledSectionCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        modified = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        okButton = new Button();
        cancelButton = new Button();
        hintLabel = new Label();
        urlTextBox = new TextBox();
        openUrlRadioButton = new RadioButton();
        showWindowRadioButton = new RadioButton();
        noWindowsLabel = new Label();
        windowLabel = new Label();
        windowComboBox = new ComboBox();
        enabledSectionCheckBox = new BosMonSectionCheckBox();
        enabledSectionCheckBox.ContentsPanel.SuspendLayout();
        enabledSectionCheckBox.SuspendLayout();
        SuspendLayout();

        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.Location = new System.Drawing.Point(233, 227);
        okButton.Name = StringResources.aum(835307778);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 0;
        okButton.Text = StringResources.aum(835307806);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new EventHandler(okButton_Click);

        cancelButton.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(314, 227);
        cancelButton.Name = StringResources.aum(835307799);
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 1;
        cancelButton.Text = StringResources.aum(835307879);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += new EventHandler(cancelButton_Click);

        hintLabel.AutoSize = true;
        hintLabel.Location = new System.Drawing.Point(13, 82);
        hintLabel.Name = StringResources.aum(835307415);
        hintLabel.Size = new System.Drawing.Size(294, 15);
        hintLabel.TabIndex = 8;
        hintLabel.Text = StringResources.aum(835312680);

        urlTextBox.Enabled = false;
        urlTextBox.Location = new System.Drawing.Point(30, 156);
        urlTextBox.Name = StringResources.aum(835310393);
        urlTextBox.Size = new System.Drawing.Size(342, 20);
        urlTextBox.TabIndex = 5;
        urlTextBox.TextChanged += new EventHandler((sender, e) => modified = true);

        openUrlRadioButton.AutoSize = true;
        openUrlRadioButton.Location = new System.Drawing.Point(17, 133);
        openUrlRadioButton.Name = StringResources.aum(835312661);
        openUrlRadioButton.Size = new System.Drawing.Size(164, 19);
        openUrlRadioButton.TabIndex = 4;
        openUrlRadioButton.TabStop = true;
        openUrlRadioButton.Text = StringResources.aum(835312765);
        openUrlRadioButton.UseVisualStyleBackColor = true;
        openUrlRadioButton.CheckedChanged += new EventHandler(openUrlRadioButton_CheckedChanged);

        showWindowRadioButton.AutoSize = true;
        showWindowRadioButton.Location = new System.Drawing.Point(16, 110);
        showWindowRadioButton.Name = StringResources.aum(835312735);
        showWindowRadioButton.Size = new System.Drawing.Size(127, 19);
        showWindowRadioButton.TabIndex = 3;
        showWindowRadioButton.TabStop = true;
        showWindowRadioButton.Text = StringResources.aum(835312805);
        showWindowRadioButton.UseVisualStyleBackColor = true;
        showWindowRadioButton.CheckedChanged += new EventHandler(showWindowRadioButton_CheckedChanged);

        noWindowsLabel.AutoSize = true;
        noWindowsLabel.ForeColor = System.Drawing.Color.Red;
        noWindowsLabel.Location = new System.Drawing.Point(12, 50);
        noWindowsLabel.Name = StringResources.aum(835307919);
        noWindowsLabel.Size = new System.Drawing.Size(240, 15);
        noWindowsLabel.TabIndex = 2;
        noWindowsLabel.Text = StringResources.aum(835312781);
        noWindowsLabel.Visible = false;

        windowLabel.AutoSize = true;
        windowLabel.Location = new System.Drawing.Point(12, 10);
        windowLabel.Name = StringResources.aum(835307394);
        windowLabel.Size = new System.Drawing.Size(167, 15);
        windowLabel.TabIndex = 1;
        windowLabel.Text = StringResources.aum(835307973);

        windowComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        windowComboBox.FormattingEnabled = true;
        windowComboBox.Location = new System.Drawing.Point(15, 26);
        windowComboBox.Name = StringResources.aum(835308089);
        windowComboBox.Size = new System.Drawing.Size(203, 21);
        windowComboBox.TabIndex = 0;
        windowComboBox.SelectedIndexChanged += new EventHandler(windowComboBox_SelectedIndexChanged);

        enabledSectionCheckBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right));
        enabledSectionCheckBox.BackColor = System.Drawing.SystemColors.Window;
        enabledSectionCheckBox.BorderStyle = BorderStyle.FixedSingle;
        enabledSectionCheckBox.Checked = false;

        enabledSectionCheckBox.ContentsPanel.Controls.Add(windowLabel);
        enabledSectionCheckBox.ContentsPanel.Controls.Add(hintLabel);
        enabledSectionCheckBox.ContentsPanel.Controls.Add(windowComboBox);
        enabledSectionCheckBox.ContentsPanel.Controls.Add(urlTextBox);
        enabledSectionCheckBox.ContentsPanel.Controls.Add(noWindowsLabel);
        enabledSectionCheckBox.ContentsPanel.Controls.Add(openUrlRadioButton);
        enabledSectionCheckBox.ContentsPanel.Controls.Add(showWindowRadioButton);
        enabledSectionCheckBox.ContentsPanel.Dock = DockStyle.Fill;
        enabledSectionCheckBox.ContentsPanel.Enabled = true;
        enabledSectionCheckBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        enabledSectionCheckBox.ContentsPanel.Name = StringResources.aum(835305562);
        enabledSectionCheckBox.ContentsPanel.Size = new System.Drawing.Size(384, 188);
        enabledSectionCheckBox.ContentsPanel.TabIndex = 3;
        enabledSectionCheckBox.ContentsPanel.Visible = true;
        enabledSectionCheckBox.Location = new System.Drawing.Point(3, 3);
        enabledSectionCheckBox.Name = StringResources.aum(835308036);
        enabledSectionCheckBox.Size = new System.Drawing.Size(386, 218);
        enabledSectionCheckBox.TabIndex = 9;
        enabledSectionCheckBox.Title = StringResources.aum(835308128);
        enabledSectionCheckBox.CheckedChanged += new EventHandler(enabledSectionCheckBox_CheckedChanged);

        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(392, 262);
        Controls.Add(enabledSectionCheckBox);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringResources.aum(835312892);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = StringResources.aum(835305828);
        this.Load += new EventHandler(AlertSettingsForm_Load);

        enabledSectionCheckBox.ContentsPanel.ResumeLayout(false);
        enabledSectionCheckBox.ContentsPanel.PerformLayout();
        enabledSectionCheckBox.ResumeLayout(false);
        ResumeLayout(false);
    }
}
