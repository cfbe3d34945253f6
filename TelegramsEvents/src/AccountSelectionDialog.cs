/// <summary>
/// Lets the user pick which device account a plugin configuration uses. When the form loads,
/// LoadAccounts fills a drop-down list with every IDeviceAccountSettings known to the access
/// manager. It leaves out ids in the skip list, except the configuration's current account, and
/// preselects that account. Any selection change sets accountChanged. OK then writes the selected
/// account's Id back with SetAccountId and closes with DialogResult.OK, or closes with Ignore if
/// the selection never changed. Cancel closes with Cancel. The constructor rejects a null
/// configuration.
/// </summary>
internal sealed class AccountSelectionDialog : System.Windows.Forms.Form
{
    private PluginConfiguration configuration;
    private bool accountChanged;
    private long[] skipAccountIds;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.ComboBox accountComboBox;
    private System.Windows.Forms.Label accountLabel;
    private BosMon.Gui.BosMonSectionBox accountSectionBox;

    public AccountSelectionDialog(PluginConfiguration pClient, long[] pnSkipAccountsIds)
    {
        // A null skip list means no account is filtered out.
        skipAccountIds = pnSkipAccountsIds;

        if (pClient == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        configuration = pClient;
        InitializeComponent();
    }

    private void LoadAccounts()
    {
        int n = -1;
        using (BosMon.Gui.ComboBoxBeginEndUpdateHelper h = new BosMon.Gui.ComboBoxBeginEndUpdateHelper(accountComboBox))
        {
            foreach (BosMon.UserManagement.IDeviceAccountSettings ias in BosMon.UserManagement.AccessManager.GetInstance().Accounts.Get<BosMon.UserManagement.IDeviceAccountSettings>())
            {
                // An account is dropped only when its id is in the skip list and is not the
                // current account; with skip ids {5, 7} and current account 7, account 5 is
                // omitted and 7 still appears.
                if ((skipAccountIds == null) || (!System.Array.Exists(skipAccountIds, // skip accounts
                                                    delegate(long id)
                                                    {
                                                        return (id == ias.Id) && (id != configuration.GetAccountId()); // skip accounts except current client
                                                    }
                                                   )
                                   )
                   )
                {
                    // n keeps the list index of the current account; it stays -1 when that account
                    // is not listed, leaving nothing selected.
                    if (ias.Id == configuration.GetAccountId())
                        n = accountComboBox.Items.Add(ias);
                    else
                        accountComboBox.Items.Add(ias);
                }
            }
        } // using

        if (n >= 0)
            accountComboBox.SelectedIndex = n;
    }

    private bool ValidateInput()
    {
        return true;
    }

    private void SaveAccount()
    {
        configuration.SetAccountId(((BosMon.UserManagement.IDeviceAccountSettings)accountComboBox.SelectedItem).Id);
    }

    private void OnFormLoad(object sender, System.EventArgs e)
    {
        LoadAccounts();
        // Setting SelectedIndex in LoadAccounts raises the selection-changed handler, so the flag
        // is reset afterwards; only later changes count as user edits.
        accountChanged = false;
    }

    private void OnOkClick(object sender, System.EventArgs e)
    {
        if (!ValidateInput())
            return;
        // With no change, the dialog returns Ignore instead of OK, so the caller can tell that
        // nothing was saved.
        if (accountChanged)
        {
            SaveAccount();
            accountChanged = false;
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        else
            DialogResult = System.Windows.Forms.DialogResult.Ignore;
        Close();
    }
    private void OnCancelClick(object sender, System.EventArgs e)
    {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close();
    }

    private void OnAccountSelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Any selection change counts, even reselecting the account that was already configured.
        accountChanged = true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.accountComboBox = new System.Windows.Forms.ComboBox();
        this.accountLabel = new System.Windows.Forms.Label();
        this.accountSectionBox = new BosMon.Gui.BosMonSectionBox();
        this.accountSectionBox.ContentsPanel.SuspendLayout();
        this.accountSectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new System.Drawing.Point(100, 72);
        this.okButton.Name = StringResolver.GetString(-1844666268);
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 4;
        this.okButton.Text = StringResolver.GetString(-1844666344);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.OnOkClick);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(181, 72);
        this.cancelButton.Name = StringResolver.GetString(-1844666353);
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 5;
        this.cancelButton.Text = StringResolver.GetString(-1844666305);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
        // 
        // accountComboBox
        // 
        this.accountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.accountComboBox.FormattingEnabled = true;
        this.accountComboBox.Location = new System.Drawing.Point(53, 7);
        this.accountComboBox.Name = StringResolver.GetString(-1844673086);
        this.accountComboBox.Size = new System.Drawing.Size(190, 21);
        this.accountComboBox.TabIndex = 8;
        this.accountComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAccountSelectedIndexChanged);
        // 
        // accountLabel
        // 
        this.accountLabel.AutoSize = true;
        this.accountLabel.Location = new System.Drawing.Point(3, 10);
        this.accountLabel.Name = StringResolver.GetString(-1844658402);
        this.accountLabel.Size = new System.Drawing.Size(44, 15);
        this.accountLabel.TabIndex = 7;
        this.accountLabel.Text = StringResolver.GetString(-1844673041);
        // 
        // accountSectionBox
        // 
        this.accountSectionBox.BackColor = System.Drawing.SystemColors.Window;
        this.accountSectionBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        // 
        // accountSectionBox.ContentsPanel
        // 
        this.accountSectionBox.ContentsPanel.Controls.Add(this.accountLabel);
        this.accountSectionBox.ContentsPanel.Controls.Add(this.accountComboBox);
        this.accountSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.accountSectionBox.ContentsPanel.Enabled = true;
        this.accountSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.accountSectionBox.ContentsPanel.Name = StringResolver.GetString(-1844658233);
        this.accountSectionBox.ContentsPanel.Size = new System.Drawing.Size(251, 33);
        this.accountSectionBox.ContentsPanel.TabIndex = 3;
        this.accountSectionBox.ContentsPanel.Visible = true;
        this.accountSectionBox.Location = new System.Drawing.Point(3, 3);
        this.accountSectionBox.Name = StringResolver.GetString(-1844658952);
        this.accountSectionBox.Size = new System.Drawing.Size(253, 63);
        this.accountSectionBox.TabIndex = 10;
        this.accountSectionBox.Title = StringResolver.GetString(-1844673053);
        // 
        // AccountSelectionDialog
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(261, 102);
        this.Controls.Add(this.accountSectionBox);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.okButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-1844673137);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringResolver.GetString(-1844673099);
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.accountSectionBox.ContentsPanel.ResumeLayout(false);
        this.accountSectionBox.ContentsPanel.PerformLayout();
        this.accountSectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
