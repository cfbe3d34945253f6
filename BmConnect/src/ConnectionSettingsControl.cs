using BmConnect;
using TelegramNetIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// A preferences user control.
/// </summary>
internal sealed class ConnectionSettingsControl : UserControl, BosMon.Gui.IPreferencesUserControl
{
    #region Properties

    /// <summary>
    /// The plugin this user control is loaded for.
    /// </summary>
    private BmConnectController plugin;

    /// <summary>
    /// Determines if the e-mail settings were changed.
    /// </summary>
    private bool emailSettingsChanged;

    #endregion Properties

    #region Designer

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer statusTimer;
    private GroupBox statusGroupBox;
    private GroupBox generalGroupBox;
    private Button showStatusButton;
    private CheckBox enabledCheckBox;
    private TextBox statusTextBox;
    private Panel emailPanel;
    private TextBox emailRecipientsTextBox;
    private Label emailRecipientsLabel;
    private CheckBox emailOnCheckBox;

    #endregion Designer

    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="ConnectionSettingsControl"/> class.
    /// </summary>
    /// <param name="plugin">the plugin.</param>
    /// <exception cref="BosMon.Exceptions.BosMonArgumentNullException">the plugin is null.</exception>
    public ConnectionSettingsControl(BmConnectController plugin)
    {
        // A null plugin is rejected before the designer code runs, so every handler can use the
        // plugin without a null check.
        this.plugin = plugin ??
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.InitializeComponent();
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Determines if a string is an e-mail address.
    /// </summary>
    /// <param name="email">the string.</param>
    /// <returns>true if it is, otherwise false.</returns>
    private bool IsEmailAddress(string email)
    {
        try
        {
            MailAddress mailAddress = new MailAddress(email);
            return mailAddress.Address == email;
        }
        catch
        {
            // Any parse failure, including null, empty or malformed input, counts as not an
            // address.
            return false;
        }
    }

    /// <summary>
    /// Splits a comma-separated string into e-mail addresses.
    /// </summary>
    /// <param name="str">the comma-separated string.</param>
    /// <returns>the split e-mail addresses.</returns>
    private IEnumerable<string> SplitEmailAddresses(string str)
    {
        string[] commandLineSplit = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string commandLine in commandLineSplit)
        {
            // The check is lazy and runs only while the caller enumerates, so the exception is
            // raised inside SaveSettings, not when this method is called.
            if (!this.IsEmailAddress(commandLine.Trim()))
                throw new BosMon.Exceptions.BosMonFormatException(@"Not an e-mail address.");

            yield return commandLine.Trim();
        }
    }

    #region IPreferencesUserControl Implementation

    /// <summary>
    /// Loads the settings.
    /// Once the form is loaded.
    /// </summary>
    public void LoadSettings()
    {
        // General

        // Enable BOS Monitor after app is opened.
        this.enabledCheckBox.Checked = this.plugin.ConfigStorage().GetEnabled();

        // Email On
        this.emailOnCheckBox.Checked = this.plugin.ConfigStorage().GetVerbose();

        // Addresses are joined with no space after the comma, which keeps each entry passing the
        // exact-match check when it is saved again.
        this.emailRecipientsTextBox.Text = this.plugin.ConfigStorage().GetAliases() == null ?
            string.Empty : string.Join(",", this.plugin.ConfigStorage().GetAliases());

        // Status
        this.UpdateStatus();

        // Start the status refresh and reset the change flag.
        this.statusTimer.Enabled = true;
        // Assigning the checkbox and text above raises their changed events, so the flag is
        // cleared only after they are filled in. Otherwise a plain load would count as an edit.
        this.emailSettingsChanged = false;
    }

    /// <summary>
    /// Saves the settings.
    /// Once Apply/OK is clicked.
    /// </summary>
    /// <returns>true if successful, otherwise false.</returns>
    public bool SaveSettings()
    {
        // Recipients are checked before anything is saved, so an invalid address refuses the whole
        // save with a message and leaves the settings and the status refresh as they were.
        string[] recipients = null;
        try
        {
            if (this.emailSettingsChanged)
                recipients = new List<string>(this.SplitEmailAddresses(this.emailRecipientsTextBox.Text ?? string.Empty)).ToArray();
        }
        catch (BosMon.Exceptions.BosMonFormatException ex)
        {
            BosMon.Gui.BosMonErrorBox.Show(ex);
            return false;
        }

        // General

        // Enable BOS Monitor after app is opened.
        this.plugin.ConfigStorage().SetEnabled(this.enabledCheckBox.Checked);

        // Stop the status refresh.
        this.statusTimer.Enabled = false;

        // Recipients are checked and saved only after an edit, so an invalid address already in
        // the text is refused only if something was edited.
        if (this.emailSettingsChanged)
        {
            // Email On
            this.plugin.ConfigStorage().SetAliases(recipients);
            // Notification stays on only if at least one recipient was saved. A checked box with
            // an empty list is stored as off.
            this.plugin.ConfigStorage().SetVerbose(
                this.emailOnCheckBox.Checked &&
                this.plugin.ConfigStorage().GetAliases() != null &&
                this.plugin.ConfigStorage().GetAliases().Length > 0);

            // Refresh the settings file.
            this.plugin.ApplyOptions(null);
        }

        return true;
    }

    /// <summary>
    /// Notifies the control of a change.
    /// </summary>
    public void NotifyChanged()
    {
        // Does nothing.
    }

    #endregion IPreferencesUserControl Implementation

    #region Status Methods

    /// <summary>
    /// Sets the text in the status box.
    /// </summary>
    private void UpdateStatus()
    {
        StringBuilder styleBuilder = new StringBuilder();

        var nodeInfoVec = this.plugin.Handlers();
        if (nodeInfoVec == null)
        {
            styleBuilder.AppendLine(@"No nodes available.");
        }
        else
        {
            foreach (var nodeInfo in nodeInfoVec)
            {
                // The ticks are read as a local DateTime. The "hh" format is a 12-hour clock with
                // no AM/PM marker, so 09.00 and 21.00 look the same.
                var date = new System.DateTime(nodeInfo.stateChangedTicks)
                    .ToString(@"yyyy.MM.dd @ hh.mm.ss");

                styleBuilder.AppendLine(@"Name: " + nodeInfo.Name);

                // A state not listed adds no status line, leaving only the name for that node.
                switch (nodeInfo.GetConnectionState())
                {
                    case ConnectionStates.CONNECTING:
                        styleBuilder.AppendLine(@"Status: Connecting since " + date + @".");
                        break;
                    case ConnectionStates.CONNECTED:
                        styleBuilder.AppendLine(@"Status: Connected since " + date + @".");
                        break;
                    case ConnectionStates.DISCONNECTED:
                        styleBuilder.AppendLine(@"Status: Disconnected since " + date + @".");
                        break;
                    case ConnectionStates.OFFLINE:
                        styleBuilder.AppendLine(@"Status: Offline since " + date + @".");
                        break;
                    case ConnectionStates.ONLINE:
                        styleBuilder.AppendLine(@"Status: Online since " + date + @".");
                        break;
                }
            }
        }

        // The whole text is replaced on each call, every 500 ms while the timer runs.
        this.statusTextBox.Text = styleBuilder.ToString();
    }

    #endregion Status Methods

    #region Events

    /// <summary>
    /// Called when the enable checkbox is clicked.
    /// </summary>
    /// <param name="sender">the object this event was called for.</param>
    /// <param name="e">the arguments.</param>
    private void OnEnabledCheckedChanged(object sender, System.EventArgs e)
    {
        try
        {
            this.showStatusButton.Enabled = this.enabledCheckBox.Checked;
        }
        catch (Exception ex)
        {
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Called when the update status timer fires.
    /// </summary>
    /// <param name="sender">the object this event was called for.</param>
    /// <param name="e">the arguments.</param>
    private void OnStatusTimerTick(object sender, System.EventArgs e)
    {
        try
        {
            this.UpdateStatus();
        }
        catch (Exception ex)
        {
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
    }

    /// <summary>
    /// Called when the Email On checkbox turns on/off.
    /// </summary>
    /// <param name="sender">the object this event was called for.</param>
    /// <param name="e">the arguments.</param>
    private void OnEmailOnCheckedChanged(object sender, System.EventArgs e)
    {
        // This event also fires when LoadSettings sets the checkbox, which is how the panel's
        // designer default of disabled gets synced to the stored value.
        this.emailPanel.Enabled = this.emailOnCheckBox.Checked;
        this.emailSettingsChanged = true;
    }

    /// <summary>
    /// Called when the Email Recipients textbox changes.
    /// </summary>
    /// <param name="sender">the object this event was called for.</param>
    /// <param name="e">the arguments.</param>
    private void OnEmailRecipientsTextChanged(object sender, System.EventArgs e)
    {
        this.emailSettingsChanged = true;
    }

    /// <summary>
    /// Called when the status button is clicked.
    /// </summary>
    /// <param name="sender">the object this event was called for.</param>
    /// <param name="e">the arguments.</param>
    private void OnShowStatusButtonClick(object sender, System.EventArgs e)
    {
        try
        {
            this.plugin.ShowStatusWindow();
        }
        catch (Exception ex)
        {
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
    }

    #endregion Events

    #region Designer Methods

    /// <summary>
    /// Releases the resources used by the control.
    /// </summary>
    /// <param name="disposing">true to release managed resources.</param>
    protected override void Dispose(bool disposing)
    {
        // The components container holds the status timer, so disposing it stops and releases the
        // timer.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls of this user control.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.statusTimer = new System.Windows.Forms.Timer(this.components);
        this.statusGroupBox = new GroupBox();
        this.statusTextBox = new TextBox();
        this.generalGroupBox = new GroupBox();
        this.emailPanel = new Panel();
        this.emailRecipientsTextBox = new TextBox();
        this.emailRecipientsLabel = new Label();
        this.emailOnCheckBox = new CheckBox();
        this.showStatusButton = new Button();
        this.enabledCheckBox = new CheckBox();
        this.statusGroupBox.SuspendLayout();
        this.generalGroupBox.SuspendLayout();
        this.emailPanel.SuspendLayout();
        this.SuspendLayout();

        // statusTimer
        this.statusTimer.Interval = 500;
        this.statusTimer.Tick += new EventHandler(this.OnStatusTimerTick);

        // statusGroupBox
        this.statusGroupBox.Controls.Add(this.statusTextBox);
        this.statusGroupBox.Location = new Point(3, 240);
        this.statusGroupBox.Name = @"statusGroupBox";
        this.statusGroupBox.Size = new Size(384, 96);
        this.statusGroupBox.TabIndex = 5;
        this.statusGroupBox.TabStop = false;
        this.statusGroupBox.Text = LiteralStore.ahk(-1923393798);

        // statusTextBox
        this.statusTextBox.Location = new Point(7, 19);
        this.statusTextBox.Multiline = true;
        this.statusTextBox.Name = @"statusTextBox";
        this.statusTextBox.ReadOnly = true;
        this.statusTextBox.Size = new Size(371, 67);
        this.statusTextBox.TabIndex = 0;

        // generalGroupBox
        this.generalGroupBox.Controls.Add(this.emailPanel);
        this.generalGroupBox.Controls.Add(this.emailOnCheckBox);
        this.generalGroupBox.Controls.Add(this.showStatusButton);
        this.generalGroupBox.Controls.Add(this.enabledCheckBox);
        this.generalGroupBox.Location = new Point(3, 3);
        this.generalGroupBox.Name = @"generalGroupBox";
        this.generalGroupBox.Size = new Size(383, 231);
        this.generalGroupBox.TabIndex = 6;
        this.generalGroupBox.TabStop = false;
        this.generalGroupBox.Text = LiteralStore.ahk(-1923393668);

        // emailPanel
        this.emailPanel.Controls.Add(this.emailRecipientsTextBox);
        this.emailPanel.Controls.Add(this.emailRecipientsLabel);
        this.emailPanel.Enabled = false;
        this.emailPanel.Location = new Point(7, 105);
        this.emailPanel.Name = @"emailPanel";
        this.emailPanel.Size = new Size(370, 27);
        this.emailPanel.TabIndex = 5;

        // emailRecipientsTextBox
        this.emailRecipientsTextBox.Location = new Point(77, 3);
        this.emailRecipientsTextBox.Name = @"emailRecipientsTextBox";
        this.emailRecipientsTextBox.Size = new Size(284, 20);
        this.emailRecipientsTextBox.TabIndex = 4;
        this.emailRecipientsTextBox.TextChanged += new EventHandler(this.OnEmailRecipientsTextChanged);

        // emailRecipientsLabel
        this.emailRecipientsLabel.AutoSize = true;
        this.emailRecipientsLabel.Location = new Point(17, 6);
        this.emailRecipientsLabel.Name = @"emailRecipientsLabel";
        this.emailRecipientsLabel.Size = new Size(54, 13);
        this.emailRecipientsLabel.TabIndex = 3;
        this.emailRecipientsLabel.Text = LiteralStore.ahk(-1923393759);

        // emailOnCheckBox
        this.emailOnCheckBox.AutoSize = true;
        this.emailOnCheckBox.Location = new Point(7, 82);
        this.emailOnCheckBox.Name = @"emailOnCheckBox";
        this.emailOnCheckBox.Size = new Size(275, 17);
        this.emailOnCheckBox.TabIndex = 2;
        this.emailOnCheckBox.Text = LiteralStore.ahk(-1923393770);
        this.emailOnCheckBox.UseVisualStyleBackColor = true;
        this.emailOnCheckBox.CheckedChanged += new EventHandler(this.OnEmailOnCheckedChanged);

        // showStatusButton
        this.showStatusButton.Enabled = false;
        this.showStatusButton.Location = new Point(26, 43);
        this.showStatusButton.Name = @"showStatusButton";
        this.showStatusButton.Size = new Size(110, 23);
        this.showStatusButton.TabIndex = 1;
        this.showStatusButton.Text = LiteralStore.ahk(-1923397461);
        this.showStatusButton.UseVisualStyleBackColor = true;
        this.showStatusButton.Click += new EventHandler(this.OnShowStatusButtonClick);

        // enabledCheckBox
        this.enabledCheckBox.AutoSize = true;
        this.enabledCheckBox.Location = new Point(7, 20);
        this.enabledCheckBox.Name = @"enabledCheckBox";
        this.enabledCheckBox.Size = new Size(145, 17);
        this.enabledCheckBox.TabIndex = 0;
        this.enabledCheckBox.Text = LiteralStore.ahk(-1923397482);
        this.enabledCheckBox.UseVisualStyleBackColor = true;
        this.enabledCheckBox.CheckedChanged += new EventHandler(this.OnEnabledCheckedChanged);

        // ConnectionSettingsControl
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.generalGroupBox);
        this.Controls.Add(this.statusGroupBox);
        this.Name = @"ConnectionSettingsControl";
        this.Size = new Size(400, 350);
        this.statusGroupBox.ResumeLayout(false);
        this.statusGroupBox.PerformLayout();
        this.generalGroupBox.ResumeLayout(false);
        this.generalGroupBox.PerformLayout();
        this.emailPanel.ResumeLayout(false);
        this.emailPanel.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion Designer Methods

    #endregion Methods
}
