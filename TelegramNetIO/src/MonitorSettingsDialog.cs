/*
 * Edits one TagActionSettings object through a fixed-size dialog. The constructor stores the
 * settings and hooks the tag connector. The Load handler in InitializeComponent copies every
 * stored value into the controls and then clears the changed flag. After that, each edit handler
 * sets the flag. On OK, the selection is validated first. If anything changed, every control value
 * is written back through the setters before the dialog closes with OK. Rows in the account list
 * carry their AccountConfiguration in Tag, so the add and edit dialogs change those objects in
 * place and StoreSinks reads them straight from the list.
 */
using BosMon;
using BosMon.Data.Location;
using BosMon.Gui;
using BosMon.UserManagement;
using ResponseManager;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

sealed partial class MonitorSettingsDialog : Form
{
    /// <summary>
    /// The object being edited. The Load handler reads from it and the OK handler writes to it.
    /// Cancel writes nothing, so it keeps whatever it held.
    /// </summary>
    private TagActionSettings settings;

    /// <summary>
    /// Set by every edit handler and cleared at the end of loading, so values filled in while
    /// loading do not count as edits.
    /// </summary>
    private bool changed = false;

    /// <summary>
    /// This flag is static, so once Ctrl+Alt+E sets it, it stays true for every later dialog in the
    /// process. Nothing here resets it.
    /// </summary>
    private static bool expertMode = false;

    /// <summary>
    /// Wraps tagsControl. Its Tags array is what the Load handler's tag loading fills, what
    /// UpdateTaggedAccounts filters on and what OK saves. Its add and remove events drive the
    /// matching-accounts list.
    /// </summary>
    private TagsControlConnector tagsConnector;

    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.Button btnOk;

    private System.Windows.Forms.Button btnCancel;

    private System.Windows.Forms.GroupBox grpOutput;

    private BosMon.Gui.BosMonListView lvSinks;

    private System.Windows.Forms.Button btnRemoveSink;

    private System.Windows.Forms.Button btnAddSink;

    private System.Windows.Forms.Button btnEditSink;

    private System.Windows.Forms.ColumnHeader chSinkName;

    private System.Windows.Forms.CheckBox chkEnabled;

    private System.Windows.Forms.Panel panelSettings;

    private System.Windows.Forms.ToolTip toolTip;

    private System.Windows.Forms.Timer timer;

    private System.Windows.Forms.TextBox txtNotifyTitle;

    private System.Windows.Forms.TextBox txtSectionName;

    private System.Windows.Forms.TextBox txtCustomText;

    private System.Windows.Forms.Label lblSectionName;

    private System.Windows.Forms.Label lblNotifyTitle;

    private System.Windows.Forms.Label lblCustomText;

    private System.Windows.Forms.Label lblExtraNotes;

    private System.Windows.Forms.TextBox txtExtraNotes;

    private System.Windows.Forms.Label lblDescription;

    private System.Windows.Forms.TextBox txtDescription;

    private System.Windows.Forms.Label lblSizeMarker;

    private System.Windows.Forms.Panel panelSinks;

    private System.Windows.Forms.Label lblSelectionMode;

    private System.Windows.Forms.RadioButton rdoSinks;

    private System.Windows.Forms.RadioButton rdoTags;

    private System.Windows.Forms.Panel panelTags;

    private BosMon.Gui.TagsControl tagsControl;

    private System.Windows.Forms.Button btnEditTags;

    private BosMon.Gui.BosMonListView lvTaggedAccounts;

    private System.Windows.Forms.ColumnHeader chTaggedAccountName;

    private System.Windows.Forms.GroupBox grpActions;

    private System.Windows.Forms.TabControl tabActions;

    private System.Windows.Forms.TabPage tabOutput;

    private System.Windows.Forms.TabPage tabLocation;

    private System.Windows.Forms.RadioButton rdoDefaultLocation;

    private System.Windows.Forms.TextBox txtLocation;

    private System.Windows.Forms.RadioButton rdoAlarmLocation;

    private System.Windows.Forms.RadioButton rdoCustomLocation;

    private System.Windows.Forms.TabPage tabResponse;

    private System.Windows.Forms.ComboBox cmbProfile;

    private System.Windows.Forms.CheckBox chkAlert;

    private System.Windows.Forms.TextBox txtOutputPath;

    private System.Windows.Forms.CheckBox chkSkip;

    public MonitorSettingsDialog(AlarmActionProvider provider, TagActionSettings settings)
    {
        // This must run before anything else here, since every control field is null until it
        // returns.
        InitializeComponent();

        // The hidden size marker sits at (376, 569), so the client area becomes 376 by 569.
        // Controls placed at x 498 and beyond, such as the title and text boxes, stay outside the
        // visible area, yet their values are still loaded and saved.
        ClientSize = new Size(lblSizeMarker.Location.X, lblSizeMarker.Location.Y);

        this.settings = settings;

        // The connector is created before the Load handler runs, because tag loading and OK both
        // go through it.
        tagsConnector = new TagsControlConnector(tagsControl);
        tagsConnector.TagsAdded += TagsConnector_TagsChanged;
        tagsConnector.TagsRemoved += TagsConnector_TagsChanged;

        // Both panels share one spot so they overlap. The selection-mode radio handlers keep just
        // one of them visible at a time.
        panelTags.Location = panelSinks.Location;
    }

    /// <summary>
    /// One handler serves both the add and the remove event, so either edit refreshes the matching
    /// list and marks the dialog as edited.
    /// </summary>
    private void TagsConnector_TagsChanged(object sender, TagsControlEventArgs e)
    {
        UpdateTaggedAccounts();
        changed = true;
    }

    /// <summary>
    /// Rebuilds the list of accounts whose tags match the current tag selection. It runs after each
    /// tag add or remove.
    /// </summary>
    private void UpdateTaggedAccounts()
    {
        AccountFilterState filter = new AccountFilterState();
        IAccessManager accessManager = BosMon.BosMonClasses.Host.GetAccessManager();
        filter.Tags = tagsConnector.Tags;

        using (lvTaggedAccounts.BeginEndUpdateHelper())
        {
            lvTaggedAccounts.Items.Clear();

            // With no tags set, the list stays empty instead of showing every account.
            if (filter.Tags != null && filter.Tags.Length != 0)
            {
                // The predicate is created on first use and cached on the filter object. Because a
                // new filter is built on every call, the cache lasts only for this call.
                foreach (IAccountSettings account in accessManager.Accounts.Get<IAccountSettings>().Where(filter.Filter ?? (filter.Filter = new Func<IAccountSettings, bool>(filter.MatchesTags))))
                {
                    // The row shows only the user name and keeps the account object in Tag.
                    ListViewItem listItem = new ListViewItem(new string[] { account.UserName }) { Tag = account };
                    lvTaggedAccounts.Items.Add(listItem);
                }
            }
        }
    }

    /// <summary>
    /// Fills the combo with all response profiles and selects the one whose Id equals idToSelect,
    /// if there is one.
    /// </summary>
    private void FillResponseProfiles(ComboBox combo, int idToSelect)
    {
        using (new SuspendResumeLayoutHelper(combo, false))
        {
            // Stays -1 when no profile has the requested id, so the combo is left with no
            // selection.
            int selectedItemIndex = -1;

            combo.Items.Clear();

            foreach (IResponseProfile profile in ResponseManagementPlugin.GetInstance().ResponseProfiles)
            {
                // Add returns the new item's index. If several profiles share idToSelect, the last
                // one wins: ids 3, 7, 3 with idToSelect 3 leave selectedItemIndex at 2.
                if (profile.Id == idToSelect)
                    selectedItemIndex = combo.Items.Add(profile);
                else
                    combo.Items.Add(profile);
            }

            if (selectedItemIndex >= 0)
                combo.SelectedIndex = selectedItemIndex;
        }
    }

    /// <summary>
    /// Rebuilds the account list from the stored sections. A section whose GetAccount returns null
    /// gets no row, so a later OK that saves through StoreSinks no longer includes it.
    /// </summary>
    private void FillSinkList()
    {
        using (lvTaggedAccounts.BeginEndUpdateHelper())
        {
            lvSinks.Items.Clear();

            AccountConfiguration[] sections = settings.GetSections();

            if (sections != null)
            {
                foreach (AccountConfiguration section in sections)
                {
                    IAccountSettings account = section.GetAccount();
                    if (account != null)
                    {
                        ListViewItem item = new ListViewItem(new string[] { account.UserName });
                        // The row holds the section object itself. The edit dialog changes it in
                        // place, and StoreSinks reads it back from Tag.
                        item.Tag = section;
                        lvSinks.Items.Add(item);
                    }
                }
            }
        }
    }

    private void StoreSinks()
    {
        // An empty list is stored as null rather than as an empty array.
        if (lvSinks.Items.Count > 0)
        {
            // Sections are stored in list order. With rows A and B, the stored array is [A's
            // section, B's section].
            AccountConfiguration[] sections = lvSinks.Items.Cast<ListViewItem>()
                .Select(item => (AccountConfiguration)item.Tag).ToArray();
            settings.SetSections(sections);
            return;
        }

        // This also runs when tags are the selection mode, so switching to tags and removing every
        // account clears the stored sections.
        settings.SetSections(null);
    }

    private bool ValidateSelection()
    {
        // For example, in account mode with an empty list, the user is asked. In tag mode with at
        // least one tag, no question is shown, whatever the account list holds.
        bool nothingSelected =
            (rdoSinks.Checked && lvSinks.Items.Count == 0) ||
            (rdoTags.Checked && tagsControl.Items.Count == 0);

        // Only the No answer lets saving go on. Yes and Cancel both keep the dialog open with
        // nothing stored.
        if (nothingSelected &&
            BosMonMessageBox.Show(StringTable.Get(757346786), StringTable.Get(757346704), MessageBoxButtons.YesNoCancel) != DialogResult.No)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the account id of each listed section, in list order. For an edit, this includes the
    /// id of the entry being edited.
    /// </summary>
    private int[] GetSinkAccountIds()
    {
        return lvSinks.Items.Cast<ListViewItem>()
            .Select(item => ((AccountConfiguration)item.Tag).GetAccountId()).ToArray();
    }

    private void btnAddSink_Click(object sender, EventArgs e)
    {
        // A fresh section for the selection dialog to fill in. It is added to the list only if
        // that dialog is not cancelled.
        AccountConfiguration section = new AccountConfiguration();

        // The ids already in the list are passed to the selection dialog.
        AccountSelectDialog dlg = new AccountSelectDialog(section, GetSinkAccountIds());

        // Any result other than Cancel adds the entry, and GetAccount is expected to return an
        // account at that point.
        if (dlg.ShowDialog() != DialogResult.Cancel)
        {
            ListViewItem item = new ListViewItem(new string[] { section.GetAccount().UserName });
            item.Tag = section;
            lvSinks.Items.Add(item);

            changed = true;
        }
    }

    private void btnEditSink_Click(object sender, EventArgs e)
    {
        if (lvSinks.SelectedItems.Count == 0)
            return;

        // When several items are selected, the selection handler has turned this button off. In
        // practice this is then the only selected item.
        ListViewItem item = lvSinks.SelectedItems[0];

        AccountConfiguration section = (AccountConfiguration)item.Tag;

        AccountSelectDialog dlg = new AccountSelectDialog(section, GetSinkAccountIds());

        // Unlike adding, only an OK result counts here.
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            // Only the shown name needs refreshing, because the row's Tag already points at the
            // section the dialog changed.
            item.SubItems[0].Text = section.GetAccount().UserName;

            changed = true;
        }
    }

    private void lvSinks_SelectedIndexChanged(object sender, EventArgs e)
    {
        // No selection leaves both Edit and Remove off, so their handlers only see one or more
        // selected rows.
        if (lvSinks.SelectedItems.Count == 0)
        {
            btnEditSink.Enabled = false;
            btnRemoveSink.Enabled = false;
            return;
        }

        if (lvSinks.SelectedItems.Count == 1)
        {
            btnEditSink.Enabled = true;
            btnRemoveSink.Enabled = true;
            return;
        }

        // Several selected items can be removed together but not edited, so Edit is turned off.
        if (lvSinks.SelectedItems.Count > 1)
        {
            btnRemoveSink.Enabled = true;
            btnEditSink.Enabled = false;
        }
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
        if (!ValidateSelection())
            return;

        // When nothing changed, the settings are left untouched but the dialog still closes with
        // OK.
        if (changed)
        {
            // This runs first and writes the listed sections, or null when the list is empty. It
            // does so in both selection modes.
            StoreSinks();

            // The extended flag is written only when something else changed. Turning on expert
            // mode alone, with no other edit, is not saved.
            settings.SetExtendedEnabled(expertMode);
            settings.SetSectionName(txtSectionName.Text);
            settings.SetDescription(txtDescription.Text);
            settings.SetExtraNotes(txtExtraNotes.Text);
            settings.SetNotifyTitle(txtNotifyTitle.Text);
            settings.SetCustomText(txtCustomText.Text);
            settings.Enabled = chkEnabled.Checked;
            // Tags are saved even when accounts are the selection mode, so switching back to tags
            // later finds them again.
            settings.SetAccountTags(tagsConnector.Tags);
            // Any state other than the tags button being checked is stored as Accounts.
            settings.SetSelectionMode(rdoTags.Checked ? TagActionSettings.SelectionMode.Tags : TagActionSettings.SelectionMode.Accounts);
            // The selected profile's Id is stored, or -1 when none is selected. The load handler
            // reads it back through GetRepeatCount to pick the profile.
            settings.SetRepeatCount(cmbProfile.SelectedItem == null ? -1 : ((IResponseProfile)cmbProfile.SelectedItem).Id);
            settings.SetAlertFlag(chkAlert.Checked);

            // If none of the three options is checked, the stored mode is left as it was.
            if (rdoDefaultLocation.Checked)
                settings.SetActionMode(TagActionSettings.SendMode.Default);
            else if (rdoCustomLocation.Checked)
                settings.SetActionMode(TagActionSettings.SendMode.CustomLocation);
            else if (rdoAlarmLocation.Checked)
                settings.SetActionMode(TagActionSettings.SendMode.AlarmLocation);

            // The location text is saved whatever mode is chosen. An empty box stores null.
            if (txtLocation.Text.Length > 0)
                settings.SetLocation(BosMon.Data.Location.Location.FromString(txtLocation.Text));
            else
                settings.SetLocation(null);

            settings.SetOutputPath(txtOutputPath.Text);
            settings.SetSkipFlag(chkSkip.Checked);

            changed = false;
        }

        // Setting DialogResult before Close makes the caller's ShowDialog return OK.
        DialogResult = DialogResult.OK;

        Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        // The designer also gives this button a Cancel DialogResult and makes it the form's
        // CancelButton, so Escape closes the dialog the same way. No setter is called on this
        // path.
        DialogResult = DialogResult.Cancel;

        Close();
    }

    private void lvSinks_DoubleClick(object sender, EventArgs e)
    {
        // This needs exactly one selected row. The Edit button, by contrast, acts on the first
        // selected row.
        if (lvSinks.SelectedItems.Count == 1)
        {
            ListViewItem item = lvSinks.SelectedItems[0];

            AccountConfiguration section = (AccountConfiguration)item.Tag;

            AccountSelectDialog dlg = new AccountSelectDialog(section, GetSinkAccountIds());

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                item.SubItems[0].Text = section.GetAccount().UserName;

                changed = true;
            }
        }
    }

    /// <summary>
    /// Shared by the five text boxes placed outside the visible area: notify title, section name,
    /// custom text, extra notes and description.
    /// </summary>
    private void Field_TextChanged(object sender, EventArgs e)
    {
        changed = true;
    }

    private void rdoAlarmLocation_CheckedChanged(object sender, EventArgs e)
    {
        // The flag is set even when this button becomes unchecked, because switching options
        // raises the event on both buttons.
        changed = true;
        // The custom-location option turns the text box back on in its own handler.
        txtLocation.Enabled = false;
    }

    private void rdoDefaultLocation_CheckedChanged(object sender, EventArgs e)
    {
        changed = true;
        txtLocation.Enabled = false;
    }

    /// <summary>
    /// The message is shown before the flag is set. The flag reaches the settings only through
    /// SetExtendedEnabled on an OK that saves.
    /// </summary>
    private void MonitorSettingsDialog_KeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Alt+E turns on expert mode. KeyPreview lets the form see the keys before the
        // focused control does.
        if (e.Control && e.Alt && e.KeyCode == Keys.E)
        {
            MessageBox.Show(StringTable.Get(757345865));

            expertMode = true;
        }
    }

    private void rdoSinks_CheckedChanged(object sender, EventArgs e)
    {
        // Switching modes raises CheckedChanged on both buttons, so each handler only needs to
        // follow its own button's state.
        panelSinks.Visible = rdoSinks.Checked;
        // During loading this fires as well. The Load handler clears the flag at its end, so only
        // later switches count.
        changed = true;
    }

    private void rdoTags_CheckedChanged(object sender, EventArgs e)
    {
        panelTags.Visible = rdoTags.Checked;
        changed = true;
    }

    /// <summary>
    /// Only AccountTag items from the current tags are passed to the dialog, and a null tag array
    /// stays null.
    /// </summary>
    private void btnEditTags_Click(object sender, EventArgs e)
    {
        // The tag dialog starts from the current tags. They are replaced only on OK.
        EditTagsDlg dlg = new EditTagsDlg { Tags = tagsConnector.Tags?.OfType<AccountTag>().ToArray() };

        if (dlg.ShowDialog() == DialogResult.OK)
        {
            tagsConnector.Tags = dlg.Tags;
            changed = true;
        }
    }

    /// <summary>
    /// Same effect as Field_TextChanged, kept for the output path box alone.
    /// </summary>
    private void txtOutputPath_TextChanged(object sender, EventArgs e)
    {
        changed = true;
    }

    /// <summary>
    /// The container holds the tooltip and timer, so disposing it also frees those components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and wires all controls. panelSettings starts disabled and follows chkEnabled. The
    /// skip and alert checkboxes enable the output path box and the profile combo. The Remove
    /// button deletes all selected rows, but only on a Yes answer. The Load handler removes the
    /// output tab before filling values, yet the output path and skip box are still loaded and
    /// saved. The location option stays at Default when the stored mode matches none of the three
    /// cases. Because assigning values fires the edit handlers, changed is reset last.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        btnOk = new Button();
        btnCancel = new Button();
        grpOutput = new GroupBox();
        panelTags = new Panel();
        lvTaggedAccounts = new BosMonListView();
        chTaggedAccountName = new ColumnHeader();
        btnEditTags = new Button();
        tagsControl = new TagsControl();
        panelSinks = new Panel();
        lvSinks = new BosMonListView();
        chSinkName = new ColumnHeader();
        btnRemoveSink = new Button();
        btnEditSink = new Button();
        btnAddSink = new Button();
        lblSelectionMode = new Label();
        rdoSinks = new RadioButton();
        rdoTags = new RadioButton();
        chkEnabled = new CheckBox();
        panelSettings = new Panel();
        grpActions = new GroupBox();
        tabActions = new TabControl();
        tabOutput = new TabPage();
        txtOutputPath = new TextBox();
        chkSkip = new CheckBox();
        tabLocation = new TabPage();
        rdoDefaultLocation = new RadioButton();
        txtLocation = new TextBox();
        rdoAlarmLocation = new RadioButton();
        rdoCustomLocation = new RadioButton();
        tabResponse = new TabPage();
        cmbProfile = new ComboBox();
        chkAlert = new CheckBox();
        toolTip = new ToolTip(components);
        timer = new System.Windows.Forms.Timer(components);
        txtNotifyTitle = new TextBox();
        txtSectionName = new TextBox();
        txtCustomText = new TextBox();
        lblSectionName = new Label();
        lblNotifyTitle = new Label();
        lblCustomText = new Label();
        lblExtraNotes = new Label();
        txtExtraNotes = new TextBox();
        lblDescription = new Label();
        txtDescription = new TextBox();
        lblSizeMarker = new Label();
        grpOutput.SuspendLayout();
        panelTags.SuspendLayout();
        panelSinks.SuspendLayout();
        panelSettings.SuspendLayout();
        grpActions.SuspendLayout();
        tabActions.SuspendLayout();
        tabOutput.SuspendLayout();
        tabLocation.SuspendLayout();
        tabResponse.SuspendLayout();
        SuspendLayout();
        btnOk.Location = new Point(216, 537);
        btnOk.Name = StringTable.Get(757346611);
        btnOk.Size = new Size(75, 23);
        btnOk.TabIndex = 13;
        btnOk.Text = StringTable.Get(757346623);
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += btnOk_Click;
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Location = new Point(297, 537);
        btnCancel.Name = StringTable.Get(757346643);
        btnCancel.Size = new Size(75, 23);
        btnCancel.TabIndex = 14;
        btnCancel.Text = StringTable.Get(757346627);
        btnCancel.UseVisualStyleBackColor = true;
        btnCancel.Click += btnCancel_Click;
        grpOutput.Controls.Add(panelTags);
        grpOutput.Controls.Add(panelSinks);
        grpOutput.Controls.Add(lblSelectionMode);
        grpOutput.Controls.Add(rdoSinks);
        grpOutput.Controls.Add(rdoTags);
        grpOutput.Location = new Point(4, 4);
        grpOutput.Name = StringTable.Get(757348394);
        grpOutput.Size = new Size(364, 320);
        grpOutput.TabIndex = 5;
        grpOutput.TabStop = false;
        grpOutput.Text = StringTable.Get(757345806);
        panelTags.Controls.Add(lvTaggedAccounts);
        panelTags.Controls.Add(btnEditTags);
        panelTags.Controls.Add(tagsControl);
        panelTags.Location = new Point(268, 19);
        panelTags.Name = StringTable.Get(757346046);
        panelTags.Size = new Size(358, 272);
        panelTags.TabIndex = 33;
        panelTags.Visible = false;
        lvTaggedAccounts.AutoSizeLastColumn = true;
        lvTaggedAccounts.Columns.AddRange(new ColumnHeader[1]
        {
            chTaggedAccountName
        });
        lvTaggedAccounts.DoubleClickActivation = false;
        lvTaggedAccounts.ForbidEmptySelection = true;
        lvTaggedAccounts.FullRowSelect = true;
        lvTaggedAccounts.Location = new Point(0, 86);
        lvTaggedAccounts.Name = StringTable.Get(757346030);
        lvTaggedAccounts.Size = new Size(358, 186);
        lvTaggedAccounts.TabIndex = 10;
        lvTaggedAccounts.UseCompatibleStateImageBehavior = false;
        lvTaggedAccounts.View = System.Windows.Forms.View.Details;
        chTaggedAccountName.Text = StringTable.Get(757345995);
        chTaggedAccountName.Width = 352;
        btnEditTags.Location = new Point(280, 57);
        btnEditTags.Name = StringTable.Get(757345974);
        btnEditTags.Size = new Size(75, 23);
        btnEditTags.TabIndex = 2;
        btnEditTags.Text = StringTable.Get(757347799);
        btnEditTags.UseVisualStyleBackColor = true;
        btnEditTags.Click += btnEditTags_Click;
        tagsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        tagsControl.Location = new Point(0, 0);
        tagsControl.Name = StringTable.Get(757345960);
        tagsControl.Size = new Size(358, 51);
        tagsControl.TabIndex = 1;
        panelSinks.Controls.Add(lvSinks);
        panelSinks.Controls.Add(btnRemoveSink);
        panelSinks.Controls.Add(btnEditSink);
        panelSinks.Controls.Add(btnAddSink);
        panelSinks.Location = new Point(0, 42);
        panelSinks.Name = StringTable.Get(757345946);
        panelSinks.Size = new Size(358, 272);
        panelSinks.TabIndex = 36;
        panelSinks.Visible = false;
        lvSinks.AutoSizeLastColumn = true;
        lvSinks.Columns.AddRange(new ColumnHeader[1]
        {
            chSinkName
        });
        lvSinks.DoubleClickActivation = false;
        lvSinks.ForbidEmptySelection = true;
        lvSinks.FullRowSelect = true;
        lvSinks.Location = new Point(3, 3);
        lvSinks.Name = StringTable.Get(757345931);
        lvSinks.Size = new Size(352, 237);
        lvSinks.TabIndex = 6;
        lvSinks.UseCompatibleStateImageBehavior = false;
        lvSinks.View = System.Windows.Forms.View.Details;
        lvSinks.SelectedIndexChanged += lvSinks_SelectedIndexChanged;
        lvSinks.DoubleClick += lvSinks_DoubleClick;
        chSinkName.Text = StringTable.Get(757345995);
        chSinkName.Width = 346;
        btnRemoveSink.Location = new Point(280, 246);
        btnRemoveSink.Name = StringTable.Get(757346150);
        btnRemoveSink.Size = new Size(75, 23);
        btnRemoveSink.TabIndex = 9;
        btnRemoveSink.Text = StringTable.Get(757346131);
        btnRemoveSink.UseVisualStyleBackColor = true;
        btnRemoveSink.Click += delegate
        {
            if (BosMonMessageBox.Show(StringTable.Get(757346716), StringTable.Get(757345883), MessageBoxButtons.YesNoCancel) == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (ListViewItem item in lvSinks.SelectedItems)
                {
                    lvSinks.Items.Remove(item);
                    changed = true;
                }
            }
        };
        btnEditSink.Location = new Point(199, 246);
        btnEditSink.Name = StringTable.Get(757346116);
        btnEditSink.Size = new Size(75, 23);
        btnEditSink.TabIndex = 8;
        btnEditSink.Text = StringTable.Get(757347799);
        btnEditSink.UseVisualStyleBackColor = true;
        btnEditSink.Click += btnEditSink_Click;
        btnAddSink.Location = new Point(118, 246);
        btnAddSink.Name = StringTable.Get(757346098);
        btnAddSink.Size = new Size(75, 23);
        btnAddSink.TabIndex = 7;
        btnAddSink.Text = StringTable.Get(757346111);
        btnAddSink.UseVisualStyleBackColor = true;
        btnAddSink.Click += btnAddSink_Click;
        lblSelectionMode.AutoSize = true;
        lblSelectionMode.Location = new Point(8, 19);
        lblSelectionMode.Name = StringTable.Get(757346067);
        lblSelectionMode.Size = new Size(73, 13);
        lblSelectionMode.TabIndex = 35;
        lblSelectionMode.Text = StringTable.Get(757346048);
        rdoSinks.AutoSize = true;
        rdoSinks.Location = new Point(179, 16);
        rdoSinks.Name = StringTable.Get(757346294);
        rdoSinks.Size = new Size(62, 17);
        rdoSinks.TabIndex = 34;
        rdoSinks.TabStop = true;
        rdoSinks.Text = StringTable.Get(757346278);
        rdoSinks.UseVisualStyleBackColor = true;
        rdoSinks.CheckedChanged += rdoSinks_CheckedChanged;
        rdoTags.AutoSize = true;
        rdoTags.Location = new Point(98, 16);
        rdoTags.Name = StringTable.Get(757346260);
        rdoTags.Size = new Size(69, 17);
        rdoTags.TabIndex = 33;
        rdoTags.TabStop = true;
        rdoTags.Text = StringTable.Get(757346243);
        rdoTags.UseVisualStyleBackColor = true;
        rdoTags.CheckedChanged += rdoTags_CheckedChanged;
        chkEnabled.AutoSize = true;
        chkEnabled.Location = new Point(4, 1);
        chkEnabled.Name = StringTable.Get(757346226);
        chkEnabled.Size = new Size(82, 17);
        chkEnabled.TabIndex = 0;
        chkEnabled.Text = StringTable.Get(757346216);
        chkEnabled.UseVisualStyleBackColor = true;
        chkEnabled.CheckedChanged += delegate
        {
            panelSettings.Enabled = chkEnabled.Checked;
            changed = true;
        };
        panelSettings.Controls.Add(grpActions);
        panelSettings.Controls.Add(grpOutput);
        panelSettings.Enabled = false;
        panelSettings.Location = new Point(1, 20);
        panelSettings.Name = StringTable.Get(757346203);
        panelSettings.Size = new Size(371, 511);
        panelSettings.TabIndex = 1;
        grpActions.Controls.Add(tabActions);
        grpActions.Location = new Point(4, 330);
        grpActions.Name = StringTable.Get(757347615);
        grpActions.Size = new Size(364, 178);
        grpActions.TabIndex = 33;
        grpActions.TabStop = false;
        grpActions.Text = StringTable.Get(757347599);
        tabActions.Controls.Add(tabOutput);
        tabActions.Controls.Add(tabLocation);
        tabActions.Controls.Add(tabResponse);
        tabActions.Dock = DockStyle.Fill;
        tabActions.Location = new Point(3, 16);
        tabActions.Name = StringTable.Get(757346183);
        tabActions.SelectedIndex = 0;
        tabActions.Size = new Size(358, 159);
        tabActions.TabIndex = 0;
        tabOutput.Controls.Add(txtOutputPath);
        tabOutput.Controls.Add(chkSkip);
        tabOutput.Location = new Point(4, 22);
        tabOutput.Name = StringTable.Get(757345401);
        tabOutput.Padding = new System.Windows.Forms.Padding(3);
        tabOutput.Size = new Size(350, 133);
        tabOutput.TabIndex = 0;
        tabOutput.Text = StringTable.Get(757345384);
        tabOutput.UseVisualStyleBackColor = true;
        txtOutputPath.Enabled = false;
        txtOutputPath.Location = new Point(25, 41);
        txtOutputPath.Name = StringTable.Get(757345366);
        txtOutputPath.Size = new Size(319, 20);
        txtOutputPath.TabIndex = 1;
        txtOutputPath.TextChanged += txtOutputPath_TextChanged;
        chkSkip.AutoSize = true;
        chkSkip.Location = new Point(6, 18);
        chkSkip.Name = StringTable.Get(757345330);
        chkSkip.Size = new Size(143, 17);
        chkSkip.TabIndex = 0;
        chkSkip.Text = StringTable.Get(757345304);
        chkSkip.UseVisualStyleBackColor = true;
        chkSkip.CheckedChanged += delegate
        {
            changed = true;
            txtOutputPath.Enabled = chkSkip.Checked;
        };
        tabLocation.Controls.Add(rdoDefaultLocation);
        tabLocation.Controls.Add(txtLocation);
        tabLocation.Controls.Add(rdoAlarmLocation);
        tabLocation.Controls.Add(rdoCustomLocation);
        tabLocation.Location = new Point(4, 22);
        tabLocation.Name = StringTable.Get(757345525);
        tabLocation.Padding = new System.Windows.Forms.Padding(3);
        tabLocation.Size = new Size(350, 133);
        tabLocation.TabIndex = 1;
        tabLocation.Text = StringTable.Get(757345508);
        tabLocation.UseVisualStyleBackColor = true;
        rdoDefaultLocation.AutoSize = true;
        rdoDefaultLocation.Checked = true;
        rdoDefaultLocation.Location = new Point(6, 5);
        rdoDefaultLocation.Name = StringTable.Get(757345490);
        rdoDefaultLocation.Size = new Size(52, 17);
        rdoDefaultLocation.TabIndex = 34;
        rdoDefaultLocation.TabStop = true;
        rdoDefaultLocation.Text = StringTable.Get(757345479);
        rdoDefaultLocation.UseVisualStyleBackColor = true;
        rdoDefaultLocation.CheckedChanged += rdoDefaultLocation_CheckedChanged;
        txtLocation.Enabled = false;
        txtLocation.Location = new Point(6, 72);
        txtLocation.Multiline = true;
        txtLocation.Name = StringTable.Get(757345459);
        txtLocation.Size = new Size(275, 47);
        txtLocation.TabIndex = 31;
        rdoAlarmLocation.AutoSize = true;
        rdoAlarmLocation.Location = new Point(6, 27);
        rdoAlarmLocation.Name = StringTable.Get(757345451);
        rdoAlarmLocation.Size = new Size(114, 17);
        rdoAlarmLocation.TabIndex = 32;
        rdoAlarmLocation.Text = StringTable.Get(757345414);
        rdoAlarmLocation.UseVisualStyleBackColor = true;
        rdoAlarmLocation.CheckedChanged += rdoAlarmLocation_CheckedChanged;
        rdoCustomLocation.AutoSize = true;
        rdoCustomLocation.Location = new Point(6, 49);
        rdoCustomLocation.Name = StringTable.Get(757345661);
        rdoCustomLocation.Size = new Size(92, 17);
        rdoCustomLocation.TabIndex = 33;
        rdoCustomLocation.Text = StringTable.Get(757345621);
        rdoCustomLocation.UseVisualStyleBackColor = true;
        rdoCustomLocation.CheckedChanged += delegate
        {
            changed = true;
            txtLocation.Enabled = true;
        };
        tabResponse.Controls.Add(cmbProfile);
        tabResponse.Controls.Add(chkAlert);
        tabResponse.Location = new Point(4, 22);
        tabResponse.Name = StringTable.Get(757345608);
        tabResponse.Padding = new System.Windows.Forms.Padding(3);
        tabResponse.Size = new Size(350, 133);
        tabResponse.TabIndex = 2;
        tabResponse.Text = StringTable.Get(757345591);
        tabResponse.UseVisualStyleBackColor = true;
        cmbProfile.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbProfile.Enabled = false;
        cmbProfile.FormattingEnabled = true;
        cmbProfile.Location = new Point(6, 29);
        cmbProfile.Name = StringTable.Get(757345579);
        cmbProfile.Size = new Size(160, 21);
        cmbProfile.TabIndex = 34;
        chkAlert.AutoSize = true;
        chkAlert.Location = new Point(6, 6);
        chkAlert.Name = StringTable.Get(757345542);
        chkAlert.Size = new Size(201, 17);
        chkAlert.TabIndex = 33;
        chkAlert.Text = StringTable.Get(757345789);
        chkAlert.UseVisualStyleBackColor = true;
        chkAlert.CheckedChanged += delegate
        {
            changed = true;
            cmbProfile.Enabled = chkAlert.Checked;
        };
        txtNotifyTitle.Location = new Point(498, 82);
        txtNotifyTitle.Name = StringTable.Get(757345734);
        txtNotifyTitle.Size = new Size(100, 20);
        txtNotifyTitle.TabIndex = 16;
        txtNotifyTitle.TextChanged += Field_TextChanged;
        txtSectionName.Location = new Point(498, 43);
        txtSectionName.Name = StringTable.Get(757345719);
        txtSectionName.Size = new Size(100, 20);
        txtSectionName.TabIndex = 17;
        txtSectionName.TextChanged += Field_TextChanged;
        txtCustomText.Location = new Point(498, 130);
        txtCustomText.Name = StringTable.Get(757345703);
        txtCustomText.Size = new Size(100, 20);
        txtCustomText.TabIndex = 18;
        txtCustomText.TextChanged += Field_TextChanged;
        lblSectionName.AutoSize = true;
        lblSectionName.Location = new Point(501, 24);
        lblSectionName.Name = StringTable.Get(757348628);
        lblSectionName.Size = new Size(32, 13);
        lblSectionName.TabIndex = 19;
        lblSectionName.Text = StringTable.Get(757345691);
        lblNotifyTitle.AutoSize = true;
        lblNotifyTitle.Location = new Point(501, 66);
        lblNotifyTitle.Name = StringTable.Get(757346511);
        lblNotifyTitle.Size = new Size(44, 13);
        lblNotifyTitle.TabIndex = 20;
        lblNotifyTitle.Text = StringTable.Get(757345671);
        lblCustomText.AutoSize = true;
        lblCustomText.Location = new Point(501, 114);
        lblCustomText.Name = StringTable.Get(757348358);
        lblCustomText.Size = new Size(50, 13);
        lblCustomText.TabIndex = 21;
        lblCustomText.Text = StringTable.Get(757344884);
        lblExtraNotes.AutoSize = true;
        lblExtraNotes.Location = new Point(501, 153);
        lblExtraNotes.Name = StringTable.Get(757348715);
        lblExtraNotes.Size = new Size(55, 13);
        lblExtraNotes.TabIndex = 23;
        lblExtraNotes.Text = StringTable.Get(757344867);
        txtExtraNotes.Location = new Point(498, 169);
        txtExtraNotes.Name = StringTable.Get(757344850);
        txtExtraNotes.Size = new Size(100, 20);
        txtExtraNotes.TabIndex = 22;
        txtExtraNotes.TextChanged += Field_TextChanged;
        lblDescription.AutoSize = true;
        lblDescription.Location = new Point(501, 192);
        lblDescription.Name = StringTable.Get(757347696);
        lblDescription.Size = new Size(60, 13);
        lblDescription.TabIndex = 25;
        lblDescription.Text = StringTable.Get(757344837);
        txtDescription.Location = new Point(498, 208);
        txtDescription.Name = StringTable.Get(757344823);
        txtDescription.Size = new Size(100, 20);
        txtDescription.TabIndex = 24;
        txtDescription.TextChanged += Field_TextChanged;
        lblSizeMarker.AutoSize = true;
        lblSizeMarker.Location = new Point(376, 569);
        lblSizeMarker.Name = StringTable.Get(757344813);
        lblSizeMarker.Size = new Size(39, 13);
        lblSizeMarker.TabIndex = 31;
        lblSizeMarker.Text = StringTable.Get(757344813);
        lblSizeMarker.Visible = false;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = btnCancel;
        ClientSize = new Size(378, 564);
        Controls.Add(lblSizeMarker);
        Controls.Add(lblDescription);
        Controls.Add(txtDescription);
        Controls.Add(lblExtraNotes);
        Controls.Add(txtExtraNotes);
        Controls.Add(lblCustomText);
        Controls.Add(lblNotifyTitle);
        Controls.Add(lblSectionName);
        Controls.Add(txtCustomText);
        Controls.Add(txtSectionName);
        Controls.Add(txtNotifyTitle);
        Controls.Add(panelSettings);
        Controls.Add(btnCancel);
        Controls.Add(btnOk);
        Controls.Add(chkEnabled);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        KeyPreview = true;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable.Get(757344795);
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = StringTable.Get(757345019);
        Load += delegate
        {
            tabActions.Controls.Remove(tabOutput);
            FillSinkList();
            LoadAccountTags();
            chkEnabled.Checked = settings.Enabled;
            txtSectionName.Text = settings.GetSectionName();
            txtDescription.Text = settings.Description;
            txtExtraNotes.Text = settings.GetExtraNotes();
            txtNotifyTitle.Text = settings.GetNotifyTitle();
            txtCustomText.Text = settings.GetCustomText();
            if (settings.GetLocation() != null)
            {
                txtLocation.Text = settings.GetLocation().ToString(StringTable.Get(757346809));
            }
            switch (settings.GetActionMode())
            {
            case TagActionSettings.SendMode.CustomLocation:
                rdoCustomLocation.Checked = true;
                break;
            case TagActionSettings.SendMode.AlarmLocation:
                rdoAlarmLocation.Checked = true;
                break;
            case TagActionSettings.SendMode.Default:
                rdoDefaultLocation.Checked = true;
                break;
            }
            if (settings.GetSelectionMode() == TagActionSettings.SelectionMode.Accounts)
            {
                rdoSinks.Checked = true;
            }
            else
            {
                rdoTags.Checked = true;
            }
            FillResponseProfiles(cmbProfile, settings.GetRepeatCount());
            chkAlert.Checked = settings.GetAlertFlag();
            txtOutputPath.Text = settings.GetOutputPath();
            chkSkip.Checked = settings.GetSkipFlag();
            changed = false;
        };
        KeyDown += MonitorSettingsDialog_KeyDown;
        grpOutput.ResumeLayout(performLayout: false);
        grpOutput.PerformLayout();
        panelTags.ResumeLayout(performLayout: false);
        panelSinks.ResumeLayout(performLayout: false);
        panelSettings.ResumeLayout(performLayout: false);
        grpActions.ResumeLayout(performLayout: false);
        tabActions.ResumeLayout(performLayout: false);
        tabOutput.ResumeLayout(performLayout: false);
        tabOutput.PerformLayout();
        tabLocation.ResumeLayout(performLayout: false);
        tabLocation.PerformLayout();
        tabResponse.ResumeLayout(performLayout: false);
        tabResponse.PerformLayout();
        ResumeLayout(performLayout: false);
        PerformLayout();
    }

    private sealed partial class AccountFilterState
    {
        /// <summary>
        /// The selected tags that accounts are matched against.
        /// </summary>
        public IAccountTag[] Tags;

        /// <summary>
        /// A lazily created predicate, built from MatchesTags.
        /// </summary>
        public Func<IAccountSettings, bool> Filter;
    }
}
