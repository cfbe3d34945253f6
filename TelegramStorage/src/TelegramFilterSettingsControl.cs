/*
 * A preferences page that copies a CacheConfiguration into WinForms controls and writes edited
 * values back to it. LoadSettings fills the controls, and SaveSettings writes them back. Edits are
 * tracked by two dirty flags: one for the general group and one for the export group. SaveSettings
 * stops the monitor, saves only the flagged groups, then restarts it. Controls are enabled in a
 * chain: choosing a database enables the notify and auto-reload boxes, and those in turn enable
 * the controls that depend on them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BosMon.Data;
using BosMon.DBManagement;
using BosMon.Gui;
using TelegramFilter;
using TelegramFilter.Gui;

internal sealed class TelegramFilterSettingsControl : UserControl, IPreferencesUserControl
{

	//*******************************************************************
	// Construction
	//*******************************************************************

	public TelegramFilterSettingsControl( TelegramMonitor monitor ) {
		if( monitor == null )
			throw new ArgumentNullException();

		mMonitor = monitor;
		// The settings object is held for the control's lifetime, and every Load and Save method
		// reads or writes it directly.
		mPluginSettings = mMonitor.GetSettings();
		// The filter plugin, found through the host by its ID, supplies the database list and the
		// database dialog.
		m_tgram_filter_plugin = mMonitor.GetPlugin().PluginHost.GetPlugin( TelegramStoragePlugin.FilterPluginID ) as TelegramFilterPlugin;
		InitializeComponent();
	}


	//*******************************************************************
	// Data
	//*******************************************************************

	private TelegramMonitor mMonitor;
	private CacheConfiguration mPluginSettings;
	private TelegramFilterPlugin m_tgram_filter_plugin;
	/// <summary>
	/// Set by most General-tab handlers. When true at save time, SaveGeneralSettings runs.
	/// </summary>
	private bool mSettingsChanged;
	/// <summary>
	/// Set by the export path, logging and block-list handlers, and by valid size entries on leave.
	/// When true at save time, SaveExportSettings runs.
	/// </summary>
	private bool mExportSettingsChanged;

	private IContainer components;
	private GroupBox grpLogging;
	private Button btnEditBlockList;
	private CheckBox chkLogging;
	private Label lblPageSizeUnit;
	private Label lblBatchSizeUnit;
	private TextBox txtPageSize;
	private TextBox txtBatchSize;
	private RadioButton radLoadHours;
	private RadioButton radLoadLines;
	private RadioButton radLoadAll;
	private CheckBox chkAutoReload;
	private GroupBox grpExport;
	private TextBox txtExportPath;
	private Label lblExportPath;
	private Button btnBrowseExportPath;
	private TabControl tabControl;
	private TabPage tabGeneral;
	private TabPage tabExport;
	private Button btnConfigureDatabases;
	private Label lblDatabase;
	private ComboBox cbDatabases;
	private Button btnEditAllowList;
	private CheckBox chkNotify;
	private CheckBox chkFilterSources;
	private CheckedListBox lstSources;
	private System.Windows.Forms.Timer timer;
	private Label lblBlockListInfo;
	private Label lblAllowListInfo;


	//*******************************************************************
	// Implementation
	//*******************************************************************

	private void UpdateDatabasesList() {
		IBosMonDBConfiguration[] dbs = m_tgram_filter_plugin.PluginHost.GetDatabases();
		cbDatabases.BeginUpdate();
		// Index 0 is the "<disabled>" entry, and database i sits at i+1. Example: a stored value
		// of 7 with ids [3,7] selects index 2, while a negative value keeps index 0.
		int selection_idx = 0;
		try {
			cbDatabases.Items.Clear();
			cbDatabases.Items.Add( "<disabled>" );
			for( int i = 0; i < dbs.Length; i++ ) {
				if( mPluginSettings.GetMaxItems() >= 0 && dbs[i].Id == mPluginSettings.GetMaxItems() ) {
					selection_idx = i + 1;
				}
				cbDatabases.Items.Add( dbs[i] );
			}
		}
		finally {
			cbDatabases.EndUpdate();
		}
		// After Clear, SelectedIndex is -1, so this assignment always raises SelectedIndexChanged.
		// OnDatabaseChanged then refreshes the dependent controls and sets mSettingsChanged.
		cbDatabases.SelectedIndex = selection_idx;
	}

	private void UpdateDatabasesUi( bool activeDatabase ) {
		chkAutoReload.Enabled = activeDatabase;
		chkNotify.Enabled = activeDatabase;
		if( activeDatabase ) {
			// A child group is re-enabled only if its own checkbox is on, so the controls keep
			// matching the checkbox states.
			if( chkNotify.Checked )
				UpdateNotifyUi( true );
			if( chkAutoReload.Checked )
				UpdateLoadModeUi( true );
		}
		else {
			UpdateNotifyUi( false );
			UpdateLoadModeUi( false );
		}
	}

	private void UpdateNotifyUi( bool enableCtrl ) {
		btnEditAllowList.Enabled = enableCtrl;
		chkFilterSources.Enabled = enableCtrl;
		// When disabling, the list is off. When enabling, it follows the filter-sources checkbox.
		lstSources.Enabled = enableCtrl ? chkFilterSources.Checked : enableCtrl;
	}

	private void UpdateLoadModeUi( bool enableCtrl ) {
		lblPageSizeUnit.Enabled = enableCtrl;
		lblBatchSizeUnit.Enabled = enableCtrl;
		txtPageSize.Enabled = enableCtrl;
		txtBatchSize.Enabled = enableCtrl;
		radLoadHours.Enabled = enableCtrl;
		radLoadLines.Enabled = enableCtrl;
		radLoadAll.Enabled = enableCtrl;
	}

	private void UpdateLoggingUi( bool enableCtrl ) {
		btnEditBlockList.Enabled = enableCtrl;
	}

	private void SaveDatabaseSettings() {
		// Index 0 ("<disabled>"), no selection, or an item that is not a database configuration
		// all store -1. This is the same negative value that UpdateDatabasesList maps back to the
		// "<disabled>" entry.
		if( cbDatabases.SelectedIndex > 0 ) {
			IBosMonDBConfiguration db = cbDatabases.SelectedItem as IBosMonDBConfiguration;
			if( db != null ) {
				mPluginSettings.SetMaxItems( db.Id );
				return;
			}
		}
		mPluginSettings.SetMaxItems( -1 );
	}

	private void LoadLoadMode() {
		switch( mPluginSettings.GetLoadMode() ) {
			case CacheConfiguration.LOAD_MODES.ALL:
				radLoadAll.Checked = true;
				break;
			case CacheConfiguration.LOAD_MODES.HOURS:
				radLoadHours.Checked = true;
				break;
			case CacheConfiguration.LOAD_MODES.LINES:
				radLoadLines.Checked = true;
				break;
		}
	}

	private void SaveLoadMode() {
		// The first checked radio wins. A mode is written only when it differs from the stored
		// one, and nothing is written if no radio is checked.
		if( radLoadAll.Checked && mPluginSettings.GetLoadMode() != CacheConfiguration.LOAD_MODES.ALL ) {
			mPluginSettings.SetLoadMode( CacheConfiguration.LOAD_MODES.ALL );
			return;
		}
		if( radLoadHours.Checked && mPluginSettings.GetLoadMode() != CacheConfiguration.LOAD_MODES.HOURS ) {
			mPluginSettings.SetLoadMode( CacheConfiguration.LOAD_MODES.HOURS );
			return;
		}
		if( radLoadLines.Checked && mPluginSettings.GetLoadMode() != CacheConfiguration.LOAD_MODES.LINES ) {
			mPluginSettings.SetLoadMode( CacheConfiguration.LOAD_MODES.LINES );
		}
	}

	private void LoadGeneralSettings() {
		chkNotify.Checked = mPluginSettings.GetNotifyEnabled();
		chkAutoReload.Checked = mPluginSettings.GetAutoReload();
		chkFilterSources.Checked = mPluginSettings.GetFilterSources();

		lstSources.BeginUpdate();
		try {
			lstSources.Items.Clear();
			foreach( ITelegramSource source in mMonitor.GetEventProcessor().Sources ) {
				SourceListItem item = new SourceListItem( source.SourceDescription );
				item.Tag = source;
				int idx = lstSources.Items.Add( item );
				// Every source whose Id appears in the stored list is checked. Duplicate ids check
				// the same item again, which does no harm.
				int[] ids = mPluginSettings.GetIds();
				for( int i = 0; i < ids.Length; i++ ) {
					if( ids[i] == source.Id )
						lstSources.SetItemChecked( idx, true );
				}
			}
		}
		finally {
			lstSources.EndUpdate();
		}

		txtBatchSize.Text = mPluginSettings.GetBatchSize().ToString();
		txtPageSize.Text = mPluginSettings.GetPageSize().ToString();
		UpdateDatabasesList();
		LoadLoadMode();
	}

	private void SaveGeneralSettings() {
		// Convert.ToInt32 throws FormatException on non-numeric text and OverflowException on
		// values out of range. Negative values are rejected here, but zero is accepted.
		// SaveSettings catches all of these. Because a bad batch size throws before anything is
		// written, nothing is saved; a bad page size leaves the batch size already written.
		int value = Convert.ToInt32( txtBatchSize.Text );
		if( value < 0 )
			throw new FormatException();
		mPluginSettings.SetBatchSize( value );

		value = Convert.ToInt32( txtPageSize.Text );
		if( value < 0 )
			throw new FormatException();
		mPluginSettings.SetPageSize( value );

		mPluginSettings.SetNotifyEnabled( chkNotify.Checked );
		mPluginSettings.SetAutoReload( chkAutoReload.Checked );

		// The array is sized to the checked count, and each SourceListItem's Tag holds the
		// ITelegramSource it was built from during loading.
		int[] ids = new int[lstSources.CheckedItems.Count];
		int n = 0;
		foreach( object item in lstSources.CheckedItems ) {
			ITelegramSource source = (ITelegramSource)( (SourceListItem)item ).Tag;
			ids[n++] = source.Id;
		}
		mPluginSettings.SetFilterSources( chkFilterSources.Checked );
		mPluginSettings.SetIds( ids );

		SaveDatabaseSettings();
		SaveLoadMode();
	}

	private void LoadExportSettings() {
		txtExportPath.Text = mPluginSettings.GetExportPath();
		chkLogging.Checked = mPluginSettings.GetLoggingEnabled();
	}

	private void SaveExportSettings() {
		mPluginSettings.SetExportPath( txtExportPath.Text );
		mPluginSettings.SetLoggingEnabled( chkLogging.Checked );
	}


	//*******************************************************************
	// Event-handling
	//*******************************************************************

	private void OnLoggingCheckChanged( object sender, EventArgs e ) {
		try {
			UpdateLoggingUi( chkLogging.Checked );
			mExportSettingsChanged = true;
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void OnBatchSizeLeave( object sender, EventArgs e ) {
		try {
			int value;
			// Only positive integers pass. Anything else brings back the stored value and returns
			// focus, so the field cannot be left holding invalid text.
			if( int.TryParse( txtBatchSize.Text, out value ) && value > 0 ) {
				// The batch size itself is saved with the general group, which OnBatchSizeChanged
				// flags.
				mExportSettingsChanged = true;
			}
			else {
				BosMonMessageBox.Show( StringTable.Get( 1490387839 ) );
				txtBatchSize.Text = mPluginSettings.GetBatchSize().ToString();
				txtBatchSize.Focus();
				txtBatchSize.SelectAll();
			}
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void OnPageSizeLeave( object sender, EventArgs e ) {
		try {
			int value;
			if( int.TryParse( txtPageSize.Text, out value ) && value > 0 ) {
				mExportSettingsChanged = true;
			}
			else {
				BosMonMessageBox.Show( StringTable.Get( 1490387839 ) );
				txtPageSize.Text = mPluginSettings.GetPageSize().ToString();
				txtPageSize.Focus();
				txtPageSize.SelectAll();
			}
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void cmdBrowseExportPath_Click( object sender, EventArgs e ) {
		try {
			using( OpenFileDialog dlg = new OpenFileDialog() ) {
				dlg.Title = StringTable.Get( 1490387075 );
				// Turning off the existence check lets the user name a file that does not exist
				// yet.
				dlg.CheckFileExists = false;
				dlg.Filter = StringTable.Get( 1490387106 );
				if( dlg.ShowDialog() == DialogResult.OK ) {
					// Setting the text also raises OnExportPathChanged, which flags the export
					// group.
					txtExportPath.Text = dlg.FileName;
					txtExportPath.Focus();
					mSettingsChanged = true;
				}
			}
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void cmdEditBlockList_Click( object sender, EventArgs e ) {
		try {
			// The dialog gets the stored block list. OK only sets the dirty flag; this method
			// writes nothing to the list.
			using( EditFilterListDlg dlg = new EditFilterListDlg( mPluginSettings.GetBlockList() ) ) {
				if( dlg.ShowDialog() == DialogResult.OK ) {
					mExportSettingsChanged = true;
				}
			}
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void cmdEditAllowList_Click( object sender, EventArgs e ) {
		try {
			using( EditFilterListDlg dlg = new EditFilterListDlg( mPluginSettings.GetAllowList() ) ) {
				if( dlg.ShowDialog() == DialogResult.OK ) {
					mSettingsChanged = true;
				}
			}
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void OnLoadHoursChanged( object sender, EventArgs e ) {
		mSettingsChanged = true;
	}

	private void OnLoadLinesChanged( object sender, EventArgs e ) {
		mSettingsChanged = true;
	}

	private void OnLoadAllChanged( object sender, EventArgs e ) {
		mSettingsChanged = true;
	}

	private void OnBatchSizeChanged( object sender, EventArgs e ) {
		mSettingsChanged = true;
	}

	private void OnPageSizeChanged( object sender, EventArgs e ) {
		mSettingsChanged = true;
	}

	private void OnSourceItemCheck( object sender, ItemCheckEventArgs e ) {
		mSettingsChanged = true;
	}

	private void OnExportPathChanged( object sender, EventArgs e ) {
		mExportSettingsChanged = true;
	}

	private void OnFilterSourcesCheckChanged( object sender, EventArgs e ) {
		mSettingsChanged = true;
		// Enables the list directly rather than through UpdateNotifyUi.
		lstSources.Enabled = chkFilterSources.Checked;
	}

	private void cmdConfigureDatabases_Click( object sender, EventArgs e ) {
		try {
			m_tgram_filter_plugin.PluginHost.ShowEditDatabasesDialog();
			// The list is rebuilt from the stored database value, not from the current unsaved
			// combo selection.
			UpdateDatabasesList();
			mSettingsChanged = true;
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void OnDatabaseChanged( object sender, EventArgs e ) {
		try {
			// Index 0 is the "<disabled>" entry, so choosing it disables the notify and
			// auto-reload groups.
			if( cbDatabases.SelectedIndex == 0 ) {
				UpdateDatabasesUi( false );
			}
			else {
				UpdateDatabasesUi( true );
			}
			mSettingsChanged = true;
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void OnNotifyCheckChanged( object sender, EventArgs e ) {
		try {
			// Writes to the settings object immediately, before SaveSettings runs.
			mPluginSettings.SetNotifyEnabled( chkNotify.Checked );
			UpdateNotifyUi( chkNotify.Checked );
			mSettingsChanged = true;
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}

	private void OnAutoReloadCheckChanged( object sender, EventArgs e ) {
		try {
			// Also writes immediately. UpdateLoadModeUi then enables the size and load-mode
			// controls to match the checkbox.
			mPluginSettings.SetAutoReload( chkAutoReload.Checked );
			UpdateLoadModeUi( chkAutoReload.Checked );
			mSettingsChanged = true;
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
		}
	}


	//*******************************************************************
	// IPreferencesUserControl implementation
	//*******************************************************************

	public void LoadSettings() {
		// Filling the controls fires their change handlers, which set the dirty flags.
		LoadGeneralSettings();
		LoadExportSettings();

		// Clearing the flag here stops the loading itself from counting as an edit for the general
		// group.
		mSettingsChanged = false;
	}

	public bool SaveSettings() {
		bool stopped = false;
		try {
			// Stops monitoring before any settings are written and restarts afterwards, so
			// settings are never changed while monitoring runs. If a save step throws, the catch
			// below restarts monitoring and both flags stay set.
			if( mSettingsChanged || mExportSettingsChanged ) {
				mMonitor.StopMonitoring();
				stopped = true;
				if( mSettingsChanged ) {
					SaveGeneralSettings();
				}
				if( mExportSettingsChanged ) {
					SaveExportSettings();
				}
				// Cleared before the restart, so if StartMonitoring throws, the catch does not
				// start monitoring a second time. The flags are cleared only after the restart
				// succeeds.
				stopped = false;
				mMonitor.StartMonitoring( false );
				mExportSettingsChanged = false;
				mSettingsChanged = false;
			}
		}
		catch( Exception ex ) {
			BosMonErrorBox.Show( ex );
			if( stopped ) {
				mMonitor.StartMonitoring( false );
			}
			return false;
		}
		// Returns true only when no error occurred, so the caller sees a failed save.
		return true;
	}

	public void Cancel() {
	}


	//*******************************************************************
	// Designer
	//*******************************************************************

	protected override void Dispose( bool disposing ) {
		// The components container owns the timer created in InitializeComponent.
		if( disposing && components != null ) {
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Several controls start disabled and are enabled only through the Update*Ui methods. The
	/// three load-mode radios share tabGeneral as their parent, so WinForms lets only one of them
	/// be checked at a time.
	/// </summary>
	private void InitializeComponent() {
		components = new Container();
		grpLogging = new GroupBox();
		lblBlockListInfo = new Label();
		btnEditBlockList = new Button();
		chkLogging = new CheckBox();
		lblPageSizeUnit = new Label();
		lblBatchSizeUnit = new Label();
		txtPageSize = new TextBox();
		txtBatchSize = new TextBox();
		radLoadHours = new RadioButton();
		radLoadLines = new RadioButton();
		radLoadAll = new RadioButton();
		chkAutoReload = new CheckBox();
		grpExport = new GroupBox();
		txtExportPath = new TextBox();
		lblExportPath = new Label();
		btnBrowseExportPath = new Button();
		tabControl = new TabControl();
		tabGeneral = new TabPage();
		lblAllowListInfo = new Label();
		lstSources = new CheckedListBox();
		chkFilterSources = new CheckBox();
		btnEditAllowList = new Button();
		chkNotify = new CheckBox();
		btnConfigureDatabases = new Button();
		lblDatabase = new Label();
		cbDatabases = new ComboBox();
		tabExport = new TabPage();
		timer = new System.Windows.Forms.Timer( components );
		grpLogging.SuspendLayout();
		grpExport.SuspendLayout();
		tabControl.SuspendLayout();
		tabGeneral.SuspendLayout();
		tabExport.SuspendLayout();
		SuspendLayout();
		//
		// grpLogging
		//
		grpLogging.Controls.Add( lblBlockListInfo );
		grpLogging.Controls.Add( btnEditBlockList );
		grpLogging.Controls.Add( chkLogging );
		grpLogging.Location = new System.Drawing.Point( 6, 82 );
		grpLogging.Name = StringTable.Get( 1490387172 );
		grpLogging.Size = new System.Drawing.Size( 368, 230 );
		grpLogging.TabIndex = 8;
		grpLogging.TabStop = false;
		grpLogging.Text = StringTable.Get( 1490386964 );
		//
		// lblBlockListInfo
		//
		lblBlockListInfo.Location = new System.Drawing.Point( 39, 73 );
		lblBlockListInfo.Name = StringTable.Get( 1490387864 );
		lblBlockListInfo.Size = new System.Drawing.Size( 323, 36 );
		lblBlockListInfo.TabIndex = 13;
		lblBlockListInfo.Text = StringTable.Get( 1490388093 );
		//
		// btnEditBlockList
		//
		btnEditBlockList.Enabled = false;
		btnEditBlockList.Location = new System.Drawing.Point( 40, 47 );
		btnEditBlockList.Name = StringTable.Get( 1490386944 );
		btnEditBlockList.Size = new System.Drawing.Size( 100, 23 );
		btnEditBlockList.TabIndex = 12;
		btnEditBlockList.Text = StringTable.Get( 1490388340 );
		btnEditBlockList.UseVisualStyleBackColor = true;
		btnEditBlockList.Click += new EventHandler( cmdEditBlockList_Click );
		//
		// chkLogging
		//
		chkLogging.AutoSize = true;
		chkLogging.Location = new System.Drawing.Point( 15, 19 );
		chkLogging.Name = StringTable.Get( 1490386984 );
		chkLogging.Size = new System.Drawing.Size( 139, 17 );
		chkLogging.TabIndex = 0;
		chkLogging.Text = StringTable.Get( 1490387024 );
		chkLogging.UseVisualStyleBackColor = true;
		chkLogging.CheckedChanged += new EventHandler( OnLoggingCheckChanged );
		//
		// lblPageSizeUnit
		//
		lblPageSizeUnit.AutoSize = true;
		lblPageSizeUnit.Enabled = false;
		lblPageSizeUnit.Location = new System.Drawing.Point( 191, 291 );
		lblPageSizeUnit.Name = StringTable.Get( 1490387071 );
		lblPageSizeUnit.Size = new System.Drawing.Size( 47, 13 );
		lblPageSizeUnit.TabIndex = 11;
		lblPageSizeUnit.Text = StringTable.Get( 1490387042 );
		//
		// lblBatchSizeUnit
		//
		lblBatchSizeUnit.AutoSize = true;
		lblBatchSizeUnit.Enabled = false;
		lblBatchSizeUnit.Location = new System.Drawing.Point( 191, 266 );
		lblBatchSizeUnit.Name = StringTable.Get( 1490387344 );
		lblBatchSizeUnit.Size = new System.Drawing.Size( 46, 13 );
		lblBatchSizeUnit.TabIndex = 10;
		lblBatchSizeUnit.Text = StringTable.Get( 1490388272 );
		//
		// txtPageSize
		//
		txtPageSize.Enabled = false;
		txtPageSize.Location = new System.Drawing.Point( 133, 287 );
		txtPageSize.Name = StringTable.Get( 1490387331 );
		txtPageSize.Size = new System.Drawing.Size( 52, 20 );
		txtPageSize.TabIndex = 9;
		txtPageSize.TextChanged += new EventHandler( OnPageSizeChanged );
		txtPageSize.Leave += new EventHandler( OnPageSizeLeave );
		//
		// txtBatchSize
		//
		txtBatchSize.Enabled = false;
		txtBatchSize.Location = new System.Drawing.Point( 133, 264 );
		txtBatchSize.Name = StringTable.Get( 1490387383 );
		txtBatchSize.Size = new System.Drawing.Size( 52, 20 );
		txtBatchSize.TabIndex = 8;
		txtBatchSize.TextChanged += new EventHandler( OnBatchSizeChanged );
		txtBatchSize.Leave += new EventHandler( OnBatchSizeLeave );
		//
		// radLoadHours
		//
		radLoadHours.AutoSize = true;
		radLoadHours.Enabled = false;
		radLoadHours.Location = new System.Drawing.Point( 36, 287 );
		radLoadHours.Name = StringTable.Get( 1490387419 );
		radLoadHours.Size = new System.Drawing.Size( 100, 17 );
		radLoadHours.TabIndex = 7;
		radLoadHours.TabStop = true;
		radLoadHours.Text = StringTable.Get( 1490387407 );
		radLoadHours.UseVisualStyleBackColor = true;
		radLoadHours.CheckedChanged += new EventHandler( OnLoadHoursChanged );
		//
		// radLoadLines
		//
		radLoadLines.AutoSize = true;
		radLoadLines.Enabled = false;
		radLoadLines.Location = new System.Drawing.Point( 36, 264 );
		radLoadLines.Name = StringTable.Get( 1490387446 );
		radLoadLines.Size = new System.Drawing.Size( 100, 17 );
		radLoadLines.TabIndex = 6;
		radLoadLines.TabStop = true;
		radLoadLines.Text = StringTable.Get( 1490387407 );
		radLoadLines.UseVisualStyleBackColor = true;
		radLoadLines.CheckedChanged += new EventHandler( OnLoadLinesChanged );
		//
		// radLoadAll
		//
		radLoadAll.AutoSize = true;
		radLoadAll.Enabled = false;
		radLoadAll.Location = new System.Drawing.Point( 36, 241 );
		radLoadAll.Name = StringTable.Get( 1490387226 );
		radLoadAll.Size = new System.Drawing.Size( 113, 17 );
		radLoadAll.TabIndex = 5;
		radLoadAll.TabStop = true;
		radLoadAll.Text = StringTable.Get( 1490387212 );
		radLoadAll.UseVisualStyleBackColor = true;
		radLoadAll.CheckedChanged += new EventHandler( OnLoadAllChanged );
		//
		// chkAutoReload
		//
		chkAutoReload.AutoSize = true;
		chkAutoReload.Location = new System.Drawing.Point( 11, 218 );
		chkAutoReload.Name = StringTable.Get( 1490387254 );
		chkAutoReload.Size = new System.Drawing.Size( 144, 17 );
		chkAutoReload.TabIndex = 4;
		chkAutoReload.Text = StringTable.Get( 1490387293 );
		chkAutoReload.UseVisualStyleBackColor = true;
		chkAutoReload.CheckedChanged += new EventHandler( OnAutoReloadCheckChanged );
		//
		// grpExport
		//
		grpExport.Controls.Add( txtExportPath );
		grpExport.Controls.Add( lblExportPath );
		grpExport.Controls.Add( btnBrowseExportPath );
		grpExport.Location = new System.Drawing.Point( 6, 6 );
		grpExport.Name = StringTable.Get( 1490387325 );
		grpExport.Size = new System.Drawing.Size( 368, 70 );
		grpExport.TabIndex = 7;
		grpExport.TabStop = false;
		grpExport.Text = StringTable.Get( 1490387309 );
		//
		// txtExportPath
		//
		txtExportPath.Location = new System.Drawing.Point( 15, 37 );
		txtExportPath.Name = StringTable.Get( 1490390685 );
		txtExportPath.Size = new System.Drawing.Size( 315, 20 );
		txtExportPath.TabIndex = 1;
		txtExportPath.TextChanged += new EventHandler( OnExportPathChanged );
		//
		// lblExportPath
		//
		lblExportPath.AutoSize = true;
		lblExportPath.Location = new System.Drawing.Point( 12, 21 );
		lblExportPath.Name = StringTable.Get( 1490390712 );
		lblExportPath.Size = new System.Drawing.Size( 61, 13 );
		lblExportPath.TabIndex = 3;
		lblExportPath.Text = StringTable.Get( 1490390690 );
		//
		// btnBrowseExportPath
		//
		btnBrowseExportPath.Location = new System.Drawing.Point( 336, 35 );
		btnBrowseExportPath.Name = StringTable.Get( 1490390739 );
		btnBrowseExportPath.Size = new System.Drawing.Size( 24, 23 );
		btnBrowseExportPath.TabIndex = 2;
		btnBrowseExportPath.Text = StringTable.Get( 1490390781 );
		btnBrowseExportPath.UseVisualStyleBackColor = true;
		btnBrowseExportPath.Click += new EventHandler( cmdBrowseExportPath_Click );
		//
		// tabControl
		//
		tabControl.Controls.Add( tabGeneral );
		tabControl.Controls.Add( tabExport );
		tabControl.Location = new System.Drawing.Point( 3, 3 );
		tabControl.Name = StringTable.Get( 1490388861 );
		tabControl.SelectedIndex = 0;
		tabControl.Size = new System.Drawing.Size( 388, 344 );
		tabControl.TabIndex = 9;
		//
		// tabGeneral
		//
		tabGeneral.Controls.Add( lblAllowListInfo );
		tabGeneral.Controls.Add( lstSources );
		tabGeneral.Controls.Add( chkFilterSources );
		tabGeneral.Controls.Add( txtPageSize );
		tabGeneral.Controls.Add( btnEditAllowList );
		tabGeneral.Controls.Add( chkNotify );
		tabGeneral.Controls.Add( btnConfigureDatabases );
		tabGeneral.Controls.Add( lblDatabase );
		tabGeneral.Controls.Add( cbDatabases );
		tabGeneral.Controls.Add( radLoadAll );
		tabGeneral.Controls.Add( chkAutoReload );
		tabGeneral.Controls.Add( radLoadHours );
		tabGeneral.Controls.Add( lblPageSizeUnit );
		tabGeneral.Controls.Add( lblBatchSizeUnit );
		tabGeneral.Controls.Add( txtBatchSize );
		tabGeneral.Controls.Add( radLoadLines );
		tabGeneral.Location = new System.Drawing.Point( 4, 22 );
		tabGeneral.Name = StringTable.Get( 1490390775 );
		tabGeneral.Padding = new Padding( 3 );
		tabGeneral.Size = new System.Drawing.Size( 380, 318 );
		tabGeneral.TabIndex = 0;
		tabGeneral.Text = StringTable.Get( 1490390758 );
		tabGeneral.UseVisualStyleBackColor = true;
		//
		// lblAllowListInfo
		//
		lblAllowListInfo.Location = new System.Drawing.Point( 131, 69 );
		lblAllowListInfo.Name = StringTable.Get( 1490387861 );
		lblAllowListInfo.Size = new System.Drawing.Size( 243, 36 );
		lblAllowListInfo.TabIndex = 20;
		lblAllowListInfo.Text = StringTable.Get( 1490388093 );
		//
		// lstSources
		//
		lstSources.Enabled = false;
		lstSources.FormattingEnabled = true;
		lstSources.HorizontalScrollbar = true;
		lstSources.Location = new System.Drawing.Point( 36, 133 );
		lstSources.Name = StringTable.Get( 1490390550 );
		lstSources.Size = new System.Drawing.Size( 288, 79 );
		lstSources.TabIndex = 19;
		lstSources.ItemCheck += new ItemCheckEventHandler( OnSourceItemCheck );
		//
		// chkFilterSources
		//
		chkFilterSources.AutoSize = true;
		chkFilterSources.Enabled = false;
		chkFilterSources.Location = new System.Drawing.Point( 36, 110 );
		chkFilterSources.Name = StringTable.Get( 1490390577 );
		chkFilterSources.Size = new System.Drawing.Size( 195, 17 );
		chkFilterSources.TabIndex = 17;
		chkFilterSources.Text = StringTable.Get( 1490390612 );
		chkFilterSources.UseVisualStyleBackColor = true;
		chkFilterSources.CheckedChanged += new EventHandler( OnFilterSourcesCheckChanged );
		//
		// btnEditAllowList
		//
		btnEditAllowList.Enabled = false;
		btnEditAllowList.Location = new System.Drawing.Point( 25, 69 );
		btnEditAllowList.Name = StringTable.Get( 1490390637 );
		btnEditAllowList.Size = new System.Drawing.Size( 100, 23 );
		btnEditAllowList.TabIndex = 13;
		btnEditAllowList.Text = StringTable.Get( 1490388340 );
		btnEditAllowList.UseVisualStyleBackColor = true;
		btnEditAllowList.Click += new EventHandler( cmdEditAllowList_Click );
		//
		// chkNotify
		//
		chkNotify.AutoSize = true;
		chkNotify.Location = new System.Drawing.Point( 11, 46 );
		chkNotify.Name = StringTable.Get( 1490390933 );
		chkNotify.Size = new System.Drawing.Size( 114, 17 );
		chkNotify.TabIndex = 15;
		chkNotify.Text = StringTable.Get( 1490390973 );
		chkNotify.UseVisualStyleBackColor = true;
		chkNotify.CheckedChanged += new EventHandler( OnNotifyCheckChanged );
		//
		// btnConfigureDatabases
		//
		btnConfigureDatabases.Location = new System.Drawing.Point( 235, 18 );
		btnConfigureDatabases.Name = StringTable.Get( 1490390950 );
		btnConfigureDatabases.Size = new System.Drawing.Size( 90, 23 );
		btnConfigureDatabases.TabIndex = 14;
		btnConfigureDatabases.Text = StringTable.Get( 1490390979 );
		btnConfigureDatabases.UseVisualStyleBackColor = true;
		btnConfigureDatabases.Click += new EventHandler( cmdConfigureDatabases_Click );
		//
		// lblDatabase
		//
		lblDatabase.AutoSize = true;
		lblDatabase.Location = new System.Drawing.Point( 8, 23 );
		lblDatabase.Name = StringTable.Get( 1490387582 );
		lblDatabase.Size = new System.Drawing.Size( 63, 13 );
		lblDatabase.TabIndex = 13;
		lblDatabase.Text = StringTable.Get( 1490391018 );
		//
		// cbDatabases
		//
		cbDatabases.DropDownStyle = ComboBoxStyle.DropDownList;
		cbDatabases.FormattingEnabled = true;
		cbDatabases.Location = new System.Drawing.Point( 77, 20 );
		cbDatabases.Name = StringTable.Get( 1490390811 );
		cbDatabases.Size = new System.Drawing.Size( 142, 21 );
		cbDatabases.TabIndex = 12;
		cbDatabases.SelectedIndexChanged += new EventHandler( OnDatabaseChanged );
		//
		// tabExport
		//
		tabExport.Controls.Add( grpExport );
		tabExport.Controls.Add( grpLogging );
		tabExport.Location = new System.Drawing.Point( 4, 22 );
		tabExport.Name = StringTable.Get( 1490390784 );
		tabExport.Padding = new Padding( 3 );
		tabExport.Size = new System.Drawing.Size( 380, 318 );
		tabExport.TabIndex = 1;
		tabExport.Text = StringTable.Get( 1490390847 );
		tabExport.UseVisualStyleBackColor = true;
		//
		// timer
		//
		timer.Interval = 1000;
		//
		// TelegramFilterSettingsControl
		//
		AutoScaleDimensions = new System.Drawing.SizeF( 6f, 13f );
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add( tabControl );
		Name = StringTable.Get( 1490390820 );
		Size = new System.Drawing.Size( 400, 350 );
		grpLogging.ResumeLayout( false );
		grpLogging.PerformLayout();
		grpExport.ResumeLayout( false );
		grpExport.PerformLayout();
		tabControl.ResumeLayout( false );
		tabGeneral.ResumeLayout( false );
		tabGeneral.PerformLayout();
		tabExport.ResumeLayout( false );
		ResumeLayout( false );
	}
}
