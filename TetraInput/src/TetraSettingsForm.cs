/*
 * Implements a settings dialog for a TETRA source. On Load it fills the status rows and the
 * serial-port and wave-source lists, copies the stored settings into the controls, and builds the
 * group tree. A one-second timer then keeps the status rows, the device-command buttons and the
 * group tree current from the live device. Every edit handler only sets the shared _changed flag.
 * Apply validates with CheckData, writes the control values back through StoreSettings when
 * something changed, and closes with OK or Ignore. Two async buttons send configuration commands
 * to the connected device behind a cancellable wait dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BosMon;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using AddTelegramDescriptions;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;

/// <summary>
/// Keeps one source and its session for its whole lifetime; both are checked for null before
/// InitializeComponent runs, so every later handler can use them without checks.
/// </summary>
internal sealed class TetraSettingsForm : Form
{
    private readonly TetraSource _source;
    private readonly TetraInputSession _session;
    /// <summary>
    /// Set by every change handler and cleared at the end of Load, so filling the controls during
    /// Load does not count as an edit; btnApply_Click uses it to choose between storing (OK) and
    /// Ignore.
    /// </summary>
    private bool _changed;
    /// <summary>
    /// Selected call group as it is read from and written to the remarks setting; a user pick
    /// replaces it with a full TSI built from the chosen entry's address.
    /// </summary>
    private string _ssi = string.Empty;
    /// <summary>
    /// True only while LoadSsiComboBox rebuilds the list, so cbSsi_SelectedIndexChanged ignores the
    /// selection changes that the rebuild raises itself.
    /// </summary>
    private bool _inLoadSsiComboBox;
    /// <summary>
    /// Mode of the selected group. Together with the address it decides which combo entry matches,
    /// because the same address can appear under more than one mode.
    /// </summary>
    private OPERATION_MODE _operationMode = OPERATION_MODE.TMO;
    /// <summary>
    /// Newest group-list end timestamp already shown in the tree; the timer rebuilds the tree only
    /// when a larger one arrives.
    /// </summary>
    private long _lastUpdateUtcTimestampEnd;

    private IContainer components;
    private Button btnMessages;
    private LinkLabel linkLabelStartWebsocketCmd;
    private CheckBox chkListenToWebsocket;
    private ComboBox cbSerialPortName;
    private Label lblSerialPortName;
    private ComboBox cbFrequency;
    private Label lblFrequency;
    private TextBox tbSdsPrefix;
    private Label lblSdsPrefix;
    private Button btnCancel;
    private Button btnApply;
    private Button btnMonitor;
    private ComboBox cbContactFilter;
    private Label lblContactFilter;
    private TextBox tbAutoRecordingPath;
    private Label lblAutoRecordingPath;
    private Button btnSelectAutoRecordingPath;
    private Label lblWaveSource;
    private ComboBox cbWaveSource;
    private BosMonListView lvStatus;
    private ColumnHeader colName;
    private ColumnHeader colValue;
    private TabControl tabControl;
    private TabPage tabStatus;
    private TabPage tabGroups;
    private TreeView tvGroupList;
    private System.Windows.Forms.Timer refreshTimer;
    private Label lblSsi;
    private ComboBox cbSsi;
    private BosMonSectionCheckBox chkEventSdsEnabled;
    private Button btnSetDmoModeOnly;
    private Button btnSetDefaultConfig;
    private CheckBox chkBridge;
    private CheckBox chkNormalizeAudio;
    private BosMonSectionCheckBox secAutoRecording;
    private BosMonSectionCheckBox chkUseGssiMode;
    private BosMonSectionBox secOptions;
    private BosMonSectionBox secConnection;
    private Button btnShowCommunications;
    private CheckBox cbWebsocketCmd;

    /// <summary>
    /// A null for either argument throws before any control is created.
    /// </summary>
    public TetraSettingsForm(TetraInputSession session, TetraSource source)
    {
        if (source == null)
        {
            throw new BosMonArgumentNullException();
        }
        this._source = source;
        if (session == null)
        {
            throw new BosMonArgumentNullException();
        }
        this._session = session;
        this.InitializeComponent();
    }

    public TetraSource GetDevice()
    {
        return _source;
    }

    /// <summary>
    /// Reads the settings through the source on every call instead of holding them in a field.
    /// </summary>
    public BosMonSettings GetSettings()
    {
        return GetDevice().GetSettings();
    }

    public TetraInputSession GetHost()
    {
        return _session;
    }

    /// <summary>
    /// Rebuilds the group list from the plugin's GSSI descriptions, leaving out PIN entries and
    /// sorting by the same "Mode - description" text that is shown. The stored _ssi is reduced to
    /// its SSI part, and an entry is preselected only when both its address and its mode match.
    /// Clearing the items leaves no selection, so when nothing matches the box stays unselected.
    /// </summary>
    private void LoadSsiComboBox()
    {
        // -1 means no match yet; when several entries match, the last one added wins.
        int num = -1;
        _inLoadSsiComboBox = true;

        try
        {
            using (ComboBoxBeginEndUpdateHelper comboBoxBeginEndUpdateHelper = new ComboBoxBeginEndUpdateHelper(this.cbSsi))
            {
                this.cbSsi.Items.Clear();
                // An empty stored value skips TsiUtils.GetSsi and is compared as an empty string.
                string inputSsi = string.IsNullOrEmpty(this._ssi) ? string.Empty : TsiUtils.GetSsi(this._ssi);
                foreach (TetraGssiDescription current in from a in AddTelegramDescriptions.AddTelegramDescriptionsPlugin.GetTetraGssiDescriptions(false)
                                                         where a.Mode != TetraGssiDescription.MODE.PIN
                                                         orderby string.Format("{0} - {1}", a.Mode, a.LongDescription)
                                                         select a)
                {
                    int num2 = this.cbSsi.Items.Add(new ComboBoxItem(string.Format("{0} - {1}", current.Mode, current.LongDescription))
                    {
                        Tag = current
                    });
                    // Example: a stored value whose SSI part is 1234 with _operationMode TMO
                    // selects only the TMO entry with address 1234, not a DMO entry with the same
                    // address.
                    if (current.Address == inputSsi && GetModeForDescription(current) == this._operationMode)
                    {
                        num = num2;
                    }
                }
                if (num >= 0)
                {
                    this.cbSsi.SelectedIndex = num;
                }
            }
        }
        finally
        {
            // Reset in finally so that a failing rebuild cannot leave user selections ignored for
            // good.
            _inLoadSsiComboBox = false;
        }
    }

    /// <summary>
    /// Copies the stored settings into the controls. Each assignment can raise that control's
    /// change handler, which is why Load clears _changed afterwards. The combo indexes are cast
    /// straight from enum values, so the enum order must match the item order set in
    /// InitializeComponent. LoadSsiComboBox runs last because it needs _ssi and _operationMode
    /// already set.
    /// </summary>
    private void LoadSettings()
    {
        this.tbSdsPrefix.Text = this.GetSettings().GetServerAddress();
        this.chkEventSdsEnabled.Checked = this.GetSettings().GetShowUi();
        this.cbSerialPortName.Text = this.GetSettings().GetProfileName();
        this.chkListenToWebsocket.Checked = this.GetSettings().GetKeepAlive();
        this.cbContactFilter.SelectedIndex = (int)this.GetSettings().GetContactFilter();
        this.cbFrequency.SelectedIndex = (int)this.GetSettings().GetBrand();
        this.chkUseGssiMode.Checked = this.GetSettings().GetAutoStart();

        string remarks = GetSettings().GetRemarks();
        // The actual group selection is made by LoadSsiComboBox at the end of this method.
        cbSsi.Text = remarks;

        this._ssi = remarks;
        this._operationMode = GetSettings().GetOperationMode();
        this.chkNormalizeAudio.Checked = this.GetSettings().GetLogToFile();
        this.chkBridge.Checked = this.GetSettings().GetShowTimestamps();
        this.cbWebsocketCmd.Checked = this.GetSettings().GetAutoConnect();
        this.LoadSsiComboBox();
    }

    /// <summary>
    /// Writes every control back, key for key as LoadSettings reads them. Saving on the storage, if
    /// there is one, is suspended around the whole batch of setters and resumed in finally, even
    /// when a setter throws.
    /// </summary>
    private void StoreSettings()
    {
        IBosMonConfigurationStorage storage = this.GetSettings().Storage;
        storage?.SuspendSave();
        try
        {
            this.GetSettings().SetServerAddress(this.tbSdsPrefix.Text);
            this.GetSettings().SetShowUi(this.chkEventSdsEnabled.Checked);
            this.GetSettings().SetProfileName(this.cbSerialPortName.Text);
            this.GetSettings().SetKeepAlive(this.chkListenToWebsocket.Checked);
            this.GetSettings().SetContactFilter((BosMonSettings.ContactFilter)this.cbContactFilter.SelectedIndex);
            this.GetSettings().SetBrand((BosMonSettings.RadioBrand)this.cbFrequency.SelectedIndex);
            this.GetSettings().SetAutoStart(this.chkUseGssiMode.Checked);
            this.GetSettings().SetLogToFile(this.chkNormalizeAudio.Checked);
            this.GetSettings().SetShowTimestamps(this.chkBridge.Checked);
            // Group and mode come from the fields and not from the combo box, so an untouched
            // selection keeps the stored values.
            this.GetSettings().SetRemarks(this._ssi);
            this.GetSettings().SetOperationMode(this._operationMode);
            this.GetSettings().SetAutoConnect(this.cbWebsocketCmd.Checked);
        }
        finally
        {
            storage?.ResumeSave();
        }
    }

    /// <summary>
    /// Checks the fields in a fixed order and throws at the first failure, moving focus to that
    /// field where there is one. The exception leaves btnApply_Click before StoreSettings and
    /// Close, so nothing is stored and the dialog stays open.
    /// </summary>
    private void CheckData()
    {
        if (this.tbSdsPrefix.Text.Length == 0)
        {
            this.tbSdsPrefix.Select();
            throw new BosMonFormatException("Der SDS-Prefix muss gesetzt sein!");
        }
        // A group is required only while the GSSI section is checked.
        if (this.chkUseGssiMode.Checked && this.cbSsi.SelectedIndex < 0)
        {
            throw new BosMonException("Es muss eine Rufgruppe gewählt werden.");
        }
        if (this.cbSerialPortName.Text.Length == 0)
        {
            this.cbSerialPortName.Select();
            throw new BosMonFormatException("Es muss ein Suchtext für das bosmon websocket Command angegeben werden!");
        }
        // Beyond being non-empty, the text must also pass ConnectionBase.IsValidConnectionSpec.
        if (!ConnectionBase.IsValidConnectionSpec(this.cbSerialPortName.Text))
        {
            this.cbSerialPortName.Select();
            throw new BosMonFormatException("Der Suchtext für das bosmon websocket Command muss ein gültiger Regulärer Ausdruck sein!");
        }
    }

    /// <summary>
    /// Offers the system's current serial port names as suggestions. The combo box is editable, so
    /// a typed value that is not in the list still counts.
    /// </summary>
    private void LoadSerialPorts()
    {
        this.cbSerialPortName.Items.Clear();
        string[] portNames = SerialPort.GetPortNames();
        foreach (string item in portNames)
        {
            this.cbSerialPortName.Items.Add(item);
        }
    }

    /// <summary>
    /// Lists the sources of the host's wave event processor and selects the one whose Id equals the
    /// stored retry-count setting. When the processor reports null, the list stays empty with no
    /// selection.
    /// </summary>
    private void LoadWaveSources()
    {
        IWaveSource[] array = null;
        IWaveSource[] waveSources = Instance.Host.GetEventProcessor<IWaveEventProcessor>(StringTable.GetString2(444661549)).WaveSources;
        using (ComboBoxBeginEndUpdateHelper comboBoxBeginEndUpdateHelper = new ComboBoxBeginEndUpdateHelper(this.cbWaveSource))
        {
            this.cbWaveSource.Items.Clear();
            if (waveSources != null)
            {
                array = waveSources;
                for (int i = 0; i < array.Length; i++)
                {
                    IWaveSource source = array[i];
                    ComboBoxItem item = new ComboBoxItem(source.Description)
                    {
                        Tag = source
                    };
                    int num = this.cbWaveSource.Items.Add(item);
                    if (this.GetSettings().GetRetryCount() == source.Id)
                    {
                        this.cbWaveSource.SelectedIndex = num;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates nine fixed rows with empty values. LoadStatus addresses them by index, so their
    /// order here defines what each index means.
    /// </summary>
    private void InitStatusItems()
    {
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660249), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660334), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660347), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660302), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660312), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660135), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444653262), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660146), string.Empty }));
        this.lvStatus.Items.Add(new ListViewItem(new string[] { StringTable.GetString2(444660158), string.Empty }));
    }

    /// <summary>
    /// Both device-command buttons are enabled only while the source reports Connected; a null
    /// source disables them.
    /// </summary>
    private void LoadConfigButtons(TetraSource source)
    {
        bool enabled = source != null && source.SourceState == SourceState.Connected;
        this.btnSetDmoModeOnly.Enabled = enabled;
        this.btnSetDefaultConfig.Enabled = enabled;
    }

    /// <summary>
    /// Fills the value column from the device's latest data. Any missing part along a chain yields
    /// null, which SetSubItemText shows as the no-data placeholder. Rows 4 to 6 are filled in a
    /// different order from their index, but each index is set exactly once.
    /// </summary>
    private void LoadStatus(TetraSource source)
    {
        ListViewItem obj = this.lvStatus.Items[0];
        string d = source?.GetDevice().ManufacturerInformation?.ManufacturerInformation;

        SetSubItemText(obj, d);

        SetSubItemText(this.lvStatus.Items[1], source?.GetDevice().ModelIdentification?.ModelName);

        SetSubItemText(this.lvStatus.Items[2], source?.GetDevice().SerialNumber?.SerialNumber);

        SetSubItemText(this.lvStatus.Items[3], source?.GetDevice().DeviceVersion?.Version);

        SetSubItemText(this.lvStatus.Items[6], source?.GetDevice().OptaInformation?.Opta);

        SetSubItemText(this.lvStatus.Items[5], source?.GetDevice().DeviceItsi?.Issi);

        // With no SignalStrength the ToString call is skipped and the row shows the placeholder
        // instead of a number.
        SetSubItemText(this.lvStatus.Items[4], source?.GetDevice().SignalStrength?.RssidBm.ToString());

        SetSubItemText(this.lvStatus.Items[7], source?.GetDevice().OperationMode?.Mode.ToString());

        SetSubItemText(this.lvStatus.Items[8], GetCurrentGroupsString());

        // Joins the display names of the active groups one per line. An empty list gives an empty
        // row, while a missing list gives the placeholder.
        string GetCurrentGroupsString()
        {
            IReadOnlyList<IGroupData> activeGroups = source?.GetDevice().ActiveGroups;
            if (activeGroups != null)
            {
                return string.Join("\n", activeGroups.Select(by => GssiDescriptionUtils.GetDisplayName(by.Gssi)));
            }
            return "(keine Daten)";
        }
    }

    /// <summary>
    /// Null shows the placeholder. The text is assigned only when it differs, so the once-a-second
    /// refresh leaves unchanged rows alone.
    /// </summary>
    internal static void SetSubItemText(ListViewItem item, string newText)
    {
        if (item.SubItems[1].Text != (newText ?? "(keine Daten)"))
        {
            item.SubItems[1].Text = (newText ?? "(keine Daten)");
        }
    }

    /// <summary>
    /// Clears and rebuilds the tree, adding an expanded DMO root and an expanded TMO root only when
    /// the device has that group list. BeginUpdate stops repainting for each node, and EndUpdate in
    /// finally restores it even when building fails.
    /// </summary>
    private void LoadGroupList(TetraSource source)
    {
        this.tvGroupList.BeginUpdate();
        try
        {
            this.tvGroupList.Nodes.Clear();
            if (source != null)
            {
                IReadOnlyDictionary<string, RegionInfo> readOnlyDictionary = source.GetDevice().GroupListDMO?.GroupsTree;
                if (readOnlyDictionary != null)
                {
                    TreeNode treeNode = new TreeNode("DMO (Direkt)");
                    AddRegionNodes(treeNode, readOnlyDictionary);
                    this.tvGroupList.Nodes.Add(treeNode);
                    treeNode.Expand();
                }
                IReadOnlyDictionary<string, RegionInfo> readOnlyDictionary2 = source.GetDevice().GroupListTMO?.GroupsTree;
                if (readOnlyDictionary2 != null)
                {
                    TreeNode treeNode2 = new TreeNode("TMO (Netzwerk)");
                    AddRegionNodes(treeNode2, readOnlyDictionary2);
                    this.tvGroupList.Nodes.Add(treeNode2);
                    treeNode2.Expand();
                }
            }
        }
        finally
        {
            this.tvGroupList.EndUpdate();
        }
    }

    /// <summary>
    /// Adds one node per region with one leaf per group beneath it, tagging each leaf with the
    /// group's Gtsi. Nodes follow the dictionaries' enumeration order.
    /// </summary>
    internal static void AddRegionNodes(TreeNode rootNode, IReadOnlyDictionary<string, RegionInfo> regions)
    {
        foreach (RegionInfo value in regions.Values)
        {
            TreeNode treeNode = new TreeNode(value.Name);
            foreach (GroupAndRegion value2 in value.Groups.Values)
            {
                TreeNode value3 = new TreeNode(value2.Name)
                {
                    Tag = value2.Gtsi
                };
                treeNode.Nodes.Add(value3);
            }
            rootNode.Nodes.Add(treeNode);
        }
    }

    /// <summary>
    /// Refreshes the buttons and status rows on every tick, but rebuilds the tree only when the
    /// newer of the TMO and DMO end timestamps exceeds the last one shown. Example: last shown 100,
    /// TMO 150, DMO 120 gives 150, so the tree reloads and 150 is kept; the same values on the next
    /// tick do nothing. A missing list counts as 0, and 0 never reloads. Load builds the tree
    /// without setting the timestamp, so the first tick with data rebuilds it once more.
    /// </summary>
    private void refreshTimer_Tick(object sender, EventArgs e)
    {
        LoadConfigButtons(GetDevice());
        LoadStatus(GetDevice());
        long tmoTimestamp = GetDevice().GetDevice().GroupListTMO?.UtcTimestampEnd ?? 0L;
        long dmoTimestamp = GetDevice().GetDevice().GroupListDMO?.UtcTimestampEnd ?? 0L;
        long latest = tmoTimestamp > dmoTimestamp ? tmoTimestamp : dmoTimestamp;
        if (latest > 0L && latest > this._lastUpdateUtcTimestampEnd)
        {
            this._lastUpdateUtcTimestampEnd = latest;
            LoadGroupList(GetDevice());
        }
    }

    /// <summary>
    /// Like the other one-line change handlers in this class, it only marks the dialog as edited
    /// for Apply.
    /// </summary>
    private void chkEventSdsEnabled_CheckedChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void FrmTetraInput_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Stops the polling so that no further ticks read the device once the dialog has closed.
        this.refreshTimer.Stop();
    }

    /// <summary>
    /// Order matters: the status rows must exist before LoadStatus indexes them, and the list items
    /// must be present before LoadSettings sets indexes. _changed is cleared last because filling
    /// the controls fires their change handlers.
    /// </summary>
    private void FrmTetraInput_Load(object sender, EventArgs e)
    {
        this.InitStatusItems();
        this.LoadSerialPorts();
        this.LoadWaveSources();
        LoadSettings();
        this.LoadConfigButtons(this.GetDevice());
        this.LoadStatus(this.GetDevice());
        this.LoadGroupList(this.GetDevice());
        this._changed = false;
    }

    private void chkBridge_CheckedChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void chkNormalizeAudio_CheckedChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void tbSdsPrefix_TextChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void cbSerialPortName_SelectedIndexChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    /// <summary>
    /// Both typing and picking from the list mark a change, since the box is editable.
    /// </summary>
    private void cbSerialPortName_TextChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void cbFrequency_SelectedIndexChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void cbContactFilter_SelectedIndexChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void cbWaveSource_SelectedIndexChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.Cancel;
        base.Close();
    }

    /// <summary>
    /// CheckData throws on invalid input before anything else runs. With edits the settings are
    /// stored and the result is OK; without edits the result is Ignore and nothing is written.
    /// </summary>
    private void btnApply_Click(object sender, EventArgs e)
    {
        CheckData();
        if (_changed)
        {
            StoreSettings();
            base.DialogResult = DialogResult.OK;
        }
        else
        {
            base.DialogResult = DialogResult.Ignore;
        }
        base.Close();
    }

    private void btnMonitor_Click(object sender, EventArgs e)
    {
        TetraMonitorForm monitorForm = new TetraMonitorForm(GetDevice());
        monitorForm.Show();
    }

    private void btnMessages_Click(object sender, EventArgs e)
    {
        MessageForm messageForm = new MessageForm(GetHost(), GetDevice());
        messageForm.Show();
    }

    /// <summary>
    /// Starts whatever sits at the path built from the settings with Process.Start, or shows a
    /// message when no file exists there.
    /// </summary>
    private void linkLabelStartWebsocketCmd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        if (!File.Exists(this.GetSettings().BuildProfilePath()))
        {
            BosMonMessageBox.Show("Das Programm ist nicht an der gesetzten Stelle!", "bosmon");
        }
        else
        {
            Process.Start(this.GetSettings().BuildProfilePath());
        }
    }

    private void chkListenToWebsocket_CheckedChanged(object sender, EventArgs e)
    {
        // The start link is usable only while websocket listening is checked.
        this.linkLabelStartWebsocketCmd.Enabled = this.chkListenToWebsocket.Checked;
        this._changed = true;
    }

    private void chkUseGssiMode_CheckedChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    /// <summary>
    /// Converts a description's mode into the operation mode used both for matching entries and for
    /// storage.
    /// </summary>
    private static OPERATION_MODE GetModeForDescription(TetraGssiDescription description)
    {
        return OperationModeConverter.ToOperationMode(description.Mode);
    }

    /// <summary>
    /// Skips selection changes raised by LoadSsiComboBox. A user pick marks a change and stores a
    /// full TSI built from the entry's address, together with the entry's mode; StoreSettings later
    /// writes both.
    /// </summary>
    private void cbSsi_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_inLoadSsiComboBox)
        {
            return;
        }
        this._changed = true;
        ComboBoxItem item = this.cbSsi.SelectedItem as ComboBoxItem;
        if (item != null)
        {
            TetraGssiDescription description = (TetraGssiDescription)item.Tag;
            this._ssi = TsiUtils.GetTsi(description.Address, StringTable.GetString2(444652328));
            this._operationMode = GetModeForDescription(description);
        }
    }

    private void cbSsi_DropDown(object sender, EventArgs e)
    {
        // Rebuilding on every open keeps the list current with the plugin's descriptions while the
        // dialog stays open.
        LoadSsiComboBox();
    }

    private void cbWebsocketCmd_CheckedChanged(object sender, EventArgs e)
    {
        this._changed = true;
    }

    /// <summary>
    /// Async void click handler that shows a cancellable wait dialog while the device switches to
    /// DMO and applies the default configuration with the selected contact filter. The button stays
    /// disabled until the call ends and is re-enabled in finally. A cancellation is swallowed only
    /// when this token requested it; any other exception escapes the handler. Resuming on the
    /// captured context lets the finally block touch the button.
    /// </summary>
    private async void btnSetDefaultConfig_Click(object sender, EventArgs e)
    {
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        try
        {
            using (WaitDialog.Using(new WaitDialogTask("Konfiguration wird gesetzt...", cancellationTokenSource), true))
            {
                btnSetDefaultConfig.Enabled = false;
                try
                {
                    await GetDevice().GetDevice().SwitchToDmoModeAndSetDefaultConfig(cancellationTokenSource.Token, (BosMonSettings.ContactFilter)cbContactFilter.SelectedIndex, true, true).ConfigureAwait(continueOnCapturedContext: true);
                }
                catch (OperationCanceledException) when (cancellationTokenSource.IsCancellationRequested)
                {
                }
                finally
                {
                    btnSetDefaultConfig.Enabled = true;
                }
            }
        }
        finally
        {
            // Disposed only after the wait dialog has closed and the awaited call has finished, so
            // the token is not disposed while still in use.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
            }
        }
    }

    /// <summary>
    /// Same pattern as btnSetDefaultConfig_Click, but it only switches the device to DMO, without
    /// applying the default configuration.
    /// </summary>
    private async void btnSetDmoModeOnly_Click(object sender, EventArgs e)
    {
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        try
        {
            using (WaitDialog.Using(new WaitDialogTask("Konfiguration wird gesetzt...", cancellationTokenSource), true))
            {
                btnSetDmoModeOnly.Enabled = false;
                try
                {
                    await GetDevice().GetDevice().SwitchToDmoAsync(cancellationTokenSource.Token, (BosMonSettings.ContactFilter)cbContactFilter.SelectedIndex, true, true).ConfigureAwait(continueOnCapturedContext: true);
                }
                catch (OperationCanceledException) when (cancellationTokenSource.IsCancellationRequested)
                {
                }
                finally
                {
                    btnSetDmoModeOnly.Enabled = true;
                }
            }
        }
        finally
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
            }
        }
    }

    private void btnShowCommunications_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult = TetraInputPlugin.ShowCommunicationDialog(GetDevice());
    }

    private bool CheckDirectoryExists(string path)
    {
        return false;
    }

    /// <summary>
    /// CheckDirectoryExists returns false, so the prompt is skipped and the folder browser opens
    /// directly. A chosen folder replaces the path text only on OK with a non-blank path;
    /// cancelling keeps the old text.
    /// </summary>
    private void btnSelectAutoRecordingPath_Click(object sender, EventArgs e)
    {
        if (CheckDirectoryExists(tbAutoRecordingPath.Text) && BosMonMessageBox.Show("Der bereits eingetragenen Pfad existiert nicht.\r\n\r\nVerzeichnis auswählen?", "Verzeichnis auswählen", MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
        {
            return;
        }
        using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
            {
                tbAutoRecordingPath.Text = folderBrowserDialog.SelectedPath;
            }
        }
    }

    private void tbAutoRecordingPath_TextChanged(object sender, EventArgs e)
    {
        _changed = true;
    }

    /// <summary>
    /// Disposing the designer container also disposes the refresh timer, which was created with it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls, lays them out and wires their events. The item order of cbFrequency
    /// and cbContactFilter must match the enums cast in LoadSettings and StoreSettings. The timer
    /// is enabled here with a 1000 ms interval. The monitor and messages buttons start hidden, and
    /// the two device-command buttons start disabled until LoadConfigButtons finds the source
    /// connected.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        FormImages resources = new FormImages();
        this.btnMonitor = new Button();
        this.btnMessages = new Button();
        this.tbSdsPrefix = new TextBox();
        this.lblSdsPrefix = new Label();
        this.btnCancel = new Button();
        this.btnApply = new Button();
        this.refreshTimer = new System.Windows.Forms.Timer(this.components);
        this.chkEventSdsEnabled = new BosMonSectionCheckBox();
        this.cbWebsocketCmd = new CheckBox();
        this.btnShowCommunications = new Button();
        this.secAutoRecording = new BosMonSectionCheckBox();
        this.lblWaveSource = new Label();
        this.cbWaveSource = new ComboBox();
        this.btnSelectAutoRecordingPath = new Button();
        this.tbAutoRecordingPath = new TextBox();
        this.lblAutoRecordingPath = new Label();
        this.chkUseGssiMode = new BosMonSectionCheckBox();
        this.lblSsi = new Label();
        this.cbSsi = new ComboBox();
        this.secOptions = new BosMonSectionBox();
        this.btnSetDmoModeOnly = new Button();
        this.chkNormalizeAudio = new CheckBox();
        this.linkLabelStartWebsocketCmd = new LinkLabel();
        this.chkBridge = new CheckBox();
        this.chkListenToWebsocket = new CheckBox();
        this.btnSetDefaultConfig = new Button();
        this.secConnection = new BosMonSectionBox();
        this.lblFrequency = new Label();
        this.cbFrequency = new ComboBox();
        this.lblSerialPortName = new Label();
        this.cbContactFilter = new ComboBox();
        this.cbSerialPortName = new ComboBox();
        this.lblContactFilter = new Label();
        this.tabControl = new TabControl();
        this.tabStatus = new TabPage();
        this.lvStatus = new BosMonListView();
        this.colName = new ColumnHeader();
        this.colValue = new ColumnHeader();
        this.tabGroups = new TabPage();
        this.tvGroupList = new TreeView();
        this.chkEventSdsEnabled.ContentsPanel.SuspendLayout();
        this.chkEventSdsEnabled.SuspendLayout();
        this.secAutoRecording.ContentsPanel.SuspendLayout();
        this.secAutoRecording.SuspendLayout();
        this.chkUseGssiMode.ContentsPanel.SuspendLayout();
        this.chkUseGssiMode.SuspendLayout();
        this.secOptions.ContentsPanel.SuspendLayout();
        this.secOptions.SuspendLayout();
        this.secConnection.ContentsPanel.SuspendLayout();
        this.secConnection.SuspendLayout();
        this.tabControl.SuspendLayout();
        this.tabStatus.SuspendLayout();
        this.tabGroups.SuspendLayout();
        this.SuspendLayout();
        // btnMonitor
        this.btnMonitor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.btnMonitor.Location = new Point(3, 556);
        this.btnMonitor.Name = StringTable.GetString2(444661280);
        this.btnMonitor.Size = new Size(55, 23);
        this.btnMonitor.TabIndex = 32;
        this.btnMonitor.Text = StringTable.GetString2(444661298);
        this.btnMonitor.UseVisualStyleBackColor = true;
        this.btnMonitor.Visible = false;
        this.btnMonitor.Click += new EventHandler(this.btnMonitor_Click);
        // btnMessages
        this.btnMessages.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.btnMessages.Location = new Point(67, 556);
        this.btnMessages.Name = StringTable.GetString2(444661309);
        this.btnMessages.Size = new Size(59, 23);
        this.btnMessages.TabIndex = 33;
        this.btnMessages.Text = StringTable.GetString2(444661262);
        this.btnMessages.UseVisualStyleBackColor = true;
        this.btnMessages.Visible = false;
        this.btnMessages.Click += new EventHandler(this.btnMessages_Click);
        // tbSdsPrefix
        this.tbSdsPrefix.Location = new Point(63, 5);
        this.tbSdsPrefix.Margin = new Padding(4);
        this.tbSdsPrefix.Name = StringTable.GetString2(444661278);
        this.tbSdsPrefix.Size = new Size(379, 20);
        this.tbSdsPrefix.TabIndex = 3;
        this.tbSdsPrefix.TextChanged += new EventHandler(this.tbSdsPrefix_TextChanged);
        // lblSdsPrefix
        this.lblSdsPrefix.AutoSize = true;
        this.lblSdsPrefix.Location = new Point(11, 8);
        this.lblSdsPrefix.Margin = new Padding(4, 0, 4, 0);
        this.lblSdsPrefix.Name = StringTable.GetString2(444661353);
        this.lblSdsPrefix.Size = new Size(44, 15);
        this.lblSdsPrefix.TabIndex = 2;
        this.lblSdsPrefix.Text = StringTable.GetString2(444661370);
        // btnCancel
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new Point(704, 556);
        this.btnCancel.Name = StringTable.GetString2(444661318);
        this.btnCancel.Size = new Size(75, 23);
        this.btnCancel.TabIndex = 36;
        this.btnCancel.Text = StringTable.GetString2(444661334);
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        // btnApply
        this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnApply.Location = new Point(623, 556);
        this.btnApply.Name = StringTable.GetString2(444658771);
        this.btnApply.Size = new Size(75, 23);
        this.btnApply.TabIndex = 35;
        this.btnApply.Text = StringTable.GetString2(444650456);
        this.btnApply.UseVisualStyleBackColor = true;
        this.btnApply.Click += new EventHandler(this.btnApply_Click);
        // refreshTimer
        this.refreshTimer.Enabled = true;
        this.refreshTimer.Interval = 1000;
        this.refreshTimer.Tick += new EventHandler(this.refreshTimer_Tick);
        // chkEventSdsEnabled
        this.chkEventSdsEnabled.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.chkEventSdsEnabled.BackColor = SystemColors.Window;
        this.chkEventSdsEnabled.BorderStyle = BorderStyle.FixedSingle;
        this.chkEventSdsEnabled.Checked = false;
        this.chkEventSdsEnabled.ContentsPanel.AutoScroll = true;
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.cbWebsocketCmd);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.btnShowCommunications);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.secAutoRecording);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.chkUseGssiMode);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.secOptions);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.secConnection);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.lblSdsPrefix);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.tbSdsPrefix);
        this.chkEventSdsEnabled.ContentsPanel.Controls.Add(this.tabControl);
        this.chkEventSdsEnabled.ContentsPanel.Dock = DockStyle.Fill;
        this.chkEventSdsEnabled.ContentsPanel.Enabled = true;
        this.chkEventSdsEnabled.ContentsPanel.Location = new Point(0, 28);
        this.chkEventSdsEnabled.ContentsPanel.Name = StringTable.GetString2(444659579);
        this.chkEventSdsEnabled.ContentsPanel.Size = new Size(775, 514);
        this.chkEventSdsEnabled.ContentsPanel.TabIndex = 3;
        this.chkEventSdsEnabled.ContentsPanel.Visible = true;
        this.chkEventSdsEnabled.Location = new Point(2, 2);
        this.chkEventSdsEnabled.Margin = new Padding(0);
        this.chkEventSdsEnabled.Name = StringTable.GetString2(444661158);
        this.chkEventSdsEnabled.Size = new Size(777, 544);
        this.chkEventSdsEnabled.TabIndex = 1;
        this.chkEventSdsEnabled.Title = StringTable.GetString2(444661179);
        this.chkEventSdsEnabled.CheckedChanged += new EventHandler(this.chkEventSdsEnabled_CheckedChanged);
        // cbWebsocketCmd
        this.cbWebsocketCmd.AutoSize = true;
        this.cbWebsocketCmd.Location = new Point(6, 294);
        this.cbWebsocketCmd.Name = StringTable.GetString2(444661129);
        this.cbWebsocketCmd.Size = new Size(170, 19);
        this.cbWebsocketCmd.TabIndex = 18;
        this.cbWebsocketCmd.Text = StringTable.GetString2(444661225);
        this.cbWebsocketCmd.UseVisualStyleBackColor = true;
        this.cbWebsocketCmd.CheckedChanged += new EventHandler(this.cbWebsocketCmd_CheckedChanged);
        // btnShowCommunications
        this.btnShowCommunications.Image = (Image)resources.GetObject(StringTable.GetString2(444661198));
        this.btnShowCommunications.ImageAlign = ContentAlignment.TopCenter;
        this.btnShowCommunications.Location = new Point(462, 442);
        this.btnShowCommunications.Name = StringTable.GetString2(444661035);
        this.btnShowCommunications.Size = new Size(102, 66);
        this.btnShowCommunications.TabIndex = 31;
        this.btnShowCommunications.Text = StringTable.GetString2(444660428);
        this.btnShowCommunications.TextImageRelation = TextImageRelation.ImageAboveText;
        this.btnShowCommunications.UseVisualStyleBackColor = true;
        this.btnShowCommunications.Click += new EventHandler(this.btnShowCommunications_Click);
        // secAutoRecording
        this.secAutoRecording.Checked = false;
        this.secAutoRecording.ContentsPanel.Controls.Add(this.lblWaveSource);
        this.secAutoRecording.ContentsPanel.Controls.Add(this.cbWaveSource);
        this.secAutoRecording.ContentsPanel.Controls.Add(this.btnSelectAutoRecordingPath);
        this.secAutoRecording.ContentsPanel.Controls.Add(this.tbAutoRecordingPath);
        this.secAutoRecording.ContentsPanel.Controls.Add(this.lblAutoRecordingPath);
        this.secAutoRecording.ContentsPanel.Dock = DockStyle.Fill;
        this.secAutoRecording.ContentsPanel.Enabled = true;
        this.secAutoRecording.ContentsPanel.Location = new Point(0, 28);
        this.secAutoRecording.ContentsPanel.Margin = new Padding(4);
        this.secAutoRecording.ContentsPanel.Name = StringTable.GetString2(444659579);
        this.secAutoRecording.ContentsPanel.Size = new Size(436, 77);
        this.secAutoRecording.ContentsPanel.TabIndex = 3;
        this.secAutoRecording.ContentsPanel.Visible = true;
        this.secAutoRecording.Enabled = false;
        this.secAutoRecording.Location = new Point(3, 405);
        this.secAutoRecording.Margin = new Padding(4);
        this.secAutoRecording.Name = StringTable.GetString2(444660994);
        this.secAutoRecording.Size = new Size(436, 105);
        this.secAutoRecording.TabIndex = 21;
        this.secAutoRecording.Title = StringTable.GetString2(444661091);
        // lblWaveSource
        this.lblWaveSource.AutoSize = true;
        this.lblWaveSource.Location = new Point(33, 12);
        this.lblWaveSource.Name = StringTable.GetString2(444661109);
        this.lblWaveSource.Size = new Size(76, 15);
        this.lblWaveSource.TabIndex = 22;
        this.lblWaveSource.Text = StringTable.GetString2(444661062);
        // cbWaveSource
        this.cbWaveSource.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbWaveSource.FormattingEnabled = true;
        this.cbWaveSource.Location = new Point(129, 9);
        this.cbWaveSource.Name = StringTable.GetString2(444661076);
        this.cbWaveSource.Size = new Size(241, 21);
        this.cbWaveSource.TabIndex = 23;
        this.cbWaveSource.SelectedIndexChanged += new EventHandler(this.cbWaveSource_SelectedIndexChanged);
        // btnSelectAutoRecordingPath
        this.btnSelectAutoRecordingPath.Location = new Point(376, 38);
        this.btnSelectAutoRecordingPath.Name = StringTable.GetString2(444660911);
        this.btnSelectAutoRecordingPath.Size = new Size(24, 23);
        this.btnSelectAutoRecordingPath.TabIndex = 26;
        this.btnSelectAutoRecordingPath.Text = StringTable.GetString2(444660874);
        this.btnSelectAutoRecordingPath.UseVisualStyleBackColor = true;
        this.btnSelectAutoRecordingPath.Click += new EventHandler(this.btnSelectAutoRecordingPath_Click);
        // tbAutoRecordingPath
        this.tbAutoRecordingPath.Location = new Point(129, 39);
        this.tbAutoRecordingPath.Name = StringTable.GetString2(444660880);
        this.tbAutoRecordingPath.Size = new Size(241, 20);
        this.tbAutoRecordingPath.TabIndex = 25;
        this.tbAutoRecordingPath.TextChanged += new EventHandler(this.tbAutoRecordingPath_TextChanged);
        // lblAutoRecordingPath
        this.lblAutoRecordingPath.AutoSize = true;
        this.lblAutoRecordingPath.Location = new Point(-2, 39);
        this.lblAutoRecordingPath.Name = StringTable.GetString2(444660978);
        this.lblAutoRecordingPath.Size = new Size(116, 15);
        this.lblAutoRecordingPath.TabIndex = 24;
        this.lblAutoRecordingPath.Text = StringTable.GetString2(444660937);
        // chkUseGssiMode
        this.chkUseGssiMode.Checked = false;
        this.chkUseGssiMode.ContentsPanel.Controls.Add(this.lblSsi);
        this.chkUseGssiMode.ContentsPanel.Controls.Add(this.cbSsi);
        this.chkUseGssiMode.ContentsPanel.Dock = DockStyle.Fill;
        this.chkUseGssiMode.ContentsPanel.Enabled = true;
        this.chkUseGssiMode.ContentsPanel.Location = new Point(0, 28);
        this.chkUseGssiMode.ContentsPanel.Margin = new Padding(4);
        this.chkUseGssiMode.ContentsPanel.Name = StringTable.GetString2(444659579);
        this.chkUseGssiMode.ContentsPanel.Size = new Size(439, 49);
        this.chkUseGssiMode.ContentsPanel.TabIndex = 3;
        this.chkUseGssiMode.ContentsPanel.Visible = true;
        this.chkUseGssiMode.Location = new Point(3, 320);
        this.chkUseGssiMode.Margin = new Padding(4);
        this.chkUseGssiMode.Name = StringTable.GetString2(444660774);
        this.chkUseGssiMode.Size = new Size(439, 77);
        this.chkUseGssiMode.TabIndex = 18;
        this.chkUseGssiMode.Title = StringTable.GetString2(444660743);
        this.chkUseGssiMode.CheckedChanged += new EventHandler(this.chkUseGssiMode_CheckedChanged);
        // lblSsi
        this.lblSsi.AutoSize = true;
        this.lblSsi.Location = new Point(68, 6);
        this.lblSsi.Name = StringTable.GetString2(444660836);
        this.lblSsi.Size = new Size(44, 15);
        this.lblSsi.TabIndex = 19;
        this.lblSsi.Text = StringTable.GetString2(444661370);
        // cbSsi
        this.cbSsi.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbSsi.FormattingEnabled = true;
        this.cbSsi.Location = new Point(126, 3);
        this.cbSsi.Name = StringTable.GetString2(444660849);
        this.cbSsi.Size = new Size(247, 21);
        this.cbSsi.TabIndex = 20;
        this.cbSsi.DropDown += new EventHandler(this.cbSsi_DropDown);
        this.cbSsi.SelectedIndexChanged += new EventHandler(this.cbSsi_SelectedIndexChanged);
        // secOptions
        this.secOptions.ContentsPanel.Controls.Add(this.btnSetDmoModeOnly);
        this.secOptions.ContentsPanel.Controls.Add(this.chkNormalizeAudio);
        this.secOptions.ContentsPanel.Controls.Add(this.linkLabelStartWebsocketCmd);
        this.secOptions.ContentsPanel.Controls.Add(this.chkBridge);
        this.secOptions.ContentsPanel.Controls.Add(this.chkListenToWebsocket);
        this.secOptions.ContentsPanel.Controls.Add(this.btnSetDefaultConfig);
        this.secOptions.ContentsPanel.Dock = DockStyle.Fill;
        this.secOptions.ContentsPanel.Enabled = true;
        this.secOptions.ContentsPanel.Location = new Point(0, 28);
        this.secOptions.ContentsPanel.Margin = new Padding(4);
        this.secOptions.ContentsPanel.Name = StringTable.GetString2(444659579);
        this.secOptions.ContentsPanel.Size = new Size(439, 97);
        this.secOptions.ContentsPanel.TabIndex = 3;
        this.secOptions.ContentsPanel.Visible = true;
        this.secOptions.Location = new Point(3, 180);
        this.secOptions.Margin = new Padding(4);
        this.secOptions.Name = StringTable.GetString2(444659534);
        this.secOptions.Size = new Size(439, 125);
        this.secOptions.TabIndex = 11;
        this.secOptions.Title = StringTable.GetString2(444660808);
        // btnSetDmoModeOnly
        this.btnSetDmoModeOnly.Enabled = false;
        this.btnSetDmoModeOnly.Location = new Point(312, 32);
        this.btnSetDmoModeOnly.Name = StringTable.GetString2(444654507);
        this.btnSetDmoModeOnly.Size = new Size(110, 23);
        this.btnSetDmoModeOnly.TabIndex = 15;
        this.btnSetDmoModeOnly.Text = StringTable.GetString2(444654525);
        this.btnSetDmoModeOnly.UseVisualStyleBackColor = true;
        this.btnSetDmoModeOnly.Click += new EventHandler(this.btnSetDmoModeOnly_Click);
        // chkNormalizeAudio
        this.chkNormalizeAudio.AutoSize = true;
        this.chkNormalizeAudio.Location = new Point(3, 8);
        this.chkNormalizeAudio.Name = StringTable.GetString2(444654485);
        this.chkNormalizeAudio.Size = new Size(210, 19);
        this.chkNormalizeAudio.TabIndex = 12;
        this.chkNormalizeAudio.Text = StringTable.GetString2(444654573);
        this.chkNormalizeAudio.UseVisualStyleBackColor = true;
        this.chkNormalizeAudio.CheckedChanged += new EventHandler(this.chkNormalizeAudio_CheckedChanged);
        // linkLabelStartWebsocketCmd
        this.linkLabelStartWebsocketCmd.AutoSize = true;
        this.linkLabelStartWebsocketCmd.Enabled = false;
        this.linkLabelStartWebsocketCmd.Location = new Point(294, 62);
        this.linkLabelStartWebsocketCmd.Name = StringTable.GetString2(444654550);
        this.linkLabelStartWebsocketCmd.Size = new Size(128, 15);
        this.linkLabelStartWebsocketCmd.TabIndex = 17;
        this.linkLabelStartWebsocketCmd.TabStop = true;
        this.linkLabelStartWebsocketCmd.Text = StringTable.GetString2(444654379);
        this.linkLabelStartWebsocketCmd.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelStartWebsocketCmd_LinkClicked);
        // chkBridge
        this.chkBridge.AutoSize = true;
        this.chkBridge.Location = new Point(3, 35);
        this.chkBridge.Name = StringTable.GetString2(444654346);
        this.chkBridge.Size = new Size(208, 19);
        this.chkBridge.TabIndex = 14;
        this.chkBridge.Text = StringTable.GetString2(444654434);
        this.chkBridge.UseVisualStyleBackColor = true;
        this.chkBridge.CheckedChanged += new EventHandler(this.chkBridge_CheckedChanged);
        // chkListenToWebsocket
        this.chkListenToWebsocket.AutoSize = true;
        this.chkListenToWebsocket.Location = new Point(3, 60);
        this.chkListenToWebsocket.Name = StringTable.GetString2(444654407);
        this.chkListenToWebsocket.Size = new Size(159, 19);
        this.chkListenToWebsocket.TabIndex = 16;
        this.chkListenToWebsocket.Text = StringTable.GetString2(444654427);
        this.chkListenToWebsocket.UseVisualStyleBackColor = true;
        this.chkListenToWebsocket.CheckedChanged += new EventHandler(this.chkListenToWebsocket_CheckedChanged);
        // btnSetDefaultConfig
        this.btnSetDefaultConfig.Enabled = false;
        this.btnSetDefaultConfig.Location = new Point(312, 5);
        this.btnSetDefaultConfig.Name = StringTable.GetString2(444654267);
        this.btnSetDefaultConfig.Size = new Size(110, 23);
        this.btnSetDefaultConfig.TabIndex = 13;
        this.btnSetDefaultConfig.Text = StringTable.GetString2(444654525);
        this.btnSetDefaultConfig.UseVisualStyleBackColor = true;
        this.btnSetDefaultConfig.Click += new EventHandler(this.btnSetDefaultConfig_Click);
        // secConnection
        this.secConnection.ContentsPanel.Controls.Add(this.lblFrequency);
        this.secConnection.ContentsPanel.Controls.Add(this.cbFrequency);
        this.secConnection.ContentsPanel.Controls.Add(this.lblSerialPortName);
        this.secConnection.ContentsPanel.Controls.Add(this.cbContactFilter);
        this.secConnection.ContentsPanel.Controls.Add(this.cbSerialPortName);
        this.secConnection.ContentsPanel.Controls.Add(this.lblContactFilter);
        this.secConnection.ContentsPanel.Dock = DockStyle.Fill;
        this.secConnection.ContentsPanel.Enabled = true;
        this.secConnection.ContentsPanel.Location = new Point(0, 28);
        this.secConnection.ContentsPanel.Margin = new Padding(4);
        this.secConnection.ContentsPanel.Name = StringTable.GetString2(444659579);
        this.secConnection.ContentsPanel.Size = new Size(439, 98);
        this.secConnection.ContentsPanel.TabIndex = 3;
        this.secConnection.ContentsPanel.Visible = true;
        this.secConnection.Location = new Point(3, 37);
        this.secConnection.Margin = new Padding(4);
        this.secConnection.Name = StringTable.GetString2(444654221);
        this.secConnection.Size = new Size(439, 126);
        this.secConnection.TabIndex = 4;
        this.secConnection.Title = StringTable.GetString2(444654309);
        // lblFrequency
        this.lblFrequency.AutoSize = true;
        this.lblFrequency.Location = new Point(19, 11);
        this.lblFrequency.Name = StringTable.GetString2(444659354);
        this.lblFrequency.Size = new Size(29, 15);
        this.lblFrequency.TabIndex = 5;
        this.lblFrequency.Text = StringTable.GetString2(444654274);
        // cbFrequency
        this.cbFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbFrequency.FormattingEnabled = true;
        this.cbFrequency.Items.AddRange(new object[] { StringTable.GetString2(444654281), StringTable.GetString2(444647003), StringTable.GetString2(444658582) });
        this.cbFrequency.Location = new Point(58, 8);
        this.cbFrequency.Name = StringTable.GetString2(444654303);
        this.cbFrequency.Size = new Size(262, 21);
        this.cbFrequency.TabIndex = 6;
        this.cbFrequency.SelectedIndexChanged += new EventHandler(this.cbFrequency_SelectedIndexChanged);
        // lblSerialPortName
        this.lblSerialPortName.AutoSize = true;
        this.lblSerialPortName.Location = new Point(16, 41);
        this.lblSerialPortName.Name = StringTable.GetString2(444658981);
        this.lblSerialPortName.Size = new Size(32, 15);
        this.lblSerialPortName.TabIndex = 7;
        this.lblSerialPortName.Text = StringTable.GetString2(444654127);
        // cbContactFilter
        this.cbContactFilter.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbContactFilter.FormattingEnabled = true;
        this.cbContactFilter.Items.AddRange(new object[] { StringTable.GetString2(444654139), StringTable.GetString2(444654093), StringTable.GetString2(444654184) });
        this.cbContactFilter.Location = new Point(58, 70);
        this.cbContactFilter.Name = StringTable.GetString2(444654166);
        this.cbContactFilter.Size = new Size(262, 21);
        this.cbContactFilter.TabIndex = 10;
        this.cbContactFilter.SelectedIndexChanged += new EventHandler(this.cbContactFilter_SelectedIndexChanged);
        // cbSerialPortName
        this.cbSerialPortName.FormattingEnabled = true;
        this.cbSerialPortName.Location = new Point(58, 38);
        this.cbSerialPortName.Name = StringTable.GetString2(444653994);
        this.cbSerialPortName.Size = new Size(262, 21);
        this.cbSerialPortName.TabIndex = 8;
        this.cbSerialPortName.SelectedIndexChanged += new EventHandler(this.cbSerialPortName_SelectedIndexChanged);
        this.cbSerialPortName.TextChanged += new EventHandler(this.cbSerialPortName_TextChanged);
        // lblContactFilter
        this.lblContactFilter.AutoSize = true;
        this.lblContactFilter.Location = new Point(1, 73);
        this.lblContactFilter.Name = StringTable.GetString2(444660021);
        this.lblContactFilter.Size = new Size(47, 15);
        this.lblContactFilter.TabIndex = 9;
        this.lblContactFilter.Text = StringTable.GetString2(444654009);
        // tabControl
        this.tabControl.Controls.Add(this.tabStatus);
        this.tabControl.Controls.Add(this.tabGroups);
        this.tabControl.Location = new Point(455, 8);
        this.tabControl.Name = StringTable.GetString2(444660634);
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new Size(312, 422);
        this.tabControl.TabIndex = 30;
        // tabStatus
        this.tabStatus.Controls.Add(this.lvStatus);
        this.tabStatus.Location = new Point(4, 22);
        this.tabStatus.Name = StringTable.GetString2(444660570);
        this.tabStatus.Padding = new Padding(3);
        this.tabStatus.Size = new Size(304, 396);
        this.tabStatus.TabIndex = 0;
        this.tabStatus.Text = StringTable.GetString2(444653962);
        this.tabStatus.UseVisualStyleBackColor = true;
        // lvStatus
        this.lvStatus.AutoSizeLastColumn = true;
        this.lvStatus.Columns.AddRange(new ColumnHeader[] { this.colName, this.colValue });
        this.lvStatus.Dock = DockStyle.Fill;
        this.lvStatus.DoubleClickActivation = false;
        this.lvStatus.FullRowSelect = true;
        this.lvStatus.GridLines = true;
        this.lvStatus.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        this.lvStatus.HideSelection = false;
        this.lvStatus.Location = new Point(3, 3);
        this.lvStatus.Name = StringTable.GetString2(444660038);
        this.lvStatus.Size = new Size(298, 390);
        this.lvStatus.TabIndex = 28;
        this.lvStatus.UseCompatibleStateImageBehavior = false;
        this.lvStatus.View = View.Details;
        // colName
        this.colName.Text = StringTable.GetString2(444660056);
        this.colName.Width = 86;
        // colValue
        this.colValue.Text = StringTable.GetString2(444659879);
        this.colValue.Width = 208;
        // tabGroups
        this.tabGroups.Controls.Add(this.tvGroupList);
        this.tabGroups.Location = new Point(4, 22);
        this.tabGroups.Name = StringTable.GetString2(444660712);
        this.tabGroups.Padding = new Padding(3);
        this.tabGroups.Size = new Size(304, 396);
        this.tabGroups.TabIndex = 1;
        this.tabGroups.Text = StringTable.GetString2(444660158);
        this.tabGroups.UseVisualStyleBackColor = true;
        // tvGroupList
        this.tvGroupList.Dock = DockStyle.Fill;
        this.tvGroupList.Location = new Point(3, 3);
        this.tvGroupList.Name = StringTable.GetString2(444660068);
        this.tvGroupList.Size = new Size(298, 390);
        this.tvGroupList.TabIndex = 31;
        // TetraSettingsForm
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(783, 587);
        this.Controls.Add(this.chkEventSdsEnabled);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnMonitor);
        this.Controls.Add(this.btnApply);
        this.Controls.Add(this.btnMessages);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringTable.GetString2(444653974);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringTable.GetString2(444654052);
        this.FormClosed += new FormClosedEventHandler(this.FrmTetraInput_FormClosed);
        this.Load += new EventHandler(this.FrmTetraInput_Load);
        this.chkEventSdsEnabled.ContentsPanel.ResumeLayout(false);
        this.chkEventSdsEnabled.ContentsPanel.PerformLayout();
        this.chkEventSdsEnabled.ResumeLayout(false);
        this.secAutoRecording.ContentsPanel.ResumeLayout(false);
        this.secAutoRecording.ContentsPanel.PerformLayout();
        this.secAutoRecording.ResumeLayout(false);
        this.chkUseGssiMode.ContentsPanel.ResumeLayout(false);
        this.chkUseGssiMode.ContentsPanel.PerformLayout();
        this.chkUseGssiMode.ResumeLayout(false);
        this.secOptions.ContentsPanel.ResumeLayout(false);
        this.secOptions.ContentsPanel.PerformLayout();
        this.secOptions.ResumeLayout(false);
        this.secConnection.ContentsPanel.ResumeLayout(false);
        this.secConnection.ContentsPanel.PerformLayout();
        this.secConnection.ResumeLayout(false);
        this.tabControl.ResumeLayout(false);
        this.tabStatus.ResumeLayout(false);
        this.tabGroups.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
