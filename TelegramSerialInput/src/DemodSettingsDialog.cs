/// <summary>
/// Edits the passed settings object in place; GetSettings returns that same instance, so callers
/// see changes even before OK.
/// </summary>
internal sealed class DemodSettingsDialog : System.Windows.Forms.Form
{
	/// <summary>
	/// Both arguments are checked before InitializeComponent runs, so a null argument throws before
	/// any control is created, and sourceManager is checked first.
	/// </summary>
	public DemodSettingsDialog(TelegramSourceManager sourceManager, DecoderSettings settings)
	{
		
		if (sourceManager == null)
		{
			throw new global::BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString(-1339910720));
		}
		this.sourceManager = sourceManager;
		
		if (settings == null)
		{
			throw new global::BosMon.Exceptions.BosMonArgumentNullException(StringTable.GetString(-1339910701));
		}
		this.settings = settings;
		// Besides building the controls, this wires the Load handler that fills the form, so
		// nothing from settings reaches the controls until the dialog is shown.
		this.InitializeComponent();
		// Re-assigned after InitializeComponent because control events wired there write through
		// this.settings.
		this.settings = settings;
		// Cached so Cancel can restore the Enabled flags the checkbox handlers write straight into
		// these configs.
		this.groupingConfig = this.settings.GetTelegramGroupingConfig();
		this.rangeAlarmConfig = this.settings.GetRangeAlarmConfig();
	}
	
	/// <summary>
	/// The field holds a DecoderSettings but is returned here as ReceiverSettings; it is the same
	/// object that SaveSettings and the live checkbox handlers write into.
	/// </summary>
	public ReceiverSettings GetSettings()
	{
		return this.settings;
	}
	
	private void LoadPortNames()
	{
		// Cleared first so the list holds only the ports GetPortNames reports at this load.
		this.portComboBox.Items.Clear();
		string[] array = global::System.IO.Ports.SerialPort.GetPortNames();
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			this.portComboBox.Items.Add(text);
		}
	}
	
	private void LoadSettings()
	{
		this.nameTextBox.Text = this.settings.DeviceName;
		// The port combo keeps the default editable style, so a stored address that is not among
		// the current ports still shows here as text.
		this.portComboBox.Text = this.settings.HostAddress;
		// Setting Checked fires enabledCheckBox_CheckedChanged, which enables the source group box
		// that the designer creates disabled; the changed flag this raises is cleared again at the
		// end of Load.
		this.enabledCheckBox.Checked = this.settings.IsEnabled;
		this.autoStartCheckBox.Checked = this.settings.AutoStart();
		this.timestampCheckBox.Checked = this.settings.ShowTimestamps();
		// The starting flags are kept so Cancel can undo the Enabled changes the checkbox handlers
		// made live.
		this.groupingWasEnabled = (this.groupingCheckBox.Checked = this.groupingConfig.Enabled);
		this.rangeAlarmWasEnabled = (this.rangeAlarmCheckBox.Checked = this.rangeAlarmConfig.Enabled);
		// Combo indices must match the three items added in InitializeComponent, in the same order
		// as GetSelectedSourceMode.
		if (this.settings is global::FrameDecoderSettings)
		{
			// Each recognised mode returns as soon as its index is set, since no later step in
			// this method needs to run for frame decoder settings.
			switch (((global::FrameDecoderSettings)this.settings).GetSourceMode())
			{
				case global::FrameDecoderSettings.SourceMode.SharedMemory:
					this.sourceComboBox.SelectedIndex = 0;
					return;
				case global::FrameDecoderSettings.SourceMode.File:
					this.sourceComboBox.SelectedIndex = 1;
					return;
				case global::FrameDecoderSettings.SourceMode.Sim:
					this.sourceComboBox.SelectedIndex = 2;
					return;
				// An unknown mode leaves no source selected, so ValidateInput will reject the
				// dialog until one is chosen.
				default:
					return;
			}
		}
		else if (this.settings is global::FileSetting)
		{
			// Index 0 here only satisfies ValidateInput; SaveSettings writes no source mode back
			// for this settings type.
			this.sourceComboBox.SelectedIndex = 0;
			return;
		}
		else
		{
			// Any other settings type keeps SelectedIndex at -1, so ValidateInput blocks OK until
			// the user picks a source.
			if (this.settings is global::BasicSettings)
			{
				this.sourceComboBox.SelectedIndex = 0;
			}
			return;
		}
	}
	
	/// <summary>
	/// Inverse of the mapping in LoadSettings; index -1 or any index past 2 throws.
	/// </summary>
	private global::FrameDecoderSettings.SourceMode GetSelectedSourceMode(global::System.Windows.Forms.ComboBox comboBox)
	{
		int selectedIndex = comboBox.SelectedIndex;
		global::FrameDecoderSettings.SourceMode result;
		switch (selectedIndex)
		{
			case 0:
				result = global::FrameDecoderSettings.SourceMode.SharedMemory;
				return result;
			case 1:
				result = global::FrameDecoderSettings.SourceMode.File;
				return result;
			case 2:
				result = global::FrameDecoderSettings.SourceMode.Sim;
				return result;
			default:
				// Index -1 reaches this throw only if ValidateInput is skipped, because that check
				// rejects an empty source selection before SaveSettings runs.
				throw new global::BosMon.Exceptions.BosMonFormatException();
		}
	}
	
	private void SaveSettings()
	{
		// Only frame decoder settings carry a source mode; other settings types ignore the combo
		// selection.
		global::FrameDecoderSettings frameDecoderSettings = this.settings as global::FrameDecoderSettings;
		
		if (frameDecoderSettings != null)
		{
			// Runs before the other fields are written, so an invalid selection throws before any
			// of them change.
			frameDecoderSettings.SetSourceMode(this.GetSelectedSourceMode(this.sourceComboBox));
		}
		this.settings.DeviceName = this.nameTextBox.Text;
		this.settings.HostAddress = this.portComboBox.Text;
		this.settings.IsEnabled = this.enabledCheckBox.Checked;
		// ShowTimestamps is not written here because the timestamp checkbox handler already sets
		// it on every change.
		this.settings.AutoStart(this.autoStartCheckBox.Checked);
		// Copies the checkbox state into the cached config, which ValidateInput checked just
		// before this runs.
		this.groupingConfig.Enabled = this.groupingCheckBox.Checked;
		this.rangeAlarmConfig.Enabled = this.rangeAlarmCheckBox.Checked;
	}

	/// <summary>
	/// Throws on the first failing field, so the OK handler stops before saving and the dialog
	/// stays open.
	/// </summary>
	private void ValidateInput()
	{
		
		// Only an empty name is rejected; a name of spaces passes.
		if (this.nameTextBox.Text.Length == 0)
		{
			
			this.nameTextBox.SelectAll();
			throw new global::BosMon.Exceptions.BosMonFormatException(StringTable.GetString(-1339910886));
		}
		
		if (this.portComboBox.Text.Length == 0)
		{
			
			this.portComboBox.Select();
			throw new global::BosMon.Exceptions.BosMonFormatException(StringTable.GetString(-1339911272));
		}
		
		if (this.sourceComboBox.SelectedIndex < 0)
		{
			
			this.sourceComboBox.Select();
			throw new global::BosMon.Exceptions.BosMonFormatException(StringTable.GetString(-1339910965));
		}
		
		// The grouping and range alarm configurations are checked only while their boxes are
		// ticked, so a broken config that is switched off does not block OK.
		if (this.groupingCheckBox.Checked)
		{
			string text;
			// The reason text from the config check is appended to the message shown to the user.
			if (!global::PelneNor.TelegramGrouping.TelegramGroupingManager.CheckConfiguration(this.groupingConfig, out text))
			{
				throw new global::BosMon.Exceptions.BosMonFormatException(StringTable.GetString(-1339910995) + text);
			}
		}
		
		if (this.rangeAlarmCheckBox.Checked)
		{
			string text;
			if (!global::PelneNor.RangeAlarm.RangeAlarmManager.CheckConfiguration(this.rangeAlarmConfig, out text))
			{
				throw new global::BosMon.Exceptions.BosMonFormatException(StringTable.GetString(-1339911038) + text);
			}
		}
		
		// Timestamps need at least one labelled entry, set up through the timestamp button's entry
		// dialog.
		if (this.timestampCheckBox.Checked && this.settings.GetLabel().Length == 0)
		{
			throw new global::BosMon.Exceptions.BosMonFormatException(StringTable.GetString(-1339911068));
		}
	}
	
	private void UpdateAlarmHint()
	{
		// The red hint is shown whenever the general section holds no alarm values.
		if (this.settings == null || this.settings.GetGeneralSection().Values.Count == 0)
		{
			this.noAlarmsLabel.Visible = true;
			return;
		}
		this.noAlarmsLabel.Visible = false;
	}
	
	private void cancelButton_Click(object sender, global::System.EventArgs e)
	{
		// Undoes the Enabled flags the checkbox handlers already wrote into the shared configs;
		// other live edits such as ShowTimestamps are not rolled back here.
		this.groupingConfig.Enabled = this.groupingWasEnabled;
		this.rangeAlarmConfig.Enabled = this.rangeAlarmWasEnabled;
		// The designer also gives this button DialogResult Cancel and makes it the form's
		// CancelButton, so Escape runs this handler and restores the Enabled flags as well.
		this.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
		this.Close();
	}
	
	private void nameTextBox_TextChanged(object sender, global::System.EventArgs e)
	{
		// Every edit handler sets this flag; the OK handler saves and returns OK only when it is
		// true, otherwise it closes with Cancel.
		this.changed = true;
	}
	
	private void enabledCheckBox_CheckedChanged(object sender, global::System.EventArgs e)
	{
		this.changed = true;
		// Disabling the group box turns off every source control inside it, while their values are
		// kept and still saved on OK.
		this.sourceGroupBox.Enabled = this.enabledCheckBox.Checked;
	}
	
	private void OnSourceChanged()
	{
		// The test button (sending telegrams by hand) shows for the simulated source.
		this.testButton.Visible = this.sourceComboBox.SelectedIndex == 2;
	}
	
	private void sourceComboBox_SelectedIndexChanged(object sender, global::System.EventArgs e)
	{
		this.changed = true;
		// Ignores selection changes made while LoadSettings fills the form.
		if (this.loaded)
		{
			// Before loading finishes, OnSourceChanged is skipped here; the Load handler calls it
			// once after setting loaded.
			this.OnSourceChanged();
		}
	}
	
	private void alarmsButton_Click(object sender, global::System.EventArgs e)
	{
		// The alarm dialog's result is ignored; the hint is refreshed in either case.
		new global::AlarmViewerDlg(this.settings.GetGeneralSection()).ShowDialog();
		// Refreshed after the alarm dialog because it edits the general section directly.
		this.UpdateAlarmHint();
	}
	
	private void autoStartCheckBox_CheckedChanged(object sender, global::System.EventArgs e)
	{
		this.changed = true;
		// The data file link can be used only while auto start is ticked.
		this.dataFileLinkLabel.Enabled = this.autoStartCheckBox.Checked;
	}
	
	private void dataFileLinkLabel_LinkClicked(object obj, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		
		// A data file path that does not exist gives a message box instead of starting a process.
		if (this.settings == null || !global::System.IO.File.Exists(this.settings.GetDataFilePath()))
		{
			
			global::BosMon.Gui.BosMonMessageBox.Show(StringTable.GetString(-1339911335), StringTable.GetString(-1339911374));
			return;
		}
		
		// The path is passed to Process.Start again after the existence check rather than being
		// read once.
		global::System.Diagnostics.Process.Start(this.settings.GetDataFilePath());
	}
	private void groupingButton_Click(object obj, global::System.EventArgs e)
	{
		global::PelneNor.Gui.TelegramGroupingDlg telegramGroupingDlg = new global::PelneNor.Gui.TelegramGroupingDlg(this.settings.GetTelegramGroupingConfig());
		
		// When the grouping dialog is cancelled, neither the checkbox nor the changed flag is
		// touched.
		if (telegramGroupingDlg.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
		{
			// Re-reads the config because the grouping dialog may have switched Enabled itself.
			this.groupingCheckBox.Checked = this.settings.GetTelegramGroupingConfig().Enabled;
			this.changed = true;
		}
	}
	
	private void portComboBox_TextChanged(object obj, global::System.EventArgs e)
	{
		this.changed = true;
	}
	
	private void testButton_Click(global::System.Object obj, global::System.EventArgs ev)
	{
		// The monitor form gets the same settings instance, so it sees edits made in this dialog
		// before they are saved.
		new global::TelegramMonitorForm(this.sourceManager, this.settings).ShowDialog();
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
	/// Order inside the Load handler matters: LoadSettings sets checkboxes whose handlers raise
	/// changed and write configs, loaded is set only afterwards so OnSourceChanged runs once, and
	/// changed is cleared last so loading alone never counts as an edit. The OK handler calls
	/// ValidateInput first; a thrown format error leaves SaveSettings and Close unreached.
	/// </summary>
	private void InitializeComponent()
	{
		this.nameTextBox = new global::System.Windows.Forms.TextBox();
		this.nameLabel = new global::System.Windows.Forms.Label();
		this.sourceGroupBox = new global::System.Windows.Forms.GroupBox();
		this.testButton = new global::System.Windows.Forms.Button();
		this.noAlarmsLabel = new global::System.Windows.Forms.Label();
		this.dataFileLinkLabel = new global::System.Windows.Forms.LinkLabel();
		this.autoStartCheckBox = new global::System.Windows.Forms.CheckBox();
		this.alarmsButton = new global::System.Windows.Forms.Button();
		this.portComboBox = new global::System.Windows.Forms.ComboBox();
		this.portLabel = new global::System.Windows.Forms.Label();
		this.sourceComboBox = new global::System.Windows.Forms.ComboBox();
		this.sourceLabel = new global::System.Windows.Forms.Label();
		this.enabledCheckBox = new global::System.Windows.Forms.CheckBox();
		this.okButton = new global::System.Windows.Forms.Button();
		this.cancelButton = new global::System.Windows.Forms.Button();
		this.optionsGroupBox = new global::System.Windows.Forms.GroupBox();
		this.timestampButton = new global::System.Windows.Forms.Button();
		this.timestampCheckBox = new global::System.Windows.Forms.CheckBox();
		this.groupingCheckBox = new global::System.Windows.Forms.CheckBox();
		this.rangeAlarmButton = new global::System.Windows.Forms.Button();
		this.rangeAlarmCheckBox = new global::System.Windows.Forms.CheckBox();
		this.groupingButton = new global::System.Windows.Forms.Button();
		this.sourceGroupBox.SuspendLayout();
		this.optionsGroupBox.SuspendLayout();
		this.SuspendLayout();
		this.nameTextBox.Anchor = (global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
		this.nameTextBox.Location = new global::System.Drawing.Point(45, 6);
		this.nameTextBox.Name = StringTable.GetString(-1339911394);
		this.nameTextBox.Size = new global::System.Drawing.Size(212, 20);
		this.nameTextBox.TabIndex = 3;
		this.nameTextBox.TextChanged += new global::System.EventHandler(this.nameTextBox_TextChanged);
		this.nameLabel.AutoSize = true;
		this.nameLabel.Location = new global::System.Drawing.Point(1, 9);
		this.nameLabel.Name = StringTable.GetString(-1339911441);
		this.nameLabel.Size = new global::System.Drawing.Size(38, 13);
		this.nameLabel.TabIndex = 2;
		this.nameLabel.Text = StringTable.GetString(-1339911430);
		this.sourceGroupBox.Anchor = (global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
		this.sourceGroupBox.Controls.Add(this.testButton);
		this.sourceGroupBox.Controls.Add(this.noAlarmsLabel);
		this.sourceGroupBox.Controls.Add(this.dataFileLinkLabel);
		this.sourceGroupBox.Controls.Add(this.autoStartCheckBox);
		this.sourceGroupBox.Controls.Add(this.alarmsButton);
		this.sourceGroupBox.Controls.Add(this.portComboBox);
		this.sourceGroupBox.Controls.Add(this.portLabel);
		this.sourceGroupBox.Controls.Add(this.sourceComboBox);
		this.sourceGroupBox.Controls.Add(this.sourceLabel);
		this.sourceGroupBox.Enabled = false;
		this.sourceGroupBox.Location = new global::System.Drawing.Point(4, 42);
		this.sourceGroupBox.Name = StringTable.GetString(-1339911138);
		this.sourceGroupBox.Size = new global::System.Drawing.Size(253, 199);
		this.sourceGroupBox.TabIndex = 4;
		this.sourceGroupBox.TabStop = false;
		this.testButton.Location = new global::System.Drawing.Point(188, 33);
		this.testButton.Name = StringTable.GetString(-1339913243);
		this.testButton.Size = new global::System.Drawing.Size(59, 44);
		this.testButton.TabIndex = 8;
		this.testButton.Text = StringTable.GetString(-1339913232);
		this.testButton.UseVisualStyleBackColor = true;
		this.testButton.Visible = false;
		this.testButton.Click += new global::System.EventHandler(this.testButton_Click);
		this.noAlarmsLabel.AutoSize = true;
		this.noAlarmsLabel.ForeColor = global::System.Drawing.Color.Red;
		this.noAlarmsLabel.Location = new global::System.Drawing.Point(10, 166);
		this.noAlarmsLabel.Name = StringTable.GetString(-1339913280);
		this.noAlarmsLabel.Size = new global::System.Drawing.Size(213, 26);
		this.noAlarmsLabel.TabIndex = 7;
		this.noAlarmsLabel.Text = StringTable.GetString(-1339913549);
		this.dataFileLinkLabel.AutoSize = true;
		this.dataFileLinkLabel.Enabled = false;
		this.dataFileLinkLabel.Location = new global::System.Drawing.Point(40, 116);
		this.dataFileLinkLabel.Name = StringTable.GetString(-1339911651);
		this.dataFileLinkLabel.Size = new global::System.Drawing.Size(113, 13);
		this.dataFileLinkLabel.TabIndex = 6;
		this.dataFileLinkLabel.TabStop = true;
		this.dataFileLinkLabel.Text = StringTable.GetString(-1339911712);
		this.dataFileLinkLabel.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.dataFileLinkLabel_LinkClicked);
		this.autoStartCheckBox.AutoSize = true;
		this.autoStartCheckBox.Location = new global::System.Drawing.Point(14, 96);
		this.autoStartCheckBox.Name = StringTable.GetString(-1339911743);
		this.autoStartCheckBox.Size = new global::System.Drawing.Size(139, 17);
		this.autoStartCheckBox.TabIndex = 5;
		this.autoStartCheckBox.Text = StringTable.GetString(-1339911723);
		this.autoStartCheckBox.UseVisualStyleBackColor = true;
		this.autoStartCheckBox.CheckedChanged += new global::System.EventHandler(this.autoStartCheckBox_CheckedChanged);
		this.alarmsButton.Location = new global::System.Drawing.Point(163, 140);
		this.alarmsButton.Name = StringTable.GetString(-1339913364);
		this.alarmsButton.Size = new global::System.Drawing.Size(85, 23);
		this.alarmsButton.TabIndex = 4;
		this.alarmsButton.Text = StringTable.GetString(-1339913358);
		this.alarmsButton.UseVisualStyleBackColor = true;
		this.alarmsButton.Click += new global::System.EventHandler(this.alarmsButton_Click);
		this.portComboBox.FormattingEnabled = true;
		this.portComboBox.Location = new global::System.Drawing.Point(55, 61);
		this.portComboBox.Name = StringTable.GetString(-1339911755);
		this.portComboBox.Size = new global::System.Drawing.Size(121, 21);
		this.portComboBox.TabIndex = 3;
		this.portComboBox.SelectedIndexChanged += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			this.changed = true;
		});
		this.portComboBox.TextChanged += new global::System.EventHandler(this.portComboBox_TextChanged);
		this.portLabel.AutoSize = true;
		this.portLabel.Location = new global::System.Drawing.Point(10, 64);
		this.portLabel.Name = StringTable.GetString(-1339909021);
		this.portLabel.Size = new global::System.Drawing.Size(29, 13);
		this.portLabel.TabIndex = 2;
		this.portLabel.Text = StringTable.GetString(-1339911782);
		this.sourceComboBox.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.sourceComboBox.FormattingEnabled = true;
		this.sourceComboBox.Items.AddRange(new object[]
		{
			StringTable.GetString(-1339910745),
			StringTable.GetString(-1339910776),
			StringTable.GetString(-1339913403)
		});
		this.sourceComboBox.Location = new global::System.Drawing.Point(55, 23);
		this.sourceComboBox.Name = StringTable.GetString(-1339913432);
		this.sourceComboBox.Size = new global::System.Drawing.Size(121, 21);
		this.sourceComboBox.TabIndex = 1;
		this.sourceComboBox.SelectedIndexChanged += new global::System.EventHandler(this.sourceComboBox_SelectedIndexChanged);
		this.sourceLabel.AutoSize = true;
		this.sourceLabel.Location = new global::System.Drawing.Point(11, 26);
		this.sourceLabel.Name = StringTable.GetString(-1339908988);
		this.sourceLabel.Size = new global::System.Drawing.Size(28, 13);
		this.sourceLabel.TabIndex = 0;
		this.sourceLabel.Text = StringTable.GetString(-1339913416);
		this.enabledCheckBox.AutoSize = true;
		this.enabledCheckBox.Location = new global::System.Drawing.Point(18, 42);
		this.enabledCheckBox.Name = StringTable.GetString(-1339912182);
		this.enabledCheckBox.Size = new global::System.Drawing.Size(64, 17);
		this.enabledCheckBox.TabIndex = 5;
		this.enabledCheckBox.Text = StringTable.GetString(-1339912167);
		this.enabledCheckBox.UseVisualStyleBackColor = true;
		this.enabledCheckBox.CheckedChanged += new global::System.EventHandler(this.enabledCheckBox_CheckedChanged);
		this.okButton.Anchor = (global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right);
		this.okButton.Location = new global::System.Drawing.Point(101, 377);
		this.okButton.Name = StringTable.GetString(-1339912153);
		this.okButton.Size = new global::System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 6;
		this.okButton.Text = StringTable.GetString(-1339912141);
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			this.ValidateInput();
			
			if (this.changed)
			{
				this.SaveSettings();
				this.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			}
			else
			{
				this.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			}
			this.Close();
		});
		this.cancelButton.Anchor = (global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right);
		this.cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new global::System.Drawing.Point(182, 377);
		this.cancelButton.Name = StringTable.GetString(-1339912121);
		this.cancelButton.Size = new global::System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 7;
		this.cancelButton.Text = StringTable.GetString(-1339912105);
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new global::System.EventHandler(this.cancelButton_Click);
		this.optionsGroupBox.Controls.Add(this.timestampButton);
		this.optionsGroupBox.Controls.Add(this.timestampCheckBox);
		this.optionsGroupBox.Controls.Add(this.groupingCheckBox);
		this.optionsGroupBox.Controls.Add(this.rangeAlarmButton);
		this.optionsGroupBox.Controls.Add(this.rangeAlarmCheckBox);
		this.optionsGroupBox.Controls.Add(this.groupingButton);
		this.optionsGroupBox.Location = new global::System.Drawing.Point(4, 247);
		this.optionsGroupBox.Name = StringTable.GetString(-1339911786);
		this.optionsGroupBox.Size = new global::System.Drawing.Size(252, 124);
		this.optionsGroupBox.TabIndex = 27;
		this.optionsGroupBox.TabStop = false;
		this.optionsGroupBox.Text = StringTable.GetString(-1339911834);
		this.timestampButton.Enabled = false;
		this.timestampButton.Location = new global::System.Drawing.Point(163, 16);
		this.timestampButton.Name = StringTable.GetString(-1339913419);
		this.timestampButton.Size = new global::System.Drawing.Size(84, 23);
		this.timestampButton.TabIndex = 27;
		this.timestampButton.Text = StringTable.GetString(-1339912023);
		this.timestampButton.UseVisualStyleBackColor = true;
		this.timestampButton.Click += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			global::EntryEditDialog entryEditDialog = new global::EntryEditDialog(this.settings);
			if (entryEditDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
			{
				this.changed = true;
			}
		});
		this.timestampCheckBox.AutoSize = true;
		this.timestampCheckBox.Location = new global::System.Drawing.Point(4, 20);
		this.timestampCheckBox.Name = StringTable.GetString(-1339913456);
		this.timestampCheckBox.Size = new global::System.Drawing.Size(155, 17);
		this.timestampCheckBox.TabIndex = 26;
		this.timestampCheckBox.Text = StringTable.GetString(-1339913484);
		this.timestampCheckBox.UseVisualStyleBackColor = true;
		this.timestampCheckBox.CheckedChanged += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			this.changed = true;
			this.timestampButton.Enabled = this.timestampCheckBox.Checked;
			this.settings.ShowTimestamps(this.timestampCheckBox.Checked);
		});
		this.groupingCheckBox.AutoSize = true;
		this.groupingCheckBox.Location = new global::System.Drawing.Point(4, 50);
		this.groupingCheckBox.Name = StringTable.GetString(-1339911932);
		this.groupingCheckBox.Size = new global::System.Drawing.Size(140, 17);
		this.groupingCheckBox.TabIndex = 22;
		this.groupingCheckBox.Text = StringTable.GetString(-1339911961);
		this.groupingCheckBox.UseVisualStyleBackColor = true;
		this.groupingCheckBox.CheckedChanged += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			this.groupingButton.Enabled = this.groupingCheckBox.Checked;
			this.settings.GetTelegramGroupingConfig().Enabled = this.groupingCheckBox.Checked;
			this.changed = true;
		});
		this.rangeAlarmButton.Enabled = false;
		this.rangeAlarmButton.Location = new global::System.Drawing.Point(163, 75);
		this.rangeAlarmButton.Name = StringTable.GetString(-1339911999);
		this.rangeAlarmButton.Size = new global::System.Drawing.Size(85, 23);
		this.rangeAlarmButton.TabIndex = 25;
		this.rangeAlarmButton.Text = StringTable.GetString(-1339912023);
		this.rangeAlarmButton.UseVisualStyleBackColor = true;
		this.rangeAlarmButton.Click += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			global::PelneNor.Gui.RangeAlarmDlg rangeAlarmDlg = new global::PelneNor.Gui.RangeAlarmDlg(this.settings.GetRangeAlarmConfig());
			
			if (rangeAlarmDlg.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
			{
				this.rangeAlarmCheckBox.Checked = this.settings.GetRangeAlarmConfig().Enabled;
				this.changed = true;
			}
		});
		this.rangeAlarmCheckBox.AutoSize = true;
		this.rangeAlarmCheckBox.Location = new global::System.Drawing.Point(4, 79);
		this.rangeAlarmCheckBox.Name = StringTable.GetString(-1339912003);
		this.rangeAlarmCheckBox.Size = new global::System.Drawing.Size(149, 17);
		this.rangeAlarmCheckBox.TabIndex = 23;
		this.rangeAlarmCheckBox.Text = StringTable.GetString(-1339912058);
		this.rangeAlarmCheckBox.UseVisualStyleBackColor = true;
		this.rangeAlarmCheckBox.CheckedChanged += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			this.rangeAlarmButton.Enabled = this.rangeAlarmCheckBox.Checked;
			this.settings.GetRangeAlarmConfig().Enabled = this.rangeAlarmCheckBox.Checked;
			this.changed = true;
		});
		this.groupingButton.Enabled = false;
		this.groupingButton.Location = new global::System.Drawing.Point(163, 46);
		this.groupingButton.Name = StringTable.GetString(-1339912091);
		this.groupingButton.Size = new global::System.Drawing.Size(85, 23);
		this.groupingButton.TabIndex = 24;
		this.groupingButton.Text = StringTable.GetString(-1339912023);
		this.groupingButton.UseVisualStyleBackColor = true;
		this.groupingButton.Click += new global::System.EventHandler(this.groupingButton_Click);
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new global::System.Drawing.Size(259, 402);
		this.Controls.Add(this.optionsGroupBox);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.enabledCheckBox);
		this.Controls.Add(this.sourceGroupBox);
		this.Controls.Add(this.nameTextBox);
		this.Controls.Add(this.nameLabel);
		this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = StringTable.GetString(-1339913557);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = StringTable.GetString(-1339910158);
		this.Load += new global::System.EventHandler(delegate(object sender, global::System.EventArgs e)
		{
			this.LoadPortNames();
			this.UpdateAlarmHint();
			this.LoadSettings();
			this.loaded = true;
			this.OnSourceChanged();
			this.changed = false;
		});
		this.sourceGroupBox.ResumeLayout(false);
		this.sourceGroupBox.PerformLayout();
		this.optionsGroupBox.ResumeLayout(false);
		this.optionsGroupBox.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	/// <summary>
	/// True once any control is edited after Load; decides in the OK handler whether SaveSettings
	/// runs.
	/// </summary>
	private bool changed;
	
	/// <summary>
	/// Enabled value of the range alarm config as first shown, written back by Cancel.
	/// </summary>
	private bool rangeAlarmWasEnabled;
	
	private bool groupingWasEnabled;
	
	/// <summary>
	/// Stays false until LoadSettings has filled the controls in the Load handler.
	/// </summary>
	private bool loaded;
	
	/// <summary>
	/// Shared with the caller and with the child dialogs opened from here, which edit it directly.
	/// </summary>
	private DecoderSettings settings;
	
	private global::PelneNor.RangeAlarm.RangeAlarmConfiguration rangeAlarmConfig;
	
	private global::PelneNor.TelegramGrouping.TelegramGroupingConfiguration groupingConfig;
	
	private TelegramSourceManager sourceManager;
	
	private global::System.ComponentModel.IContainer components;
	
	private global::System.Windows.Forms.TextBox nameTextBox;
	
	private global::System.Windows.Forms.Label nameLabel;
	
	private global::System.Windows.Forms.GroupBox sourceGroupBox;
	
	private global::System.Windows.Forms.CheckBox enabledCheckBox;
	
	private global::System.Windows.Forms.ComboBox sourceComboBox;
	
	private global::System.Windows.Forms.Label sourceLabel;
	
	private global::System.Windows.Forms.Button alarmsButton;
	
	private global::System.Windows.Forms.ComboBox portComboBox;
	
	private global::System.Windows.Forms.Label portLabel;
	
	private global::System.Windows.Forms.Button okButton;
	
	private global::System.Windows.Forms.Button cancelButton;
	
	private global::System.Windows.Forms.LinkLabel dataFileLinkLabel;
	
	private global::System.Windows.Forms.CheckBox autoStartCheckBox;
	
	private global::System.Windows.Forms.Label noAlarmsLabel;
	
	private global::System.Windows.Forms.GroupBox optionsGroupBox;
	
	private global::System.Windows.Forms.CheckBox groupingCheckBox;
	
	private global::System.Windows.Forms.Button rangeAlarmButton;
	
	private global::System.Windows.Forms.CheckBox rangeAlarmCheckBox;
	
	private global::System.Windows.Forms.Button groupingButton;
	
	private global::System.Windows.Forms.Button testButton;
	
	private global::System.Windows.Forms.Button timestampButton;
	
	private global::System.Windows.Forms.CheckBox timestampCheckBox;
}
