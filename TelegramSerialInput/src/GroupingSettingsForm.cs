/*
 * Dialog that edits a ReceiverSettings object in place: device name, port or address, enabled and
 * autostart flags, timestamp display, telegram format, and the enabled flags of its grouping and
 * range-alarm configurations. The constructor fills the format list by settings subtype. The Load
 * handler then lists serial ports, copies the settings into the controls and refreshes dependent
 * controls. The timestamp, grouping and range-alarm check boxes write to the settings immediately,
 * while the other fields are written by SaveSettings only when OK is pressed after a change.
 */
using System;
using System.Windows.Forms;

// ==========================================================================
internal sealed class GroupingSettingsForm : Form {
    /// <summary>
    /// Set by every edit handler and cleared at the end of the Load handler, because filling the
    /// controls fires the same change events.
    /// </summary>
    private bool _isModified;
    /// <summary>
    /// Enabled flags as loaded; Cancel puts them back because their check boxes change the
    /// configurations at once.
    /// </summary>
    private bool _initialRangeAlarmEnabled;
    private bool _initialGroupingEnabled;
    /// <summary>
    /// Stays false while LoadSettings runs, so the format change fired there does not overwrite the
    /// label.
    /// </summary>
    private bool _initializeFinished;

    private ReceiverSettings _registerModel;
    private PelneNor.RangeAlarm.RangeAlarmConfiguration _rangeAlarmConfiguration;
    private PelneNor.TelegramGrouping.TelegramGroupingConfiguration _groupingConfiguration;
    private TelegramSourceManager _sourceManager;
    private System.ComponentModel.IContainer components;
    private TextBox textBoxName;
    private Label labelName;
    private GroupBox groupBoxConfiguration;
    private CheckBox checkBoxActiv;
    private ComboBox comboBoxFormat;
    private Label labelTelegramFormat;
    private Button buttonConfigurationProp;
    private ComboBox comboBoxPort;
    private Label labelPort;
    private Button buttonOk;
    private Button buttonCancel;
    private LinkLabel linkLabelMonitorInitFile;
    private CheckBox checkBoxAutoStart;
    private Label labelWarning;
    private GroupBox groupBoxOptions;
    private CheckBox checkBoxGrouping;
    private Button buttonRangeAlarmProp;
    private CheckBox checkBoxRangeAlarm;
    private Button buttonGroupingProp;
    private Button buttonInit;
    private Button buttonLabelProp;
    private CheckBox checkBoxTimestamps;
    private System.Text.RegularExpressions.Regex _addressPattern = new System.Text.RegularExpressions.Regex("");

    /// <summary>
    /// Both arguments are required. The format list is rebuilt here, before Load, so LoadSettings
    /// can select by index. FrameDecoderSettings get four entries and the other known types one,
    /// and the first matching type check wins.
    /// </summary>
    public GroupingSettingsForm(TelegramSourceManager manager, ReceiverSettings settings) {
        if (manager == null) {
            throw new BosMon.Exceptions.BosMonArgumentNullException("");
        }
        _sourceManager = manager;

        if (settings == null) {
            throw new BosMon.Exceptions.BosMonArgumentNullException("");
        }
        _registerModel = settings;

        InitializeComponent();

        _groupingConfiguration = _registerModel.GetTelegramGroupingConfig();
        _rangeAlarmConfiguration = _registerModel.GetRangeAlarmConfig();

        comboBoxFormat.Items.Clear();
        if (_registerModel is FrameDecoderSettings) {
            comboBoxFormat.Items.Add("");
            comboBoxFormat.Items.Add("");
            comboBoxFormat.Items.Add("");
            comboBoxFormat.Items.Add("");
            return;
        }
        if (_registerModel is FileSetting) {
            comboBoxFormat.Items.Add("");
            return;
        }
        if (_registerModel is BasicSettings) {
            comboBoxFormat.Items.Add("");
            return;
        }
        if (_registerModel is DecoderSettings) {
            comboBoxFormat.Items.Add("");
        }
    }

    public ReceiverSettings GetTarget() {
        return _registerModel;
    }

    /// <summary>
    /// Lists only the ports the system reports now. The combo box is editable, so LoadSettings can
    /// still show a stored address that is not in the list.
    /// </summary>
    private void FillPortList() {
        comboBoxPort.Items.Clear();
        foreach (string portName in System.IO.Ports.SerialPort.GetPortNames()) {
            comboBoxPort.Items.Add(portName);
        }
    }

    /// <summary>
    /// Also records the initial grouping and range-alarm flags for Cancel. Setting a check box here
    /// fires its handler when the value changes, which enables the matching property button or
    /// group box. For FrameDecoderSettings the index follows Binary, AsciiString, HexString,
    /// Custom.
    /// </summary>
    private void LoadSettings() {
        ReceiverSettings settings = _registerModel;
        textBoxName.Text = settings.DeviceName;
        comboBoxPort.Text = settings.HostAddress;
        checkBoxActiv.Checked = settings.IsEnabled;
        checkBoxAutoStart.Checked = settings.AutoStart();
        checkBoxTimestamps.Checked = settings.ShowTimestamps();

        bool groupingEnabled = _groupingConfiguration.Enabled;
        checkBoxGrouping.Checked = groupingEnabled;
        _initialGroupingEnabled = groupingEnabled;

        bool rangeAlarmEnabled = _rangeAlarmConfiguration.Enabled;
        checkBoxRangeAlarm.Checked = rangeAlarmEnabled;
        _initialRangeAlarmEnabled = rangeAlarmEnabled;

        if (settings is FrameDecoderSettings frameSettings) {
            switch (frameSettings.Format) {
                case FrameDecoderSettings.TelegramFormat.Binary:
                    comboBoxFormat.SelectedIndex = 0;
                    break;
                case FrameDecoderSettings.TelegramFormat.AsciiString:
                    comboBoxFormat.SelectedIndex = 1;
                    break;
                case FrameDecoderSettings.TelegramFormat.HexString:
                    comboBoxFormat.SelectedIndex = 2;
                    break;
                case FrameDecoderSettings.TelegramFormat.Custom:
                    comboBoxFormat.SelectedIndex = 3;
                    break;
            }
            return;
        }
        if (settings is FileSetting) {
            comboBoxFormat.SelectedIndex = 0;
            return;
        }
        if (settings is BasicSettings) {
            comboBoxFormat.SelectedIndex = 0;
            return;
        }
        if (settings is DecoderSettings) {
            comboBoxFormat.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Inverse of the mapping in LoadSettings. Any index outside 0 to 3, including -1 for no
    /// selection, throws BosMonFormatException.
    /// </summary>
    private FrameDecoderSettings.TelegramFormat GetFormat(ComboBox comboBox) {
        switch (comboBox.SelectedIndex) {
            case 0:
                return FrameDecoderSettings.TelegramFormat.Binary;
            case 1:
                return FrameDecoderSettings.TelegramFormat.AsciiString;
            case 2:
                return FrameDecoderSettings.TelegramFormat.HexString;
            case 3:
                return FrameDecoderSettings.TelegramFormat.Custom;
        }
        throw new BosMon.Exceptions.BosMonFormatException();
    }

    /// <summary>
    /// Format is written only for FrameDecoderSettings, so GetFormat is not reached for other
    /// types. Timestamps are absent here because their check box handler already wrote them.
    /// </summary>
    private void SaveSettings() {
        ReceiverSettings settings = _registerModel;
        if (settings is FrameDecoderSettings) {
            ((FrameDecoderSettings)_registerModel).Format = GetFormat(comboBoxFormat);
        }
        settings.DeviceName = textBoxName.Text;
        settings.HostAddress = comboBoxPort.Text;
        settings.IsEnabled = checkBoxActiv.Checked;
        settings.AutoStart(checkBoxAutoStart.Checked);
        _groupingConfiguration.Enabled = checkBoxGrouping.Checked;
        _rangeAlarmConfiguration.Enabled = checkBoxRangeAlarm.Checked;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure by throwing BosMonFormatException; the
    /// empty-field checks first select the offending control. Configuration checks run only for
    /// enabled features and append the manager's message. Timestamps require a non-empty label.
    /// </summary>
    private void ValidateInput() {
        if (textBoxName.Text.Length == 0) {
            textBoxName.SelectAll();
            throw new BosMon.Exceptions.BosMonFormatException("");
        }
        if (comboBoxPort.Text.Length == 0) {
            comboBoxPort.Select();
            throw new BosMon.Exceptions.BosMonFormatException("");
        }
        if (comboBoxFormat.SelectedIndex < 0) {
            comboBoxFormat.Select();
            throw new BosMon.Exceptions.BosMonFormatException("");
        }
        string message;
        if (checkBoxGrouping.Checked && !PelneNor.TelegramGrouping.TelegramGroupingManager.CheckConfiguration(_groupingConfiguration, out message)) {
            throw new BosMon.Exceptions.BosMonFormatException("" + message);
        }
        if (checkBoxRangeAlarm.Checked && !PelneNor.RangeAlarm.RangeAlarmManager.CheckConfiguration(_rangeAlarmConfiguration, out message)) {
            throw new BosMon.Exceptions.BosMonFormatException("" + message);
        }
        if (checkBoxTimestamps.Checked && _registerModel.GetLabel().Length == 0) {
            throw new BosMon.Exceptions.BosMonFormatException("");
        }
    }

    /// <summary>
    /// Runs on load, on every port text change and after the configuration dialog closes. Outside
    /// the DecoderSettings match, the button is enabled and the warning shows while the general
    /// section holds no values.
    /// </summary>
    private void UpdateControls() {
        if (_registerModel == null) {
            labelWarning.Visible = true;
            return;
        }
        if (_registerModel is DecoderSettings && _addressPattern.IsMatch(comboBoxPort.Text)) {
            buttonConfigurationProp.Enabled = false;
            labelWarning.Visible = false;
            return;
        }
        buttonConfigurationProp.Enabled = true;
        labelWarning.Visible = _registerModel.GetGeneralSection().Values.Count == 0;
    }

    // ----------------------------------------------------------------------
    /// <summary>
    /// Action when cancel button is pressed.
    /// </summary>
    // ----------------------------------------------------------------------
    private void ButtonCancelClick(object sender, EventArgs e) {
        _groupingConfiguration.Enabled = _initialGroupingEnabled;
        _rangeAlarmConfiguration.Enabled = _initialRangeAlarmEnabled;
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void TextBoxNameTextChanged(object sender, EventArgs e) {
        _isModified = true;
    }

    private void CheckBoxActivCheckedChanged(object sender, EventArgs e) {
        _isModified = true;
        // The configuration group starts disabled, so it follows this box once LoadSettings sets
        // it.
        groupBoxConfiguration.Enabled = checkBoxActiv.Checked;
    }

    /// <summary>
    /// Only FrameDecoderSettings get a label here. Indices 0 to 2 each set a fixed label, and any
    /// other index, such as 3 for Custom, clears it.
    /// </summary>
    private void UpdateLabel() {
        if (_registerModel is FrameDecoderSettings) {
            switch (comboBoxFormat.SelectedIndex) {
                case 0:
                    _registerModel.SetLabel("");
                    return;
                case 1:
                    _registerModel.SetLabel("");
                    return;
                case 2:
                    _registerModel.SetLabel("");
                    return;
            }
            _registerModel.SetLabel(string.Empty);
        }
    }

    private void ComboBoxFormatSelectedIndexChanged(object sender, EventArgs e) {
        _isModified = true;
        if (_initializeFinished) {
            UpdateLabel();
        }
    }

    private void ButtonConfigurationPropClick(object sender, EventArgs e) {
        // The dialog edits the general section directly, and UpdateControls then refreshes the
        // warning from its new value count.
        AlarmViewerDlg dlg = new AlarmViewerDlg(_registerModel.GetGeneralSection());
        dlg.ShowDialog();
        UpdateControls();
    }

    private void CheckBoxAutoStartCheckedChanged(object sender, EventArgs e) {
        _isModified = true;
        linkLabelMonitorInitFile.Enabled = checkBoxAutoStart.Checked;
    }

    private void LinkLabelMonitorInitFileLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
        if (_registerModel != null && System.IO.File.Exists(_registerModel.GetDataFilePath())) {
            System.Diagnostics.Process.Start(_registerModel.GetDataFilePath());
            return;
        }
        BosMon.Gui.BosMonMessageBox.Show("", "");
    }

    private void ButtonGroupingPropClick(object sender, EventArgs e) {
        // After OK the check box is re-synced from the configuration's Enabled flag, which the
        // dialog may have changed. This fires the handler only if the value differs.
        PelneNor.Gui.TelegramGroupingDlg dlg = new PelneNor.Gui.TelegramGroupingDlg(_registerModel.GetTelegramGroupingConfig());
        if (dlg.ShowDialog() == DialogResult.OK) {
            checkBoxGrouping.Checked = _registerModel.GetTelegramGroupingConfig().Enabled;
            _isModified = true;
        }
    }

    private void ComboBoxPortTextChanged(object sender, EventArgs e) {
        UpdateControls();
        _isModified = true;
    }

    private void ButtonInitClick(object sender, EventArgs e) {
    }

    private void ComboBoxPortSelectedIndexChanged(object sender, EventArgs e) {
        _isModified = true;
    }

    private void ButtonOkClick(object sender, EventArgs e) {
        // A failed check throws out of this handler, so nothing is saved and Close is not reached.
        ValidateInput();
        // Without any change, the dialog reports Cancel even though OK was pressed.
        if (_isModified) {
            SaveSettings();
            DialogResult = DialogResult.OK;
        }
        else {
            DialogResult = DialogResult.Cancel;
        }
        Close();
    }

    private void ButtonLabelPropClick(object sender, EventArgs e) {
        EntryEditDialog dlg = new EntryEditDialog(_registerModel);
        if (dlg.ShowDialog() == DialogResult.OK) {
            _isModified = true;
        }
    }

    /// <summary>
    /// The flag goes to the settings immediately, not through SaveSettings.
    /// </summary>
    private void CheckBoxTimestampsCheckedChanged(object sender, EventArgs e) {
        _isModified = true;
        buttonLabelProp.Enabled = checkBoxTimestamps.Checked;
        _registerModel.ShowTimestamps(checkBoxTimestamps.Checked);
    }

    /// <summary>
    /// Writes straight into the grouping configuration, which is why Cancel restores its initial
    /// flag.
    /// </summary>
    private void CheckBoxGroupingCheckedChanged(object sender, EventArgs e) {
        buttonGroupingProp.Enabled = checkBoxGrouping.Checked;
        _registerModel.GetTelegramGroupingConfig().Enabled = checkBoxGrouping.Checked;
        _isModified = true;
    }

    private void ButtonRangeAlarmPropClick(object sender, EventArgs e) {
        // Same pattern as the grouping dialog, applied to the range-alarm configuration.
        PelneNor.Gui.RangeAlarmDlg dlg = new PelneNor.Gui.RangeAlarmDlg(_registerModel.GetRangeAlarmConfig());
        if (dlg.ShowDialog() == DialogResult.OK) {
            checkBoxRangeAlarm.Checked = _registerModel.GetRangeAlarmConfig().Enabled;
            _isModified = true;
        }
    }

    private void CheckBoxRangeAlarmCheckedChanged(object sender, EventArgs e) {
        buttonRangeAlarmProp.Enabled = checkBoxRangeAlarm.Checked;
        _registerModel.GetRangeAlarmConfig().Enabled = checkBoxRangeAlarm.Checked;
        _isModified = true;
    }

    /// <summary>
    /// Ports are listed before the stored address is shown, and controls are refreshed from the
    /// loaded values. Only then is _initializeFinished set and _isModified cleared. This way,
    /// events raised during loading count neither as edits nor as format changes.
    /// </summary>
    private void GroupingSettingsFormLoad(object sender, EventArgs e) {
        FillPortList();
        LoadSettings();
        UpdateControls();
        _initializeFinished = true;
        _isModified = false;
    }

    // ----------------------------------------------------------------------
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    // ----------------------------------------------------------------------
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout and wires the handlers. The configuration group and the three property
    /// buttons start disabled and are enabled by their check boxes' handlers. The three format
    /// items added here are replaced in the constructor.
    /// </summary>
    private void InitializeComponent() {
        textBoxName = new TextBox();
        labelName = new Label();
        groupBoxConfiguration = new GroupBox();
        buttonInit = new Button();
        labelWarning = new Label();
        linkLabelMonitorInitFile = new LinkLabel();
        checkBoxAutoStart = new CheckBox();
        buttonConfigurationProp = new Button();
        comboBoxPort = new ComboBox();
        labelPort = new Label();
        comboBoxFormat = new ComboBox();
        labelTelegramFormat = new Label();
        checkBoxActiv = new CheckBox();
        buttonOk = new Button();
        buttonCancel = new Button();
        groupBoxOptions = new GroupBox();
        buttonLabelProp = new Button();
        checkBoxTimestamps = new CheckBox();
        checkBoxGrouping = new CheckBox();
        buttonRangeAlarmProp = new Button();
        checkBoxRangeAlarm = new CheckBox();
        buttonGroupingProp = new Button();
        groupBoxConfiguration.SuspendLayout();
        groupBoxOptions.SuspendLayout();
        this.SuspendLayout();
        textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        textBoxName.Location = new System.Drawing.Point(45, 6);
        textBoxName.Name = "textBoxName";
        textBoxName.Size = new System.Drawing.Size(262, 20);
        textBoxName.TabIndex = 3;
        textBoxName.TextChanged += new System.EventHandler(TextBoxNameTextChanged);
        labelName.AutoSize = true;
        labelName.Location = new System.Drawing.Point(1, 9);
        labelName.Name = "labelName";
        labelName.Size = new System.Drawing.Size(38, 13);
        labelName.TabIndex = 2;
        labelName.Text = "";
        groupBoxConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        groupBoxConfiguration.Controls.Add(buttonInit);
        groupBoxConfiguration.Controls.Add(labelWarning);
        groupBoxConfiguration.Controls.Add(linkLabelMonitorInitFile);
        groupBoxConfiguration.Controls.Add(checkBoxAutoStart);
        groupBoxConfiguration.Controls.Add(buttonConfigurationProp);
        groupBoxConfiguration.Controls.Add(comboBoxPort);
        groupBoxConfiguration.Controls.Add(labelPort);
        groupBoxConfiguration.Controls.Add(comboBoxFormat);
        groupBoxConfiguration.Controls.Add(labelTelegramFormat);
        groupBoxConfiguration.Enabled = false;
        groupBoxConfiguration.Location = new System.Drawing.Point(4, 42);
        groupBoxConfiguration.Name = "groupBoxConfiguration";
        groupBoxConfiguration.Size = new System.Drawing.Size(303, 199);
        groupBoxConfiguration.TabIndex = 4;
        groupBoxConfiguration.TabStop = false;
        buttonInit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonInit.Location = new System.Drawing.Point(238, 33);
        buttonInit.Name = "buttonInit";
        buttonInit.Size = new System.Drawing.Size(59, 44);
        buttonInit.TabIndex = 8;
        buttonInit.Text = "";
        buttonInit.UseVisualStyleBackColor = true;
        buttonInit.Visible = false;
        buttonInit.Click += new System.EventHandler(ButtonInitClick);
        labelWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        labelWarning.ForeColor = System.Drawing.Color.Red;
        labelWarning.Location = new System.Drawing.Point(10, 166);
        labelWarning.Name = "labelWarning";
        labelWarning.Size = new System.Drawing.Size(287, 26);
        labelWarning.TabIndex = 7;
        labelWarning.Text = "";
        linkLabelMonitorInitFile.AutoSize = true;
        linkLabelMonitorInitFile.Enabled = false;
        linkLabelMonitorInitFile.Location = new System.Drawing.Point(40, 116);
        linkLabelMonitorInitFile.Name = "linkLabelMonitorInitFile";
        linkLabelMonitorInitFile.Size = new System.Drawing.Size(113, 13);
        linkLabelMonitorInitFile.TabIndex = 6;
        linkLabelMonitorInitFile.TabStop = true;
        linkLabelMonitorInitFile.Text = "";
        linkLabelMonitorInitFile.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabelMonitorInitFileLinkClicked);
        checkBoxAutoStart.AutoSize = true;
        checkBoxAutoStart.Location = new System.Drawing.Point(14, 96);
        checkBoxAutoStart.Name = "checkBoxAutoStart";
        checkBoxAutoStart.Size = new System.Drawing.Size(139, 17);
        checkBoxAutoStart.TabIndex = 5;
        checkBoxAutoStart.Text = "";
        checkBoxAutoStart.UseVisualStyleBackColor = true;
        checkBoxAutoStart.CheckedChanged += new System.EventHandler(CheckBoxAutoStartCheckedChanged);
        buttonConfigurationProp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonConfigurationProp.Location = new System.Drawing.Point(213, 140);
        buttonConfigurationProp.Name = "buttonConfigurationProp";
        buttonConfigurationProp.Size = new System.Drawing.Size(85, 23);
        buttonConfigurationProp.TabIndex = 4;
        buttonConfigurationProp.Text = "";
        buttonConfigurationProp.UseVisualStyleBackColor = true;
        buttonConfigurationProp.Click += new System.EventHandler(ButtonConfigurationPropClick);
        comboBoxPort.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        comboBoxPort.FormattingEnabled = true;
        comboBoxPort.Location = new System.Drawing.Point(55, 61);
        comboBoxPort.Name = "comboBoxPort";
        comboBoxPort.Size = new System.Drawing.Size(171, 21);
        comboBoxPort.TabIndex = 3;
        comboBoxPort.SelectedIndexChanged += new System.EventHandler(ComboBoxPortSelectedIndexChanged);
        comboBoxPort.TextChanged += new System.EventHandler(ComboBoxPortTextChanged);
        labelPort.AutoSize = true;
        labelPort.Location = new System.Drawing.Point(10, 64);
        labelPort.Name = "labelPort";
        labelPort.Size = new System.Drawing.Size(29, 13);
        labelPort.TabIndex = 2;
        labelPort.Text = "";
        comboBoxFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        comboBoxFormat.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxFormat.FormattingEnabled = true;
        comboBoxFormat.Items.AddRange(new object[] { "", "", "" });
        comboBoxFormat.Location = new System.Drawing.Point(55, 23);
        comboBoxFormat.Name = "comboBoxFormat";
        comboBoxFormat.Size = new System.Drawing.Size(171, 21);
        comboBoxFormat.TabIndex = 1;
        comboBoxFormat.SelectedIndexChanged += new System.EventHandler(ComboBoxFormatSelectedIndexChanged);
        labelTelegramFormat.AutoSize = true;
        labelTelegramFormat.Location = new System.Drawing.Point(11, 26);
        labelTelegramFormat.Name = "labelTelegramFormat";
        labelTelegramFormat.Size = new System.Drawing.Size(28, 13);
        labelTelegramFormat.TabIndex = 0;
        labelTelegramFormat.Text = "";
        checkBoxActiv.AutoSize = true;
        checkBoxActiv.Location = new System.Drawing.Point(18, 42);
        checkBoxActiv.Name = "checkBoxActiv";
        checkBoxActiv.Size = new System.Drawing.Size(64, 17);
        checkBoxActiv.TabIndex = 5;
        checkBoxActiv.Text = "Aktiv";
        checkBoxActiv.UseVisualStyleBackColor = true;
        checkBoxActiv.CheckedChanged += new System.EventHandler(CheckBoxActivCheckedChanged);
        buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonOk.Location = new System.Drawing.Point(151, 377);
        buttonOk.Name = "buttonOk";
        buttonOk.Size = new System.Drawing.Size(75, 23);
        buttonOk.TabIndex = 6;
        buttonOk.Text = "Ok";
        buttonOk.UseVisualStyleBackColor = true;
        buttonOk.Click += new System.EventHandler(ButtonOkClick);
        buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Location = new System.Drawing.Point(232, 377);
        buttonCancel.Name = "buttonCancel";
        buttonCancel.Size = new System.Drawing.Size(75, 23);
        buttonCancel.TabIndex = 7;
        buttonCancel.Text = "Abbrechen";
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += new System.EventHandler(ButtonCancelClick);
        groupBoxOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        groupBoxOptions.Controls.Add(buttonLabelProp);
        groupBoxOptions.Controls.Add(checkBoxTimestamps);
        groupBoxOptions.Controls.Add(checkBoxGrouping);
        groupBoxOptions.Controls.Add(buttonRangeAlarmProp);
        groupBoxOptions.Controls.Add(checkBoxRangeAlarm);
        groupBoxOptions.Controls.Add(buttonGroupingProp);
        groupBoxOptions.Location = new System.Drawing.Point(4, 247);
        groupBoxOptions.Name = "groupBoxOptions";
        groupBoxOptions.Size = new System.Drawing.Size(302, 124);
        groupBoxOptions.TabIndex = 27;
        groupBoxOptions.TabStop = false;
        groupBoxOptions.Text = "";
        buttonLabelProp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonLabelProp.Enabled = false;
        buttonLabelProp.Location = new System.Drawing.Point(213, 16);
        buttonLabelProp.Name = "buttonLabelProp";
        buttonLabelProp.Size = new System.Drawing.Size(84, 23);
        buttonLabelProp.TabIndex = 27;
        buttonLabelProp.Text = "Eigenschaften..";
        buttonLabelProp.UseVisualStyleBackColor = true;
        buttonLabelProp.Click += new System.EventHandler(ButtonLabelPropClick);
        checkBoxTimestamps.AutoSize = true;
        checkBoxTimestamps.Location = new System.Drawing.Point(4, 20);
        checkBoxTimestamps.Name = "checkBoxTimestamps";
        checkBoxTimestamps.Size = new System.Drawing.Size(155, 17);
        checkBoxTimestamps.TabIndex = 26;
        checkBoxTimestamps.Text = "";
        checkBoxTimestamps.UseVisualStyleBackColor = true;
        checkBoxTimestamps.CheckedChanged += new System.EventHandler(CheckBoxTimestampsCheckedChanged);
        checkBoxGrouping.AutoSize = true;
        checkBoxGrouping.Location = new System.Drawing.Point(4, 50);
        checkBoxGrouping.Name = "checkBoxGrouping";
        checkBoxGrouping.Size = new System.Drawing.Size(140, 17);
        checkBoxGrouping.TabIndex = 22;
        checkBoxGrouping.Text = "";
        checkBoxGrouping.UseVisualStyleBackColor = true;
        checkBoxGrouping.CheckedChanged += new System.EventHandler(CheckBoxGroupingCheckedChanged);
        buttonRangeAlarmProp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonRangeAlarmProp.Enabled = false;
        buttonRangeAlarmProp.Location = new System.Drawing.Point(213, 75);
        buttonRangeAlarmProp.Name = "buttonRangeAlarmProp";
        buttonRangeAlarmProp.Size = new System.Drawing.Size(85, 23);
        buttonRangeAlarmProp.TabIndex = 25;
        buttonRangeAlarmProp.Text = "Eigenschaften..";
        buttonRangeAlarmProp.UseVisualStyleBackColor = true;
        buttonRangeAlarmProp.Click += new System.EventHandler(ButtonRangeAlarmPropClick);
        checkBoxRangeAlarm.AutoSize = true;
        checkBoxRangeAlarm.Location = new System.Drawing.Point(4, 79);
        checkBoxRangeAlarm.Name = "checkBoxRangeAlarm";
        checkBoxRangeAlarm.Size = new System.Drawing.Size(149, 17);
        checkBoxRangeAlarm.TabIndex = 23;
        checkBoxRangeAlarm.Text = "";
        checkBoxRangeAlarm.UseVisualStyleBackColor = true;
        checkBoxRangeAlarm.CheckedChanged += new System.EventHandler(CheckBoxRangeAlarmCheckedChanged);
        buttonGroupingProp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        buttonGroupingProp.Enabled = false;
        buttonGroupingProp.Location = new System.Drawing.Point(213, 46);
        buttonGroupingProp.Name = "buttonGroupingProp";
        buttonGroupingProp.Size = new System.Drawing.Size(85, 23);
        buttonGroupingProp.TabIndex = 24;
        buttonGroupingProp.Text = "Eigenschaften..";
        buttonGroupingProp.UseVisualStyleBackColor = true;
        buttonGroupingProp.Click += new System.EventHandler(ButtonGroupingPropClick);
        AcceptButton = buttonOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        CancelButton = buttonCancel;
        ClientSize = new System.Drawing.Size(309, 402);
        Controls.Add(groupBoxOptions);
        Controls.Add(buttonCancel);
        Controls.Add(buttonOk);
        Controls.Add(checkBoxActiv);
        Controls.Add(groupBoxConfiguration);
        Controls.Add(textBoxName);
        Controls.Add(labelName);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = "GroupingSettingsForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        this.Text = "";
        this.Load += new System.EventHandler(GroupingSettingsFormLoad);
        groupBoxConfiguration.ResumeLayout(false);
        groupBoxConfiguration.PerformLayout();
        groupBoxOptions.ResumeLayout(false);
        groupBoxOptions.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
