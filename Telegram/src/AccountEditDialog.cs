/*
 * Modal dialog that edits a command name, a template text and a tag list for an
 * AccountPrefsConfiguration. On load it copies the passed configuration, if any, into its controls
 * and clears a modified flag. Edits to the text boxes or tags set that flag. OK with changes
 * builds a fresh configuration from the controls and stores it for Account() to return. OK without
 * changes closes with Cancel, just as the cancel button does.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using BosMon.Gui;
using BosMon.UserManagement;

sealed class AccountEditDialog : Form
{
    private AccountPrefsConfiguration mDisplayConfiguration;
    private TagsControlConnector<AccountTag> mTagsControlTagsConnector;
    private bool mIsModified;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button ButtonOk;
    private System.Windows.Forms.Button ButtonCancel;
    private System.Windows.Forms.Label LabelName;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox TextBoxName;
    private System.Windows.Forms.TextBox TextBoxPath;
    private BosMon.Gui.TagsControl mTagsControlTags;
    private System.Windows.Forms.Label LabelTags;
    private System.Windows.Forms.Button ButtonEditTags;
    private BosMon.Gui.BosMonSectionBox SectionTags;

    public AccountEditDialog(AccountPrefsConfiguration displayConfiguration = null)
    {
        Initialize(displayConfiguration);

        InitializeComponent();

        // The connector wraps mTagsControlTags, which only exists after InitializeComponent, so it
        // must be created here and not earlier.
        mTagsControlTagsConnector = new TagsControlConnector<AccountTag>(mTagsControlTags);
        // Tags added to the tags control or closed in it set the modified flag, as the edit-tags
        // button does.
        mTagsControlTagsConnector.TagsAdded += TagsAdded;
        mTagsControlTagsConnector.TagsRemoved += TagsAdded;

    }


    /// <summary>
    /// Returns the configuration passed to the constructor, which may be null, until OK with
    /// changes replaces it with a new instance.
    /// </summary>
    public AccountPrefsConfiguration Account()
    {
        return mDisplayConfiguration;
    }

    private void Initialize(AccountPrefsConfiguration displayConfiguration)
    {
        mDisplayConfiguration = displayConfiguration;
    }

    /// <summary>
    /// Only called from Load and only with a non-null configuration.
    /// </summary>
    private void SetDisplayConfiguration(AccountPrefsConfiguration displayConfiguration)
    {
        TextBoxName.Text = displayConfiguration.GetCommandName();
        TextBoxPath.Text = displayConfiguration.GetTemplate();
        mTagsControlTagsConnector.Items = displayConfiguration.GetAccountTags();
    }

    private AccountPrefsConfiguration GetDisplayConfiguration()
    {
        // A new object is built each time, so the instance the caller passed in is never changed
        // by this dialog.
        AccountPrefsConfiguration displayConfiguration = new AccountPrefsConfiguration();

        displayConfiguration.SetCommandName(TextBoxName.Text);
        displayConfiguration.SetTemplate(TextBoxPath.Text);
        displayConfiguration.SetAccountTags(mTagsControlTagsConnector.Items);

        return displayConfiguration;
    }



    /// <summary>
    /// Filling the text boxes fires their TextChanged handlers, which set the modified flag.
    /// </summary>
    private void DlgDmrExBoardCfg_Load(object sender, EventArgs e)
    {
        if (Account() != null)
            SetDisplayConfiguration(Account());

        // Resetting after the fill means only user edits made after loading count as
        // modifications.
        mIsModified = false;
    }

    private void TextBoxName_TextChanged(object sender, EventArgs e)
    {
        mIsModified = true;
    }

    private void TextBoxPath_TextChanged(object sender, EventArgs e)
    {
        mIsModified = true;
    }

    private void TagsAdded(object sender, TagsControlEventArgs<AccountTag> e)
    {
        mIsModified = true;
    }

    private void ButtonOk_Click(object sender, EventArgs e)
    {
        // Callers get OK only when something changed, so Cancel covers both an unchanged OK and a
        // real cancel.
        if (mIsModified)
        {
            Initialize(GetDisplayConfiguration());
            DialogResult = DialogResult.OK;
            return;
        }

        DialogResult = DialogResult.Cancel;
    }

    private void ButtonCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    private void ButtonEditTags_Click(object sender, EventArgs e)
    {
        // The editor gets the current items, and its result replaces them only when it closes with
        // OK.
        BosMon.Gui.EditTagsDlg dlg = new EditTagsDlg();
        dlg.Tags = mTagsControlTagsConnector.Items;
        // Tags replace the connector's items only when the editor returns OK.
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            mTagsControlTagsConnector.Items = dlg.Tags;
            mIsModified = true;
        }
    }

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

    /// <summary>
    /// Lays out the fields inside the section box's contents panel, with the OK and Cancel buttons
    /// anchored bottom-right outside it.
    /// </summary>
    private void InitializeComponent()
    {
        this.ButtonOk = new System.Windows.Forms.Button();
        this.ButtonCancel = new System.Windows.Forms.Button();
        this.LabelName = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.TextBoxName = new System.Windows.Forms.TextBox();
        this.TextBoxPath = new System.Windows.Forms.TextBox();
        this.mTagsControlTags = new BosMon.Gui.TagsControl();
        this.LabelTags = new System.Windows.Forms.Label();
        this.ButtonEditTags = new System.Windows.Forms.Button();
        this.SectionTags = new BosMon.Gui.BosMonSectionBox();
        this.SectionTags.ContentsPanel.SuspendLayout();
        this.SectionTags.SuspendLayout();
        this.SuspendLayout();
        // 
        // ButtonOk
        // 
        this.ButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
        this.ButtonOk.Location = new System.Drawing.Point(332, 243);
        this.ButtonOk.Name = "ButtonOk";
        this.ButtonOk.Size = new System.Drawing.Size(75, 23);
        this.ButtonOk.TabIndex = 0;
        this.ButtonOk.Text = "WidgetSettingsOK";
        this.ButtonOk.UseVisualStyleBackColor = true;
        this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
        // 
        // ButtonCancel
        // 
        this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
        this.ButtonCancel.Location = new System.Drawing.Point(413, 243);
        this.ButtonCancel.Name = "ButtonCancel";
        this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
        this.ButtonCancel.TabIndex = 1;
        this.ButtonCancel.Text = "WidgetSettingsCancel";
        this.ButtonCancel.UseVisualStyleBackColor = true;
        this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
        // 
        // LabelName
        // 
        this.LabelName.AutoSize = true;
        this.LabelName.Location = new System.Drawing.Point(42, 10);
        this.LabelName.Name = "LabelName";
        this.LabelName.Size = new System.Drawing.Size(36, 15);
        this.LabelName.TabIndex = 2;
        this.LabelName.Text = "Name";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(3, 36);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(75, 15);
        this.label2.TabIndex = 3;
        this.label2.Text = "Reference Lat";
        // 
        // TextBoxName
        // 
        this.TextBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.TextBoxName.Location = new System.Drawing.Point(80, 7);
        this.TextBoxName.Name = "TextBoxName";
        this.TextBoxName.Size = new System.Drawing.Size(395, 20);
        this.TextBoxName.TabIndex = 4;
        this.TextBoxName.TextChanged += new System.EventHandler(this.TextBoxName_TextChanged);
        // 
        // TextBoxPath
        // 
        this.TextBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.TextBoxPath.Location = new System.Drawing.Point(80, 33);
        this.TextBoxPath.Name = "TextBoxPath";
        this.TextBoxPath.Size = new System.Drawing.Size(395, 20);
        this.TextBoxPath.TabIndex = 5;
        this.TextBoxPath.TextChanged += new System.EventHandler(this.TextBoxPath_TextChanged);
        // 
        // TagsControl
        // 
        this.mTagsControlTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.mTagsControlTags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.mTagsControlTags.Location = new System.Drawing.Point(80, 59);
        this.mTagsControlTags.Name = "mTmTagsControlTags";
        this.mTagsControlTags.Size = new System.Drawing.Size(395, 68);
        this.mTagsControlTags.TabIndex = 6;
        // 
        // LabelTags
        // 
        this.LabelTags.AutoSize = true;
        this.LabelTags.Location = new System.Drawing.Point(41, 59);
        this.LabelTags.Name = ResourceStrings2.GetString(694528682);
        this.LabelTags.Size = new System.Drawing.Size(37, 15);
        this.LabelTags.TabIndex = 7;
        this.LabelTags.Text = ResourceStrings2.GetString(694528677);
        // 
        // ButtonEditTags
        // 
        this.ButtonEditTags.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
        this.ButtonEditTags.Location = new System.Drawing.Point(400, 130);
        this.ButtonEditTags.Name = "ButtonEditTags";
        this.ButtonEditTags.Size = new System.Drawing.Size(75, 23);
        this.ButtonEditTags.TabIndex = 9;
        this.ButtonEditTags.Text = "Change...";
        this.ButtonEditTags.UseVisualStyleBackColor = true;
        this.ButtonEditTags.Click += new System.EventHandler(this.ButtonEditTags_Click);
        // 
        // SectionTags
        // 
        this.SectionTags.BackColor = System.Drawing.SystemColors.Window;
        this.SectionTags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.SectionTags.ContentsPanel.Controls.Add(this.TextBoxName);
        this.SectionTags.ContentsPanel.Controls.Add(this.ButtonEditTags);
        this.SectionTags.ContentsPanel.Controls.Add(this.LabelName);
        this.SectionTags.ContentsPanel.Controls.Add(this.label2);
        this.SectionTags.ContentsPanel.Controls.Add(this.LabelTags);
        this.SectionTags.ContentsPanel.Controls.Add(this.TextBoxPath);
        this.SectionTags.ContentsPanel.Controls.Add(this.mTagsControlTags);
        this.SectionTags.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.SectionTags.ContentsPanel.Enabled = true;
        this.SectionTags.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.SectionTags.ContentsPanel.Name = ResourceStrings2.GetString(694528747);
        this.SectionTags.ContentsPanel.Size = new System.Drawing.Size(483, 202);
        this.SectionTags.ContentsPanel.TabIndex = 3;
        this.SectionTags.ContentsPanel.Visible = true;
        this.SectionTags.Location = new System.Drawing.Point(3, 3);
        this.SectionTags.Name = "SectionTags";
        this.SectionTags.Size = new System.Drawing.Size(485, 232);
        this.SectionTags.TabIndex = 10;
        this.SectionTags.Title = "General";
        // 
        // DlgDmrExBoardCfg
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(491, 269);
        this.Controls.Add(this.SectionTags);
        this.Controls.Add(this.ButtonCancel);
        this.Controls.Add(this.ButtonOk);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DlgDmrExBoardCfg";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "General";
        this.Load += new System.EventHandler(this.DlgDmrExBoardCfg_Load);
        this.SectionTags.ContentsPanel.ResumeLayout(false);
        this.SectionTags.ContentsPanel.PerformLayout();
        this.SectionTags.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
