/*
 * Implements a modal Windows Forms dialog that edits a ConfigurationTemplate: a display name and
 * label, connection settings, a script, five key/value entries with comments, and a pending value
 * for each entry. The template is the shared state. OnFormLoad copies it into the controls, and
 * TextChanged and CheckedChanged handlers then raise two flags: mSaveConfig for configuration
 * edits and mSaveEntries for pending-value edits. On OK, validation runs first, and then only the
 * parts whose flag is set are written back. The result is OK, or Ignore when nothing changed. A
 * static flag controls whether the connection, script and entries tabs are shown, and it carries
 * over between dialog instances.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Gui;
using BosMon.Exceptions;

/// <summary>
/// Configuration dialog for a push provider template
/// </summary>
internal sealed class SettingsDialog : Form
{
    /// <summary>
    /// The configuration template edited by this dialog
    /// </summary>
    private ConfigurationTemplate mTemplate;

    /// <summary>
    /// true when some configuration changes are made
    /// </summary>
    private bool mSaveConfig = false;

    /// <summary>
    /// true when some changes are made to the pending entry values
    /// </summary>
    private bool mSaveEntries;

    /// <summary>
    /// true when all configuration tabs are shown
    /// </summary>
    private static bool mShowAllSections;

    /// <summary>
    /// Released by Dispose when it is non-null.
    /// </summary>
    private IContainer components;
    private Label mDisplayNameLabel;
    private Label mAddressLabel;
    private TextBox mDisplayName;
    private TextBox mAddress;
    private Button mOk;
    private Button mCancel;
    private Panel mModePanel;
    private RadioButton mCustomMode;
    private RadioButton mStandardMode;
    private Label mModeLabel;
    private TextBox mTemplateText;
    private Label mTemplateTextLabel;
    private TextBox mToken;
    private Label mTokenLabel;
    private TabControl mMainTabs;
    private TabPage mConnectionTabPage;
    private TabPage mScriptTabPage;
    private Label mScriptLabel;
    private TextBox mScript;
    private Button mCheckScript;
    private TextBox mLabel;
    private Label mLabelCaption;
    private TabPage mEntriesTabPage;
    /// <summary>
    /// Grid of four columns by six rows: row 0 holds the headers, and rows 1 to 5 hold entries 0 to
    /// 4 as label, key, value and is-set check box.
    /// </summary>
    private TableLayoutPanel mEntriesTable;
    private TextBox mValue3;
    private TextBox mKey4;
    private TextBox mKey3;
    private TextBox mValue4;
    private Label mKeyHeader;
    private TextBox mKey0;
    private Label mValueHeader;
    private TextBox mKey1;
    private TextBox mKey2;
    private Label mIsSetHeader;
    private CheckBox mIsSet0;
    private CheckBox mIsSet1;
    private CheckBox mIsSet2;
    private CheckBox mIsSet3;
    private CheckBox mIsSet4;
    private TextBox mValue0;
    private TextBox mValue1;
    private TextBox mValue2;
    private Label mEntryLabel4;
    private Label mEntryLabel3;
    private Label mEntryHeader;
    private Label mEntryLabel0;
    private Label mEntryLabel1;
    private Label mEntryLabel2;
    private Button mCollapseExpandSection;
    private Label mCommentsLabel;
    private Label mNoEntriesLabel;
    /// <summary>
    /// Two columns, entry label and pending value; row i shows template entry i and is resized or
    /// collapsed by configurePendingRow.
    /// </summary>
    private TableLayoutPanel mPendingLayout;
    private Label mPendingLabel0;
    private TextBox mPendingValue4;
    private TextBox mPendingValue3;
    private TextBox mPendingValue2;
    private TextBox mPendingValue1;
    private TextBox mPendingValue0;
    private Label mPendingLabel4;
    private Label mPendingLabel1;
    private Label mPendingLabel2;
    private Label mPendingLabel3;
    private TabPage mOverviewTabPage;
    /// <summary>
    /// This label and the next are hidden and serve only as font sources: configurePendingRow
    /// copies the bold font for set entries and the regular one otherwise.
    /// </summary>
    private Label mBoldFontSample;
    private Label mRegularFontSample;
    private Panel mPendingPanel;
    private Label mPendingHint;
    private Label mCommentsPreview;
    private TextBox mComments;
    private BosMonSectionBox mSectionBox;

    /// <summary>
    /// Creates a new instance of the settings dialog.
    /// </summary>
    /// <param name="template">The configuration template to edit</param>
    internal SettingsDialog(ConfigurationTemplate template)
    {
        mSaveConfig = false;
        // The null check runs before InitializeComponent, so a null template never creates any
        // controls.
        if (template == null) { throw new BosMonArgumentNullException(); }
        InitializeComponent();
        // A read-only template forces the shared static flag to false, so later dialogs also open
        // with the sections hidden until the user expands them again.
        if (template.GetIsReadOnly()) { mShowAllSections = false; }
        // configureSections only touches controls, so it can run before mTemplate is assigned.
        configureSections(mShowAllSections);
        mTemplate = template;
    }

    /// <summary>
    /// Gets a boolean value indicating whether the configuration has been changed.
    /// </summary>
    public bool IsModified()
    {
        // Read by the caller after the dialog closes; the flag is reset in OnFormLoad, so edits
        // made while loading do not count.
        return mSaveConfig;
    }

    /// <summary>
    /// Gets a boolean value indicating whether the pending entry values have been changed.
    /// </summary>
    public bool AreEntriesModified()
    {
        return mSaveEntries;
    }

    /// <summary>
    /// Checks the GUI for erroneous settings.
    /// </summary>
    /// <returns>true if no error is found otherwise false.</returns>
    private bool checkForConfigurationErrors()
    {
        // Checks run in a fixed order and stop at the first failure, so one click shows at most
        // one message.
        if (mDisplayName.Text.Length == 0)
        {
            BosMonMessageBox.Show(StringTable.zq(-1768225332), StringTable.zq(-1768225383));
            return false;
        }
        if (mAddress.Text.Length == 0)
        {
            BosMonMessageBox.Show(StringTable.zq(-1768225398), StringTable.zq(-1768225383));
            return false;
        }
        // Token and template text are required only in custom mode; standard mode accepts them
        // empty.
        if (mCustomMode.Checked && mToken.Text.Length == 0)
        {
            BosMonMessageBox.Show(StringTable.zq(-1768225450), StringTable.zq(-1768225383));
            return false;
        }
        if (mCustomMode.Checked && mTemplateText.Text.Length == 0)
        {
            BosMonMessageBox.Show(StringTable.zq(-1768225440), StringTable.zq(-1768225383));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Shows a setting entry in the given controls
    /// </summary>
    private void loadEntry(TextBox key, TextBox value, CheckBox isSet, ConfigurationTemplate.SettingEntry entry)
    {
        // Used only during loading; the Text and Checked assignments fire the change handlers,
        // whose flag changes OnFormLoad later resets.
        key.Text = entry.Key;
        value.Text = entry.Value;
        isSet.Checked = entry.IsSet;
    }

    /// <summary>
    /// Stores the given controls in a setting entry
    /// </summary>
    private void saveEntry(TextBox key, TextBox value, CheckBox isSet, ConfigurationTemplate.SettingEntry entry)
    {
        // Writes into the entry object returned by GetEntries, so the template sees the change
        // without a separate setter.
        entry.Key = key.Text;
        entry.Value = value.Text;
        entry.IsSet = isSet.Checked;
    }

    /// <summary>
    /// Checks that every required entry has a pending value.
    /// </summary>
    /// <returns>true if no error is found otherwise false.</returns>
    private bool checkPendingValues()
    {
        // Entries are checked in index order 0 to 4, and the first entry missing a required value
        // stops the check.
        if (!checkPendingValue(mPendingValue0.Text, mKey0.Text, mIsSet0.Checked)) { return false; }
        if (!checkPendingValue(mPendingValue1.Text, mKey1.Text, mIsSet1.Checked)) { return false; }
        if (!checkPendingValue(mPendingValue2.Text, mKey2.Text, mIsSet2.Checked)) { return false; }
        if (!checkPendingValue(mPendingValue3.Text, mKey3.Text, mIsSet3.Checked)) { return false; }
        if (!checkPendingValue(mPendingValue4.Text, mKey4.Text, mIsSet4.Checked)) { return false; }
        return true;
    }

    /// <summary>
    /// Shows or hides a row of the pending value overview
    /// </summary>
    private void configurePendingRow(TableLayoutPanel layout, int row, float height, Label label, TextBox value, string key, bool isSet)
    {
        // An empty key collapses the row to zero height and hides both controls, so unused entries
        // take no space in the overview.
        if (string.IsNullOrEmpty(key))
        {
            layout.RowStyles[row] = new RowStyle(SizeType.Absolute, 0f);
            label.Visible = value.Visible = false;
            return;
        }
        // Rows with a key get an equal share of the layout height; with the designer size of 135
        // and five rows, each row is 27 pixels high.
        layout.RowStyles[row] = new RowStyle(SizeType.Absolute, height);
        label.Text = key;
        label.Visible = value.Visible = true;
        // Entries marked as set are shown in bold so the required pending values stand out.
        if (isSet)
        {
            label.Font = mBoldFontSample.Font;
        }
        else
        {
            label.Font = mRegularFontSample.Font;
        }
    }

    /// <summary>
    /// Checks that a required entry has a pending value
    /// </summary>
    private bool checkPendingValue(string pendingValue, string key, bool isSet)
    {
        // A pending value is required only when the key is non-empty and the entry is marked as
        // set. For example, key "K" with the box checked and empty pending text shows a message
        // built around "K" and returns false, while an unchecked or keyless entry passes.
        if (!string.IsNullOrEmpty(key) & isSet)
        {
            if (pendingValue.Length == 0)
            {
                BosMonMessageBox.Show(StringTable.zq(-1768225487) + key + StringTable.zq(-1768225503), StringTable.zq(-1768225600));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Updates the overview of pending values from the entry settings
    /// </summary>
    private void updateOverview()
    {
        // The panel is shown when at least one of the five key boxes has text; otherwise it is
        // hidden as a whole.
        if (mKey0.Text.Length > 0 || mKey1.Text.Length > 0 || mKey2.Text.Length > 0 || mKey3.Text.Length > 0 || mKey4.Text.Length > 0)
        {
            mPendingPanel.Visible = true;
            mCommentsPreview.Text = mComments.Text;
            // The height is read at the moment of the call, so the rows follow the layout's
            // current size rather than a fixed value.
            float rowHeight = (float)mPendingLayout.Height / (float)mPendingLayout.RowCount;
            configurePendingRow(mPendingLayout, 0, rowHeight, mPendingLabel0, mPendingValue0, mKey0.Text, mIsSet0.Checked);
            configurePendingRow(mPendingLayout, 1, rowHeight, mPendingLabel1, mPendingValue1, mKey1.Text, mIsSet1.Checked);
            configurePendingRow(mPendingLayout, 2, rowHeight, mPendingLabel2, mPendingValue2, mKey2.Text, mIsSet2.Checked);
            configurePendingRow(mPendingLayout, 3, rowHeight, mPendingLabel3, mPendingValue3, mKey3.Text, mIsSet3.Checked);
            configurePendingRow(mPendingLayout, 4, rowHeight, mPendingLabel4, mPendingValue4, mKey4.Text, mIsSet4.Checked);
        }
        else
        {
            mPendingPanel.Visible = false;
        }
        // The comments preview is refreshed in both branches, so it updates even when there are no
        // entries.
        mCommentsPreview.Text = mComments.Text;
    }

    /// <summary>
    /// Load the pending entry values
    /// </summary>
    private void loadPendingValues()
    {
        // Expects the template to hold at least five entries; entry i feeds pending box i. The
        // assignments fire the pending TextChanged handlers, which is why OnFormLoad clears
        // mSaveEntries afterwards.
        mPendingValue0.Text = mTemplate.GetEntries()[0].PendingValue;
        mPendingValue1.Text = mTemplate.GetEntries()[1].PendingValue;
        mPendingValue2.Text = mTemplate.GetEntries()[2].PendingValue;
        mPendingValue3.Text = mTemplate.GetEntries()[3].PendingValue;
        mPendingValue4.Text = mTemplate.GetEntries()[4].PendingValue;
    }

    /// <summary>
    /// Initializes the GUI with values from the configuration.
    /// </summary>
    private void initializeConfigurationGUI()
    {
        mDisplayName.Text = mTemplate.GetDisplayName();
        mLabel.Text = mTemplate.GetLabel();
        mAddress.Text = mTemplate.GetAddress();
        mToken.Text = mTemplate.GetToken();
        // Any mode other than Standard selects the custom radio button.
        if (mTemplate.GetMode() == ConfigurationTemplate.AlertMode.Standard)
        {
            mStandardMode.Checked = true;
        }
        else
        {
            mCustomMode.Checked = true;
        }
        mTemplateText.Text = mTemplate.GetTemplateText();
        mScript.Text = mTemplate.GetConfigPath();
        mComments.Text = mTemplate.GetComments();
        // A read-only template locks only the display name and label; all other fields stay
        // editable.
        if (mTemplate.GetIsReadOnly())
        {
            mDisplayName.ReadOnly = true;
            mLabel.ReadOnly = true;
        }
        // Loading a non-empty key fires that row's key handler, which enables its value and is-set
        // controls.
        loadEntry(mKey0, mValue0, mIsSet0, mTemplate.GetEntries()[0]);
        loadEntry(mKey1, mValue1, mIsSet1, mTemplate.GetEntries()[1]);
        loadEntry(mKey2, mValue2, mIsSet2, mTemplate.GetEntries()[2]);
        loadEntry(mKey3, mValue3, mIsSet3, mTemplate.GetEntries()[3]);
        loadEntry(mKey4, mValue4, mIsSet4, mTemplate.GetEntries()[4]);
    }

    /// <summary>
    /// Save the pending entry values to the configuration object
    /// </summary>
    private void savePendingValues()
    {
        mTemplate.GetEntries()[0].PendingValue = mPendingValue0.Text;
        mTemplate.GetEntries()[1].PendingValue = mPendingValue1.Text;
        mTemplate.GetEntries()[2].PendingValue = mPendingValue2.Text;
        mTemplate.GetEntries()[3].PendingValue = mPendingValue3.Text;
        mTemplate.GetEntries()[4].PendingValue = mPendingValue4.Text;
    }

    /// <summary>
    /// Saves the configuration from the management GUI to the configuration.
    /// </summary>
    private void saveConfigFromGUI()
    {
        mTemplate.SetDisplayName(mDisplayName.Text);
        mTemplate.SetLabel(mLabel.Text);
        mTemplate.SetAddress(mAddress.Text);
        mTemplate.SetToken(mToken.Text);
        // The two radio buttons share a panel, so exactly one is checked, and the mode is taken
        // from the standard button alone.
        if (mStandardMode.Checked)
        {
            mTemplate.SetMode(ConfigurationTemplate.AlertMode.Standard);
        }
        else
        {
            mTemplate.SetMode(ConfigurationTemplate.AlertMode.Custom);
        }
        mTemplate.SetTemplateText(mTemplateText.Text);
        mTemplate.SetConfigPath(mScript.Text);
        mTemplate.SetComments(mComments.Text);
        // Row i goes to entry i, which mirrors the mapping in initializeConfigurationGUI.
        saveEntry(mKey0, mValue0, mIsSet0, mTemplate.GetEntries()[0]);
        saveEntry(mKey1, mValue1, mIsSet1, mTemplate.GetEntries()[1]);
        saveEntry(mKey2, mValue2, mIsSet2, mTemplate.GetEntries()[2]);
        saveEntry(mKey3, mValue3, mIsSet3, mTemplate.GetEntries()[3]);
        saveEntry(mKey4, mValue4, mIsSet4, mTemplate.GetEntries()[4]);
    }

    #region GUI event handling

    private void OnFormLoad(object sender, EventArgs e)
    {
        try
        {
            // Filling the controls fires the change handlers and raises mSaveConfig, so the flag
            // is cleared right afterwards to mark the loaded state as unchanged.
            initializeConfigurationGUI();
            mSaveConfig = false;
            // Laying out the overview reads only keys and is-set boxes, not pending values, so it
            // can run before they are loaded.
            updateOverview();
            loadPendingValues();
            // Clears the flag raised by loadPendingValues' own assignments; only later user edits
            // count.
            mSaveEntries = false;
        }
        catch (Exception ex)
        {
            // A failure is reported, and the dialog stays open with whatever had been loaded up to
            // that point.
            BosMonErrorBox.Show(ex);
        }
    }

    private void mDisplayName_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mAddress_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mStandardMode_CheckedChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mCustomMode_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            mSaveConfig = true;
            // CheckedChanged also fires when the box is unchecked, so switching back to standard
            // mode disables the token controls again.
            mTokenLabel.Enabled = mToken.Enabled = mCustomMode.Checked;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mTemplateText_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mOk_Click(object sender, EventArgs e)
    {
        try
        {
            // Both checks run before anything is written, so a failed check leaves the template
            // untouched and the dialog open.
            if (!checkForConfigurationErrors()) { return; }
            if (!checkPendingValues()) { return; }
            if (mSaveConfig || mSaveEntries)
            {
                // Each part is saved only if it was edited, so pending values can be saved without
                // rewriting the configuration, and the other way round.
                if (mSaveConfig) { saveConfigFromGUI(); }
                if (mSaveEntries) { savePendingValues(); }
                DialogResult = DialogResult.OK;
            }
            else
            {
                // Ignore tells the caller that OK was pressed but nothing changed, as distinct
                // from OK and Cancel.
                DialogResult = DialogResult.Ignore;
            }
            Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mCancel_Click(object sender, EventArgs e)
    {
        try
        {
            // Escape reaches this handler too, because the designer makes mCancel the form's
            // CancelButton.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mCheckScript_Click(object sender, EventArgs e)
    {
        try
        {
            // The host is built from the current text of the script box, including unsaved edits.
            ScriptHost host = new ScriptHost(mScript.Text);
            string msg = StringTable.zq(-1768225549);
            if (host.HasConfigureMethod())
            {
                msg = msg + StringTable.zq(-1768225638);
            }
            if (host.HasCheckMethod())
            {
                msg += StringTable.zq(-1768225628);
            }
            if (host.HasRunMethod())
            {
                msg += StringTable.zq(-1768225679);
                // Run is actually called when present, so checking the script also executes it
                // before the summary message appears.
                host.Run();
            }
            BosMonMessageBox.Show(msg);
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mScript_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mLabel_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mKey0_TextChanged(object sender, EventArgs e)
    {
        try
        {
            // A non-empty key enables the row's value and is-set controls. Clearing the key
            // disables them but keeps their contents, which saveConfigFromGUI still stores.
            mIsSet0.Enabled = mValue0.Enabled = mKey0.Text.Length > 0;
            mSaveConfig = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mKey1_TextChanged(object sender, EventArgs e)
    {
        try
        {
            mIsSet1.Enabled = mValue1.Enabled = mKey1.Text.Length > 0;
            mSaveConfig = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mKey2_TextChanged(object sender, EventArgs e)
    {
        try
        {
            mIsSet2.Enabled = mValue2.Enabled = mKey2.Text.Length > 0;
            mSaveConfig = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mKey3_TextChanged(object sender, EventArgs e)
    {
        try
        {
            mIsSet3.Enabled = mValue3.Enabled = mKey3.Text.Length > 0;
            mSaveConfig = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void mKey4_TextChanged(object sender, EventArgs e)
    {
        try
        {
            mIsSet4.Enabled = mValue4.Enabled = mKey4.Text.Length > 0;
            mSaveConfig = true;
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnMainTabSelected(object sender, TabControlEventArgs e)
    {
        try
        {
            // Selected fires on every tab switch; only the overview is rebuilt, so it reflects
            // key, set-flag and comment edits made on the entries tab.
            if (mMainTabs.SelectedTab == mOverviewTabPage)
            {
                updateOverview();
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnFormKeyDown(object sender, KeyEventArgs e)
    {
        try
        {
            if (e.Control && e.Alt && e.KeyCode == Keys.I)
            {
                // The input box is prefilled with the current template's uid.
                InputDialog input = new InputDialog(StringTable.zq(-1768225203), mTemplate.GetUid().ToString());
                if (input.ShowDialog() != DialogResult.OK) { return; }
                // The copy is made from mTemplate, not from the controls, so unsaved edits in the
                // dialog are not included. Non-numeric input makes int.Parse throw, and the error
                // box below reports it.
                ConfigurationTemplate copy = new ConfigurationTemplate(int.Parse(input.GetInput()), mTemplate);
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.Filter = StringTable.zq(-1768225174);
                // Cancelling either dialog exits quietly with nothing saved.
                if (saveDialog.ShowDialog() != DialogResult.OK) { return; }
                copy.SaveAs(saveDialog.FileName);
                BosMonMessageBox.Show(StringTable.zq(-1768225243));
            }
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    #endregion

    #region Events raised on changes

    private void mPendingValue0_TextChanged(object sender, EventArgs e)
    {
        // Pending-value edits raise their own flag, so mOk_Click can save them through
        // savePendingValues alone.
        mSaveEntries = true;
    }

    private void mPendingValue1_TextChanged(object sender, EventArgs e)
    {
        mSaveEntries = true;
    }

    private void mPendingValue2_TextChanged(object sender, EventArgs e)
    {
        mSaveEntries = true;
    }

    private void mPendingValue3_TextChanged(object sender, EventArgs e)
    {
        mSaveEntries = true;
    }

    private void mPendingValue4_TextChanged(object sender, EventArgs e)
    {
        mSaveEntries = true;
    }

    /// <summary>
    /// Edits to entry values, is-set boxes, token and comments all raise mSaveConfig, and
    /// saveConfigFromGUI writes them back together on OK.
    /// </summary>
    private void mValue0_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mValue1_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mValue2_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mValue3_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mValue4_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mIsSet0_CheckedChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mIsSet1_CheckedChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mIsSet2_CheckedChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mIsSet3_CheckedChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mIsSet4_CheckedChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mToken_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    private void mComments_TextChanged(object sender, EventArgs e)
    {
        mSaveConfig = true;
    }

    #endregion

    /// <summary>
    /// Handle expansion or collapse of the configuration section
    /// </summary>
    private void configureSections(bool show)
    {
        // Hiding removes the three editing pages and leaves only the overview page.
        if (!show)
        {
            mMainTabs.TabPages.Remove(mConnectionTabPage);
            mMainTabs.TabPages.Remove(mScriptTabPage);
            mMainTabs.TabPages.Remove(mEntriesTabPage);
            mCollapseExpandSection.Text = StringTable.zq(-1768225767);
        }
        else
        {
            // Pages are re-added only when all three are absent, which avoids duplicates; they are
            // appended after the overview in their original order.
            if (!mMainTabs.TabPages.Contains(mConnectionTabPage)
                && !mMainTabs.TabPages.Contains(mScriptTabPage)
                && !mMainTabs.TabPages.Contains(mEntriesTabPage))
            {
                mMainTabs.TabPages.AddRange(new TabPage[] { mConnectionTabPage, mScriptTabPage, mEntriesTabPage });
            }
            mCollapseExpandSection.Text = StringTable.zq(-1768225744);
        }
    }

    /// <summary>
    /// Allow user to collapse the configuration section
    /// </summary>
    private void mCollapseExpandSection_Click(object sender, EventArgs e)
    {
        try
        {
            // A read-only template shows a message and never toggles, which keeps the sections
            // hidden as the constructor set them.
            if (mTemplate.GetIsReadOnly())
            {
                BosMonMessageBox.Show(StringTable.zq(-1768225755));
                return;
            }
            // Confirmation is asked only when expanding, and any answer other than Yes, No or
            // Cancel alike, aborts; collapsing needs no confirmation.
            if (!mShowAllSections && BosMonMessageBox.Show(StringTable.zq(-1768224929), StringTable.zq(-1768225115), MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
            {
                return;
            }

            // The flag is static, so the choice also applies to the next dialog opened.
            mShowAllSections = !mShowAllSections;
            configureSections(mShowAllSections);
        }
        catch (Exception ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Only the components container is released explicitly; the base Form disposes its child
        // controls.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.mDisplayNameLabel = new Label();
        this.mAddressLabel = new Label();
        this.mDisplayName = new TextBox();
        this.mAddress = new TextBox();
        this.mOk = new Button();
        this.mCancel = new Button();
        this.mLabel = new TextBox();
        this.mLabelCaption = new Label();
        this.mToken = new TextBox();
        this.mTokenLabel = new Label();
        this.mModePanel = new Panel();
        this.mCustomMode = new RadioButton();
        this.mStandardMode = new RadioButton();
        this.mModeLabel = new Label();
        this.mTemplateText = new TextBox();
        this.mTemplateTextLabel = new Label();
        this.mMainTabs = new TabControl();
        this.mOverviewTabPage = new TabPage();
        this.mCommentsPreview = new Label();
        this.mPendingPanel = new Panel();
        this.mPendingHint = new Label();
        this.mPendingLayout = new TableLayoutPanel();
        this.mPendingValue4 = new TextBox();
        this.mPendingValue3 = new TextBox();
        this.mPendingValue2 = new TextBox();
        this.mPendingValue1 = new TextBox();
        this.mPendingValue0 = new TextBox();
        this.mPendingLabel4 = new Label();
        this.mPendingLabel0 = new Label();
        this.mPendingLabel1 = new Label();
        this.mPendingLabel2 = new Label();
        this.mPendingLabel3 = new Label();
        this.mNoEntriesLabel = new Label();
        this.mConnectionTabPage = new TabPage();
        this.mScriptTabPage = new TabPage();
        this.mCheckScript = new Button();
        this.mScriptLabel = new Label();
        this.mScript = new TextBox();
        this.mEntriesTabPage = new TabPage();
        this.mComments = new TextBox();
        this.mCommentsLabel = new Label();
        this.mEntriesTable = new TableLayoutPanel();
        this.mEntryLabel4 = new Label();
        this.mEntryLabel3 = new Label();
        this.mIsSetHeader = new Label();
        this.mIsSet0 = new CheckBox();
        this.mIsSet1 = new CheckBox();
        this.mIsSet2 = new CheckBox();
        this.mIsSet3 = new CheckBox();
        this.mIsSet4 = new CheckBox();
        this.mValue0 = new TextBox();
        this.mValue1 = new TextBox();
        this.mValue2 = new TextBox();
        this.mValue4 = new TextBox();
        this.mValue3 = new TextBox();
        this.mKey0 = new TextBox();
        this.mKey1 = new TextBox();
        this.mKey2 = new TextBox();
        this.mKey3 = new TextBox();
        this.mKey4 = new TextBox();
        this.mValueHeader = new Label();
        this.mKeyHeader = new Label();
        this.mEntryHeader = new Label();
        this.mEntryLabel0 = new Label();
        this.mEntryLabel1 = new Label();
        this.mEntryLabel2 = new Label();
        this.mCollapseExpandSection = new Button();
        this.mRegularFontSample = new Label();
        this.mBoldFontSample = new Label();
        this.mSectionBox = new BosMonSectionBox();
        this.mModePanel.SuspendLayout();
        this.mMainTabs.SuspendLayout();
        this.mOverviewTabPage.SuspendLayout();
        this.mPendingPanel.SuspendLayout();
        this.mPendingLayout.SuspendLayout();
        this.mConnectionTabPage.SuspendLayout();
        this.mScriptTabPage.SuspendLayout();
        this.mEntriesTabPage.SuspendLayout();
        this.mEntriesTable.SuspendLayout();
        this.mSectionBox.ContentsPanel.SuspendLayout();
        this.mSectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // mDisplayNameLabel
        // 
        this.mDisplayNameLabel.AutoSize = true;
        this.mDisplayNameLabel.Location = new Point(43, 12);
        this.mDisplayNameLabel.Name = StringTable.zq(-1768226339);
        this.mDisplayNameLabel.Size = new Size(44, 15);
        this.mDisplayNameLabel.TabIndex = 1;
        this.mDisplayNameLabel.Text = StringTable.zq(-1768226354);
        // 
        // mAddressLabel
        // 
        this.mAddressLabel.AutoSize = true;
        this.mAddressLabel.Location = new Point(22, 9);
        this.mAddressLabel.Name = StringTable.zq(-1768226310);
        this.mAddressLabel.Size = new Size(35, 15);
        this.mAddressLabel.TabIndex = 3;
        this.mAddressLabel.Text = StringTable.zq(-1768226329);
        // 
        // mDisplayName
        // 
        this.mDisplayName.Location = new Point(93, 9);
        this.mDisplayName.Name = StringTable.zq(-1768226414);
        this.mDisplayName.Size = new Size(231, 20);
        this.mDisplayName.TabIndex = 2;
        this.mDisplayName.TextChanged += new EventHandler(this.mDisplayName_TextChanged);
        // 
        // mAddress
        // 
        this.mAddress.Location = new Point(66, 6);
        this.mAddress.Name = StringTable.zq(-1768226403);
        this.mAddress.Size = new Size(364, 20);
        this.mAddress.TabIndex = 4;
        this.mAddress.TextChanged += new EventHandler(this.mAddress_TextChanged);
        // 
        // mOk
        // 
        this.mOk.Location = new Point(299, 423);
        this.mOk.Name = StringTable.zq(-1768226417);
        this.mOk.Size = new Size(75, 23);
        this.mOk.TabIndex = 11;
        this.mOk.Text = StringTable.zq(-1768226373);
        this.mOk.UseVisualStyleBackColor = true;
        this.mOk.Click += new EventHandler(this.mOk_Click);
        // 
        // mCancel
        // 
        this.mCancel.DialogResult = DialogResult.Cancel;
        this.mCancel.Location = new Point(380, 423);
        this.mCancel.Name = StringTable.zq(-1768226400);
        this.mCancel.Size = new Size(75, 23);
        this.mCancel.TabIndex = 12;
        this.mCancel.Text = StringTable.zq(-1768226480);
        this.mCancel.UseVisualStyleBackColor = true;
        this.mCancel.Click += new EventHandler(this.mCancel_Click);
        // 
        // mLabel
        // 
        this.mLabel.Location = new Point(93, 36);
        this.mLabel.Name = StringTable.zq(-1768226496);
        this.mLabel.Size = new Size(231, 20);
        this.mLabel.TabIndex = 4;
        this.mLabel.TextChanged += new EventHandler(this.mLabel_TextChanged);
        // 
        // mLabelCaption
        // 
        this.mLabelCaption.AutoSize = true;
        this.mLabelCaption.Location = new Point(6, 41);
        this.mLabelCaption.Name = StringTable.zq(-1768226438);
        this.mLabelCaption.Size = new Size(86, 15);
        this.mLabelCaption.TabIndex = 3;
        this.mLabelCaption.Text = StringTable.zq(-1768226457);
        // 
        // mToken
        // 
        this.mToken.Enabled = false;
        this.mToken.Location = new Point(5, 77);
        this.mToken.Name = StringTable.zq(-1768226533);
        this.mToken.Size = new Size(428, 20);
        this.mToken.TabIndex = 12;
        this.mToken.TextChanged += new EventHandler(this.mToken_TextChanged);
        // 
        // mTokenLabel
        // 
        this.mTokenLabel.AutoSize = true;
        this.mTokenLabel.Enabled = false;
        this.mTokenLabel.Location = new Point(2, 61);
        this.mTokenLabel.Name = StringTable.zq(-1768226547);
        this.mTokenLabel.Size = new Size(117, 15);
        this.mTokenLabel.TabIndex = 11;
        this.mTokenLabel.Text = StringTable.zq(-1768226524);
        // 
        // mModePanel
        // 
        this.mModePanel.Controls.Add(this.mCustomMode);
        this.mModePanel.Controls.Add(this.mStandardMode);
        this.mModePanel.Location = new Point(66, 32);
        this.mModePanel.Name = StringTable.zq(-1768226595);
        this.mModePanel.Size = new Size(122, 20);
        this.mModePanel.TabIndex = 7;
        // 
        // mCustomMode
        // 
        this.mCustomMode.AutoSize = true;
        this.mCustomMode.Location = new Point(65, 1);
        this.mCustomMode.Name = StringTable.zq(-1768226610);
        this.mCustomMode.Size = new Size(60, 19);
        this.mCustomMode.TabIndex = 9;
        this.mCustomMode.TabStop = true;
        this.mCustomMode.Text = StringTable.zq(-1768226589);
        this.mCustomMode.UseVisualStyleBackColor = true;
        this.mCustomMode.CheckedChanged += new EventHandler(this.mCustomMode_CheckedChanged);
        // 
        // mStandardMode
        // 
        this.mStandardMode.AutoSize = true;
        this.mStandardMode.Location = new Point(3, 1);
        this.mStandardMode.Name = StringTable.zq(-1768226578);
        this.mStandardMode.Size = new Size(52, 19);
        this.mStandardMode.TabIndex = 8;
        this.mStandardMode.TabStop = true;
        this.mStandardMode.Text = StringTable.zq(-1768226686);
        this.mStandardMode.UseVisualStyleBackColor = true;
        this.mStandardMode.CheckedChanged += new EventHandler(this.mStandardMode_CheckedChanged);
        // 
        // mModeLabel
        // 
        this.mModeLabel.AutoSize = true;
        this.mModeLabel.Location = new Point(2, 34);
        this.mModeLabel.Name = StringTable.zq(-1768226680);
        this.mModeLabel.Size = new Size(59, 15);
        this.mModeLabel.TabIndex = 2;
        this.mModeLabel.Text = StringTable.zq(-1768226635);
        // 
        // mTemplateText
        // 
        this.mTemplateText.Location = new Point(5, 125);
        this.mTemplateText.Multiline = true;
        this.mTemplateText.Name = StringTable.zq(-1768226652);
        this.mTemplateText.Size = new Size(425, 138);
        this.mTemplateText.TabIndex = 10;
        this.mTemplateText.TextChanged += new EventHandler(this.mTemplateText_TextChanged);
        // 
        // mTemplateTextLabel
        // 
        this.mTemplateTextLabel.AutoSize = true;
        this.mTemplateTextLabel.Location = new Point(2, 105);
        this.mTemplateTextLabel.Name = StringTable.zq(-1768226728);
        this.mTemplateTextLabel.Size = new Size(68, 15);
        this.mTemplateTextLabel.TabIndex = 0;
        this.mTemplateTextLabel.Text = StringTable.zq(-1768226747);
        // 
        // mMainTabs
        // 
        this.mMainTabs.Controls.Add(this.mOverviewTabPage);
        this.mMainTabs.Controls.Add(this.mConnectionTabPage);
        this.mMainTabs.Controls.Add(this.mScriptTabPage);
        this.mMainTabs.Controls.Add(this.mEntriesTabPage);
        this.mMainTabs.Location = new Point(3, 82);
        this.mMainTabs.Name = StringTable.zq(-1768226694);
        this.mMainTabs.SelectedIndex = 0;
        this.mMainTabs.Size = new Size(444, 292);
        this.mMainTabs.TabIndex = 13;
        this.mMainTabs.Selected += new TabControlEventHandler(this.OnMainTabSelected);
        // 
        // mOverviewTabPage
        // 
        this.mOverviewTabPage.Controls.Add(this.mCommentsPreview);
        this.mOverviewTabPage.Controls.Add(this.mPendingPanel);
        this.mOverviewTabPage.Controls.Add(this.mNoEntriesLabel);
        this.mOverviewTabPage.Location = new Point(4, 22);
        this.mOverviewTabPage.Name = StringTable.zq(-1768226706);
        this.mOverviewTabPage.Padding = new Padding(3);
        this.mOverviewTabPage.Size = new Size(436, 266);
        this.mOverviewTabPage.TabIndex = 3;
        this.mOverviewTabPage.Text = StringTable.zq(-1768226791);
        this.mOverviewTabPage.UseVisualStyleBackColor = true;
        // 
        // mCommentsPreview
        // 
        this.mCommentsPreview.Location = new Point(3, 198);
        this.mCommentsPreview.Name = StringTable.zq(-1768226807);
        this.mCommentsPreview.Size = new Size(345, 65);
        this.mCommentsPreview.TabIndex = 4;
        // 
        // mPendingPanel
        // 
        this.mPendingPanel.Controls.Add(this.mPendingHint);
        this.mPendingPanel.Controls.Add(this.mPendingLayout);
        this.mPendingPanel.Location = new Point(6, 6);
        this.mPendingPanel.Name = StringTable.zq(-1768226754);
        this.mPendingPanel.Size = new Size(424, 183);
        this.mPendingPanel.TabIndex = 4;
        // 
        // mPendingHint
        // 
        this.mPendingHint.AutoSize = true;
        this.mPendingHint.Location = new Point(3, 6);
        this.mPendingHint.Name = StringTable.zq(-1768226773);
        this.mPendingHint.Size = new Size(380, 30);
        this.mPendingHint.TabIndex = 2;
        this.mPendingHint.Text = StringTable.zq(-1768225835);
        // 
        // mPendingLayout
        // 
        this.mPendingLayout.ColumnCount = 2;
        this.mPendingLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 47.89157F));
        this.mPendingLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 52.10843F));
        this.mPendingLayout.Controls.Add(this.mPendingValue4, 1, 4);
        this.mPendingLayout.Controls.Add(this.mPendingValue3, 1, 3);
        this.mPendingLayout.Controls.Add(this.mPendingValue2, 1, 2);
        this.mPendingLayout.Controls.Add(this.mPendingValue1, 1, 1);
        this.mPendingLayout.Controls.Add(this.mPendingValue0, 1, 0);
        this.mPendingLayout.Controls.Add(this.mPendingLabel4, 0, 4);
        this.mPendingLayout.Controls.Add(this.mPendingLabel0, 0, 0);
        this.mPendingLayout.Controls.Add(this.mPendingLabel1, 0, 1);
        this.mPendingLayout.Controls.Add(this.mPendingLabel2, 0, 2);
        this.mPendingLayout.Controls.Add(this.mPendingLabel3, 0, 3);
        this.mPendingLayout.Location = new Point(6, 42);
        this.mPendingLayout.Name = StringTable.zq(-1768225883);
        this.mPendingLayout.RowCount = 5;
        this.mPendingLayout.RowStyles.Add(new RowStyle());
        this.mPendingLayout.RowStyles.Add(new RowStyle());
        this.mPendingLayout.RowStyles.Add(new RowStyle());
        this.mPendingLayout.RowStyles.Add(new RowStyle());
        this.mPendingLayout.RowStyles.Add(new RowStyle());
        this.mPendingLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.mPendingLayout.Size = new Size(415, 135);
        this.mPendingLayout.TabIndex = 1;
        // 
        // mPendingValue4
        // 
        this.mPendingValue4.Location = new Point(201, 107);
        this.mPendingValue4.Name = StringTable.zq(-1768225984);
        this.mPendingValue4.Size = new Size(211, 20);
        this.mPendingValue4.TabIndex = 8;
        this.mPendingValue4.Text = StringTable.zq(-1768225929);
        this.mPendingValue4.TextChanged += new EventHandler(this.mPendingValue4_TextChanged);
        // 
        // mPendingValue3
        // 
        this.mPendingValue3.Location = new Point(201, 81);
        this.mPendingValue3.Name = StringTable.zq(-1768225921);
        this.mPendingValue3.Size = new Size(211, 20);
        this.mPendingValue3.TabIndex = 7;
        this.mPendingValue3.Text = StringTable.zq(-1768226030);
        this.mPendingValue3.TextChanged += new EventHandler(this.mPendingValue3_TextChanged);
        // 
        // mPendingValue2
        // 
        this.mPendingValue2.Location = new Point(201, 55);
        this.mPendingValue2.Name = StringTable.zq(-1768226022);
        this.mPendingValue2.Size = new Size(211, 20);
        this.mPendingValue2.TabIndex = 6;
        this.mPendingValue2.Text = StringTable.zq(-1768226039);
        this.mPendingValue2.TextChanged += new EventHandler(this.mPendingValue2_TextChanged);
        // 
        // mPendingValue1
        // 
        this.mPendingValue1.Location = new Point(201, 29);
        this.mPendingValue1.Name = StringTable.zq(-1768225999);
        this.mPendingValue1.Size = new Size(211, 20);
        this.mPendingValue1.TabIndex = 5;
        this.mPendingValue1.Text = StringTable.zq(-1768226012);
        this.mPendingValue1.TextChanged += new EventHandler(this.mPendingValue1_TextChanged);
        // 
        // mPendingValue0
        // 
        this.mPendingValue0.Location = new Point(201, 3);
        this.mPendingValue0.Name = StringTable.zq(-1768226004);
        this.mPendingValue0.Size = new Size(211, 20);
        this.mPendingValue0.TabIndex = 2;
        this.mPendingValue0.Text = StringTable.zq(-1768226109);
        this.mPendingValue0.TextChanged += new EventHandler(this.mPendingValue0_TextChanged);
        // 
        // mPendingLabel4
        // 
        this.mPendingLabel4.AutoEllipsis = true;
        this.mPendingLabel4.Dock = DockStyle.Top;
        this.mPendingLabel4.Location = new Point(3, 104);
        this.mPendingLabel4.Name = StringTable.zq(-1768226101);
        this.mPendingLabel4.Size = new Size(192, 23);
        this.mPendingLabel4.TabIndex = 4;
        this.mPendingLabel4.Text = StringTable.zq(-1768226049);
        this.mPendingLabel4.TextAlign = ContentAlignment.MiddleRight;
        // 
        // mPendingLabel0
        // 
        this.mPendingLabel0.AutoEllipsis = true;
        this.mPendingLabel0.Dock = DockStyle.Top;
        this.mPendingLabel0.Location = new Point(3, 0);
        this.mPendingLabel0.Name = StringTable.zq(-1768226076);
        this.mPendingLabel0.Size = new Size(192, 23);
        this.mPendingLabel0.TabIndex = 0;
        this.mPendingLabel0.Text = StringTable.zq(-1768226152);
        this.mPendingLabel0.TextAlign = ContentAlignment.MiddleRight;
        // 
        // mPendingLabel1
        // 
        this.mPendingLabel1.AutoEllipsis = true;
        this.mPendingLabel1.Dock = DockStyle.Top;
        this.mPendingLabel1.Location = new Point(3, 26);
        this.mPendingLabel1.Name = StringTable.zq(-1768226175);
        this.mPendingLabel1.Size = new Size(192, 23);
        this.mPendingLabel1.TabIndex = 1;
        this.mPendingLabel1.Text = StringTable.zq(-1768226123);
        this.mPendingLabel1.TextAlign = ContentAlignment.MiddleRight;
        // 
        // mPendingLabel2
        // 
        this.mPendingLabel2.AutoEllipsis = true;
        this.mPendingLabel2.Dock = DockStyle.Top;
        this.mPendingLabel2.Location = new Point(3, 52);
        this.mPendingLabel2.Name = StringTable.zq(-1768226142);
        this.mPendingLabel2.Size = new Size(192, 23);
        this.mPendingLabel2.TabIndex = 3;
        this.mPendingLabel2.Text = StringTable.zq(-1768226218);
        this.mPendingLabel2.TextAlign = ContentAlignment.MiddleRight;
        // 
        // mPendingLabel3
        // 
        this.mPendingLabel3.AutoEllipsis = true;
        this.mPendingLabel3.Dock = DockStyle.Top;
        this.mPendingLabel3.Location = new Point(3, 78);
        this.mPendingLabel3.Name = StringTable.zq(-1768226209);
        this.mPendingLabel3.Size = new Size(192, 23);
        this.mPendingLabel3.TabIndex = 2;
        this.mPendingLabel3.Text = StringTable.zq(-1768226189);
        this.mPendingLabel3.TextAlign = ContentAlignment.MiddleRight;
        // 
        // mNoEntriesLabel
        // 
        this.mNoEntriesLabel.AutoSize = true;
        this.mNoEntriesLabel.Location = new Point(64, 127);
        this.mNoEntriesLabel.Name = StringTable.zq(-1768226184);
        this.mNoEntriesLabel.Size = new Size(275, 15);
        this.mNoEntriesLabel.TabIndex = 0;
        this.mNoEntriesLabel.Text = StringTable.zq(-1768226198);
        // 
        // mConnectionTabPage
        // 
        this.mConnectionTabPage.Controls.Add(this.mToken);
        this.mConnectionTabPage.Controls.Add(this.mAddressLabel);
        this.mConnectionTabPage.Controls.Add(this.mModeLabel);
        this.mConnectionTabPage.Controls.Add(this.mTokenLabel);
        this.mConnectionTabPage.Controls.Add(this.mAddress);
        this.mConnectionTabPage.Controls.Add(this.mTemplateTextLabel);
        this.mConnectionTabPage.Controls.Add(this.mModePanel);
        this.mConnectionTabPage.Controls.Add(this.mTemplateText);
        this.mConnectionTabPage.Location = new Point(4, 22);
        this.mConnectionTabPage.Name = StringTable.zq(-1768226270);
        this.mConnectionTabPage.Padding = new Padding(3);
        this.mConnectionTabPage.Size = new Size(436, 266);
        this.mConnectionTabPage.TabIndex = 0;
        this.mConnectionTabPage.Text = StringTable.zq(-1768226259);
        this.mConnectionTabPage.UseVisualStyleBackColor = true;
        // 
        // mScriptTabPage
        // 
        this.mScriptTabPage.Controls.Add(this.mCheckScript);
        this.mScriptTabPage.Controls.Add(this.mScriptLabel);
        this.mScriptTabPage.Controls.Add(this.mScript);
        this.mScriptTabPage.Location = new Point(4, 22);
        this.mScriptTabPage.Name = StringTable.zq(-1768223265);
        this.mScriptTabPage.Padding = new Padding(3);
        this.mScriptTabPage.Size = new Size(436, 266);
        this.mScriptTabPage.TabIndex = 1;
        this.mScriptTabPage.Text = StringTable.zq(-1768223282);
        this.mScriptTabPage.UseVisualStyleBackColor = true;
        // 
        // mCheckScript
        // 
        this.mCheckScript.Location = new Point(355, 237);
        this.mCheckScript.Name = StringTable.zq(-1768223237);
        this.mCheckScript.Size = new Size(75, 23);
        this.mCheckScript.TabIndex = 2;
        this.mCheckScript.Text = StringTable.zq(-1768223259);
        this.mCheckScript.UseVisualStyleBackColor = true;
        this.mCheckScript.Click += new EventHandler(this.mCheckScript_Click);
        // 
        // mScriptLabel
        // 
        this.mScriptLabel.AutoSize = true;
        this.mScriptLabel.Location = new Point(6, 3);
        this.mScriptLabel.Name = StringTable.zq(-1768223339);
        this.mScriptLabel.Size = new Size(39, 15);
        this.mScriptLabel.TabIndex = 1;
        this.mScriptLabel.Text = StringTable.zq(-1768223354);
        // 
        // mScript
        // 
        this.mScript.Location = new Point(6, 19);
        this.mScript.Multiline = true;
        this.mScript.Name = StringTable.zq(-1768223310);
        this.mScript.ScrollBars = ScrollBars.Both;
        this.mScript.Size = new Size(424, 212);
        this.mScript.TabIndex = 0;
        this.mScript.WordWrap = false;
        this.mScript.TextChanged += new EventHandler(this.mScript_TextChanged);
        // 
        // mEntriesTabPage
        // 
        this.mEntriesTabPage.Controls.Add(this.mComments);
        this.mEntriesTabPage.Controls.Add(this.mCommentsLabel);
        this.mEntriesTabPage.Controls.Add(this.mEntriesTable);
        this.mEntriesTabPage.Location = new Point(4, 22);
        this.mEntriesTabPage.Name = StringTable.zq(-1768223322);
        this.mEntriesTabPage.Padding = new Padding(3);
        this.mEntriesTabPage.Size = new Size(436, 266);
        this.mEntriesTabPage.TabIndex = 2;
        this.mEntriesTabPage.Text = StringTable.zq(-1768223407);
        this.mEntriesTabPage.UseVisualStyleBackColor = true;
        // 
        // mComments
        // 
        this.mComments.Location = new Point(12, 197);
        this.mComments.Multiline = true;
        this.mComments.Name = StringTable.zq(-1768223422);
        this.mComments.Size = new Size(414, 60);
        this.mComments.TabIndex = 2;
        this.mComments.TextChanged += new EventHandler(this.mComments_TextChanged);
        // 
        // mCommentsLabel
        // 
        this.mCommentsLabel.AutoSize = true;
        this.mCommentsLabel.Location = new Point(130, 181);
        this.mCommentsLabel.Name = StringTable.zq(-1768223374);
        this.mCommentsLabel.Size = new Size(115, 15);
        this.mCommentsLabel.TabIndex = 1;
        this.mCommentsLabel.Text = StringTable.zq(-1768223364);
        // 
        // mEntriesTable
        // 
        this.mEntriesTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
        this.mEntriesTable.ColumnCount = 4;
        this.mEntriesTable.ColumnStyles.Add(new ColumnStyle());
        this.mEntriesTable.ColumnStyles.Add(new ColumnStyle());
        this.mEntriesTable.ColumnStyles.Add(new ColumnStyle());
        this.mEntriesTable.ColumnStyles.Add(new ColumnStyle());
        this.mEntriesTable.Controls.Add(this.mEntryLabel4, 0, 5);
        this.mEntriesTable.Controls.Add(this.mEntryLabel3, 0, 4);
        this.mEntriesTable.Controls.Add(this.mIsSetHeader, 3, 0);
        this.mEntriesTable.Controls.Add(this.mIsSet0, 3, 1);
        this.mEntriesTable.Controls.Add(this.mIsSet1, 3, 2);
        this.mEntriesTable.Controls.Add(this.mIsSet2, 3, 3);
        this.mEntriesTable.Controls.Add(this.mIsSet3, 3, 4);
        this.mEntriesTable.Controls.Add(this.mIsSet4, 3, 5);
        this.mEntriesTable.Controls.Add(this.mValue0, 2, 1);
        this.mEntriesTable.Controls.Add(this.mValue1, 2, 2);
        this.mEntriesTable.Controls.Add(this.mValue2, 2, 3);
        this.mEntriesTable.Controls.Add(this.mValue4, 2, 5);
        this.mEntriesTable.Controls.Add(this.mValue3, 2, 4);
        this.mEntriesTable.Controls.Add(this.mKey0, 1, 1);
        this.mEntriesTable.Controls.Add(this.mKey1, 1, 2);
        this.mEntriesTable.Controls.Add(this.mKey2, 1, 3);
        this.mEntriesTable.Controls.Add(this.mKey3, 1, 4);
        this.mEntriesTable.Controls.Add(this.mKey4, 1, 5);
        this.mEntriesTable.Controls.Add(this.mValueHeader, 2, 0);
        this.mEntriesTable.Controls.Add(this.mKeyHeader, 1, 0);
        this.mEntriesTable.Controls.Add(this.mEntryHeader, 0, 0);
        this.mEntriesTable.Controls.Add(this.mEntryLabel0, 0, 1);
        this.mEntriesTable.Controls.Add(this.mEntryLabel1, 0, 2);
        this.mEntriesTable.Controls.Add(this.mEntryLabel2);
        this.mEntriesTable.Location = new Point(12, 26);
        this.mEntriesTable.Name = StringTable.zq(-1768223467);
        this.mEntriesTable.RowCount = 6;
        this.mEntriesTable.RowStyles.Add(new RowStyle());
        this.mEntriesTable.RowStyles.Add(new RowStyle());
        this.mEntriesTable.RowStyles.Add(new RowStyle());
        this.mEntriesTable.RowStyles.Add(new RowStyle());
        this.mEntriesTable.RowStyles.Add(new RowStyle());
        this.mEntriesTable.RowStyles.Add(new RowStyle());
        this.mEntriesTable.Size = new Size(418, 152);
        this.mEntriesTable.TabIndex = 0;
        // 
        // mEntryLabel4
        // 
        this.mEntryLabel4.AutoSize = true;
        this.mEntryLabel4.Location = new Point(4, 125);
        this.mEntryLabel4.Name = StringTable.zq(-1768223475);
        this.mEntryLabel4.Size = new Size(59, 15);
        this.mEntryLabel4.TabIndex = 23;
        this.mEntryLabel4.Text = StringTable.zq(-1768223425);
        // 
        // mEntryLabel3
        // 
        this.mEntryLabel3.AutoSize = true;
        this.mEntryLabel3.Location = new Point(4, 98);
        this.mEntryLabel3.Name = StringTable.zq(-1768223442);
        this.mEntryLabel3.Size = new Size(59, 15);
        this.mEntryLabel3.TabIndex = 22;
        this.mEntryLabel3.Text = StringTable.zq(-1768223528);
        // 
        // mIsSetHeader
        // 
        this.mIsSetHeader.AutoSize = true;
        this.mIsSetHeader.Location = new Point(284, 1);
        this.mIsSetHeader.Name = StringTable.zq(-1768223541);
        this.mIsSetHeader.Size = new Size(66, 15);
        this.mIsSetHeader.TabIndex = 1;
        this.mIsSetHeader.Text = StringTable.zq(-1768223500);
        // 
        // mIsSet0
        // 
        this.mIsSet0.AutoSize = true;
        this.mIsSet0.Dock = DockStyle.Fill;
        this.mIsSet0.Enabled = false;
        this.mIsSet0.Location = new Point(284, 20);
        this.mIsSet0.Name = StringTable.zq(-1768223516);
        this.mIsSet0.Size = new Size(130, 20);
        this.mIsSet0.TabIndex = 4;
        this.mIsSet0.UseVisualStyleBackColor = true;
        this.mIsSet0.CheckedChanged += new EventHandler(this.mIsSet0_CheckedChanged);
        // 
        // mIsSet1
        // 
        this.mIsSet1.AutoSize = true;
        this.mIsSet1.Dock = DockStyle.Fill;
        this.mIsSet1.Enabled = false;
        this.mIsSet1.Location = new Point(284, 47);
        this.mIsSet1.Name = StringTable.zq(-1768223613);
        this.mIsSet1.Size = new Size(130, 20);
        this.mIsSet1.TabIndex = 12;
        this.mIsSet1.UseVisualStyleBackColor = true;
        this.mIsSet1.CheckedChanged += new EventHandler(this.mIsSet1_CheckedChanged);
        // 
        // mIsSet2
        // 
        this.mIsSet2.AutoSize = true;
        this.mIsSet2.Dock = DockStyle.Fill;
        this.mIsSet2.Enabled = false;
        this.mIsSet2.Location = new Point(284, 74);
        this.mIsSet2.Name = StringTable.zq(-1768223554);
        this.mIsSet2.Size = new Size(130, 20);
        this.mIsSet2.TabIndex = 13;
        this.mIsSet2.UseVisualStyleBackColor = true;
        this.mIsSet2.CheckedChanged += new EventHandler(this.mIsSet2_CheckedChanged);
        // 
        // mIsSet3
        // 
        this.mIsSet3.AutoSize = true;
        this.mIsSet3.Dock = DockStyle.Fill;
        this.mIsSet3.Enabled = false;
        this.mIsSet3.Location = new Point(284, 101);
        this.mIsSet3.Name = StringTable.zq(-1768223659);
        this.mIsSet3.Size = new Size(130, 20);
        this.mIsSet3.TabIndex = 14;
        this.mIsSet3.UseVisualStyleBackColor = true;
        this.mIsSet3.CheckedChanged += new EventHandler(this.mIsSet3_CheckedChanged);
        // 
        // mIsSet4
        // 
        this.mIsSet4.AutoSize = true;
        this.mIsSet4.Dock = DockStyle.Fill;
        this.mIsSet4.Enabled = false;
        this.mIsSet4.Location = new Point(284, 128);
        this.mIsSet4.Name = StringTable.zq(-1768223632);
        this.mIsSet4.Size = new Size(130, 20);
        this.mIsSet4.TabIndex = 17;
        this.mIsSet4.UseVisualStyleBackColor = true;
        this.mIsSet4.CheckedChanged += new EventHandler(this.mIsSet4_CheckedChanged);
        // 
        // mValue0
        // 
        this.mValue0.Enabled = false;
        this.mValue0.Location = new Point(177, 20);
        this.mValue0.Name = StringTable.zq(-1768223633);
        this.mValue0.Size = new Size(100, 20);
        this.mValue0.TabIndex = 3;
        this.mValue0.TextChanged += new EventHandler(this.mValue0_TextChanged);
        // 
        // mValue1
        // 
        this.mValue1.Enabled = false;
        this.mValue1.Location = new Point(177, 47);
        this.mValue1.Name = StringTable.zq(-1768223739);
        this.mValue1.Size = new Size(100, 20);
        this.mValue1.TabIndex = 7;
        this.mValue1.TextChanged += new EventHandler(this.mValue1_TextChanged);
        // 
        // mValue2
        // 
        this.mValue2.Enabled = false;
        this.mValue2.Location = new Point(177, 74);
        this.mValue2.Name = StringTable.zq(-1768223709);
        this.mValue2.Size = new Size(100, 20);
        this.mValue2.TabIndex = 9;
        this.mValue2.TextChanged += new EventHandler(this.mValue2_TextChanged);
        // 
        // mValue4
        // 
        this.mValue4.Enabled = false;
        this.mValue4.Location = new Point(177, 128);
        this.mValue4.Name = StringTable.zq(-1768222759);
        this.mValue4.Size = new Size(100, 20);
        this.mValue4.TabIndex = 10;
        this.mValue4.TextChanged += new EventHandler(this.mValue4_TextChanged);
        // 
        // mValue3
        // 
        this.mValue3.Enabled = false;
        this.mValue3.Location = new Point(177, 101);
        this.mValue3.Name = StringTable.zq(-1768222729);
        this.mValue3.Size = new Size(100, 20);
        this.mValue3.TabIndex = 16;
        this.mValue3.TextChanged += new EventHandler(this.mValue3_TextChanged);
        // 
        // mKey0
        // 
        this.mKey0.Location = new Point(70, 20);
        this.mKey0.Name = StringTable.zq(-1768222739);
        this.mKey0.Size = new Size(100, 20);
        this.mKey0.TabIndex = 2;
        this.mKey0.TextChanged += new EventHandler(this.mKey0_TextChanged);
        // 
        // mKey1
        // 
        this.mKey1.Location = new Point(70, 47);
        this.mKey1.Name = StringTable.zq(-1768222844);
        this.mKey1.Size = new Size(100, 20);
        this.mKey1.TabIndex = 6;
        this.mKey1.TextChanged += new EventHandler(this.mKey1_TextChanged);
        // 
        // mKey2
        // 
        this.mKey2.Location = new Point(70, 74);
        this.mKey2.Name = StringTable.zq(-1768222785);
        this.mKey2.Size = new Size(100, 20);
        this.mKey2.TabIndex = 8;
        this.mKey2.TextChanged += new EventHandler(this.mKey2_TextChanged);
        // 
        // mKey3
        // 
        this.mKey3.Location = new Point(70, 101);
        this.mKey3.Name = StringTable.zq(-1768222890);
        this.mKey3.Size = new Size(100, 20);
        this.mKey3.TabIndex = 11;
        this.mKey3.TextChanged += new EventHandler(this.mKey3_TextChanged);
        // 
        // mKey4
        // 
        this.mKey4.Location = new Point(70, 128);
        this.mKey4.Name = StringTable.zq(-1768222903);
        this.mKey4.Size = new Size(100, 20);
        this.mKey4.TabIndex = 15;
        this.mKey4.TextChanged += new EventHandler(this.mKey4_TextChanged);
        // 
        // mValueHeader
        // 
        this.mValueHeader.AutoSize = true;
        this.mValueHeader.Location = new Point(177, 1);
        this.mValueHeader.Name = StringTable.zq(-1768222880);
        this.mValueHeader.Size = new Size(80, 15);
        this.mValueHeader.TabIndex = 5;
        this.mValueHeader.Text = StringTable.zq(-1768222867);
        // 
        // mKeyHeader
        // 
        this.mKeyHeader.AutoSize = true;
        this.mKeyHeader.Location = new Point(70, 1);
        this.mKeyHeader.Name = StringTable.zq(-1768222976);
        this.mKeyHeader.Size = new Size(83, 15);
        this.mKeyHeader.TabIndex = 0;
        this.mKeyHeader.Text = StringTable.zq(-1768222963);
        // 
        // mEntryHeader
        // 
        this.mEntryHeader.AutoSize = true;
        this.mEntryHeader.Location = new Point(4, 1);
        this.mEntryHeader.Name = StringTable.zq(-1768222944);
        this.mEntryHeader.Size = new Size(41, 15);
        this.mEntryHeader.TabIndex = 18;
        this.mEntryHeader.Text = StringTable.zq(-1768223022);
        // 
        // mEntryLabel0
        // 
        this.mEntryLabel0.AutoSize = true;
        this.mEntryLabel0.Location = new Point(4, 17);
        this.mEntryLabel0.Name = StringTable.zq(-1768223015);
        this.mEntryLabel0.Size = new Size(59, 15);
        this.mEntryLabel0.TabIndex = 19;
        this.mEntryLabel0.Text = StringTable.zq(-1768223029);
        // 
        // mEntryLabel1
        // 
        this.mEntryLabel1.AutoSize = true;
        this.mEntryLabel1.Location = new Point(4, 44);
        this.mEntryLabel1.Name = StringTable.zq(-1768222982);
        this.mEntryLabel1.Size = new Size(59, 15);
        this.mEntryLabel1.TabIndex = 20;
        this.mEntryLabel1.Text = StringTable.zq(-1768223004);
        // 
        // mEntryLabel2
        // 
        this.mEntryLabel2.AutoSize = true;
        this.mEntryLabel2.Location = new Point(4, 71);
        this.mEntryLabel2.Name = StringTable.zq(-1768223081);
        this.mEntryLabel2.Size = new Size(59, 15);
        this.mEntryLabel2.TabIndex = 21;
        this.mEntryLabel2.Text = StringTable.zq(-1768223103);
        // 
        // mCollapseExpandSection
        // 
        this.mCollapseExpandSection.Location = new Point(173, 423);
        this.mCollapseExpandSection.Name = StringTable.zq(-1768223056);
        this.mCollapseExpandSection.Size = new Size(120, 23);
        this.mCollapseExpandSection.TabIndex = 14;
        this.mCollapseExpandSection.Text = StringTable.zq(-1768225767);
        this.mCollapseExpandSection.UseVisualStyleBackColor = true;
        this.mCollapseExpandSection.Click += new EventHandler(this.mCollapseExpandSection_Click);
        // 
        // mRegularFontSample
        // 
        this.mRegularFontSample.AutoSize = true;
        this.mRegularFontSample.Location = new Point(461, 18);
        this.mRegularFontSample.Name = StringTable.zq(-1768223072);
        this.mRegularFontSample.Size = new Size(79, 15);
        this.mRegularFontSample.TabIndex = 2;
        this.mRegularFontSample.Text = StringTable.zq(-1768223142);
        this.mRegularFontSample.Visible = false;
        // 
        // mBoldFontSample
        // 
        this.mBoldFontSample.AutoSize = true;
        this.mBoldFontSample.Font = new Font(StringTable.zq(-1768223159), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.mBoldFontSample.Location = new Point(461, 44);
        this.mBoldFontSample.Name = StringTable.zq(-1768223132);
        this.mBoldFontSample.Size = new Size(116, 17);
        this.mBoldFontSample.TabIndex = 3;
        this.mBoldFontSample.Text = StringTable.zq(-1768223201);
        this.mBoldFontSample.Visible = false;
        // 
        // mSectionBox
        // 
        this.mSectionBox.BackColor = SystemColors.Window;
        this.mSectionBox.BorderStyle = BorderStyle.FixedSingle;
        this.mSectionBox.ContentsPanel.Controls.Add(this.mMainTabs);
        this.mSectionBox.ContentsPanel.Controls.Add(this.mLabelCaption);
        this.mSectionBox.ContentsPanel.Controls.Add(this.mLabel);
        this.mSectionBox.ContentsPanel.Controls.Add(this.mDisplayName);
        this.mSectionBox.ContentsPanel.Controls.Add(this.mDisplayNameLabel);
        this.mSectionBox.ContentsPanel.Dock = DockStyle.Fill;
        this.mSectionBox.ContentsPanel.Enabled = true;
        this.mSectionBox.ContentsPanel.Location = new Point(0, 28);
        this.mSectionBox.ContentsPanel.Name = StringTable.zq(-1768223181);
        this.mSectionBox.ContentsPanel.Size = new Size(450, 384);
        this.mSectionBox.ContentsPanel.TabIndex = 3;
        this.mSectionBox.ContentsPanel.Visible = true;
        this.mSectionBox.Location = new Point(3, 3);
        this.mSectionBox.Name = StringTable.zq(-1768223194);
        this.mSectionBox.Size = new Size(452, 414);
        this.mSectionBox.TabIndex = 15;
        this.mSectionBox.Title = StringTable.zq(-1768224296);
        // 
        // SettingsDialog
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.mCancel;
        this.ClientSize = new Size(461, 454);
        this.Controls.Add(this.mSectionBox);
        this.Controls.Add(this.mRegularFontSample);
        this.Controls.Add(this.mCollapseExpandSection);
        this.Controls.Add(this.mBoldFontSample);
        this.Controls.Add(this.mCancel);
        this.Controls.Add(this.mOk);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringTable.zq(-1768224308);
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringTable.zq(-1768224286);
        this.Load += new EventHandler(this.OnFormLoad);
        this.KeyDown += new KeyEventHandler(this.OnFormKeyDown);
        this.mModePanel.ResumeLayout(false);
        this.mModePanel.PerformLayout();
        this.mMainTabs.ResumeLayout(false);
        this.mOverviewTabPage.ResumeLayout(false);
        this.mOverviewTabPage.PerformLayout();
        this.mPendingPanel.ResumeLayout(false);
        this.mPendingPanel.PerformLayout();
        this.mPendingLayout.ResumeLayout(false);
        this.mPendingLayout.PerformLayout();
        this.mConnectionTabPage.ResumeLayout(false);
        this.mConnectionTabPage.PerformLayout();
        this.mScriptTabPage.ResumeLayout(false);
        this.mScriptTabPage.PerformLayout();
        this.mEntriesTabPage.ResumeLayout(false);
        this.mEntriesTabPage.PerformLayout();
        this.mEntriesTable.ResumeLayout(false);
        this.mEntriesTable.PerformLayout();
        this.mSectionBox.ContentsPanel.ResumeLayout(false);
        this.mSectionBox.ContentsPanel.PerformLayout();
        this.mSectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
