/*
 * Edits a BrowserConfiguration's window title, URL, reload timer and script-error suppression on
 * one preferences page. The constructor builds the controls and registers the page with its help
 * link. The Load event copies the configuration into the controls and then clears the modified
 * flag, and every later control change sets it again. On OK a modified dialog checks the minutes
 * field and writes every field back; a failed check leaves the dialog open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;

/// <summary>
/// Settings dialog with one page that edits a BrowserConfiguration in place; changes reach the
/// configuration only when OK is pressed after an edit.
/// </summary>
internal sealed class WindowPreferencesDialog2 : BosMonPreferencesDialog2
{

    /// <summary>
    /// Cleared after LoadForm and set by every change handler; OkButton_Click writes to the
    /// configuration only when it is true.
    /// </summary>
    private bool _modified;
    private BrowserConfiguration _configuration;
    private IContainer components = null;
    private Panel _miscPanel;
    private TextBox _inactivityTimerMinutesTextBox;
    private TextBox _dataBasePathTextBox;
    private CheckBox inactivityTimerCheckbox;
    private Label label3;
    private CheckBox _fuzzyAgeCheckBox;
    private Label _windowTitleLabel;
    private TextBox _windowTitleTextBox;
    private Label label2;


    public WindowPreferencesDialog2(BrowserConfiguration configuration)
    {
        // Null is rejected before InitializeComponent, so no controls are built without a
        // configuration.
        if (configuration == null)
            throw new BosMonArgumentNullException("configuration");
        _configuration = configuration;
        InitializeComponent();

        HelpLink helpLink = HelpLink.CreateFromIdentifier("dialog_vehicles_misc", "MiscWindows", "doc/MiscWindows.dll");

        // Registers the single page: a resource title and image, _miscPanel as its content, and
        // the help link built above.
        SetItems(new BosMonPreferencesDialog2.PreferencesItem[] {
            new BosMonPreferencesDialog2.PreferencesItem(StringResources.GetString(835305490), ImageResources.Misc(), _miscPanel, helpLink)});

    }

    /// <summary>
    /// Only the minutes field is checked, and only while the timer is enabled, because only that
    /// value is parsed on store.
    /// </summary>
    private bool FormIntegrity()
    {
        if (inactivityTimerCheckbox.Checked)
        {
            int val;
            // Empty text or "abc" fails here, but "-5" parses and would be stored as -300 seconds.
            if (!int.TryParse(_inactivityTimerMinutesTextBox.Text, out val))
            {
                // Returning false stops OkButton_Click before anything is stored, so the user can
                // correct the field.
                BosMonMessageBox.Show(StringResources.GetString(835312949), StringResources.GetString(835309098));
                return false;
            }
        }
        return true;
    }

    private void LoadForm()
    {
        _windowTitleTextBox.Text = _configuration.WindowTitle;
        _dataBasePathTextBox.Text = _configuration.GetUrl();
        // Setting true raises InactivityTimerCheckbox_CheckedChanged, which enables the minutes
        // box; false raises nothing because the box starts unchecked, and the minutes box stays
        // disabled.
        inactivityTimerCheckbox.Checked = _configuration.GetReload();
        // The configuration keeps seconds but the field shows whole minutes, so 150 seconds shows
        // as 2 and is stored back as 120.
        _inactivityTimerMinutesTextBox.Text = (_configuration.GetReloadSeconds() / 60).ToString();
        _fuzzyAgeCheckBox.Checked = _configuration.GetScriptErrorsSuppressed();
    }

    private void StoreFormToConfiguration()
    {
        // Every field is written back, including those the user did not change.
        _configuration.WindowTitle = _windowTitleTextBox.Text;
        _configuration.SetUrl(_dataBasePathTextBox.Text);
        if (inactivityTimerCheckbox.Checked)
        {
            _configuration.SetReload(true);
            // int.Parse cannot fail here because FormIntegrity ran first; minutes times 60 can
            // overflow for very large input.
            _configuration.SetReloadSeconds(int.Parse(_inactivityTimerMinutesTextBox.Text) * 60);
        }
        else
        {
            // Turning the timer off keeps the stored reload seconds, so they come back the next
            // time it is turned on.
            _configuration.SetReload(false);
        }
        _configuration.SetScriptErrorsSuppressed(_fuzzyAgeCheckBox.Checked);
    }

    #region Events

    private void VehicleStatusPreferences_Load(object sender, EventArgs e)
    {
        LoadForm();
        // Loading the form fires the TextChanged and CheckedChanged handlers, so the flag must be
        // reset after LoadForm or every dialog would count as modified.
        _modified = false;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        // Without edits the configuration is not touched, so an untouched dialog never rewrites
        // stored values.
        if (_modified)
        {
            if (!FormIntegrity())
                return;
            StoreFormToConfiguration();
        }
        // The result is OK even when nothing was edited.
        DialogResult = DialogResult.OK;
        Close();
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        // Cancel writes nothing, so any edits made in the controls are dropped.
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void InactivityTimerCheckbox_CheckedChanged(object sender, EventArgs e)
    {
        // The minutes box is editable only while the timer is on, matching the check in
        // FormIntegrity.
        _inactivityTimerMinutesTextBox.Enabled = inactivityTimerCheckbox.Checked;
        _modified = true;

    }

    /// <summary>
    /// Only the minutes box uses this handler; the title and URL boxes set the flag through inline
    /// lambdas.
    /// </summary>
    private void OtherTextboxes_TextChanged(object sender, EventArgs e)
    {
        _modified = true;
    }

    /// <summary>
    /// Any change to the script-error box marks the dialog as modified, so OK will store all
    /// fields.
    /// </summary>
    private void FuzzyAgeCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        _modified = true;
    }
    #endregion
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Automatically generated code
    /// <summary>
    /// Initializes the Component
    /// </summary>
    private void InitializeComponent()
    {
        this._miscPanel = new System.Windows.Forms.Panel();
        this._windowTitleTextBox = new System.Windows.Forms.TextBox();
        this._windowTitleLabel = new System.Windows.Forms.Label();
        this._fuzzyAgeCheckBox = new System.Windows.Forms.CheckBox();
        this.label3 = new System.Windows.Forms.Label();
        this._inactivityTimerMinutesTextBox = new System.Windows.Forms.TextBox();
        this._dataBasePathTextBox = new System.Windows.Forms.TextBox();
        this.inactivityTimerCheckbox = new System.Windows.Forms.CheckBox();
        this.label2 = new System.Windows.Forms.Label();
        this._miscPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // _miscPanel
        // 
        this._miscPanel.Controls.Add(this._windowTitleTextBox);
        this._miscPanel.Controls.Add(this._windowTitleLabel);
        this._miscPanel.Controls.Add(this._fuzzyAgeCheckBox);
        this._miscPanel.Controls.Add(this.label3);
        this._miscPanel.Controls.Add(this._inactivityTimerMinutesTextBox);
        this._miscPanel.Controls.Add(this._dataBasePathTextBox);
        this._miscPanel.Controls.Add(this.inactivityTimerCheckbox);
        this._miscPanel.Controls.Add(this.label2);
        this._miscPanel.Location = new System.Drawing.Point(874, 222);
        this._miscPanel.Name = "_miscPanel";
        this._miscPanel.Size = new System.Drawing.Size(610, 455);
        this._miscPanel.TabIndex = 3;
        // 
        // _windowTitleTextBox
        // 
        this._windowTitleTextBox.Location = new System.Drawing.Point(78, 16);
        this._windowTitleTextBox.Name = "_windowTitleTextBox";
        this._windowTitleTextBox.Size = new System.Drawing.Size(167, 20);
        this._windowTitleTextBox.TabIndex = 2;
        this._windowTitleTextBox.TextChanged += (a, x) => _modified = true;
        // 
        // _windowTitleLabel
        // 
        this._windowTitleLabel.AutoSize = true;
        this._windowTitleLabel.Location = new System.Drawing.Point(39, 19);
        this._windowTitleLabel.Name = "_windowTitleLabel";
        this._windowTitleLabel.Size = new System.Drawing.Size(33, 15);
        this._windowTitleLabel.TabIndex = 1;
        this._windowTitleLabel.Text = StringResources.GetString(835306435);
        // 
        // _fuzzyAgeCheckBox
        // 
        this._fuzzyAgeCheckBox.AutoSize = true;
        this._fuzzyAgeCheckBox.Location = new System.Drawing.Point(6, 102);
        this._fuzzyAgeCheckBox.Name = "_fuzzyAgeCheckBox";
        this._fuzzyAgeCheckBox.Size = new System.Drawing.Size(146, 19);
        this._fuzzyAgeCheckBox.TabIndex = 8;
        this._fuzzyAgeCheckBox.Text = "Zeitintervalle bilden";
        this._fuzzyAgeCheckBox.UseVisualStyleBackColor = true;
        this._fuzzyAgeCheckBox.CheckedChanged += new System.EventHandler(this.FuzzyAgeCheckBox_CheckedChanged);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(251, 79);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(52, 15);
        this.label3.TabIndex = 7;
        this.label3.Text = "Minuten";
        // 
        // _inactivityTimerMinutesTextBox
        // 
        this._inactivityTimerMinutesTextBox.Enabled = false;
        this._inactivityTimerMinutesTextBox.Location = new System.Drawing.Point(198, 76);
        this._inactivityTimerMinutesTextBox.Name = "_inactivityTimerMinutesTextBox";
        this._inactivityTimerMinutesTextBox.Size = new System.Drawing.Size(47, 20);
        this._inactivityTimerMinutesTextBox.TabIndex = 6;
        this._inactivityTimerMinutesTextBox.TextChanged += new System.EventHandler(this.OtherTextboxes_TextChanged);
        // 
        // _dataBasePathTextBox
        // 
        this._dataBasePathTextBox.Location = new System.Drawing.Point(78, 42);
        this._dataBasePathTextBox.Name = "_dataBasePathTextBox";
        this._dataBasePathTextBox.Size = new System.Drawing.Size(529, 20);
        this._dataBasePathTextBox.TabIndex = 4;
        this._dataBasePathTextBox.TextChanged += (a, x) => _modified = true;
        // 
        // inactivityTimerCheckbox
        // 
        this.inactivityTimerCheckbox.AutoSize = true;
        this.inactivityTimerCheckbox.Location = new System.Drawing.Point(6, 77);
        this.inactivityTimerCheckbox.Name = "inactivityTimerCheckbox";
        this.inactivityTimerCheckbox.Size = new System.Drawing.Size(184, 19);
        this.inactivityTimerCheckbox.TabIndex = 5;
        this.inactivityTimerCheckbox.Text = "Facht. inaktiv nach * Minuten aus";
        this.inactivityTimerCheckbox.UseVisualStyleBackColor = true;
        this.inactivityTimerCheckbox.CheckedChanged += new System.EventHandler(this.InactivityTimerCheckbox_CheckedChanged);
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(3, 45);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(69, 15);
        this.label2.TabIndex = 3;
        this.label2.Text = "Datenbank-Pfad";
        // 
        // VehicleStatusPreferences
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(784, 541);
        this.Controls.Add(this._miscPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "VehicleStatusPreferences";
        this.OkButtonClick += new System.EventHandler(this.OkButton_Click);
        this.CancelButtonClick += new System.EventHandler(this.CancelButton_Click);
        this.Load += new System.EventHandler(this.VehicleStatusPreferences_Load);
        this.Controls.SetChildIndex(this._miscPanel, 0);
        this._miscPanel.ResumeLayout(false);
        this._miscPanel.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion
}
