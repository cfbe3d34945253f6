using BosMon.Gui;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class TelegramPreferencesControl
{
	private IContainer components;

	private Button manageDatabasesButton;
	private Label databaseLabel;
	private ComboBox databaseComboBox;
	private CheckBox defaultForAllCheckBox;

	private CheckedListBox sourceFilterListBox;
	/// <summary>
	/// The item order here fixes the index mapping used by LoadBusCommunication and
	/// SaveBusCommunication.
	/// </summary>
	private ComboBox statusTelegramModeComboBox;
	private Label statusTelegramLabel;
	private Label busSourceLabel;
	private ComboBox busSourceComboBox;

	private ComboBox intervalComboBox;

	private Button resetButton;

	private Label priorityStatusLabel;

	private CheckedListBox excludedStatusListBox;
	private CheckedListBox priorityStatusListBox;
	private Label intervalDescriptionLabel;
	private Label excludedStatusLabel;
	private Label intervalLabel;
	private Label vehicleStatusTelegramLabel;

	private ComboBox primaryStatusComboBox;
	private Label primaryStatusLabel;
	private ComboBox secondaryStatusComboBox;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();
		base.Dispose(disposing);
	}

	private Label databaseDescriptionLabel;
	private Label sourceFilterDescriptionLabel;
	private Label secondaryStatusLabel;
	private Panel scrollPanel;
	private BosMonSectionBox databaseSection;
	private BosMonSectionBox busStatusSection;
	private BosMonSectionCheckBox busCommunicationSection;
	private BosMonSectionCheckBox vehicleStatusSection;
	private BosMonSectionBox remarksSection;
	private Label remarksLabel;
	private BosMonSectionBox sourceFilterSection;
	private CheckedListBox allowedStatusListBox;
	private Label allowedStatusLabel;
	private CheckedListBox blockedStatusListBox;
	private Label blockedStatusLabel;

	/// <summary>
	/// Every input control wires a handler that sets isDirty. SaveSettings writes nothing unless
	/// that flag is set, so a new control needs the same wiring or its edits are dropped. The
	/// allowed and blocked lists sit directly on the scroll panel, outside the vehicle status
	/// section.
	/// </summary>
	private void InitializeComponent()
	{
		manageDatabasesButton = new Button();
		databaseLabel = new Label();
		databaseComboBox = new ComboBox();
		defaultForAllCheckBox = new CheckBox();
		sourceFilterListBox = new CheckedListBox();
		statusTelegramModeComboBox = new ComboBox();
		statusTelegramLabel = new Label();
		busSourceLabel = new Label();
		busSourceComboBox = new ComboBox();
		intervalComboBox = new ComboBox();
		resetButton = new Button();
		priorityStatusLabel = new Label();
		excludedStatusListBox = new CheckedListBox();
		priorityStatusListBox = new CheckedListBox();
		intervalDescriptionLabel = new Label();
		excludedStatusLabel = new Label();
		intervalLabel = new Label();
		vehicleStatusTelegramLabel = new Label();
		databaseDescriptionLabel = new Label();
		sourceFilterDescriptionLabel = new Label();
		secondaryStatusLabel = new Label();
		primaryStatusComboBox = new ComboBox();
		primaryStatusLabel = new Label();
		secondaryStatusComboBox = new ComboBox();
		scrollPanel = new Panel();
		allowedStatusListBox = new CheckedListBox();
		allowedStatusLabel = new Label();
		blockedStatusListBox = new CheckedListBox();
		blockedStatusLabel = new Label();
		sourceFilterSection = new BosMonSectionBox();
		remarksSection = new BosMonSectionBox();
		remarksLabel = new Label();
		busCommunicationSection = new BosMonSectionCheckBox();
		vehicleStatusSection = new BosMonSectionCheckBox();
		busStatusSection = new BosMonSectionBox();
		databaseSection = new BosMonSectionBox();

		scrollPanel.SuspendLayout();
		sourceFilterSection.ContentsPanel.SuspendLayout();
		sourceFilterSection.SuspendLayout();
		remarksSection.ContentsPanel.SuspendLayout();
		remarksSection.SuspendLayout();
		busCommunicationSection.ContentsPanel.SuspendLayout();
		busCommunicationSection.SuspendLayout();
		vehicleStatusSection.ContentsPanel.SuspendLayout();
		vehicleStatusSection.SuspendLayout();
		busStatusSection.ContentsPanel.SuspendLayout();
		busStatusSection.SuspendLayout();
		databaseSection.ContentsPanel.SuspendLayout();
		databaseSection.SuspendLayout();

		SuspendLayout();

		//
		// button2
		//
		manageDatabasesButton.Location = new Point(349, 50);
		manageDatabasesButton.Name = "button2";
		manageDatabasesButton.Size = new Size(90, 23);
		manageDatabasesButton.TabIndex = 17;
		manageDatabasesButton.Text = "manage database(s)";
		manageDatabasesButton.UseVisualStyleBackColor = true;
		manageDatabasesButton.Click += OnManageDatabasesClick;

		//
		// label2
		//
		databaseLabel.AutoSize = true;
		databaseLabel.Location = new Point(3, 55);
		databaseLabel.Name = "label2";
		databaseLabel.Size = new Size(70, 15);
		databaseLabel.TabIndex = 16;
		databaseLabel.Text = "BosMon DB:";

		//
		// comboBox1
		//
		databaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		databaseComboBox.FormattingEnabled = true;
		databaseComboBox.Location = new Point(78, 52);
		databaseComboBox.Name = "comboBox1";
		databaseComboBox.Size = new Size(265, 21);
		databaseComboBox.TabIndex = 15;
		databaseComboBox.SelectedIndexChanged += OnDatabaseChanged;

		//
		// checkBox1
		//
		defaultForAllCheckBox.AutoSize = true;
		defaultForAllCheckBox.Location = new Point(391, 118);
		defaultForAllCheckBox.Name = "checkBox1";
		defaultForAllCheckBox.Size = new Size(149, 19);
		defaultForAllCheckBox.TabIndex = 18;
		defaultForAllCheckBox.Text = "Default for all deviers";
		defaultForAllCheckBox.UseVisualStyleBackColor = true;
		defaultForAllCheckBox.Visible = false;
		defaultForAllCheckBox.CheckedChanged += OnDefaultForAllChanged;

		//
		// checkedListBox3
		//
		sourceFilterListBox.FormattingEnabled = true;
		sourceFilterListBox.HorizontalScrollbar = true;
		sourceFilterListBox.Location = new Point(3, 53);
		sourceFilterListBox.Name = "checkedListBox3";
		sourceFilterListBox.Size = new Size(317, 79);
		sourceFilterListBox.TabIndex = 21;
		sourceFilterListBox.ItemCheck += OnSourceFilterItemCheck;

		//
		// comboBox3
		//
		statusTelegramModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		statusTelegramModeComboBox.FormattingEnabled = true;
		statusTelegramModeComboBox.Items.AddRange(new object[] { "Request Status", "Broadcast", "Don't Request" });
		statusTelegramModeComboBox.Location = new Point(188, 7);
		statusTelegramModeComboBox.Name = "comboBox3";
		statusTelegramModeComboBox.Size = new Size(156, 21);
		statusTelegramModeComboBox.TabIndex = 3;
		statusTelegramModeComboBox.SelectedIndexChanged += delegate { isDirty = true; };

		//
		// label5
		//
		statusTelegramLabel.AutoSize = true;
		statusTelegramLabel.Location = new Point(2, 10);
		statusTelegramLabel.Name = "label5";
		statusTelegramLabel.Size = new Size(94, 15);
		statusTelegramLabel.TabIndex = 2;
		statusTelegramLabel.Text = "Status telegramm:";

		//
		// label4
		//
		busSourceLabel.AutoSize = true;
		busSourceLabel.Location = new Point(29, 37);
		busSourceLabel.Name = "label4";
		busSourceLabel.Size = new Size(62, 15);
		busSourceLabel.TabIndex = 1;
		busSourceLabel.Text = "Bus source:";

		//
		// comboBox2
		//
		busSourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		busSourceComboBox.FormattingEnabled = true;
		busSourceComboBox.Location = new Point(188, 34);
		busSourceComboBox.Name = "comboBox2";
		busSourceComboBox.Size = new Size(156, 21);
		busSourceComboBox.TabIndex = 0;
		busSourceComboBox.SelectedIndexChanged += OnBusSourceChanged;

		//
		// comboBox4
		//
		intervalComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		intervalComboBox.FormattingEnabled = true;
		intervalComboBox.Items.AddRange(new object[] { "10 minutes", "15 minutes", "20 minutes", "30 minutes", "45 minutes", "1 hour" });
		intervalComboBox.Location = new Point(46, 3);
		intervalComboBox.Name = "comboBox4";
		intervalComboBox.Size = new Size(138, 21);
		intervalComboBox.TabIndex = 34;
		intervalComboBox.SelectedIndexChanged += OnIntervalChanged;
		intervalComboBox.TextChanged += OnIntervalTextChanged;
		intervalComboBox.Leave += OnIntervalLeave;

		//
		// button1
		//
		resetButton.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
		resetButton.Location = new Point(524, 1);
		resetButton.Name = "button1";
		resetButton.Size = new Size(71, 23);
		resetButton.TabIndex = 29;
		resetButton.Text = "Reset";
		resetButton.UseVisualStyleBackColor = true;
		resetButton.Visible = false;
		resetButton.Click += OnResetClick;

		//
		// label7
		//
		priorityStatusLabel.AutoSize = true;
		priorityStatusLabel.Location = new Point(6, 57);
		priorityStatusLabel.Name = "label7";
		priorityStatusLabel.Size = new Size(33, 15);
		priorityStatusLabel.TabIndex = 28;
		priorityStatusLabel.Text = "label7";

		//
		// checkedListBox1
		//
		excludedStatusListBox.FormattingEnabled = true;
		excludedStatusListBox.Location = new Point(264, 57);
		excludedStatusListBox.Name = "checkedListBox1";
		excludedStatusListBox.Size = new Size(177, 109);
		excludedStatusListBox.TabIndex = 33;
		excludedStatusListBox.ItemCheck += delegate (object sender, ItemCheckEventArgs args) { isDirty = true; };

		//
		// checkedListBox2
		//
		priorityStatusListBox.FormattingEnabled = true;
		priorityStatusListBox.Location = new Point(46, 57);
		priorityStatusListBox.Name = "checkedListBox2";
		priorityStatusListBox.Size = new Size(173, 109);
		priorityStatusListBox.TabIndex = 32;
		priorityStatusListBox.ItemCheck += delegate (object sender, ItemCheckEventArgs args) { isDirty = true; };

		//
		// label10
		//
		intervalDescriptionLabel.AutoSize = true;
		intervalDescriptionLabel.Location = new Point(6, 31);
		intervalDescriptionLabel.Name = "label10";
		intervalDescriptionLabel.Size = new Size(228, 15);
		intervalDescriptionLabel.TabIndex = 31;
		intervalDescriptionLabel.Text = "Create Status Telegram if no update has been received for:";

		//
		// label8
		//
		excludedStatusLabel.AutoSize = true;
		excludedStatusLabel.Location = new Point(226, 57);
		excludedStatusLabel.Name = "label8";
		excludedStatusLabel.Size = new Size(32, 15);
		excludedStatusLabel.TabIndex = 26;
		excludedStatusLabel.Text = "Vehicle:";

		//
		// label6
		//
		intervalLabel.AutoSize = true;
		intervalLabel.Location = new Point(4, 6);
		intervalLabel.Name = "label6";
		intervalLabel.Size = new Size(36, 15);
		intervalLabel.TabIndex = 28;
		intervalLabel.Text = "label6";

		//
		// label9
		//
		vehicleStatusTelegramLabel.AutoSize = true;
		vehicleStatusTelegramLabel.Location = new Point(190, 6);
		vehicleStatusTelegramLabel.Name = "label9";
		vehicleStatusTelegramLabel.Size = new Size(121, 15);
		vehicleStatusTelegramLabel.TabIndex = 29;
		vehicleStatusTelegramLabel.Text = "Vehicle Status Telegram:";

		//
		// label3
		//
		databaseDescriptionLabel.Location = new Point(3, 3);
		databaseDescriptionLabel.Name = "label3";
		databaseDescriptionLabel.Size = new Size(587, 39);
		databaseDescriptionLabel.TabIndex = 23;
		databaseDescriptionLabel.Text = "Only work with telegrams from selected sources";

		//
		// label1
		//
		sourceFilterDescriptionLabel.Location = new Point(4, 11);
		sourceFilterDescriptionLabel.Name = "label1";
		sourceFilterDescriptionLabel.Size = new Size(587, 39);
		sourceFilterDescriptionLabel.TabIndex = 22;
		sourceFilterDescriptionLabel.Text = "Only send vehicle status if qualifying position messages have been received from one of the selected sources";

		//
		// label11
		//
		secondaryStatusLabel.AutoSize = true;
		secondaryStatusLabel.Location = new Point(226, 9);
		secondaryStatusLabel.Name = "label11";
		secondaryStatusLabel.Size = new Size(32, 15);
		secondaryStatusLabel.TabIndex = 28;
		secondaryStatusLabel.Text = "Vehicle:";

		//
		// comboBox1
		//
		primaryStatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		primaryStatusComboBox.FormattingEnabled = true;
		primaryStatusComboBox.Location = new Point(43, 6);
		primaryStatusComboBox.Name = "comboBox1";
		primaryStatusComboBox.Size = new Size(176, 21);
		primaryStatusComboBox.TabIndex = 23;
		primaryStatusComboBox.SelectedIndexChanged += delegate { isDirty = true; };

		//
		// label2
		//
		primaryStatusLabel.AutoSize = true;
		primaryStatusLabel.Location = new Point(6, 9);
		primaryStatusLabel.Name = "label2";
		primaryStatusLabel.Size = new Size(33, 15);
		primaryStatusLabel.TabIndex = 25;
		primaryStatusLabel.Text = "label7";

		//
		// comboBox2
		//
		secondaryStatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		secondaryStatusComboBox.FormattingEnabled = true;
		secondaryStatusComboBox.Location = new Point(264, 6);
		secondaryStatusComboBox.Name = "comboBox2";
		secondaryStatusComboBox.Size = new Size(177, 21);
		secondaryStatusComboBox.TabIndex = 24;
		secondaryStatusComboBox.SelectedIndexChanged += OnSecondaryStatusChanged;

		//
		// panel1
		//
		scrollPanel.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
																| AnchorStyles.Left)
																| AnchorStyles.Right);
		scrollPanel.AutoScroll = true;
		scrollPanel.Controls.Add(allowedStatusListBox);
		scrollPanel.Controls.Add(allowedStatusLabel);
		scrollPanel.Controls.Add(blockedStatusListBox);
		scrollPanel.Controls.Add(blockedStatusLabel);
		scrollPanel.Controls.Add(sourceFilterSection);
		scrollPanel.Controls.Add(remarksSection);
		scrollPanel.Controls.Add(defaultForAllCheckBox);
		scrollPanel.Controls.Add(busCommunicationSection);
		scrollPanel.Controls.Add(vehicleStatusSection);
		scrollPanel.Controls.Add(busStatusSection);
		scrollPanel.Controls.Add(databaseSection);
		scrollPanel.Location = new Point(0, 0);
		scrollPanel.Name = "panel1";
		scrollPanel.Size = new Size(607, 946);
		scrollPanel.TabIndex = 30;

		//
		// checkedListBox2
		//
		allowedStatusListBox.FormattingEnabled = true;
		allowedStatusListBox.Location = new Point(47, 815);
		allowedStatusListBox.Name = "checkedListBox2";
		allowedStatusListBox.Size = new Size(173, 109);
		allowedStatusListBox.TabIndex = 36;
		allowedStatusListBox.ItemCheck += OnAllowedStatusItemCheck;

		//
		// labelCheckedListBoxVehicle
		//
		allowedStatusLabel.AutoSize = true;
		allowedStatusLabel.Location = new Point(7, 815);
		allowedStatusLabel.Name = "labelCheckedListBoxVehicle";
		allowedStatusLabel.Size = new Size(33, 15);
		allowedStatusLabel.TabIndex = 35;
		allowedStatusLabel.Text = "label7";

		//
		// checkedListBox1
		//
		blockedStatusListBox.FormattingEnabled = true;
		blockedStatusListBox.Location = new Point(265, 815);
		blockedStatusListBox.Name = "checkedListBox1";
		blockedStatusListBox.Size = new Size(177, 109);
		blockedStatusListBox.TabIndex = 37;
		blockedStatusListBox.ItemCheck += OnBlockedStatusItemCheck;

		//
		// labelCheckedListBoxStation
		//
		blockedStatusLabel.AutoSize = true;
		blockedStatusLabel.Location = new Point(227, 815);
		blockedStatusLabel.Name = "labelCheckedListBoxStation";
		blockedStatusLabel.Size = new Size(32, 15);
		blockedStatusLabel.TabIndex = 34;
		blockedStatusLabel.Text = "Vehicle:";

		//
		// bosMonSectionBox5
		//
		sourceFilterSection.ContentsPanel.Controls.Add(sourceFilterListBox);
		sourceFilterSection.ContentsPanel.Controls.Add(sourceFilterDescriptionLabel);
		sourceFilterSection.ContentsPanel.Dock = DockStyle.Fill;
		sourceFilterSection.ContentsPanel.Enabled = true;
		sourceFilterSection.ContentsPanel.Location = new Point(0, 28);
		sourceFilterSection.ContentsPanel.Name = "ContentsPanel";
		sourceFilterSection.ContentsPanel.Size = new Size(598, 144);
		sourceFilterSection.ContentsPanel.TabIndex = 3;
		sourceFilterSection.ContentsPanel.Visible = true;
		sourceFilterSection.Location = new Point(3, 141);
		sourceFilterSection.Name = "bosMonSectionBox5";
		sourceFilterSection.Size = new Size(598, 172);
		sourceFilterSection.TabIndex = 20;
		sourceFilterSection.Title = "Qualified location precondition";

		//
		// bosMonSectionBox4
		//
		remarksSection.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
																| AnchorStyles.Right);
		remarksSection.ContentsPanel.Controls.Add(remarksLabel);
		remarksSection.ContentsPanel.Dock = DockStyle.Fill;
		remarksSection.ContentsPanel.Enabled = true;
		remarksSection.ContentsPanel.Location = new Point(0, 28);
		remarksSection.ContentsPanel.Name = "ContentsPanel";
		remarksSection.ContentsPanel.Size = new Size(588, 173);
		remarksSection.ContentsPanel.TabIndex = 3;
		remarksSection.ContentsPanel.Visible = true;
		remarksSection.Location = new Point(6, 737);
		remarksSection.Name = "bosMonSectionBox4";
		remarksSection.Size = new Size(588, 201);
		remarksSection.TabIndex = 19;
		remarksSection.Title = "Remarks";

		//
		// label3
		//
		remarksLabel.Location = new Point(0, 8);
		remarksLabel.Name = "label3";
		remarksLabel.Size = new Size(587, 23);
		remarksLabel.TabIndex = 23;
		remarksLabel.Text = "All status telegrams created by the VehicleStatusManager function are marked with - Source=Application/VehicleStatusManager";

		//
		// bosMonSectionCheckBox3
		//
		busCommunicationSection.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
																| AnchorStyles.Right);
		busCommunicationSection.Checked = false;
		busCommunicationSection.ContentsPanel.Controls.Add(statusTelegramModeComboBox);
		busCommunicationSection.ContentsPanel.Controls.Add(statusTelegramLabel);
		busCommunicationSection.ContentsPanel.Controls.Add(busSourceComboBox);
		busCommunicationSection.ContentsPanel.Controls.Add(busSourceLabel);
		busCommunicationSection.ContentsPanel.Dock = DockStyle.Fill;
		busCommunicationSection.ContentsPanel.Enabled = true;
		busCommunicationSection.ContentsPanel.Location = new Point(0, 28);
		busCommunicationSection.ContentsPanel.Name = "ContentsPanel";
		busCommunicationSection.ContentsPanel.Size = new Size(592, 66);
		busCommunicationSection.ContentsPanel.TabIndex = 3;
		busCommunicationSection.ContentsPanel.Visible = true;
		busCommunicationSection.Location = new Point(6, 611);
		busCommunicationSection.Name = "bosMonSectionCheckBox3";
		busCommunicationSection.Size = new Size(592, 94);
		busCommunicationSection.TabIndex = 4;
		busCommunicationSection.Title = "Bus communication";
		busCommunicationSection.CheckedChanged += delegate { isDirty = true; };

		//
		// bosMonSectionCheckBox2
		//
		vehicleStatusSection.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
																| AnchorStyles.Right);
		vehicleStatusSection.Checked = false;
		vehicleStatusSection.ContentsPanel.Controls.Add(intervalComboBox);
		vehicleStatusSection.ContentsPanel.Controls.Add(priorityStatusListBox);
		vehicleStatusSection.ContentsPanel.Controls.Add(resetButton);
		vehicleStatusSection.ContentsPanel.Controls.Add(vehicleStatusTelegramLabel);
		vehicleStatusSection.ContentsPanel.Controls.Add(priorityStatusLabel);
		vehicleStatusSection.ContentsPanel.Controls.Add(intervalLabel);
		vehicleStatusSection.ContentsPanel.Controls.Add(excludedStatusListBox);
		vehicleStatusSection.ContentsPanel.Controls.Add(excludedStatusLabel);
		vehicleStatusSection.ContentsPanel.Controls.Add(intervalDescriptionLabel);
		vehicleStatusSection.ContentsPanel.Dock = DockStyle.Fill;
		vehicleStatusSection.ContentsPanel.Enabled = true;
		vehicleStatusSection.ContentsPanel.Location = new Point(0, 28);
		vehicleStatusSection.ContentsPanel.Name = "ContentsPanel";
		vehicleStatusSection.ContentsPanel.Size = new Size(598, 169);
		vehicleStatusSection.ContentsPanel.TabIndex = 3;
		vehicleStatusSection.ContentsPanel.Visible = true;
		vehicleStatusSection.Location = new Point(3, 408);
		vehicleStatusSection.Name = "bosMonSectionCheckBox2";
		vehicleStatusSection.Size = new Size(598, 197);
		vehicleStatusSection.TabIndex = 3;
		vehicleStatusSection.Title = "Vehicle Status Message";
		vehicleStatusSection.CheckedChanged += OnVehicleStatusCheckedChanged;

		//
		// bosMonSectionBox2
		//
		busStatusSection.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
																| AnchorStyles.Right);
		busStatusSection.ContentsPanel.Controls.Add(primaryStatusComboBox);
		busStatusSection.ContentsPanel.Controls.Add(secondaryStatusComboBox);
		busStatusSection.ContentsPanel.Controls.Add(secondaryStatusLabel);
		busStatusSection.ContentsPanel.Controls.Add(primaryStatusLabel);
		busStatusSection.ContentsPanel.Dock = DockStyle.Fill;
		busStatusSection.ContentsPanel.Enabled = true;
		busStatusSection.ContentsPanel.Location = new Point(0, 28);
		busStatusSection.ContentsPanel.Name = "ContentsPanel";
		busStatusSection.ContentsPanel.Size = new Size(597, 55);
		busStatusSection.ContentsPanel.TabIndex = 3;
		busStatusSection.ContentsPanel.Visible = true;
		busStatusSection.Location = new Point(4, 319);
		busStatusSection.Name = "bosMonSectionBox2";
		busStatusSection.Size = new Size(597, 83);
		busStatusSection.TabIndex = 2;
		busStatusSection.Title = "Bus status telegram";

		//
		// bosMonSectionBox1
		//
		databaseSection.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
																| AnchorStyles.Right);
		databaseSection.AutoScroll = true;
		databaseSection.ContentsPanel.Controls.Add(databaseDescriptionLabel);
		databaseSection.ContentsPanel.Controls.Add(databaseLabel);
		databaseSection.ContentsPanel.Controls.Add(databaseComboBox);
		databaseSection.ContentsPanel.Controls.Add(manageDatabasesButton);
		databaseSection.ContentsPanel.Dock = DockStyle.Fill;
		databaseSection.ContentsPanel.Enabled = true;
		databaseSection.ContentsPanel.Location = new Point(0, 28);
		databaseSection.ContentsPanel.Name = "ContentsPanel";
		databaseSection.ContentsPanel.Size = new Size(598, 85);
		databaseSection.ContentsPanel.TabIndex = 3;
		databaseSection.ContentsPanel.Visible = true;
		databaseSection.Location = new Point(3, 11);
		databaseSection.Name = "bosMonSectionBox1";
		databaseSection.Size = new Size(598, 113);
		databaseSection.TabIndex = 0;
		databaseSection.Title = "Database";

		//
		// VehicleStatusGenerator_OptionsControl
		//
		AutoScaleDimensions = new SizeF(6F, 13F);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(scrollPanel);
		Name = "VehicleStatusGenerator_OptionsControl";
		Size = new Size(610, 977);
		scrollPanel.ResumeLayout(false);
		scrollPanel.PerformLayout();
		sourceFilterSection.ContentsPanel.ResumeLayout(false);
		sourceFilterSection.ResumeLayout(false);
		remarksSection.ContentsPanel.ResumeLayout(false);
		remarksSection.ResumeLayout(false);
		busCommunicationSection.ContentsPanel.ResumeLayout(false);
		busCommunicationSection.ContentsPanel.PerformLayout();
		busCommunicationSection.ResumeLayout(false);
		vehicleStatusSection.ContentsPanel.ResumeLayout(false);
		vehicleStatusSection.ContentsPanel.PerformLayout();
		vehicleStatusSection.ResumeLayout(false);
		busStatusSection.ContentsPanel.ResumeLayout(false);
		busStatusSection.ContentsPanel.PerformLayout();
		busStatusSection.ResumeLayout(false);
		databaseSection.ContentsPanel.ResumeLayout(false);
		databaseSection.ContentsPanel.PerformLayout();
		databaseSection.ResumeLayout(false);
		ResumeLayout(false);
	}
}
