/*
 * Dialog that edits one ConfigurationTemplate3 record: a service label plus proxy address, port,
 * login flag and password. The Load event copies the record into the controls and then clears the
 * dirty flag, and each change handler sets it again. On OK the proxy fields are validated, a dirty
 * form is copied into a new record with result OK, and an unchanged form returns Ignore. Callers
 * read the record through GetSettings.
 */
using BosMon.Gui;
using System;
using System.Windows.Forms;

internal sealed class SettingsForm : Form
{
    /// <summary>
    /// The record being edited; it stays the caller's object until SaveSettings swaps in a new one.
    /// </summary>
    private ConfigurationTemplate3 data;
    /// <summary>
    /// Set by any control change and cleared only after loading, so it picks between OK and Ignore.
    /// </summary>
    private bool isDirty;
    private System.ComponentModel.IContainer components;
    private TextBox sessionTextBox;
    private Label label2;
    private CheckBox useProxyCheckBox;
    private GroupBox proxyGroupBox;
    private Panel panel1;
    private CheckBox proxyLoginCheckBox;
    private GroupBox proxyLoginGroupBox;
    private TextBox proxyPasswordTextBox;
    private Label proxyPasswordLabel;
    private TextBox proxyPortTextBox;
    private TextBox proxyAddressTextBox;
    private Label label1;
    private Label proxyAddressLabel;
    private Button cancelButton;
    private Button okButton;

    public SettingsForm(ConfigurationTemplate3 settings)
    {
        this.InitializeComponent();
        this.data = settings;
        this.sessionTextBox.TextChanged += new EventHandler(this.OnSettingChanged);
        this.useProxyCheckBox.CheckedChanged += new EventHandler(this.OnSettingChanged);
        this.proxyAddressTextBox.TextChanged += new EventHandler(this.OnSettingChanged);
        this.proxyPortTextBox.TextChanged += new EventHandler(this.OnSettingChanged);
        this.proxyLoginCheckBox.CheckedChanged += new EventHandler(this.OnSettingChanged);
        this.proxyPasswordTextBox.TextChanged += new EventHandler(this.OnSettingChanged);
    }

    private bool ValidateProxyAddress()
    {
        return this.ValidateAddressAndPort(this.proxyAddressTextBox, this.proxyPortTextBox);
    }

    private bool ValidateProxyLogin()
    {
        if (this.proxyLoginCheckBox.Checked && string.IsNullOrEmpty(this.proxyPasswordTextBox.Text))
        {
            BosMonMessageBox.Show("Proxy password is empty.", "Proxy Settings");
            this.proxyPasswordTextBox.Focus();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks in order: address non-empty, port non-empty, port a positive Int32; the first failure
    /// shows a message, focuses that box and returns false.
    /// </summary>
    private bool ValidateAddressAndPort(TextBox addressTextBox, TextBox portTextBox)
    {
        if (string.IsNullOrEmpty(addressTextBox.Text))
        {
            BosMonMessageBox.Show("Proxy address is empty.", "Proxy Settings");
            addressTextBox.Focus();
            return false;
        }
        if (string.IsNullOrEmpty(portTextBox.Text))
        {
            BosMonMessageBox.Show("Proxy port is empty.", "Proxy Settings");
            portTextBox.Focus();
            return false;
        }
        bool result = true;
        try
        {
            // For example "8080" passes and "0" fails the test, while "abc" or "99999999999" throw
            // a format or overflow exception that is caught and treated as invalid.
            if (Convert.ToInt32(portTextBox.Text) <= 0)
            {
                result = false;
            }
        }
        catch (Exception)
        {
            result = false;
        }
        if (!result)
        {
            BosMonMessageBox.Show("Proxy port is invalid.", "Proxy Settings");
            portTextBox.Focus();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the original record until a save has replaced it, so a cancelled or unchanged dialog
    /// hands back what was passed in.
    /// </summary>
    public ConfigurationTemplate3 GetSettings()
    {
        return this.data;
    }

    /// <summary>
    /// Mapping: session box to Label, use-proxy to Enabled, address to StoredText, port to
    /// TimeoutSeconds, password to ApiToken, login box to StartupEnabled; SaveSettings writes the
    /// same pairs back.
    /// </summary>
    private void LoadSettings()
    {
        this.sessionTextBox.Text = this.data.GetLabel();
        // Setting these check boxes raises their CheckedChanged handlers, which also enable the
        // proxy and login group boxes to match the loaded values.
        this.useProxyCheckBox.Checked = this.data.GetEnabled();
        this.proxyAddressTextBox.Text = this.data.GetStoredText();
        this.proxyPortTextBox.Text = this.data.GetTimeoutSeconds().ToString();
        this.proxyPasswordTextBox.Text = this.data.GetApiToken();
        this.proxyLoginCheckBox.Checked = this.data.GetStartupEnabled();
    }

    /// <summary>
    /// Builds a fresh object instead of editing the caller's, keeping the Uid so the caller can
    /// match the entry. A port that does not parse, possible only while the proxy is off, keeps the
    /// stored value.
    /// </summary>
    private bool SaveSettings()
    {
        ConfigurationTemplate3 settings = new ConfigurationTemplate3();
        if (this.data != null)
        {
            settings.SetUid(this.data.GetUid());
        }
        settings.SetEnabled(this.useProxyCheckBox.Checked);
        settings.SetLabel(this.sessionTextBox.Text);
        settings.SetStoredText(this.proxyAddressTextBox.Text);
        int port;
        // When parsing fails and there is no stored record, TryParse leaves port at 0, so the new
        // record gets 0.
        if (!int.TryParse(this.proxyPortTextBox.Text, out port) && this.data != null)
        {
            port = this.data.GetTimeoutSeconds();
        }
        settings.SetTimeoutSeconds(port);
        settings.SetStartupEnabled(this.proxyLoginCheckBox.Checked);
        settings.SetApiToken(this.proxyPasswordTextBox.Text);
        this.data = settings;
        return true;
    }

    private void SettingsForm_Load(object sender, EventArgs e)
    {
        try
        {
            this.LoadSettings();
            // Cleared after loading because filling the controls has already raised the change
            // handlers.
            this.isDirty = false;
            this.sessionTextBox.SelectAll();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnSettingChanged(object sender, EventArgs e)
    {
        this.isDirty = true;
    }

    /// <summary>
    /// Address, port and login are checked only when the proxy box is checked, since the fields
    /// cannot be edited otherwise.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        try
        {
            if (this.useProxyCheckBox.Checked && (!this.ValidateProxyAddress() || !this.ValidateProxyLogin()))
            {
                return;
            }
            // Setting DialogResult on a modal form closes it; the early returns above leave it
            // unset so the user can correct the field.
            if (this.isDirty)
            {
                if (!this.SaveSettings())
                {
                    return;
                }
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // Marks a dialog closed with OK but no edits; GetSettings still returns the
                // original record.
                this.DialogResult = DialogResult.Ignore;
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        try
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void UseProxyCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            // The group starts disabled in InitializeComponent, so the proxy fields are editable
            // only while this box is checked.
            this.proxyGroupBox.Enabled = this.useProxyCheckBox.Checked;
            this.isDirty = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void ProxyAddressTextBox_TextChanged(object sender, EventArgs e)
    {
        this.isDirty = true;
    }

    private void ProxyPortTextBox_TextChanged(object sender, EventArgs e)
    {
        this.isDirty = true;
    }

    private void ProxyPasswordTextBox_TextChanged(object sender, EventArgs e)
    {
        this.isDirty = true;
    }

    private void ProxyLoginCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Same pattern as the proxy group: the password box is editable only while login is
        // required.
        this.proxyLoginGroupBox.Enabled = this.proxyLoginCheckBox.Checked;
        this.isDirty = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; Enter triggers OkButton_Click through AcceptButton and Esc triggers the
    /// cancel button through CancelButton.
    /// </summary>
    private void InitializeComponent()
    {
        this.sessionTextBox = new TextBox();
        this.label2 = new Label();
        this.useProxyCheckBox = new CheckBox();
        this.proxyGroupBox = new GroupBox();
        this.panel1 = new Panel();
        this.proxyLoginCheckBox = new CheckBox();
        this.proxyLoginGroupBox = new GroupBox();
        this.proxyPasswordTextBox = new TextBox();
        this.proxyPasswordLabel = new Label();
        this.proxyPortTextBox = new TextBox();
        this.proxyAddressTextBox = new TextBox();
        this.label1 = new Label();
        this.proxyAddressLabel = new Label();
        this.cancelButton = new Button();
        this.okButton = new Button();
        this.proxyGroupBox.SuspendLayout();
        this.panel1.SuspendLayout();
        this.proxyLoginGroupBox.SuspendLayout();
        this.SuspendLayout();
        this.sessionTextBox.Location = new System.Drawing.Point(50, 3);
        this.sessionTextBox.Name = "sessionTextBox";
        this.sessionTextBox.Size = new System.Drawing.Size(195, 20);
        this.sessionTextBox.TabIndex = 3;
        this.sessionTextBox.TextChanged += new EventHandler((object sender, EventArgs e) =>
        {
            this.isDirty = true;
        });
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(3, 6);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(38, 13);
        this.label2.TabIndex = 2;
        this.label2.Text = "Service";
        this.useProxyCheckBox.AutoSize = true;
        this.useProxyCheckBox.Location = new System.Drawing.Point(12, 31);
        this.useProxyCheckBox.Name = "useProxyCheckBox";
        this.useProxyCheckBox.Size = new System.Drawing.Size(79, 17);
        this.useProxyCheckBox.TabIndex = 4;
        this.useProxyCheckBox.Text = "Use Proxy";
        this.useProxyCheckBox.UseVisualStyleBackColor = true;
        this.useProxyCheckBox.CheckedChanged += new EventHandler(this.UseProxyCheckBox_CheckedChanged);
        this.proxyGroupBox.Anchor = ((AnchorStyles.Top
            | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right;
        this.proxyGroupBox.Controls.Add(this.panel1);
        this.proxyGroupBox.Enabled = false;
        this.proxyGroupBox.Location = new System.Drawing.Point(3, 34);
        this.proxyGroupBox.Name = "proxyGroupBox";
        this.proxyGroupBox.Size = new System.Drawing.Size(307, 145);
        this.proxyGroupBox.TabIndex = 5;
        this.proxyGroupBox.TabStop = false;
        this.panel1.Controls.Add(this.proxyLoginCheckBox);
        this.panel1.Controls.Add(this.proxyLoginGroupBox);
        this.panel1.Controls.Add(this.proxyPortTextBox);
        this.panel1.Controls.Add(this.proxyAddressTextBox);
        this.panel1.Controls.Add(this.label1);
        this.panel1.Controls.Add(this.proxyAddressLabel);
        this.panel1.Location = new System.Drawing.Point(4, 19);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(296, 119);
        this.panel1.TabIndex = 23;
        this.proxyLoginCheckBox.AutoSize = true;
        this.proxyLoginCheckBox.Location = new System.Drawing.Point(18, 47);
        this.proxyLoginCheckBox.Name = "proxyLoginCheckBox";
        this.proxyLoginCheckBox.Size = new System.Drawing.Size(156, 17);
        this.proxyLoginCheckBox.TabIndex = 15;
        this.proxyLoginCheckBox.Text = "Proxy Server Requires Login";
        this.proxyLoginCheckBox.UseVisualStyleBackColor = true;
        this.proxyLoginCheckBox.CheckedChanged += new EventHandler(this.ProxyLoginCheckBox_CheckedChanged);
        this.proxyLoginGroupBox.Controls.Add(this.proxyPasswordTextBox);
        this.proxyLoginGroupBox.Controls.Add(this.proxyPasswordLabel);
        this.proxyLoginGroupBox.Enabled = false;
        this.proxyLoginGroupBox.Location = new System.Drawing.Point(9, 51);
        this.proxyLoginGroupBox.Name = "proxyLoginGroupBox";
        this.proxyLoginGroupBox.Size = new System.Drawing.Size(276, 55);
        this.proxyLoginGroupBox.TabIndex = 16;
        this.proxyLoginGroupBox.TabStop = false;
        this.proxyPasswordTextBox.Location = new System.Drawing.Point(89, 19);
        this.proxyPasswordTextBox.Name = "proxyPasswordTextBox";
        this.proxyPasswordTextBox.Size = new System.Drawing.Size(100, 20);
        this.proxyPasswordTextBox.TabIndex = 18;
        this.proxyPasswordTextBox.UseSystemPasswordChar = true;
        this.proxyPasswordTextBox.TextChanged += new EventHandler(this.ProxyPasswordTextBox_TextChanged);
        this.proxyPasswordLabel.AutoSize = true;
        this.proxyPasswordLabel.Location = new System.Drawing.Point(30, 22);
        this.proxyPasswordLabel.Name = "proxyPasswordLabel";
        this.proxyPasswordLabel.Size = new System.Drawing.Size(53, 13);
        this.proxyPasswordLabel.TabIndex = 17;
        this.proxyPasswordLabel.Text = "Password";
        this.proxyPortTextBox.Location = new System.Drawing.Point(235, 12);
        this.proxyPortTextBox.Name = "proxyPortTextBox";
        this.proxyPortTextBox.Size = new System.Drawing.Size(50, 20);
        this.proxyPortTextBox.TabIndex = 13;
        this.proxyPortTextBox.TextChanged += new EventHandler(this.ProxyPortTextBox_TextChanged);
        this.proxyAddressTextBox.Location = new System.Drawing.Point(73, 12);
        this.proxyAddressTextBox.Name = "proxyAddressTextBox";
        this.proxyAddressTextBox.Size = new System.Drawing.Size(126, 20);
        this.proxyAddressTextBox.TabIndex = 11;
        this.proxyAddressTextBox.TextChanged += new EventHandler(this.ProxyAddressTextBox_TextChanged);
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(205, 15);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(29, 13);
        this.label1.TabIndex = 12;
        this.label1.Text = "Port";
        this.proxyAddressLabel.AutoSize = true;
        this.proxyAddressLabel.Location = new System.Drawing.Point(28, 15);
        this.proxyAddressLabel.Name = "proxyAddressLabel";
        this.proxyAddressLabel.Size = new System.Drawing.Size(41, 13);
        this.proxyAddressLabel.TabIndex = 10;
        this.proxyAddressLabel.Text = "Address";
        this.cancelButton.Anchor = AnchorStyles.Bottom
            | AnchorStyles.Right;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(235, 185);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 23;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
        this.okButton.Anchor = AnchorStyles.Bottom
            | AnchorStyles.Right;
        this.okButton.Location = new System.Drawing.Point(154, 185);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 22;
        this.okButton.Text = "OK";
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OkButton_Click);
        base.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.cancelButton;
        base.ClientSize = new System.Drawing.Size(312, 210);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.okButton);
        base.Controls.Add(this.useProxyCheckBox);
        base.Controls.Add(this.proxyGroupBox);
        base.Controls.Add(this.sessionTextBox);
        base.Controls.Add(this.label2);
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        this.Name = "ConfigurationForm";
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Telegram-Net-IO Configuration";
        base.Load += new EventHandler(this.SettingsForm_Load);
        this.proxyGroupBox.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        this.proxyLoginGroupBox.ResumeLayout(false);
        this.proxyLoginGroupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
