/*
 * Edits an AppPreferences instance through a dialog with two pages: one for the information
 * window's title and colors, one for the status display mode and its text formats. The Load
 * handler copies the preferences into the controls through UpdateControls and then clears the
 * dirty flag. Each change handler sets that flag again. OK writes the controls back into the same
 * AppPreferences object through UpdateConfigurationFromControlValues, but only when the flag is
 * set; Cancel closes without writing. The display-mode combo index (0, 1 or 2) picks both the
 * saved ThemeMode and which of three stacked section boxes is visible.
 */
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

sealed class AppearancePreferencesDialog
	: global::BosMon.BosMonPreferencesDialog2
{
	/// <summary>
	/// The caller's own preferences object. OK writes edits straight into it, so the caller sees
	/// them without copying anything back.
	/// </summary>
	private readonly		AppPreferences						Configuration;
	/// <summary>
	/// Dirty flag. It is reset after Load fills the controls, set by each change handler, and
	/// checked by OK to skip writing back when nothing changed.
	/// </summary>
	private					Boolean								HasUnsavedChanges;

	public AppearancePreferencesDialog(AppPreferences configuration)
	{
		this.Configuration	=	configuration ?? throw new global::BosMon.Exceptions.BosMonArgumentNullException("configuration");
		this.InitializeComponent();

		// Both pages share this one help link.
		var helpPageLink	= HelpLink.CreateFromIdentifier("description_of_real_time_xml_display_preference_dialog", "", "");
		this.SetItems(new BosMonPreferencesDialog2.PreferencesItem[] {
			new BosMonPreferencesDialog2.PreferencesItem("Information Window Colors", ImageResources.format,				this.informationWindowColorPanel,	helpPageLink),
			new BosMonPreferencesDialog2.PreferencesItem("Timecard Manager",		  ImageResources.application_search,	this.timecardManagerPanel,			helpPageLink) });

		// The three mode section boxes are stacked at the hidden anchor label's position.
		// ShowProperControlsDependingOnVehicleStatusDisplayMode keeps at most one of them visible,
		// so they do not draw over each other.
		this.perUnitDataGridPanel.Location =
		this.vehicleStatusTextBoxPanel.Location =
		this.vehicleStatusWebpagePanel.Location	= this.vehicleStatusPanel.Location; // Overlap each other
	}

	#region V A R I A B L E S

	private System.ComponentModel.IContainer		components;
	private Panel									timecardManagerPanel;
	private Label									labelVehicleStatusDisplayMode;
	private ComboBox								vehicleStatusDisplayModeComboBox;
	private Panel									previewPanel1;
	private Label									previewSubtitleLabel1;
	private Label									previewTitleLabel1;
	private Panel									previewPanel2;
	private Label									previewTitleLabel2;
	/// <summary>
	/// This hidden Label serves only as the position anchor for the three stacked mode section
	/// boxes.
	/// </summary>
	private Label									vehicleStatusPanel;
	private Panel									informationWindowColorPanel;
	private TextBox									textBoxWindowTitle;
	private Label									labelWindowTitle;
	private GroupBox								previewGroupBox2;
	private GroupBox								previewGroupBox1;
	private ColorComboBox							informationWindowTitleMessagesBackColorChooser;
	private Label									labelTitleMessagesBackColor;
	private ColorComboBox							informationWindowTextMessagesBackColorChooser;
	private Label									labelTextMessagesBackColor;
	private TextBox									textBoxStatusFormat;
	private Label									labelStatusFormat;
	private TextBox									textBoxFormatLastKnownStatus;
	private Label									labelFormatLastKnownStatus;
	private TextBox									textBoxFormatCurrentlyIdle;
	private TextBox									textBoxHeaderRow;
	private TextBox									textBoxSilentTime;
	private Label									labelFormatCurrentlyIdle;
	private Label									labelHeaderRow;
	private Label									labelSilentTime;
	private TableLayoutPanel						sampleTableLayoutPanel;
	private Label									sampleLeftLabel;
	private Label									sampleRightLabel;
	private Label									sampleRow1Label;
	private Label									sampleRow2Label;
	private Label									sampleRow3Label;
	private Label									perUnitSampleLabel1;
	private Label									perUnitSampleLabel2;
	private Label									perUnitSampleLabel3;
	private Label									perUnitSampleNumberLabel;
	private Label									webpageSampleLabel1;
	private Label									webpageSampleLabel2;
	private Label									webpageSampleLabel3;
	private Label									webpageSampleNumberLabel;
	private Label									perUnitSampleWatermarkLabel;
	private BosMonSectionBox						informationWindowColorSectionBox;
	private BosMonSectionBox						perUnitDataGridPanel;
	private BosMonSectionBox						vehicleStatusWebpagePanel;
	private BosMonSectionBox						vehicleStatusTextBoxPanel;

	#endregion
	#region M E T H O D S

	/// <summary>
	/// Maps the combo index to a mode: 0 is the grid, 1 the webpage and 2 the single text box. Any
	/// other index, such as -1 when nothing is selected, falls back to PerUnitDataGrid. The mapping
	/// must stay the inverse of SelectStatusDisplayModeInComboBox.
	/// </summary>
	private AppPreferences.ThemeMode StatusDisplayModeFromComboBox(ComboBox comboBox)
	{
		if( comboBox.SelectedIndex == 0 )
			return	AppPreferences.ThemeMode.PerUnitDataGrid;
		else
		if( comboBox.SelectedIndex == 1 )
			return	AppPreferences.ThemeMode.WebpageUsingMiniWebserver;
		else
		if( comboBox.SelectedIndex == 2 )
			return	AppPreferences.ThemeMode.SingleTextBox;
		else
			return	AppPreferences.ThemeMode.PerUnitDataGrid;
	}
	/// <summary>
	/// Inverse of StatusDisplayModeFromComboBox. A ThemeMode outside the three cases leaves the
	/// current selection unchanged; on first load that is -1, so no mode box is shown.
	/// </summary>
	private void SelectStatusDisplayModeInComboBox(AppPreferences.ThemeMode t, ComboBox comboBox)
	{
		switch( t )
		{
		case AppPreferences.ThemeMode.PerUnitDataGrid:
			comboBox.SelectedIndex	= 0;
			break;

		case AppPreferences.ThemeMode.WebpageUsingMiniWebserver:
			comboBox.SelectedIndex	= 1;
			break;

		case AppPreferences.ThemeMode.SingleTextBox:
			comboBox.SelectedIndex	= 2;
			break;
		}
	}

	private Boolean IsInputValid()
	{
		return	true;
	}
	/// <summary>
	/// Hides all three boxes first and then shows the one for the selected index. For index -1 all
	/// of them stay hidden.
	/// </summary>
	private void ShowProperControlsDependingOnVehicleStatusDisplayMode()
	{
		this.perUnitDataGridPanel.Visible	=
		this.vehicleStatusWebpagePanel	.Visible	=
		this.vehicleStatusTextBoxPanel	.Visible	= false;

		switch( this.vehicleStatusDisplayModeComboBox.SelectedIndex )
		{
		case 0:
			this.perUnitDataGridPanel.Visible = true;
			break;

		case 1:
			this.vehicleStatusWebpagePanel.Visible = true;
			break;

		case 2:
			this.vehicleStatusTextBoxPanel.Visible = true;
			break;
		}
	}

	/// <summary>
	/// Copies the preferences into the controls. Setting SelectedIndex or Text here raises the
	/// change handlers, which set HasUnsavedChanges, so the Load handler clears the flag
	/// afterwards.
	/// </summary>
	private void UpdateControls()
	{
		this.SelectStatusDisplayModeInComboBox(this.Configuration.UnitStatusDisplayStyle, this.vehicleStatusDisplayModeComboBox);
		this.ShowProperControlsDependingOnVehicleStatusDisplayMode();

		this.textBoxWindowTitle.Text					= this.Configuration.WindowTitle;

		// Clearing before adding keeps each item's position equal to its position in
		// KnownColorTable.indexTable. The index round trip in UpdateConfigurationFromControlValues
		// depends on that match.
		this.informationWindowTitleMessagesBackColorChooser.Items.Clear();
		this.informationWindowTitleMessagesBackColorChooser.AddColors(KnownColorTable.indexTable);
		var titleMessagesBackColor = this.Configuration.InformationWindow_TitleMessagesBackColor;
		this.informationWindowTitleMessagesBackColorChooser.SelectedIndex	= KnownColorTable.GetColorIndex(titleMessagesBackColor.ToKnownColor());
															 
		this.informationWindowTextMessagesBackColorChooser.Items.Clear();
		this.informationWindowTextMessagesBackColorChooser.AddColors(KnownColorTable.indexTable);
		var textMessagesBackColor = this.Configuration.InformationWindow_TextMessagesBackColor;
		this.informationWindowTextMessagesBackColorChooser.SelectedIndex	= KnownColorTable.GetColorIndex(textMessagesBackColor.ToKnownColor());
															 
		this.textBoxSilentTime.Text					= this.Configuration.TimeToStayAsIdle;
		this.textBoxHeaderRow.Text					= this.Configuration.HeaderRow;
		this.textBoxFormatCurrentlyIdle.Text				= this.Configuration.FormatCurrentlyIdle;
		this.textBoxFormatLastKnownStatus.Text				= this.Configuration.FormatLastKnownStatus;
		this.textBoxStatusFormat.Text						= this.Configuration.StatusFormat;
	}

	/// <summary>
	/// Reverse of UpdateControls. Colors are rebuilt from each chooser's index through
	/// KnownColorTable, so only known colors can be saved from here.
	/// </summary>
	private void UpdateConfigurationFromControlValues()
	{
		this.Configuration.WindowTitle							= this.textBoxWindowTitle.Text;
		this.Configuration.UnitStatusDisplayStyle				= this.StatusDisplayModeFromComboBox(this.vehicleStatusDisplayModeComboBox);
	
		this.Configuration.InformationWindow_TitleMessagesBackColor	= Color.FromKnownColor(KnownColorTable.ToKnownColor(this.informationWindowTitleMessagesBackColorChooser .SelectedIndex));
		this.Configuration.InformationWindow_TextMessagesBackColor	= Color.FromKnownColor(KnownColorTable.ToKnownColor(this.informationWindowTextMessagesBackColorChooser.SelectedIndex));
	
		this.Configuration.TimeToStayAsIdle								= this.textBoxSilentTime.Text;
		this.Configuration.HeaderRow									= this.textBoxHeaderRow.Text;
		this.Configuration.FormatCurrentlyIdle							= this.textBoxFormatCurrentlyIdle.Text;
		this.Configuration.FormatLastKnownStatus						= this.textBoxFormatLastKnownStatus.Text;
		this.Configuration.StatusFormat									= this.textBoxStatusFormat.Text;
	}

	/// <summary>
	/// The components container is disposed only on explicit disposal, not during finalization.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if( disposing && this.components != null )
			this.components.Dispose();

		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds both page panels hidden, with empty label texts and three empty combo items. It also
	/// wires the change handlers and the dialog's OK, Cancel and Load events. The mode section
	/// boxes get separate locations here, which the constructor then overrides.
	/// </summary>
	private void InitializeComponent()
	{
		this.timecardManagerPanel = new Panel();
		this.vehicleStatusWebpagePanel = new BosMonSectionBox();
		this.webpageSampleLabel1 = new Label();
		this.webpageSampleLabel2 = new Label();
		this.webpageSampleLabel3 = new Label();
		this.webpageSampleNumberLabel = new Label();
		this.vehicleStatusTextBoxPanel = new BosMonSectionBox();
		this.sampleTableLayoutPanel = new TableLayoutPanel();
		this.sampleLeftLabel = new Label();
		this.sampleRightLabel = new Label();
		this.sampleRow1Label = new Label();
		this.sampleRow2Label = new Label();
		this.sampleRow3Label = new Label();
		this.textBoxStatusFormat = new TextBox();
		this.labelSilentTime = new Label();
		this.labelStatusFormat = new Label();
		this.labelHeaderRow = new Label();
		this.textBoxFormatLastKnownStatus = new TextBox();
		this.labelFormatCurrentlyIdle = new Label();
		this.labelFormatLastKnownStatus = new Label();
		this.textBoxSilentTime = new TextBox();
		this.textBoxFormatCurrentlyIdle = new TextBox();
		this.textBoxHeaderRow = new TextBox();
		this.previewGroupBox2 = new GroupBox();
		this.previewPanel2 = new Panel();
		this.previewTitleLabel2 = new Label();
		this.previewGroupBox1 = new GroupBox();
		this.previewPanel1 = new Panel();
		this.previewSubtitleLabel1 = new Label();
		this.previewTitleLabel1 = new Label();
		this.perUnitDataGridPanel = new BosMonSectionBox();
		this.perUnitSampleLabel1 = new Label();
		this.perUnitSampleLabel2 = new Label();
		this.perUnitSampleNumberLabel = new Label();
		this.perUnitSampleLabel3 = new Label();
		this.perUnitSampleWatermarkLabel = new Label();
		this.labelVehicleStatusDisplayMode = new Label();
		this.vehicleStatusDisplayModeComboBox = new ComboBox();
		this.vehicleStatusPanel = new Label();
		this.informationWindowColorPanel = new Panel();
		this.informationWindowColorSectionBox = new BosMonSectionBox();
		this.labelTextMessagesBackColor = new Label();
		this.informationWindowTextMessagesBackColorChooser = new ColorComboBox();
		this.labelTitleMessagesBackColor = new Label();
		this.informationWindowTitleMessagesBackColorChooser = new ColorComboBox();
		this.textBoxWindowTitle = new TextBox();
		this.labelWindowTitle = new Label();
		this.timecardManagerPanel.SuspendLayout();
		this.vehicleStatusWebpagePanel.ContentsPanel.SuspendLayout();
		this.vehicleStatusWebpagePanel.SuspendLayout();
		this.vehicleStatusTextBoxPanel.ContentsPanel.SuspendLayout();
		this.vehicleStatusTextBoxPanel.SuspendLayout();
		this.sampleTableLayoutPanel.SuspendLayout();
		this.previewGroupBox2.SuspendLayout();
		this.previewPanel2.SuspendLayout();
		this.previewGroupBox1.SuspendLayout();
		this.previewPanel1.SuspendLayout();
		this.perUnitDataGridPanel.ContentsPanel.SuspendLayout();
		this.perUnitDataGridPanel.SuspendLayout();
		this.informationWindowColorPanel.SuspendLayout();
		this.informationWindowColorSectionBox.ContentsPanel.SuspendLayout();
		this.informationWindowColorSectionBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// timecardManagerPanel
		// 
		this.timecardManagerPanel.Controls.Add(this.vehicleStatusWebpagePanel);
		this.timecardManagerPanel.Controls.Add(this.vehicleStatusTextBoxPanel);
		this.timecardManagerPanel.Controls.Add(this.previewGroupBox2);
		this.timecardManagerPanel.Controls.Add(this.previewGroupBox1);
		this.timecardManagerPanel.Controls.Add(this.perUnitDataGridPanel);
		this.timecardManagerPanel.Controls.Add(this.labelVehicleStatusDisplayMode);
		this.timecardManagerPanel.Controls.Add(this.vehicleStatusDisplayModeComboBox);
		this.timecardManagerPanel.Controls.Add(this.vehicleStatusPanel);
		this.timecardManagerPanel.Location = new Point(823, 19);
		this.timecardManagerPanel.Name = "timecardManagerPanel";
		this.timecardManagerPanel.Size = new Size(610, 455);
		this.timecardManagerPanel.TabIndex = 7;
		this.timecardManagerPanel.Visible = false;
		// 
		// vehicleStatusWebpagePanel
		// 
		this.vehicleStatusWebpagePanel.ContentsPanel.Controls.Add(this.webpageSampleLabel1);
		this.vehicleStatusWebpagePanel.ContentsPanel.Controls.Add(this.webpageSampleLabel2);
		this.vehicleStatusWebpagePanel.ContentsPanel.Controls.Add(this.webpageSampleLabel3);
		this.vehicleStatusWebpagePanel.ContentsPanel.Controls.Add(this.webpageSampleNumberLabel);
		this.vehicleStatusWebpagePanel.ContentsPanel.Dock = DockStyle.Fill;
		this.vehicleStatusWebpagePanel.ContentsPanel.Enabled = true;
		this.vehicleStatusWebpagePanel.ContentsPanel.Location = new Point(0, 28);
		this.vehicleStatusWebpagePanel.ContentsPanel.Name = "ContentsPanel";
		this.vehicleStatusWebpagePanel.ContentsPanel.Size = new Size(602, 188);
		this.vehicleStatusWebpagePanel.ContentsPanel.TabIndex = 3;
		this.vehicleStatusWebpagePanel.ContentsPanel.Visible = true;
		this.vehicleStatusWebpagePanel.Location = new Point(309, 27);
		this.vehicleStatusWebpagePanel.Name = "vehicleStatusWebpagePanel";
		this.vehicleStatusWebpagePanel.Size = new Size(602, 216);
		this.vehicleStatusWebpagePanel.TabIndex = 22;
		this.vehicleStatusWebpagePanel.Title = "";
		// 
		// webpageSampleLabel1
		// 
		this.webpageSampleLabel1.AutoSize = true;
		this.webpageSampleLabel1.Location = new Point(128, 60);
		this.webpageSampleLabel1.Name = "webpageSampleLabel1";
		this.webpageSampleLabel1.Size = new Size(59, 15);
		this.webpageSampleLabel1.TabIndex = 3;
		this.webpageSampleLabel1.Text = "";
		// 
		// webpageSampleLabel2
		// 
		this.webpageSampleLabel2.AutoSize = true;
		this.webpageSampleLabel2.Location = new Point(115, 107);
		this.webpageSampleLabel2.Name = "webpageSampleLabel2";
		this.webpageSampleLabel2.Size = new Size(99, 15);
		this.webpageSampleLabel2.TabIndex = 2;
		this.webpageSampleLabel2.Text = "";
		// 
		// webpageSampleLabel3
		// 
		this.webpageSampleLabel3.AutoSize = true;
		this.webpageSampleLabel3.BackColor = Color.Transparent;
		this.webpageSampleLabel3.Location = new Point(95, 83);
		this.webpageSampleLabel3.Name = "webpageSampleLabel3";
		this.webpageSampleLabel3.Size = new Size(141, 15);
		this.webpageSampleLabel3.TabIndex = 1;
		this.webpageSampleLabel3.Text = "";
		// 
		// webpageSampleNumberLabel
		// 
		this.webpageSampleNumberLabel.AutoSize = true;
		this.webpageSampleNumberLabel.Font = new Font(FontFamily.GenericSansSerif, 90f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.webpageSampleNumberLabel.ForeColor = Color.Silver;
		this.webpageSampleNumberLabel.Location = new Point(12, 11);
		this.webpageSampleNumberLabel.Name = "webpageSampleNumberLabel";
		this.webpageSampleNumberLabel.Size = new Size(238, 170);
		this.webpageSampleNumberLabel.TabIndex = 0;
		this.webpageSampleNumberLabel.Text = "";
		// 
		// vehicleStatusTextBoxPanel
		// 
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.sampleTableLayoutPanel);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.textBoxStatusFormat);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.labelSilentTime);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.labelStatusFormat);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.labelHeaderRow);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.textBoxFormatLastKnownStatus);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.labelFormatCurrentlyIdle);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.labelFormatLastKnownStatus);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.textBoxSilentTime);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.textBoxFormatCurrentlyIdle);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Controls.Add(this.textBoxHeaderRow);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Dock = DockStyle.Fill;
		this.vehicleStatusTextBoxPanel.ContentsPanel.Enabled = true;
		this.vehicleStatusTextBoxPanel.ContentsPanel.Location = new Point(0, 28);
		this.vehicleStatusTextBoxPanel.ContentsPanel.Name = "ContentsPanel";
		this.vehicleStatusTextBoxPanel.ContentsPanel.Size = new Size(602, 237);
		this.vehicleStatusTextBoxPanel.ContentsPanel.TabIndex = 3;
		this.vehicleStatusTextBoxPanel.ContentsPanel.Visible = true;
		this.vehicleStatusTextBoxPanel.Location = new Point(3, 187);
		this.vehicleStatusTextBoxPanel.Name = "vehicleStatusTextBoxPanel";
		this.vehicleStatusTextBoxPanel.Size = new Size(602, 265);
		this.vehicleStatusTextBoxPanel.TabIndex = 23;
		this.vehicleStatusTextBoxPanel.Title = "";
		// 
		// sampleTableLayoutPanel
		// 
		this.sampleTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
		this.sampleTableLayoutPanel.ColumnCount = 3;
		this.sampleTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));
		this.sampleTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80f));
		this.sampleTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));
		this.sampleTableLayoutPanel.Controls.Add(this.sampleLeftLabel, 0, 0);
		this.sampleTableLayoutPanel.Controls.Add(this.sampleRightLabel, 2, 0);
		this.sampleTableLayoutPanel.Controls.Add(this.sampleRow1Label, 1, 0);
		this.sampleTableLayoutPanel.Controls.Add(this.sampleRow2Label, 1, 1);
		this.sampleTableLayoutPanel.Controls.Add(this.sampleRow3Label, 1, 2);
		this.sampleTableLayoutPanel.Location = new Point(30, 11);
		this.sampleTableLayoutPanel.Name = "sampleTableLayoutPanel";
		this.sampleTableLayoutPanel.Padding = new Padding(1);
		this.sampleTableLayoutPanel.RowCount = 3;
		this.sampleTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
		this.sampleTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
		this.sampleTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
		this.sampleTableLayoutPanel.Size = new Size(247, 73);
		this.sampleTableLayoutPanel.TabIndex = 10;
		// 
		// sampleLeftLabel
		// 
		this.sampleLeftLabel.Dock = DockStyle.Fill;
		this.sampleLeftLabel.Location = new Point(5, 2);
		this.sampleLeftLabel.Name = "sampleLeftLabel";
		this.sampleTableLayoutPanel.SetRowSpan(this.sampleLeftLabel, 3);
		this.sampleLeftLabel.Size = new Size(18, 69);
		this.sampleLeftLabel.TabIndex = 0;
		this.sampleLeftLabel.Text = "";
		this.sampleLeftLabel.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// sampleRightLabel
		// 
		this.sampleRightLabel.Dock = DockStyle.Fill;
		this.sampleRightLabel.Location = new Point(223, 2);
		this.sampleRightLabel.Name = "sampleRightLabel";
		this.sampleTableLayoutPanel.SetRowSpan(this.sampleRightLabel, 3);
		this.sampleRightLabel.Size = new Size(19, 69);
		this.sampleRightLabel.TabIndex = 1;
		this.sampleRightLabel.Text = "";
		this.sampleRightLabel.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// sampleRow1Label
		// 
		this.sampleRow1Label.Dock = DockStyle.Fill;
		this.sampleRow1Label.Location = new Point(30, 2);
		this.sampleRow1Label.Name = "sampleRow1Label";
		this.sampleRow1Label.Size = new Size(186, 22);
		this.sampleRow1Label.TabIndex = 2;
		this.sampleRow1Label.Text = "";
		this.sampleRow1Label.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// sampleRow2Label
		// 
		this.sampleRow2Label.AutoSize = true;
		this.sampleRow2Label.Dock = DockStyle.Fill;
		this.sampleRow2Label.Location = new Point(30, 25);
		this.sampleRow2Label.Name = "sampleRow2Label";
		this.sampleRow2Label.Size = new Size(186, 22);
		this.sampleRow2Label.TabIndex = 3;
		this.sampleRow2Label.Text = "";
		this.sampleRow2Label.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// sampleRow3Label
		// 
		this.sampleRow3Label.Dock = DockStyle.Fill;
		this.sampleRow3Label.Location = new Point(30, 48);
		this.sampleRow3Label.Name = "sampleRow3Label";
		this.sampleRow3Label.Size = new Size(186, 23);
		this.sampleRow3Label.TabIndex = 4;
		this.sampleRow3Label.Text = "";
		this.sampleRow3Label.TextAlign = ContentAlignment.MiddleCenter;
		// 
		// textBoxStatusFormat
		// 
		this.textBoxStatusFormat.Location = new Point(60, 204);
		this.textBoxStatusFormat.Name = "textBoxStatusFormat";
		this.textBoxStatusFormat.Size = new Size(222, 20);
		this.textBoxStatusFormat.TabIndex = 9;
		this.textBoxStatusFormat.TextChanged += new EventHandler(this.textBoxStatusFormat_TextChanged);
		// 
		// labelSilentTime
		// 
		this.labelSilentTime.AutoSize = true;
		this.labelSilentTime.Location = new Point(8, 129);
		this.labelSilentTime.Name = "labelSilentTime";
		this.labelSilentTime.Size = new Size(50, 15);
		this.labelSilentTime.TabIndex = 0;
		this.labelSilentTime.Text = "";
		// 
		// labelStatusFormat
		// 
		this.labelStatusFormat.AutoSize = true;
		this.labelStatusFormat.Location = new Point(9, 207);
		this.labelStatusFormat.Name = "labelStatusFormat";
		this.labelStatusFormat.Size = new Size(48, 15);
		this.labelStatusFormat.TabIndex = 8;
		this.labelStatusFormat.Text = "";
		// 
		// labelHeaderRow
		// 
		this.labelHeaderRow.AutoSize = true;
		this.labelHeaderRow.Location = new Point(8, 155);
		this.labelHeaderRow.Name = "labelHeaderRow";
		this.labelHeaderRow.Size = new Size(50, 15);
		this.labelHeaderRow.TabIndex = 1;
		this.labelHeaderRow.Text = "";
		// 
		// textBoxFormatLastKnownStatus
		// 
		this.textBoxFormatLastKnownStatus.Location = new Point(60, 100);
		this.textBoxFormatLastKnownStatus.Name = "textBoxFormatLastKnownStatus";
		this.textBoxFormatLastKnownStatus.Size = new Size(222, 20);
		this.textBoxFormatLastKnownStatus.TabIndex = 7;
		this.textBoxFormatLastKnownStatus.TextChanged += new EventHandler(this.textBoxFormatLastKnownStatus_TextChanged);
		// 
		// labelFormatCurrentlyIdle
		// 
		this.labelFormatCurrentlyIdle.AutoSize = true;
		this.labelFormatCurrentlyIdle.Location = new Point(8, 181);
		this.labelFormatCurrentlyIdle.Name = "labelFormatCurrentlyIdle";
		this.labelFormatCurrentlyIdle.Size = new Size(50, 15);
		this.labelFormatCurrentlyIdle.TabIndex = 2;
		this.labelFormatCurrentlyIdle.Text = "";
		// 
		// labelFormatLastKnownStatus
		// 
		this.labelFormatLastKnownStatus.AutoSize = true;
		this.labelFormatLastKnownStatus.Location = new Point(18, 103);
		this.labelFormatLastKnownStatus.Name = "labelFormatLastKnownStatus";
		this.labelFormatLastKnownStatus.Size = new Size(39, 15);
		this.labelFormatLastKnownStatus.TabIndex = 6;
		this.labelFormatLastKnownStatus.Text = "";
		// 
		// textBoxSilentTime
		// 
		this.textBoxSilentTime.Location = new Point(60, 126);
		this.textBoxSilentTime.Name = "textBoxSilentTime";
		this.textBoxSilentTime.Size = new Size(222, 20);
		this.textBoxSilentTime.TabIndex = 3;
		this.textBoxSilentTime.TextChanged += new EventHandler(this.textBoxSilentTime_TextChanged);
		// 
		// textBoxFormatCurrentlyIdle
		// 
		this.textBoxFormatCurrentlyIdle.Location = new Point(60, 178);
		this.textBoxFormatCurrentlyIdle.Name = "textBoxFormatCurrentlyIdle";
		this.textBoxFormatCurrentlyIdle.Size = new Size(222, 20);
		this.textBoxFormatCurrentlyIdle.TabIndex = 5;
		this.textBoxFormatCurrentlyIdle.TextChanged += new EventHandler(this.textBoxFormatCurrentlyIdle_TextChanged);
		// 
		// textBoxHeaderRow
		// 
		this.textBoxHeaderRow.Location = new Point(60, 152);
		this.textBoxHeaderRow.Name = "textBoxHeaderRow";
		this.textBoxHeaderRow.Size = new Size(222, 20);
		this.textBoxHeaderRow.TabIndex = 4;
		this.textBoxHeaderRow.TextChanged += new EventHandler(this.textBoxHeaderRow_TextChanged);
		// 
		// previewGroupBox2
		// 
		this.previewGroupBox2.Controls.Add(this.previewPanel2);
		this.previewGroupBox2.Location = new Point(332, 298);
		this.previewGroupBox2.Name = "previewGroupBox2";
		this.previewGroupBox2.Size = new Size(275, 139);
		this.previewGroupBox2.TabIndex = 37;
		this.previewGroupBox2.TabStop = false;
		this.previewGroupBox2.Text = "";
		this.previewGroupBox2.Visible = false;
		// 
		// previewPanel2
		// 
		this.previewPanel2.BorderStyle = BorderStyle.FixedSingle;
		this.previewPanel2.Controls.Add(this.previewTitleLabel2);
		this.previewPanel2.Location = new Point(46, 25);
		this.previewPanel2.Name = "previewPanel2";
		this.previewPanel2.Size = new Size(185, 85);
		this.previewPanel2.TabIndex = 34;
		// 
		// previewTitleLabel2
		// 
		this.previewTitleLabel2.AutoSize = true;
		this.previewTitleLabel2.Font = new Font(FontFamily.GenericSansSerif, 20.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.previewTitleLabel2.Location = new Point(26, 26);
		this.previewTitleLabel2.Name = "previewTitleLabel2";
		this.previewTitleLabel2.Size = new Size(157, 39);
		this.previewTitleLabel2.TabIndex = 0;
		this.previewTitleLabel2.Text = "";
		// 
		// previewGroupBox1
		// 
		this.previewGroupBox1.Controls.Add(this.previewPanel1);
		this.previewGroupBox1.Location = new Point(26, 298);
		this.previewGroupBox1.Name = "previewGroupBox1";
		this.previewGroupBox1.Size = new Size(275, 139);
		this.previewGroupBox1.TabIndex = 36;
		this.previewGroupBox1.TabStop = false;
		this.previewGroupBox1.Text = "";
		this.previewGroupBox1.Visible = false;
		// 
		// previewPanel1
		// 
		this.previewPanel1.BorderStyle = BorderStyle.FixedSingle;
		this.previewPanel1.Controls.Add(this.previewSubtitleLabel1);
		this.previewPanel1.Controls.Add(this.previewTitleLabel1);
		this.previewPanel1.Location = new Point(46, 25);
		this.previewPanel1.Name = "previewPanel1";
		this.previewPanel1.Size = new Size(185, 85);
		this.previewPanel1.TabIndex = 34;
		// 
		// previewSubtitleLabel1
		// 
		this.previewSubtitleLabel1.AutoSize = true;
		this.previewSubtitleLabel1.Location = new Point(21, 53);
		this.previewSubtitleLabel1.Name = "previewSubtitleLabel1";
		this.previewSubtitleLabel1.Size = new Size(163, 15);
		this.previewSubtitleLabel1.TabIndex = 1;
		this.previewSubtitleLabel1.Text = "";
		// 
		// previewTitleLabel1
		// 
		this.previewTitleLabel1.AutoSize = true;
		this.previewTitleLabel1.Font = new Font(FontFamily.GenericSansSerif, 20.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.previewTitleLabel1.Location = new Point(28, 12);
		this.previewTitleLabel1.Name = "previewTitleLabel1";
		this.previewTitleLabel1.Size = new Size(157, 39);
		this.previewTitleLabel1.TabIndex = 0;
		this.previewTitleLabel1.Text = "";
		// 
		// perUnitDataGridPanel
		// 
		this.perUnitDataGridPanel.ContentsPanel.Controls.Add(this.perUnitSampleLabel1);
		this.perUnitDataGridPanel.ContentsPanel.Controls.Add(this.perUnitSampleLabel2);
		this.perUnitDataGridPanel.ContentsPanel.Controls.Add(this.perUnitSampleNumberLabel);
		this.perUnitDataGridPanel.ContentsPanel.Controls.Add(this.perUnitSampleLabel3);
		this.perUnitDataGridPanel.ContentsPanel.Controls.Add(this.perUnitSampleWatermarkLabel);
		this.perUnitDataGridPanel.ContentsPanel.Dock = DockStyle.Fill;
		this.perUnitDataGridPanel.ContentsPanel.Enabled = true;
		this.perUnitDataGridPanel.ContentsPanel.Location = new Point(0, 28);
		this.perUnitDataGridPanel.ContentsPanel.Name = "ContentsPanel";
		this.perUnitDataGridPanel.ContentsPanel.Size = new Size(604, 120);
		this.perUnitDataGridPanel.ContentsPanel.TabIndex = 3;
		this.perUnitDataGridPanel.ContentsPanel.Visible = true;
		this.perUnitDataGridPanel.Location = new Point(432, 9);
		this.perUnitDataGridPanel.Name = "perUnitDataGridPanel";
		this.perUnitDataGridPanel.Size = new Size(604, 148);
		this.perUnitDataGridPanel.TabIndex = 21;
		this.perUnitDataGridPanel.Title = "";
		// 
		// perUnitSampleLabel1
		// 
		this.perUnitSampleLabel1.AutoSize = true;
		this.perUnitSampleLabel1.Location = new Point(99, 60);
		this.perUnitSampleLabel1.Name = "perUnitSampleLabel1";
		this.perUnitSampleLabel1.Size = new Size(122, 15);
		this.perUnitSampleLabel1.TabIndex = 3;
		this.perUnitSampleLabel1.Text = "";
		// 
		// perUnitSampleLabel2
		// 
		this.perUnitSampleLabel2.AutoSize = true;
		this.perUnitSampleLabel2.Location = new Point(99, 31);
		this.perUnitSampleLabel2.Name = "perUnitSampleLabel2";
		this.perUnitSampleLabel2.Size = new Size(99, 15);
		this.perUnitSampleLabel2.TabIndex = 2;
		this.perUnitSampleLabel2.Text = "";
		// 
		// perUnitSampleNumberLabel
		// 
		this.perUnitSampleNumberLabel.AutoSize = true;
		this.perUnitSampleNumberLabel.Font = new Font(FontFamily.GenericSansSerif, 20.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.perUnitSampleNumberLabel.Location = new Point(11, 18);
		this.perUnitSampleNumberLabel.Name = "perUnitSampleNumberLabel";
		this.perUnitSampleNumberLabel.Size = new Size(55, 39);
		this.perUnitSampleNumberLabel.TabIndex = 0;
		this.perUnitSampleNumberLabel.Text = "";
		// 
		// perUnitSampleLabel3
		// 
		this.perUnitSampleLabel3.AutoSize = true;
		this.perUnitSampleLabel3.Location = new Point(77, 3);
		this.perUnitSampleLabel3.Name = "perUnitSampleLabel3";
		this.perUnitSampleLabel3.Size = new Size(141, 15);
		this.perUnitSampleLabel3.TabIndex = 1;
		this.perUnitSampleLabel3.Text = "";
		// 
		// perUnitSampleWatermarkLabel
		// 
		this.perUnitSampleWatermarkLabel.AutoSize = true;
		this.perUnitSampleWatermarkLabel.Font = new Font(FontFamily.GenericSansSerif, 21.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.perUnitSampleWatermarkLabel.ForeColor = Color.Silver;
		this.perUnitSampleWatermarkLabel.Location = new Point(138, 19);
		this.perUnitSampleWatermarkLabel.Name = "perUnitSampleWatermarkLabel";
		this.perUnitSampleWatermarkLabel.Size = new Size(164, 42);
		this.perUnitSampleWatermarkLabel.TabIndex = 4;
		this.perUnitSampleWatermarkLabel.Text = "";
		// 
		// labelVehicleStatusDisplayMode
		// 
		this.labelVehicleStatusDisplayMode.AutoSize = true;
		this.labelVehicleStatusDisplayMode.Location = new Point(3, 9);
		this.labelVehicleStatusDisplayMode.Name = "labelVehicleStatusDisplayMode";
		this.labelVehicleStatusDisplayMode.Size = new Size(73, 15);
		this.labelVehicleStatusDisplayMode.TabIndex = 33;
		this.labelVehicleStatusDisplayMode.Text = "";
		// 
		// vehicleStatusDisplayModeComboBox
		// 
		this.vehicleStatusDisplayModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.vehicleStatusDisplayModeComboBox.FormattingEnabled = true;
		this.vehicleStatusDisplayModeComboBox.Items.AddRange(new object[] { "", "", "" });
		this.vehicleStatusDisplayModeComboBox.Location = new Point(82, 6);
		this.vehicleStatusDisplayModeComboBox.Name = "vehicleStatusDisplayModeComboBox";
		this.vehicleStatusDisplayModeComboBox.Size = new Size(203, 21);
		this.vehicleStatusDisplayModeComboBox.TabIndex = 32;
		this.vehicleStatusDisplayModeComboBox.SelectedIndexChanged += new EventHandler(this.vehicleStatusDisplayModeComboBox_SelectedIndexChanged);
		// 
		// vehicleStatusPanel
		// 
		this.vehicleStatusPanel.AutoSize = true;
		this.vehicleStatusPanel.Location = new Point(3, 33);
		this.vehicleStatusPanel.Name = "vehicleStatusPanel";
		this.vehicleStatusPanel.Size = new Size(88, 15);
		this.vehicleStatusPanel.TabIndex = 34;
		this.vehicleStatusPanel.Text = "vehicleStatusPanel";
		this.vehicleStatusPanel.Visible = false;
		// 
		// informationWindowColorPanel
		// 
		this.informationWindowColorPanel.Controls.Add(this.informationWindowColorSectionBox);
		this.informationWindowColorPanel.Controls.Add(this.textBoxWindowTitle);
		this.informationWindowColorPanel.Controls.Add(this.labelWindowTitle);
		this.informationWindowColorPanel.Location = new Point(1424, 458);
		this.informationWindowColorPanel.Name = "informationWindowColorPanel";
		this.informationWindowColorPanel.Size = new Size(610, 455);
		this.informationWindowColorPanel.TabIndex = 8;
		this.informationWindowColorPanel.Visible = false;
		// 
		// informationWindowColorSectionBox
		// 
		this.informationWindowColorSectionBox.ContentsPanel.Controls.Add(this.labelTextMessagesBackColor);
		this.informationWindowColorSectionBox.ContentsPanel.Controls.Add(this.informationWindowTextMessagesBackColorChooser);
		this.informationWindowColorSectionBox.ContentsPanel.Controls.Add(this.labelTitleMessagesBackColor);
		this.informationWindowColorSectionBox.ContentsPanel.Controls.Add(this.informationWindowTitleMessagesBackColorChooser);
		this.informationWindowColorSectionBox.ContentsPanel.Dock = DockStyle.Fill;
		this.informationWindowColorSectionBox.ContentsPanel.Enabled = true;
		this.informationWindowColorSectionBox.ContentsPanel.Location = new Point(0, 28);
		this.informationWindowColorSectionBox.ContentsPanel.Name = "ContentsPanel";
		this.informationWindowColorSectionBox.ContentsPanel.Size = new Size(600, 120);
		this.informationWindowColorSectionBox.ContentsPanel.TabIndex = 3;
		this.informationWindowColorSectionBox.ContentsPanel.Visible = true;
		this.informationWindowColorSectionBox.Location = new Point(3, 61);
		this.informationWindowColorSectionBox.Name = "informationWindowColorSectionBox";
		this.informationWindowColorSectionBox.Size = new Size(600, 148);
		this.informationWindowColorSectionBox.TabIndex = 36;
		this.informationWindowColorSectionBox.Title = "";
		// 
		// labelTextMessagesBackColor
		// 
		this.labelTextMessagesBackColor.AutoSize = true;
		this.labelTextMessagesBackColor.Location = new Point(3, 10);
		this.labelTextMessagesBackColor.Name = "labelTextMessagesBackColor";
		this.labelTextMessagesBackColor.Size = new Size(61, 15);
		this.labelTextMessagesBackColor.TabIndex = 34;
		this.labelTextMessagesBackColor.Text = "";
		// 
		// informationWindowTextMessagesBackColorChooser
		// 
		this.informationWindowTextMessagesBackColorChooser.DrawMode = DrawMode.OwnerDrawFixed;
		this.informationWindowTextMessagesBackColorChooser.DropDownStyle = ComboBoxStyle.DropDownList;
		this.informationWindowTextMessagesBackColorChooser.FormattingEnabled = true;
		this.informationWindowTextMessagesBackColorChooser.Location = new Point(109, 7);
		this.informationWindowTextMessagesBackColorChooser.Name = "informationWindowTextMessagesBackColorChooser";
		this.informationWindowTextMessagesBackColorChooser.Size = new Size(228, 21);
		this.informationWindowTextMessagesBackColorChooser.TabIndex = 35;
		this.informationWindowTextMessagesBackColorChooser.SelectedIndexChanged += new EventHandler(this.informationWindowTextMessagesBackColorChooser_SelectedIndexChanged);
		// 
		// labelTitleMessagesBackColor
		// 
		this.labelTitleMessagesBackColor.AutoSize = true;
		this.labelTitleMessagesBackColor.Location = new Point(3, 42);
		this.labelTitleMessagesBackColor.Name = "labelTitleMessagesBackColor";
		this.labelTitleMessagesBackColor.Size = new Size(103, 15);
		this.labelTitleMessagesBackColor.TabIndex = 32;
		this.labelTitleMessagesBackColor.Text = "";
		// 
		// informationWindowTitleMessagesBackColorChooser
		// 
		this.informationWindowTitleMessagesBackColorChooser.DrawMode = DrawMode.OwnerDrawFixed;
		this.informationWindowTitleMessagesBackColorChooser.DropDownStyle = ComboBoxStyle.DropDownList;
		this.informationWindowTitleMessagesBackColorChooser.FormattingEnabled = true;
		this.informationWindowTitleMessagesBackColorChooser.Location = new Point(109, 39);
		this.informationWindowTitleMessagesBackColorChooser.Name = "informationWindowTitleMessagesBackColorChooser";
		this.informationWindowTitleMessagesBackColorChooser.Size = new Size(228, 21);
		this.informationWindowTitleMessagesBackColorChooser.TabIndex = 33;
		this.informationWindowTitleMessagesBackColorChooser.SelectedIndexChanged += new EventHandler(this.informationWindowTitleMessagesBackColorChooser_SelectedIndexChanged);
		// 
		// textBoxWindowTitle
		// 
		this.textBoxWindowTitle.Location = new Point(113, 17);
		this.textBoxWindowTitle.Name = "textBoxWindowTitle";
		this.textBoxWindowTitle.Size = new Size(228, 20);
		this.textBoxWindowTitle.TabIndex = 1;
		this.textBoxWindowTitle.TextChanged += new EventHandler(this.textBoxWindowTitle_TextChanged);
		// 
		// labelWindowTitle
		// 
		this.labelWindowTitle.AutoSize = true;
		this.labelWindowTitle.Location = new Point(10, 20);
		this.labelWindowTitle.Name = "labelWindowTitle";
		this.labelWindowTitle.Size = new Size(70, 15);
		this.labelWindowTitle.TabIndex = 0;
		this.labelWindowTitle.Text = "";
		// 
		// AppearancePreferencesDialog
		// 
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(784, 541);
		this.Controls.Add(this.informationWindowColorPanel);
		this.Controls.Add(this.timecardManagerPanel);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.Name = "AppearancePreferencesDialog";
		this.OkButtonClick += new EventHandler(this.vehicleStatusPreferencesDialog_OkButtonClick);
		this.CancelButtonClick += new EventHandler(this.vehicleStatusPreferencesDialog_CancelButtonClick);
		this.Load += new EventHandler(this.vehicleStatusPreferencesDialog_Load);
		this.Controls.SetChildIndex(this.timecardManagerPanel, 0);
		this.Controls.SetChildIndex(this.informationWindowColorPanel, 0);
		this.timecardManagerPanel.ResumeLayout(false);
		this.timecardManagerPanel.PerformLayout();
		this.vehicleStatusWebpagePanel.ContentsPanel.ResumeLayout(false);
		this.vehicleStatusWebpagePanel.ContentsPanel.PerformLayout();
		this.vehicleStatusWebpagePanel.ResumeLayout(false);
		this.vehicleStatusTextBoxPanel.ContentsPanel.ResumeLayout(false);
		this.vehicleStatusTextBoxPanel.ContentsPanel.PerformLayout();
		this.vehicleStatusTextBoxPanel.ResumeLayout(false);
		this.sampleTableLayoutPanel.ResumeLayout(false);
		this.sampleTableLayoutPanel.PerformLayout();
		this.previewGroupBox2.ResumeLayout(false);
		this.previewPanel2.ResumeLayout(false);
		this.previewPanel2.PerformLayout();
		this.previewGroupBox1.ResumeLayout(false);
		this.previewPanel1.ResumeLayout(false);
		this.previewPanel1.PerformLayout();
		this.perUnitDataGridPanel.ContentsPanel.ResumeLayout(false);
		this.perUnitDataGridPanel.ContentsPanel.PerformLayout();
		this.perUnitDataGridPanel.ResumeLayout(false);
		this.informationWindowColorPanel.ResumeLayout(false);
		this.informationWindowColorPanel.PerformLayout();
		this.informationWindowColorSectionBox.ContentsPanel.ResumeLayout(false);
		this.informationWindowColorSectionBox.ContentsPanel.PerformLayout();
		this.informationWindowColorSectionBox.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion
	#region E V E N T   H A N D L E R S

	private void vehicleStatusPreferencesDialog_Load(object sender, EventArgs e)
	{
		this.UpdateControls();
		// This must follow UpdateControls. Filling the controls fires the change handlers, which
		// would otherwise mark the dialog dirty before the user edits anything.
		this.HasUnsavedChanges	= false;
	}

	private void vehicleStatusPreferencesDialog_CancelButtonClick(object sender, EventArgs e)
	{
		// Closes without touching Configuration, so edits shown in the controls are discarded.
		this.DialogResult	= DialogResult.Cancel;
		this.Close();
	}
	/// <summary>
	/// Without edits nothing is written, and the dialog still closes with DialogResult.OK. When
	/// IsInputValid fails, the early return keeps the dialog open.
	/// </summary>
	private void vehicleStatusPreferencesDialog_OkButtonClick(object sender, EventArgs e)
	{
		if( this.HasUnsavedChanges )
		{
			if( !this.IsInputValid() )
				return;

			this.UpdateConfigurationFromControlValues();
		}

		this.DialogResult	= DialogResult.OK;
		this.Close();
	}

	private void vehicleStatusDisplayModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Switches the visible mode box right away, before OK, so the settings for the chosen mode
		// appear.
		this.ShowProperControlsDependingOnVehicleStatusDisplayMode();
		this.HasUnsavedChanges = true;
	}

	private void textBoxWindowTitle_TextChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}

	private void informationWindowTitleMessagesBackColorChooser_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}
	private void informationWindowTextMessagesBackColorChooser_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}
	private void textBoxSilentTime_TextChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}

	private void textBoxHeaderRow_TextChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}
	private void textBoxFormatCurrentlyIdle_TextChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}
	private void textBoxFormatLastKnownStatus_TextChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}
	private void textBoxStatusFormat_TextChanged(object sender, EventArgs e)
	{
		this.HasUnsavedChanges = true;
	}

	#endregion
}
