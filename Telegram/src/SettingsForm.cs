/*
 * Shows a modal dialog that edits a TelegramActionSettings object in place. The Load handler wired
 * in InitializeComponent copies the settings into the controls. The OK handler validates the input
 * and writes the settings back only when isModified is set. Recipients come from one of two modes,
 * chosen by radio buttons: manual checking of accounts and chat sessions in the filter list
 * (_panel2), or tag-based selection (_panel1), where the chosen tags decide which accounts appear
 * in _bosMonListView. The isModified flag is shared: nearly every change handler sets it, and Load
 * clears it once the controls hold the stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon;

using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;

using ResponseManager;

using Telegram.Bot.Types.Enums;

using TelegramBot;
using Prefs = TelegramBot.Prefs;

internal sealed partial class SettingsForm : System.Windows.Forms.Form {
    /// <summary>
    /// Load clears this after filling the controls, because setting them fires the same change
    /// handlers a user edit would. The OK button writes the settings back only while it is true.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// Holds the settings object that Load reads and OK writes; the constructor rejects null, so it
    /// is never null.
    /// </summary>
    private readonly TelegramActionSettings updater;
    /// <summary>
    /// Holds the current tag selection shown in _tagsControl1. Its Items decide which accounts fill
    /// the tag-mode list, and OK saves them through SetAccountTags.
    /// </summary>
    private readonly TagsControlConnector<AccountTag> settingsTagsConnectorHelper;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button _button1;
    private System.Windows.Forms.Button _button2;
    private GroupBox _groupBox1;
    private Label _label1;
    private TextBox _textBox1;
    private GroupBox _groupBox2;
    private HelpPictureBox _helpPictureBox1;
    private ToolTip _toolTip1;
    private CheckBox _checkBox1;
    private CheckBox _checkBox2;
    private ComboBox _comboBox1;
    private Panel _panel1;
    private Panel _panel2;
    private Label _label2;
    private RadioButton _radioButton1;
    private RadioButton _radioButton2;
    private System.Windows.Forms.Button _button3;
    private TagsControl _tagsControl1;
    private ComboBox _comboBox2;
    private Label _label3;
    private BosMonSectionCheckBox _bosMonSectionCheckBox;
    private BosMonFilterListControl _bosMonFilterListControl;
    private ColumnHeader _columnHeader1;
    private BosMonListView _bosMonListView;
    private ColumnHeader _columnHeader2;
    /// <summary>
    /// Groups for the manual filter list; the constructor adds them to _bosMonFilterListControl
    /// once InitializeComponent has created it.
    /// </summary>
    private readonly System.Windows.Forms.ListViewGroup _accounts = new System.Windows.Forms.ListViewGroup(BosMon.Resources.TelegramBot_BosMonSection_Accounts, System.Windows.Forms.HorizontalAlignment.Left);
    private readonly System.Windows.Forms.ListViewGroup _chatRooms = new System.Windows.Forms.ListViewGroup(BosMon.Resources.TelegramBot_BosMonSection_ChatRooms, System.Windows.Forms.HorizontalAlignment.Left);
    /// <summary>
    /// The null check runs before InitializeComponent, and the groups and tag connector are set up
    /// after it, because those controls exist only once it has run.
    /// </summary>
    public SettingsForm(TelegramActionSettings settings) {
        this.updater = settings ?? throw new BosMonArgumentNullException(nameof(settings));
        InitializeComponent();
        this._bosMonFilterListControl.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
                                                                                                   this._accounts,
                                                                                                   this._chatRooms
                                                                                               });
        // InitializeComponent adds _panel1 to the form at a point outside the 394-pixel-wide
        // client area. Moving it into _panel2's parent, at the same location and size, stacks the
        // two panels so the radio buttons can swap which one is visible.
        this._panel1.Parent = this._panel2.Parent;
        this._panel1.Location = this._panel2.Location;
        this._panel1.Size = this._panel2.Size;
        this.settingsTagsConnectorHelper = new TagsControlConnector<AccountTag>(this._tagsControl1);
        this.settingsTagsConnectorHelper.TagsAdded += this.SettingsTagsConnectorHelper_Updated;
        this.settingsTagsConnectorHelper.TagsRemoved += this.SettingsTagsConnectorHelper_Updated;
    }
    /// <summary>
    /// Runs when tags are added to or removed from the tag control. It rebuilds the tagged-account
    /// rows to match and marks the dialog as modified.
    /// </summary>
    private void SettingsTagsConnectorHelper_Updated(object sender, TagsControlEventArgs<AccountTag> e) {
        this.InitializeMultipleAccounts();
        this.isModified = true;
    }
    /// <summary>
    /// Account rows get "Description (address)", taking the address from account.Addresses under
    /// the interval of the first configuration item; chat rows get the chat title.
    /// InitializeChatRoomItems calls this only with ChatContext tags, so only the chat branch runs
    /// there.
    /// </summary>
    private void InitializeAccount(System.Windows.Forms.ListViewItem item) {
        if (item.Tag is IDeviceAccountSettings account) {
            // Indexes the first configuration item, so at least one must exist when an account row
            // is labelled.
            string address = account.Addresses[TelegramBotIntegration.GetInstance().Configuration.GetItems()[0].GetInterval()];
            item.Text = account.Description + @" (" + address + @")";
        } else {
            if (item.Tag is ChatContext chatRoom) {
                item.Text = chatRoom.GetChatTitle();
            }
        }
    }
    /// <summary>
    /// Two-column form used for tagged accounts: it makes sure a second subitem exists, then puts
    /// the description in the first subitem and the address in the second.
    /// </summary>
    private void InitializeAccount(ListViewItem item, IDeviceAccountSettings account) {
        IAccessManager accessManager = AccessManager.GetInstance();
        if (item.SubItems.Count < 2) {
            item.SubItems.Add(string.Empty);
        }
        item.SubItems[0].Text = account.Description;
        item.SubItems[1].Text = account.Addresses[TelegramBotIntegration.GetInstance().Configuration.GetItems()[0].GetInterval()];
    }
    /// <summary>
    /// Builds the manual filter list: one row per device account, then one per chat session. A row
    /// starts checked when its id appears among the saved recipients of the matching type. With no
    /// saved recipients (null), nothing is checked.
    /// </summary>
    private void InitializeFilterData() {
        IEnumerable<ListViewItem> accountItems = Enumerable.Empty<ListViewItem>();
        {
            RecipientConfiguration[] tags = this.updater.GetAccounts();
            IEnumerable<int> safeTags = (tags == null) ? null : tags.Where(t => t.GetRecipientType() == Prefs.RECIPIENT_TYPE.UserId).Select(t => t.GetAccountSettings().Id);
            accountItems = AccessManager.GetInstance().Accounts.Get<IDeviceAccountSettings>().Select(account => {
                                                                                                         ListViewItem item = new ListViewItem();
                                                                                                         // An active account that has the extension shows
                                                                                                         // just its description; otherwise a suffix is added.
                                                                                                         // Example: an account described as "Pump" that is
                                                                                                         // inactive shows as "Pump [Disconnected]".
                                                                                                         item.Text = account.IsActive && account.Extensions.Get(ResourceStrings2.GetString(694523756)) != null ? account.Description ?? string.Empty : account.Description + @" [Disconnected]";
                                                                                                         item.Checked = safeTags != null && safeTags.Contains(account.Id);
                                                                                                         item.Tag = account;
                                                                                                         item.Group = this._accounts;
                                                                                                         return item;
                                                                                                     });
        }
        IEnumerable<ListViewItem> chatItems = Enumerable.Empty<ListViewItem>();
        {
            RecipientConfiguration[] tags = this.updater.GetAccounts();
            IEnumerable<long> safeTags = (tags == null) ? null : tags.Where(t => t.GetRecipientType() == Prefs.RECIPIENT_TYPE.GroupId).Select(t => t.GetChatId());
            // If the integration, the monitor or the session map is null, this yields null and
            // replaces the empty default; the Concat below turns null back into an empty sequence.
            chatItems = TelegramBotIntegration.GetInstance()?.GetMonitor()?.GetChatSessions()?.Values.Select(chatRoom => {
                                                                                                              ListViewItem item = new ListViewItem();
                                                                                                              item.Text = chatRoom.GetChatTitle() ?? string.Empty;
                                                                                                              item.Checked = safeTags != null && safeTags.Contains(chatRoom.GetChatId());
                                                                                                              item.Tag = chatRoom;
                                                                                                              item.Group = this._chatRooms;
                                                                                                              return item;
                                                                                                          });
        }
        // ToArray runs the deferred Select lambdas here, so the checked states are computed from
        // the settings as they stand at this point. Account rows come first, then chat rows.
        this._bosMonFilterListControl.Items = accountItems.Concat(chatItems ?? Enumerable.Empty<ListViewItem>()).ToArray();
    }
    /// <summary>
    /// Only checked rows become recipients. An empty list stores null, while a list with nothing
    /// checked stores an empty array.
    /// </summary>
    private void UpdateTagsFromFilterData() {
        if (this._bosMonFilterListControl.Items.Count > 0) {
            IEnumerable<RecipientConfiguration> enumerableOf = from ListViewItem item in this._bosMonFilterListControl.Items
                                                               where item.Checked
                                                               select CreateRecipient(item);
            this.updater.SetAccounts(enumerableOf.ToArray());
        } else {
            this.updater.SetAccounts(null);
        }
    }
    /// <summary>
    /// Maps a row's Tag to a recipient: an account gives a UserId recipient carrying the account
    /// Id, and a chat session gives a GroupId recipient carrying the chat id. Any other Tag gives
    /// null.
    /// </summary>
    private static RecipientConfiguration CreateRecipient(ListViewItem item) {
        if (item.Tag is IDeviceAccountSettings account) {
            RecipientConfiguration recipient = new RecipientConfiguration();
            recipient.SetChatId(account.Id);
            recipient.SetRecipientType(Prefs.RECIPIENT_TYPE.UserId);
            return recipient;
        }
        if (item.Tag is ChatContext chatRoom) {
            RecipientConfiguration recipient = new RecipientConfiguration();
            recipient.SetChatId(chatRoom.GetChatId());
            recipient.SetRecipientType(Prefs.RECIPIENT_TYPE.GroupId);
            return recipient;
        }
        return null;
    }
    /// <summary>
    /// Rebuilds only the chat-room group of the tag-mode list view, checking each session whose
    /// chat id is saved as a GroupId recipient. The group is looked up by the key name assigned in
    /// InitializeComponent.
    /// </summary>
    private void InitializeChatRoomItems() {
        using (this._bosMonListView.BeginEndUpdateHelper()) {
            // Snapshots the group's items first, because removing them from the list view while
            // enumerating the group's own collection would change that collection mid-loop.
            foreach (ListViewItem item in (from ListViewItem item in this._bosMonListView.Groups[BosMon.Resources.TelegramBot_BosMonSection_ListViewChatRoomListViewGroupKey].Items
                                           select item).ToArray()) {
                this._bosMonListView.Items.Remove(item);
            }
            IEnumerable<ChatContext> chatRooms = TelegramBotIntegration.GetInstance()?.GetMonitor()?.GetChatSessions()?.Values;
            RecipientConfiguration[] safety = this.updater.GetAccounts();
            long[] safeTags = (safety == null) ? null : safety.Where(tag => tag.GetRecipientType() == Prefs.RECIPIENT_TYPE.GroupId).Select(tag => tag.GetChatId()).ToArray();
            if (chatRooms != null) {
                foreach (ChatContext chatRoom in chatRooms) {
                    // Starts with two empty subitems; InitializeAccount then sets the text to the
                    // chat title.
                    ListViewItem item = new ListViewItem(new[] {
                                                                   string.Empty,
                                                                   string.Empty
                                                               }) {
                                                                      Tag = chatRoom,
                                                                      Checked = safeTags != null && safeTags.Contains(chatRoom.GetChatId())
                                                                  };
                    item.Group = this._bosMonListView.Groups[BosMon.Resources.TelegramBot_BosMonSection_ListViewChatRoomListViewGroupKey];
                    this.InitializeAccount(item);
                    this._bosMonListView.Items.Add(item);
                }
            }
        }
    }
    /// <summary>
    /// Loads the saved tags into the connector, then rebuilds the tagged-account rows from them.
    /// </summary>
    private void InitializeMultipleAccountsTagsFromSettings() {
        this.settingsTagsConnectorHelper.Items = this.updater.GetAccountTags();
        this.InitializeMultipleAccounts();
    }
    /// <summary>
    /// Used as the filter in InitializeMultipleAccounts: an account is listed when
    /// ArrayEx.Intersect of the selected tags and the account's tags returns true.
    /// </summary>
    private static bool IsAccountTagged(IDeviceAccountSettings account, AccountTag[] tags) {
        return BosMon.Utils.ArrayEx.Intersect(tags, account.Tags);
    }
    /// <summary>
    /// Clears and refills the account group. With null or no tags the group stays empty. Rows are
    /// added checked, and the ItemCheck handler keeps account rows checked, so here they only show
    /// who the tags reach; chat rows stay toggleable.
    /// </summary>
    private void InitializeMultipleAccounts() {
        IAccessManager accessManager = AccessManager.GetInstance();
        AccountTag[] tags = this.settingsTagsConnectorHelper.Items;
        using (this._bosMonListView.BeginEndUpdateHelper()) {
            foreach (ListViewItem item in (from ListViewItem item in this._bosMonListView.Groups[BosMon.Resources.TelegramBot_BosMonSection_ListViewAccountListViewGroupKey].Items
                                           select item).ToArray()) {
                this._bosMonListView.Items.Remove(item);
            }
            if (tags != null && tags.Length != 0) {
                foreach (IDeviceAccountSettings account in accessManager.Accounts.Get<IDeviceAccountSettings>().Where(settings => IsAccountTagged(settings, tags))) {
                    ListViewItem item = new ListViewItem(new[] {
                                                                   string.Empty,
                                                                   string.Empty
                                                               }) {
                                                                      Checked = true,
                                                                      Tag = account
                                                                  };
                    item.Group = this._bosMonListView.Groups[BosMon.Resources.TelegramBot_BosMonSection_ListViewAccountListViewGroupKey];
                    this.InitializeAccount(item, account);
                    this._bosMonListView.Items.Add(item);
                }
            }
        }
    }
    /// <summary>
    /// Lists every response profile and selects the one whose Id equals initialId. OK stores -1
    /// when nothing is selected, so a stored -1 matches no profile and leaves the selection empty.
    /// If several profiles share the Id, the last one wins, because safeState is overwritten.
    /// </summary>
    private void Initialize15MinBatchSettings(ComboBox comboBox, int initialId) {
        int safeState = -1;
        using (new SuspendResumeLayoutHelper(comboBox, false)) {
            comboBox.Items.Clear();
            foreach (IResponseProfile initialResponseProfile in ResponseManagementPlugin.GetInstance().ResponseProfiles) {
                if (initialResponseProfile.Id == initialId) {
                    safeState = comboBox.Items.Add(initialResponseProfile);
                } else {
                    comboBox.Items.Add(initialResponseProfile);
                }
            }
            if (safeState >= 0) {
                comboBox.SelectedIndex = safeState;
            }
        }
    }
    /// <summary>
    /// The indexes follow the order the items are added to _comboBox2: none, Markdown, MarkdownV2,
    /// Html. Any other parse mode falls back to index 0.
    /// </summary>
    private void InitializeParseMode(ComboBox comboBox, ParseMode parseMode) {
        switch (parseMode) {
            case ParseMode.Markdown:
                comboBox.SelectedIndex = 1;
                break;
            case ParseMode.MarkdownV2:
                comboBox.SelectedIndex = 2;
                break;
            case ParseMode.Html:
                comboBox.SelectedIndex = 3;
                break;
            default:
                comboBox.SelectedIndex = 0;
                break;
        }
    }
    /// <summary>
    /// Inverse of InitializeParseMode. An index of -1 (no selection) or anything above 3 throws.
    /// </summary>
    private ParseMode GetParseMode(ComboBox comboBox) {
        if (comboBox.SelectedIndex == 0) {
            return ParseMode.None;
        }
        if (comboBox.SelectedIndex == 1) {
            return ParseMode.Markdown;
        }
        if (comboBox.SelectedIndex == 2) {
            return ParseMode.MarkdownV2;
        }
        if (comboBox.SelectedIndex == 3) {
            return ParseMode.Html;
        }
        throw new BosMonIllegalStateException(string.Format("Unknown option for P1 parse mode {0}", comboBox.SelectedIndex));
    }
    /// <summary>
    /// Returns false to keep the dialog open. A missing manual selection or missing tags triggers a
    /// Yes/No/Cancel warning, and only No lets saving continue. After that, _checkBox1 checked with
    /// no profile chosen shows an error and blocks saving.
    /// </summary>
    private bool VerifyUserInputFieldReferringToTagSelection() {
        bool noFilterSelection = this._radioButton1.Checked && !this._bosMonFilterListControl.Items.Where(item => item.Checked).Any();
        bool noTagSelection = this._radioButton2.Checked && this._tagsControl1.Items.Count == 0;
        if (noFilterSelection || noTagSelection) {
            if (BosMon.Gui.BosMonMessageBox.Show(BosMon.Resources.TelegramBot_ErrorMessage_IncompleteTargetsDefinition, BosMon.Resources.Misc_Caption_Warning, MessageBoxButtons.YesNoCancel) != System.Windows.Forms.DialogResult.No) {
                return false;
            }
        }
        if (this._checkBox1.Checked && this._comboBox1.SelectedIndex < 0) {
            BosMon.Gui.BosMonMessageBox.Show(BosMon.Resources.TelegramBot_ErrorMessage_15MinBatchConfigIncomplete, BosMon.Resources.TelegramBot_ErrorMessage_IncompleteCaption);
            return false;
        }
        return true;
    }
    private void UpdateTagsFromUserSelections() {
    }
    /// <summary>
    /// Closes with Cancel without touching the settings.
    /// </summary>
    private void CancelButton_Click(object sender, System.EventArgs e) {
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Close();
    }
    /// <summary>
    /// Shows the text box's help tooltip on demand for 15000 ms, that is 15 seconds.
    /// </summary>
    private void MarkdownHelperClicked(object sender, System.EventArgs e) {
        this._toolTip1.Show(this._toolTip1.GetToolTip(this._textBox1), this._textBox1, 15000);
    }
    private void OnModified(object sender, System.EventArgs e) {
        this.isModified = true;
    }
    /// <summary>
    /// Setting _checkBox1 in Load fires this too, so _comboBox1's enabled state follows the stored
    /// value.
    /// </summary>
    private void OnUseArchivingChanged(object sender, System.EventArgs e) {
        this.isModified = true;
        this._comboBox1.Enabled = this._checkBox1.Checked;
    }
    /// <summary>
    /// CheckedChanged fires on both the button being checked and the one being unchecked, so a
    /// switch runs both this handler and OnGroupBox5Enabled. For example, checking _radioButton2
    /// shows _panel1 and hides _panel2.
    /// </summary>
    private void OnGroupBox6Enabled(object sender, System.EventArgs e) {
        this._panel1.Visible = this._radioButton2.Checked;
        this.isModified = true;
    }
    private void OnGroupBox5Enabled(object sender, System.EventArgs e) {
        this._panel2.Visible = this._radioButton1.Checked;
        this.isModified = true;
    }
    /// <summary>
    /// Edits the tags in a separate dialog starting from the current selection; Cancel leaves the
    /// selection unchanged.
    /// </summary>
    private void MultipleToolControlSelectionRequested(object sender, System.EventArgs e) {
        EditTagsDlg dialog = new EditTagsDlg() {
                                                   Tags = this.settingsTagsConnectorHelper.Items
                                               };
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
            this.settingsTagsConnectorHelper.Items = dialog.Tags;
        }
    }
    private void OnComboBox2IndexChanged(object sender, System.EventArgs e) {
        this.isModified = true;
    }
    private void OnSectionCheckBoxCheckedChanged(object sender, System.EventArgs e) {
        this.isModified = true;
    }
    /// <summary>
    /// Disposes the component container, which owns the tooltip, before the base form is disposed.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Creates and lays out the controls and wires the main handlers. OK validates, then, if
    /// anything changed, stores the recipients, tags, profile Id (or -1), text, enabled flag,
    /// checkbox values, selection mode (Tags when _radioButton2 is checked, otherwise Manual) and
    /// parse mode, and closes with OK either way. Load fills the lists and then the controls, and
    /// clears isModified. Without a user license it offers the online shop and then closes the form
    /// whatever the user chose. Account rows in the tag list cannot be unchecked.
    /// </summary>
    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.ListViewGroup _bosMonListViewAccountGroup = new System.Windows.Forms.ListViewGroup(BosMon.Resources.TelegramBot_BosMonSection_ListViewAccountListViewGroupHeader, System.Windows.Forms.HorizontalAlignment.Left);
        System.Windows.Forms.ListViewGroup _bosMonListViewChatRoomGroup = new System.Windows.Forms.ListViewGroup(BosMon.Resources.TelegramBot_BosMonSection_ListViewChatRoomListViewGroupHeader, System.Windows.Forms.HorizontalAlignment.Left);
        this._button1 = new System.Windows.Forms.Button();
        this._button2 = new System.Windows.Forms.Button();
        this._panel1 = new System.Windows.Forms.Panel();
        this._bosMonListView = new BosMonListView();
        this._columnHeader2 = new System.Windows.Forms.ColumnHeader();
        this._button3 = new System.Windows.Forms.Button();
        this._tagsControl1 = new TagsControl();
        this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this._textBox1 = new System.Windows.Forms.TextBox();
        this._bosMonSectionCheckBox = new BosMonSectionCheckBox();
        this._groupBox2 = new System.Windows.Forms.GroupBox();
        this._comboBox2 = new System.Windows.Forms.ComboBox();
        this._label3 = new System.Windows.Forms.Label();
        this._comboBox1 = new System.Windows.Forms.ComboBox();
        this._checkBox1 = new System.Windows.Forms.CheckBox();
        this._checkBox2 = new System.Windows.Forms.CheckBox();
        this._helpPictureBox1 = new BosMon.Gui.HelpPictureBox();
        this._label1 = new System.Windows.Forms.Label();
        this._groupBox1 = new System.Windows.Forms.GroupBox();
        this._label2 = new System.Windows.Forms.Label();
        this._panel2 = new System.Windows.Forms.Panel();
        this._bosMonFilterListControl = new BosMonFilterListControl();
        this._columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this._radioButton1 = new System.Windows.Forms.RadioButton();
        this._radioButton2 = new System.Windows.Forms.RadioButton();
        this._panel1.SuspendLayout();
        this._bosMonSectionCheckBox.ContentsPanel.SuspendLayout();
        this._bosMonSectionCheckBox.SuspendLayout();
        this._groupBox2.SuspendLayout();
        this._groupBox1.SuspendLayout();
        this._panel2.SuspendLayout();
        this.SuspendLayout();
        this._button1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this._button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._button1.Location = new System.Drawing.Point(313, 556);
        this._button1.Name = "_button1";
        this._button1.Size = new System.Drawing.Size(75, 23);
        this._button1.TabIndex = 16;
        this._button1.Text = BosMon.Resources.Misc_Action_Cancel;
        this._button1.UseVisualStyleBackColor = true;
        this._button1.Click += this.CancelButton_Click;
        this._button2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this._button2.Location = new System.Drawing.Point(232, 556);
        this._button2.Name = "_button2";
        this._button2.Size = new System.Drawing.Size(75, 23);
        this._button2.TabIndex = 15;
        this._button2.Text = BosMon.Resources.Misc_Action_Ok;
        this._button2.UseVisualStyleBackColor = true;
        this._button2.Click += ((s, e) => {
                                    if (!this.VerifyUserInputFieldReferringToTagSelection()) {
                                        return;
                                    }
                                    if (this.isModified) {
                                        if (this._radioButton1.Checked) {
                                            this.UpdateTagsFromFilterData();
                                        } else if (this._radioButton2.Checked) {
                                            this.UpdateTagsFromUserSelections();
                                        }
                                        this.updater.SetAccountTags(this.settingsTagsConnectorHelper.Items);
                                        this.updater.SetMaxCount(this._comboBox1.SelectedItem == null ? -1 : ((IResponseProfile) this._comboBox1.SelectedItem).Id);
                                        this.updater.SetMessageText(this._textBox1.Text);
                                        this.updater.Enabled = this._bosMonSectionCheckBox.Checked;
                                        this.updater.SetNotifyAdmins(this._checkBox1.Checked);
                                        this.updater.SetNotifyOwner(this._checkBox2.Checked);
                                        this.updater.SetSelectionMode(this._radioButton2.Checked ? TelegramActionSettings.SelectionMode.Tags : TelegramActionSettings.SelectionMode.Manual);
                                        this.updater.SetParseMode(this.GetParseMode(this._comboBox2));
                                        this.isModified = false;
                                    }
                                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                                    this.Close();
                                });
        this._panel1.Controls.Add(this._bosMonListView);
        this._panel1.Controls.Add(this._button3);
        this._panel1.Controls.Add(this._tagsControl1);
        this._panel1.Location = new System.Drawing.Point(423, 68);
        this._panel1.Name = "_panel1";
        this._panel1.Size = new System.Drawing.Size(301, 232);
        this._panel1.TabIndex = 23;
        this._panel1.Visible = false;
        this._bosMonListView.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
        this._bosMonListView.AutoSizeLastColumn = true;
        this._bosMonListView.CheckBoxes = true;
        this._bosMonListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                         this._columnHeader2
                                                                                     });
        this._bosMonListView.DoubleClickActivation = false;
        this._bosMonListView.FullRowSelect = true;
        _bosMonListViewAccountGroup.Header = BosMon.Resources.TelegramBot_BosMonSection_ListViewAccountListViewGroupHeader;
        _bosMonListViewAccountGroup.Name = BosMon.Resources.TelegramBot_BosMonSection_ListViewAccountListViewGroupKey;
        _bosMonListViewChatRoomGroup.Header = BosMon.Resources.TelegramBot_BosMonSection_ListViewChatRoomListViewGroupHeader;
        _bosMonListViewChatRoomGroup.Name = BosMon.Resources.TelegramBot_BosMonSection_ListViewChatRoomListViewGroupKey;
        this._bosMonListView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
                                                                                          _bosMonListViewAccountGroup,
                                                                                          _bosMonListViewChatRoomGroup
                                                                                      });
        this._bosMonListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this._bosMonListView.HideSelection = false;
        this._bosMonListView.Location = new System.Drawing.Point(4, 91);
        this._bosMonListView.Name = "accountsListView";
        this._bosMonListView.Size = new System.Drawing.Size(294, 138);
        this._bosMonListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this._bosMonListView.TabIndex = 4;
        this._bosMonListView.UseCompatibleStateImageBehavior = false;
        this._bosMonListView.View = System.Windows.Forms.View.Details;
        this._bosMonListView.ItemCheck += ((s, e) => {
                                               if (this._bosMonListView.Items[e.Index].Tag is IDeviceAccountSettings) {
                                                   e.NewValue = System.Windows.Forms.CheckState.Checked;
                                               }
                                           });
        this._columnHeader2.Width = 288;
        this._button3.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        this._button3.Location = new System.Drawing.Point(223, 60);
        this._button3.Name = "_button3";
        this._button3.Size = new System.Drawing.Size(75, 23);
        this._button3.TabIndex = 3;
        this._button3.Text = BosMon.Resources.TelegramBot_Misc_Action_AccountSelection;
        this._button3.UseVisualStyleBackColor = true;
        this._button3.Click += new System.EventHandler(this.MultipleToolControlSelectionRequested);
        this._tagsControl1.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
        this._tagsControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._tagsControl1.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
        this._tagsControl1.Location = new System.Drawing.Point(0, 3);
        this._tagsControl1.Name = "_tagsControl1";
        this._tagsControl1.Size = new System.Drawing.Size(298, 51);
        this._tagsControl1.TabIndex = 2;
        this._textBox1.Location = new System.Drawing.Point(6, 32);
        this._textBox1.Multiline = true;
        this._textBox1.Name = "_textBox1";
        this._textBox1.Size = new System.Drawing.Size(363, 74);
        this._textBox1.TabIndex = 19;
        this._toolTip1.SetToolTip(this._textBox1, BosMon.Resources.TelegramBot_BosMonSection_SignatureInputHelpText);
        this._textBox1.TextChanged += ((s, e) => {
                                           this.isModified = true;
                                       });
        this._bosMonSectionCheckBox.BackColor = System.Drawing.SystemColors.Window;
        this._bosMonSectionCheckBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._bosMonSectionCheckBox.Checked = false;
        this._bosMonSectionCheckBox.ContentsPanel.Controls.Add(this._groupBox2);
        this._bosMonSectionCheckBox.ContentsPanel.Controls.Add(this._groupBox1);
        this._bosMonSectionCheckBox.ContentsPanel.Dock = DockStyle.Fill;
        this._bosMonSectionCheckBox.ContentsPanel.Enabled = true;
        this._bosMonSectionCheckBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this._bosMonSectionCheckBox.ContentsPanel.Name = "ContentsPanel";
        this._bosMonSectionCheckBox.ContentsPanel.Size = new System.Drawing.Size(383, 513);
        this._bosMonSectionCheckBox.ContentsPanel.TabIndex = 3;
        this._bosMonSectionCheckBox.ContentsPanel.Visible = true;
        this._bosMonSectionCheckBox.Location = new System.Drawing.Point(3, 3);
        this._bosMonSectionCheckBox.Name = "_bosMonSectionCheckBox";
        this._bosMonSectionCheckBox.Size = new System.Drawing.Size(385, 543);
        this._bosMonSectionCheckBox.TabIndex = 19;
        this._bosMonSectionCheckBox.Title = BosMon.Resources.ESD_MainForm_Misc_Label_GeneralSectionSettings;
        this._bosMonSectionCheckBox.CheckedChanged += this.OnSectionCheckBoxCheckedChanged;
        this._groupBox2.Controls.Add(this._comboBox2);
        this._groupBox2.Controls.Add(this._label3);
        this._groupBox2.Controls.Add(this._comboBox1);
        this._groupBox2.Controls.Add(this._checkBox1);
        this._groupBox2.Controls.Add(this._checkBox2);
        this._groupBox2.Controls.Add(this._helpPictureBox1);
        this._groupBox2.Controls.Add(this._label1);
        this._groupBox2.Controls.Add(this._textBox1);
        this._groupBox2.Location = new System.Drawing.Point(5, 285);
        this._groupBox2.Name = "_groupBox2";
        this._groupBox2.Size = new System.Drawing.Size(375, 226);
        this._groupBox2.TabIndex = 21;
        this._groupBox2.TabStop = false;
        this._groupBox2.Text = BosMon.Resources.TelegramBot_BosMonSection_AdvancedSettingsGroupBoxHeader;
        this._comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBox2.FormattingEnabled = true;
        this._comboBox2.Items.AddRange(new object[] {
                                                        BosMon.Resources.Misc_Caption_No,
                                                        BosMon.Resources.TelegramBot_ParseMode_Markdown,
                                                        BosMon.Resources.TelegramBot_ParseMode_MarkdownV2,
                                                        BosMon.Resources.TelegramBot_ParseMode_Html
                                                    });
        this._comboBox2.Location = new System.Drawing.Point(88, 116);
        this._comboBox2.Name = "_comboBox2";
        this._comboBox2.Size = new System.Drawing.Size(227, 21);
        this._comboBox2.TabIndex = 27;
        this._comboBox2.SelectedIndexChanged += new System.EventHandler(this.OnComboBox2IndexChanged);
        this._label3.AutoSize = true;
        this._label3.Location = new System.Drawing.Point(6, 119);
        this._label3.Name = "_label3";
        this._label3.Size = new System.Drawing.Size(66, 13);
        this._label3.TabIndex = 26;
        this._label3.Text = BosMon.Resources.TelegramBot_BosMonSection_ParseModeComboBoxLabel;
        this._comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBox1.Enabled = false;
        this._comboBox1.FormattingEnabled = true;
        this._comboBox1.Location = new System.Drawing.Point(27, 198);
        this._comboBox1.Name = "_comboBox1";
        this._comboBox1.Size = new System.Drawing.Size(274, 21);
        this._comboBox1.TabIndex = 25;
        this._checkBox1.AutoSize = true;
        this._checkBox1.Location = new System.Drawing.Point(9, 175);
        this._checkBox1.Name = "_checkBox1";
        this._checkBox1.Size = new System.Drawing.Size(156, 17);
        this._checkBox1.TabIndex = 24;
        this._checkBox1.Text = BosMon.Resources.TelegramBot_BosMonSection_Use15MinBatchingConfiguration;
        this._checkBox1.UseVisualStyleBackColor = true;
        this._checkBox1.CheckedChanged += this.OnUseArchivingChanged;
        this._checkBox2.AutoSize = true;
        this._checkBox2.Location = new System.Drawing.Point(9, 152);
        this._checkBox2.Name = "_checkBox2";
        this._checkBox2.Size = new System.Drawing.Size(162, 17);
        this._checkBox2.TabIndex = 23;
        this._checkBox2.Text = BosMon.Resources.TelegramBot_BosMonSection_UseHalfDuplexConfiguration;
        this._checkBox2.UseVisualStyleBackColor = true;
        this._checkBox2.CheckedChanged += this.OnModified;
        this._helpPictureBox1.Location = new System.Drawing.Point(353, 13);
        this._helpPictureBox1.Margin = new System.Windows.Forms.Padding(0);
        this._helpPictureBox1.Name = "_helpPictureBox1";
        this._helpPictureBox1.Size = new System.Drawing.Size(16, 16);
        this._helpPictureBox1.TabIndex = 22;
        this._helpPictureBox1.Click += new System.EventHandler<System.EventArgs>(this.MarkdownHelperClicked);
        this._label1.AutoSize = true;
        this._label1.Location = new System.Drawing.Point(6, 16);
        this._label1.Name = "_label1";
        this._label1.Size = new System.Drawing.Size(31, 13);
        this._label1.TabIndex = 20;
        this._label1.Text = BosMon.Resources.TelegramBot_BosMonSection_AppendixEditorHeaderText;
        this._groupBox1.Controls.Add(this._label2);
        this._groupBox1.Controls.Add(this._panel2);
        this._groupBox1.Controls.Add(this._radioButton1);
        this._groupBox1.Controls.Add(this._radioButton2);
        this._groupBox1.Location = new System.Drawing.Point(3, 9);
        this._groupBox1.Name = "_groupBox1";
        this._groupBox1.Size = new System.Drawing.Size(377, 270);
        this._groupBox1.TabIndex = 18;
        this._groupBox1.TabStop = false;
        this._groupBox1.Text = BosMon.Resources.TelegramBot_BosMonSection_RecipeintsGroupBoxHeaderText;
        this._label2.AutoSize = true;
        this._label2.Location = new System.Drawing.Point(6, 16);
        this._label2.Name = "_label2";
        this._label2.Size = new System.Drawing.Size(73, 13);
        this._label2.TabIndex = 16;
        this._label2.Text = BosMon.Resources.TelegramBot_BosMonSection_SelectionSelectionHeaderText;
        this._panel2.Anchor = ((((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
        this._panel2.Controls.Add(this._bosMonFilterListControl);
        this._panel2.Location = new System.Drawing.Point(5, 32);
        this._panel2.Name = "_panel2";
        this._panel2.Size = new System.Drawing.Size(366, 232);
        this._panel2.TabIndex = 22;
        this._panel2.Visible = false;
        this._bosMonFilterListControl.CheckBoxes = true;
        this._bosMonFilterListControl.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                                   this._columnHeader1
                                                                                               });
        this._bosMonFilterListControl.Dock = DockStyle.Fill;
        this._bosMonFilterListControl.Items = new System.Windows.Forms.ListViewItem[0];
        this._bosMonFilterListControl.Location = new System.Drawing.Point(0, 0);
        this._bosMonFilterListControl.Name = "_bosMonFilterListControl";
        this._bosMonFilterListControl.ShowGroups = true;
        this._bosMonFilterListControl.Size = new System.Drawing.Size(366, 232);
        this._bosMonFilterListControl.TabIndex = 0;
        this._bosMonFilterListControl.ItemChecked += ((s, e) => {
                                                          isModified = true;
                                                      });
        this._columnHeader1.Width = 360;
        this._radioButton1.AutoSize = true;
        this._radioButton1.Location = new System.Drawing.Point(177, 13);
        this._radioButton1.Name = "_radioButton1";
        this._radioButton1.Size = new System.Drawing.Size(62, 17);
        this._radioButton1.TabIndex = 15;
        this._radioButton1.TabStop = true;
        this._radioButton1.Text = BosMon.Resources.TelegramBot_BosMonSection_SelectionSelectionRadioButton2Text;
        this._radioButton1.UseVisualStyleBackColor = true;
        this._radioButton1.CheckedChanged += this.OnGroupBox5Enabled;
        this._radioButton2.AutoSize = true;
        this._radioButton2.Location = new System.Drawing.Point(96, 13);
        this._radioButton2.Name = "_radioButton2";
        this._radioButton2.Size = new System.Drawing.Size(69, 17);
        this._radioButton2.TabIndex = 14;
        this._radioButton2.TabStop = true;
        this._radioButton2.Text = BosMon.Resources.TelegramBot_BosMonSection_SelectionSelectionRadioButtonText;
        this._radioButton2.UseVisualStyleBackColor = true;
        this._radioButton2.CheckedChanged += new System.EventHandler(this.OnGroupBox6Enabled);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this._button1;
        this.ClientSize = new System.Drawing.Size(394, 587);
        this.Controls.Add(this._panel1);
        this.Controls.Add(this._bosMonSectionCheckBox);
        this.Controls.Add(this._button1);
        this.Controls.Add(this._button2);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "BosMonSection";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = BosMon.Resources.BosMonSectionDescription_Heading;
        this.Load += ((s, e) => {
                          this.InitializeFilterData();
                          this.InitializeChatRoomItems();
                          this.InitializeMultipleAccountsTagsFromSettings();
                          this.Initialize15MinBatchSettings(this._comboBox1, this.updater.GetMaxCount());
                          this.InitializeParseMode(this._comboBox2, this.updater.GetParseMode());
                          if (this.updater.GetSelectionMode() == TelegramActionSettings.SelectionMode.Manual) {
                              this._radioButton1.Checked = true;
                          } else if (this.updater.GetSelectionMode() == TelegramActionSettings.SelectionMode.Tags) {
                              this._radioButton2.Checked = true;
                          }
                          this._textBox1.Text = this.updater.GetMessageText();
                          this._bosMonSectionCheckBox.Checked = this.updater.Enabled;
                          this._checkBox2.Checked = this.updater.GetNotifyOwner();
                          this._checkBox1.Checked = this.updater.GetNotifyAdmins();
                          this.isModified = false;
                          if (!BosMon.Instance.Host.GetRegistrationData().HasUserLicense) {
                              try {
                                  if (BosMon.Gui.BosMonMessageBox.Show(BosMon.Resources.RegistrationStatusFree_Plugin_IsNotFullyFeatured_OpenOnlineShopMessage, BosMon.Resources.TelegramBot_WarningCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.OK) {
                                      Process.Start(@"https://www.telnovel.de/onlineshop/");
                                  }
                              } finally {
                                  this.Close(); // also when the shop can't be opened
                              }
                          }
                      });
        this._panel1.ResumeLayout(false);
        this._bosMonSectionCheckBox.ContentsPanel.ResumeLayout(false);
        this._bosMonSectionCheckBox.ResumeLayout(false);
        this._groupBox2.ResumeLayout(false);
        this._groupBox2.PerformLayout();
        this._groupBox1.ResumeLayout(false);
        this._groupBox1.PerformLayout();
        this._panel2.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
