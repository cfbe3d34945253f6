/*
 * Edits one serial telegram input's settings in a modal dialog. On load the port list is filled
 * and the controls are set from the settings object passed in; nearly every control's change
 * handler then sets a changed flag. OK validates the port name and, only when something changed,
 * writes the controls back into that same settings object and returns OK; otherwise it returns
 * Cancel. The grouping and range alarm configurations come from the settings, and Cancel restores
 * their Enabled flags to the values recorded at load.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using PelneNor.Gui;
using PelneNor.RangeAlarm;
using PelneNor.TelegramGrouping;

/// <summary>
/// Dialog for the settings of a serial telegram input.
/// </summary>
internal sealed class OptionsForm : Form
{
	/// <summary>
	/// Set by the change handlers; buttonOk_Click saves only when it is true.
	/// </summary>
	private bool _changed;
	private TelegramSourceManager _manager;
	private SerialSettings _settings;
	private RangeAlarmConfiguration _rangeAlarm;
	private TelegramGroupingConfiguration _grouping;
	/// <summary>
	/// Enabled flags captured in LoadSettings, written back by buttonCancel_Click so Enabled
	/// changes made to these configurations while the dialog was open are undone.
	/// </summary>
	private bool _rangeAlarmWasEnabled;
	private bool _groupingWasEnabled;

	private IContainer components;
	private TextBox textBoxName;
	private Label labelName;
	private GroupBox groupBoxPort;
	private Label labelFrequencyUnit;
	private TextBox textBoxFrequency;
	private ComboBox comboBoxRate;
	private Label labelRate;
	private Label labelFrequency;
	private LinkLabel linkLabelDataFile;
	private CheckBox checkBoxReverseLogic;
	private ComboBox comboBoxPort;
	private Label labelPort;
	private GroupBox groupBoxOptions;
	private CheckBox checkBoxGrouping;
	private Button buttonRangeAlarm;
	private CheckBox checkBoxRangeAlarm;
	private Button buttonGrouping;
	private Button buttonCancel;
	private Button buttonOk;
	private CheckBox checkBoxEnabled;
	private CheckBox checkBoxNoAutoStart;
	private CheckBox checkBoxVisible;

	public OptionsForm(TelegramSourceManager manager, SerialSettings settings)
	{
		if (manager == null || settings == null)
		{
			throw new BosMonArgumentNullException();
		}

		InitializeComponent();
		_manager = manager;
		_settings = settings;
		_grouping = _settings.GetTelegramGrouping();
		_rangeAlarm = _settings.GetRangeAlarm();
	}

	public SerialSettings GetSettings()
	{
		return _settings;
	}

	private void FillPortList()
	{
		comboBoxPort.Items.Clear();
		foreach (string portName in SerialPort.GetPortNames())
		{
			comboBoxPort.Items.Add(portName);
		}
	}

	/// <summary>
	/// Multiplies the typed value by 1000 and accepts it only if the product is above 0 and below
	/// 1e6. For example, "433.5" gives 433500, while "0" and "1000" are rejected. Parsing uses the
	/// current culture, and the int cast truncates any remainder below one unit.
	/// </summary>
	private bool TryParseFrequency(string text, out int frequency)
	{
		double value;
		if (double.TryParse(text, out value))
		{
			value *= 1000d;
			if (value < 1e6 && value > 0d)
			{
				frequency = (int) value;
				return true;
			}
		}

		frequency = 0;
		return false;
	}

	/// <summary>
	/// Inverse of TryParseFrequency: divides by 1000 and formats with a format string taken from
	/// StringTable.
	/// </summary>
	private string FormatFrequency(int frequency)
	{
		double value = frequency;
		value /= 1000d;
		return value.ToString(StringTable.Get(-1339911232));
	}

	private void LoadSettings()
	{
		SerialSettings settings = _settings;
		textBoxName.Text = settings.GetLabel();
		comboBoxPort.Text = settings.GetIdentifier();
		checkBoxEnabled.Checked = settings.GetEnabled();
		checkBoxReverseLogic.Checked = settings.GetReverseLogic();
		// Each chained assignment also records the starting Enabled state for Cancel.
		checkBoxGrouping.Checked = _groupingWasEnabled = _grouping.Enabled;
		checkBoxRangeAlarm.Checked = _rangeAlarmWasEnabled = _rangeAlarm.Enabled;
		textBoxFrequency.Text = FormatFrequency(settings.GetFrequency());
		checkBoxVisible.Checked = settings.GetVisible();
		checkBoxNoAutoStart.Checked = !settings.GetAutoStart();

		// Rates 512, 1200 and 2400 map to list positions 0, 1 and 2, and any other stored rate
		// selects position 0. SaveSettings uses the reverse mapping, so both switches must match
		// the order of comboBoxRate's items.
		switch (_settings.GetSignalingRate())
		{
			case 512:
				comboBoxRate.SelectedIndex = 0;
				break;
			case 1200:
				comboBoxRate.SelectedIndex = 1;
				break;
			case 2400:
				comboBoxRate.SelectedIndex = 2;
				break;
			default:
				comboBoxRate.SelectedIndex = 0;
				break;
		}
	}

	private void SaveSettings()
	{
		SerialSettings settings = _settings;
		settings.SetLabel(textBoxName.Text);
		settings.SetIdentifier(comboBoxPort.Text);
		settings.SetEnabled(checkBoxEnabled.Checked);
		settings.SetReverseLogic(checkBoxReverseLogic.Checked);
		settings.SetAutoStart(!checkBoxNoAutoStart.Checked);
		settings.SetVisible(checkBoxVisible.Checked);
		_grouping.Enabled = checkBoxGrouping.Checked;
		_rangeAlarm.Enabled = checkBoxRangeAlarm.Checked;

		// Parsing happens after the other fields were already written to the settings object, so a
		// bad frequency throws with those fields updated.
		int frequency;
		if (!TryParseFrequency(textBoxFrequency.Text, out frequency))
		{
			throw new BosMonException(StringTable.Get(-1339911214));
		}

		_settings.SetFrequency(frequency);

		// SelectedIndex is -1 when nothing is selected, which reaches the default case and throws.
		switch (comboBoxRate.SelectedIndex)
		{
			case 0:
				settings.SetSignalingRate(512);
				break;
			case 1:
				settings.SetSignalingRate(1200);
				break;
			case 2:
				settings.SetSignalingRate(2400);
				break;
			default:
				throw new BosMonException(StringTable.Get(-1339911234));
		}
	}

	/// <summary>
	/// Focuses the port box and throws when the text is empty or rejected by
	/// PortConnectionBase.IsValidPortName; the exception leaves buttonOk_Click before Close runs.
	/// </summary>
	private void ValidatePort()
	{
		if (comboBoxPort.Text.Length == 0)
		{
			comboBoxPort.Select();
			throw new BosMonFormatException(StringTable.Get(-1339911272));
		}

		if (!PortConnectionBase.IsValidPortName(comboBoxPort.Text))
		{
			comboBoxPort.Select();
			throw new BosMonFormatException(StringTable.Get(-1339911311));
		}
	}

	private void OptionsForm_Load(object sender, EventArgs e)
	{
		FillPortList();
		if (_settings != null)
		{
			LoadSettings();
		}

		// Reset after LoadSettings because setting the controls raises their change handlers,
		// which would otherwise mark an untouched dialog as changed.
		_changed = false;
	}

	private void checkBoxEnabled_CheckedChanged(object sender, EventArgs e)
	{
		_changed = true;
		// groupBoxPort starts disabled in InitializeComponent, so it is enabled only through this
		// handler.
		groupBoxPort.Enabled = checkBoxEnabled.Checked;
	}

	private void buttonCancel_Click(object sender, EventArgs e)
	{
		_grouping.Enabled = _groupingWasEnabled;
		_rangeAlarm.Enabled = _rangeAlarmWasEnabled;
		DialogResult = DialogResult.Cancel;
		Close();
	}

	private void buttonOk_Click(object sender, EventArgs e)
	{
		// Validation runs even when nothing changed, so an invalid port keeps the dialog from
		// closing through OK.
		ValidatePort();
		if (_changed)
		{
			SaveSettings();
			DialogResult = DialogResult.OK;
		}
		else
		{
			// With no changes the caller gets Cancel and the settings object stays untouched.
			DialogResult = DialogResult.Cancel;
		}

		Close();
	}

	private void textBoxFrequency_TextChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	private void checkBoxReverseLogic_CheckedChanged(object sender, EventArgs e)
	{
		_changed = true;
		linkLabelDataFile.Enabled = checkBoxReverseLogic.Checked;
	}

	private void checkBoxGrouping_CheckedChanged(object sender, EventArgs e)
	{
		_changed = true;
		buttonGrouping.Enabled = checkBoxGrouping.Checked;
	}

	private void checkBoxRangeAlarm_CheckedChanged(object sender, EventArgs e)
	{
		_changed = true;
		buttonRangeAlarm.Enabled = checkBoxRangeAlarm.Checked;
	}

	/// <summary>
	/// The sub-dialog works on the grouping configuration returned by the settings; after OK the
	/// check box is synced to its Enabled flag, which also toggles buttonGrouping through the
	/// CheckedChanged handler.
	/// </summary>
	private void buttonGrouping_Click(object sender, EventArgs e)
	{
		TelegramGroupingDlg dialog = new TelegramGroupingDlg(_settings.GetTelegramGrouping());
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			checkBoxGrouping.Checked = _settings.GetTelegramGrouping().Enabled;
			_changed = true;
		}
	}

	private void buttonRangeAlarm_Click(object sender, EventArgs e)
	{
		RangeAlarmDlg dialog = new RangeAlarmDlg(_settings.GetRangeAlarm());
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			checkBoxRangeAlarm.Checked = _settings.GetRangeAlarm().Enabled;
			_changed = true;
		}
	}

	/// <summary>
	/// Opens the data file through the shell when it exists; otherwise it shows a message box.
	/// </summary>
	private void linkLabelDataFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		if (_settings != null && File.Exists(_settings.GetDataFilePath()))
		{
			Process.Start(_settings.GetDataFilePath());
			return;
		}

		BosMonMessageBox.Show(StringTable.Get(-1339911335), StringTable.Get(-1339911374));
	}

	private void checkBoxNoAutoStart_CheckedChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	private void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	private void comboBoxRate_SelectedIndexChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	private void comboBoxPort_SelectedIndexChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	private void comboBoxPort_TextChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	private void textBoxName_TextChanged(object sender, EventArgs e)
	{
		_changed = true;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds and wires the controls. groupBoxPort, linkLabelDataFile and both configuration
	/// buttons start disabled until their check boxes enable them.
	/// </summary>
	private void InitializeComponent()
	{
		textBoxName = new TextBox();
		labelName = new Label();
		groupBoxPort = new GroupBox();
		checkBoxVisible = new CheckBox();
		labelFrequencyUnit = new Label();
		textBoxFrequency = new TextBox();
		comboBoxRate = new ComboBox();
		labelRate = new Label();
		labelFrequency = new Label();
		linkLabelDataFile = new LinkLabel();
		checkBoxReverseLogic = new CheckBox();
		comboBoxPort = new ComboBox();
		labelPort = new Label();
		groupBoxOptions = new GroupBox();
		checkBoxNoAutoStart = new CheckBox();
		checkBoxGrouping = new CheckBox();
		buttonRangeAlarm = new Button();
		checkBoxRangeAlarm = new CheckBox();
		buttonGrouping = new Button();
		buttonCancel = new Button();
		buttonOk = new Button();
		checkBoxEnabled = new CheckBox();
		groupBoxPort.SuspendLayout();
		groupBoxOptions.SuspendLayout();
		SuspendLayout();
		//
		// textBoxName
		//
		textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		textBoxName.Location = new Point(56, 21);
		textBoxName.Name = StringTable.Get(-1339911394);
		textBoxName.Size = new Size(211, 20);
		textBoxName.TabIndex = 5;
		textBoxName.TextChanged += new EventHandler(textBoxName_TextChanged);
		//
		// labelName
		//
		labelName.AutoSize = true;
		labelName.Location = new Point(12, 24);
		labelName.Name = StringTable.Get(-1339911441);
		labelName.Size = new Size(38, 13);
		labelName.TabIndex = 4;
		labelName.Text = StringTable.Get(-1339911430);
		//
		// groupBoxPort
		//
		groupBoxPort.Controls.Add(checkBoxVisible);
		groupBoxPort.Controls.Add(labelFrequencyUnit);
		groupBoxPort.Controls.Add(textBoxFrequency);
		groupBoxPort.Controls.Add(comboBoxRate);
		groupBoxPort.Controls.Add(labelRate);
		groupBoxPort.Controls.Add(labelFrequency);
		groupBoxPort.Controls.Add(linkLabelDataFile);
		groupBoxPort.Controls.Add(checkBoxReverseLogic);
		groupBoxPort.Controls.Add(comboBoxPort);
		groupBoxPort.Controls.Add(labelPort);
		groupBoxPort.Enabled = false;
		groupBoxPort.Location = new Point(15, 58);
		groupBoxPort.Name = StringTable.Get(-1339911434);
		groupBoxPort.Size = new Size(253, 199);
		groupBoxPort.TabIndex = 6;
		groupBoxPort.TabStop = false;
		//
		// checkBoxVisible
		//
		checkBoxVisible.AutoSize = true;
		checkBoxVisible.Location = new Point(14, 118);
		checkBoxVisible.Name = StringTable.Get(-1339911463);
		checkBoxVisible.Size = new Size(191, 17);
		checkBoxVisible.TabIndex = 32;
		checkBoxVisible.Text = StringTable.Get(-1339911501);
		checkBoxVisible.UseVisualStyleBackColor = true;
		checkBoxVisible.CheckedChanged += new EventHandler(checkBoxVisible_CheckedChanged);
		//
		// labelFrequencyUnit
		//
		labelFrequencyUnit.AutoSize = true;
		labelFrequencyUnit.Location = new Point(162, 54);
		labelFrequencyUnit.Name = StringTable.Get(-1339909095);
		labelFrequencyUnit.Size = new Size(29, 13);
		labelFrequencyUnit.TabIndex = 11;
		labelFrequencyUnit.Text = StringTable.Get(-1339911531);
		//
		// textBoxFrequency
		//
		textBoxFrequency.Location = new Point(70, 51);
		textBoxFrequency.Name = StringTable.Get(-1339911581);
		textBoxFrequency.Size = new Size(86, 20);
		textBoxFrequency.TabIndex = 10;
		textBoxFrequency.TextChanged += new EventHandler(textBoxFrequency_TextChanged);
		//
		// comboBoxRate
		//
		comboBoxRate.DropDownStyle = ComboBoxStyle.DropDownList;
		comboBoxRate.FormattingEnabled = true;
		comboBoxRate.Items.AddRange(new object[]
		{
			StringTable.Get(-1339911564),
			StringTable.Get(-1339911614),
			StringTable.Get(-1339911585)
		});
		comboBoxRate.Location = new Point(70, 80);
		comboBoxRate.Name = StringTable.Get(-1339911596);
		comboBoxRate.Size = new Size(121, 21);
		comboBoxRate.TabIndex = 9;
		comboBoxRate.SelectedIndexChanged += new EventHandler(comboBoxRate_SelectedIndexChanged);
		//
		// labelRate
		//
		labelRate.AutoSize = true;
		labelRate.Location = new Point(2, 83);
		labelRate.Name = StringTable.Get(-1339909043);
		labelRate.Size = new Size(53, 13);
		labelRate.TabIndex = 8;
		labelRate.Text = StringTable.Get(-1339911619);
		//
		// labelFrequency
		//
		labelFrequency.AutoSize = true;
		labelFrequency.Location = new Point(1, 54);
		labelFrequency.Name = StringTable.Get(-1339908988);
		labelFrequency.Size = new Size(54, 13);
		labelFrequency.TabIndex = 7;
		labelFrequency.Text = StringTable.Get(-1339911667);
		//
		// linkLabelDataFile
		//
		linkLabelDataFile.AutoSize = true;
		linkLabelDataFile.Enabled = false;
		linkLabelDataFile.Location = new Point(40, 167);
		linkLabelDataFile.Name = StringTable.Get(-1339911651);
		linkLabelDataFile.Size = new Size(113, 13);
		linkLabelDataFile.TabIndex = 6;
		linkLabelDataFile.TabStop = true;
		linkLabelDataFile.Text = StringTable.Get(-1339911712);
		linkLabelDataFile.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelDataFile_LinkClicked);
		//
		// checkBoxReverseLogic
		//
		checkBoxReverseLogic.AutoSize = true;
		checkBoxReverseLogic.Location = new Point(14, 147);
		checkBoxReverseLogic.Name = StringTable.Get(-1339911743);
		checkBoxReverseLogic.Size = new Size(139, 17);
		checkBoxReverseLogic.TabIndex = 5;
		checkBoxReverseLogic.Text = StringTable.Get(-1339911723);
		checkBoxReverseLogic.UseVisualStyleBackColor = true;
		checkBoxReverseLogic.CheckedChanged += new EventHandler(checkBoxReverseLogic_CheckedChanged);
		//
		// comboBoxPort
		//
		comboBoxPort.FormattingEnabled = true;
		comboBoxPort.Location = new Point(70, 19);
		comboBoxPort.Name = StringTable.Get(-1339911755);
		comboBoxPort.Size = new Size(176, 21);
		comboBoxPort.TabIndex = 3;
		comboBoxPort.SelectedIndexChanged += new EventHandler(comboBoxPort_SelectedIndexChanged);
		comboBoxPort.TextChanged += new EventHandler(comboBoxPort_TextChanged);
		//
		// labelPort
		//
		labelPort.AutoSize = true;
		labelPort.Location = new Point(26, 22);
		labelPort.Name = StringTable.Get(-1339909021);
		labelPort.Size = new Size(29, 13);
		labelPort.TabIndex = 2;
		labelPort.Text = StringTable.Get(-1339911782);
		//
		// groupBoxOptions
		//
		groupBoxOptions.Controls.Add(checkBoxNoAutoStart);
		groupBoxOptions.Controls.Add(checkBoxGrouping);
		groupBoxOptions.Controls.Add(buttonRangeAlarm);
		groupBoxOptions.Controls.Add(checkBoxRangeAlarm);
		groupBoxOptions.Controls.Add(buttonGrouping);
		groupBoxOptions.Location = new Point(15, 272);
		groupBoxOptions.Name = StringTable.Get(-1339911786);
		groupBoxOptions.Size = new Size(252, 106);
		groupBoxOptions.TabIndex = 28;
		groupBoxOptions.TabStop = false;
		groupBoxOptions.Text = StringTable.Get(-1339911834);
		//
		// checkBoxNoAutoStart
		//
		checkBoxNoAutoStart.AutoSize = true;
		checkBoxNoAutoStart.Location = new Point(2, 19);
		checkBoxNoAutoStart.Name = StringTable.Get(-1339911818);
		checkBoxNoAutoStart.Size = new Size(230, 17);
		checkBoxNoAutoStart.TabIndex = 27;
		checkBoxNoAutoStart.Text = StringTable.Get(-1339911850);
		checkBoxNoAutoStart.UseVisualStyleBackColor = true;
		checkBoxNoAutoStart.CheckedChanged += new EventHandler(checkBoxNoAutoStart_CheckedChanged);
		//
		// checkBoxGrouping
		//
		checkBoxGrouping.AutoSize = true;
		checkBoxGrouping.Location = new Point(2, 51);
		checkBoxGrouping.Name = StringTable.Get(-1339911932);
		checkBoxGrouping.Size = new Size(140, 17);
		checkBoxGrouping.TabIndex = 22;
		checkBoxGrouping.Text = StringTable.Get(-1339911961);
		checkBoxGrouping.UseVisualStyleBackColor = true;
		checkBoxGrouping.CheckedChanged += new EventHandler(checkBoxGrouping_CheckedChanged);
		//
		// buttonRangeAlarm
		//
		buttonRangeAlarm.Enabled = false;
		buttonRangeAlarm.Location = new Point(161, 76);
		buttonRangeAlarm.Name = StringTable.Get(-1339911999);
		buttonRangeAlarm.Size = new Size(85, 23);
		buttonRangeAlarm.TabIndex = 25;
		buttonRangeAlarm.Text = StringTable.Get(-1339912023);
		buttonRangeAlarm.UseVisualStyleBackColor = true;
		buttonRangeAlarm.Click += new EventHandler(buttonRangeAlarm_Click);
		//
		// checkBoxRangeAlarm
		//
		checkBoxRangeAlarm.AutoSize = true;
		checkBoxRangeAlarm.Location = new Point(2, 80);
		checkBoxRangeAlarm.Name = StringTable.Get(-1339912003);
		checkBoxRangeAlarm.Size = new Size(149, 17);
		checkBoxRangeAlarm.TabIndex = 23;
		checkBoxRangeAlarm.Text = StringTable.Get(-1339912058);
		checkBoxRangeAlarm.UseVisualStyleBackColor = true;
		checkBoxRangeAlarm.CheckedChanged += new EventHandler(checkBoxRangeAlarm_CheckedChanged);
		//
		// buttonGrouping
		//
		buttonGrouping.Enabled = false;
		buttonGrouping.Location = new Point(161, 47);
		buttonGrouping.Name = StringTable.Get(-1339912091);
		buttonGrouping.Size = new Size(85, 23);
		buttonGrouping.TabIndex = 24;
		buttonGrouping.Text = StringTable.Get(-1339912023);
		buttonGrouping.UseVisualStyleBackColor = true;
		buttonGrouping.Click += new EventHandler(buttonGrouping_Click);
		//
		// buttonCancel
		//
		buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		buttonCancel.DialogResult = DialogResult.Cancel;
		buttonCancel.Location = new Point(190, 384);
		buttonCancel.Name = StringTable.Get(-1339912121);
		buttonCancel.Size = new Size(75, 23);
		buttonCancel.TabIndex = 30;
		buttonCancel.Text = StringTable.Get(-1339912105);
		buttonCancel.UseVisualStyleBackColor = true;
		buttonCancel.Click += new EventHandler(buttonCancel_Click);
		//
		// buttonOk
		//
		buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		buttonOk.Location = new Point(109, 384);
		buttonOk.Name = StringTable.Get(-1339912153);
		buttonOk.Size = new Size(75, 23);
		buttonOk.TabIndex = 29;
		buttonOk.Text = StringTable.Get(-1339912141);
		buttonOk.UseVisualStyleBackColor = true;
		buttonOk.Click += new EventHandler(buttonOk_Click);
		//
		// checkBoxEnabled
		//
		checkBoxEnabled.AutoSize = true;
		checkBoxEnabled.Location = new Point(20, 57);
		checkBoxEnabled.Name = StringTable.Get(-1339912182);
		checkBoxEnabled.Size = new Size(64, 17);
		checkBoxEnabled.TabIndex = 31;
		checkBoxEnabled.Text = StringTable.Get(-1339912167);
		checkBoxEnabled.UseVisualStyleBackColor = true;
		checkBoxEnabled.CheckedChanged += new EventHandler(checkBoxEnabled_CheckedChanged);
		//
		// OptionsForm
		//
		AcceptButton = buttonOk;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = buttonCancel;
		ClientSize = new Size(277, 419);
		Controls.Add(checkBoxEnabled);
		Controls.Add(buttonCancel);
		Controls.Add(buttonOk);
		Controls.Add(groupBoxOptions);
		Controls.Add(groupBoxPort);
		Controls.Add(textBoxName);
		Controls.Add(labelName);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringTable.Get(-1339910167);
		StartPosition = FormStartPosition.CenterParent;
		Text = StringTable.Get(-1339910158);
		Load += new EventHandler(OptionsForm_Load);
		groupBoxPort.ResumeLayout(false);
		groupBoxPort.PerformLayout();
		groupBoxOptions.ResumeLayout(false);
		groupBoxOptions.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
