partial class AlarmsEditorForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Vlastnosti

    /// <summary>
    /// Seznam všech nastavení poplachů
    /// </summary>
    private BosMon.Gui.BosMonListView lvAlarmsList;

    private System.Windows.Forms.Label lblIntegrationInfo;

    /// <summary>
    /// Změnitelný text popisu poplachu
    /// </summary>
    private System.Windows.Forms.TextBox tbDescription;

    private System.Windows.Forms.Label lblEdit;

    /// <summary>
    /// Textbox pro zadání doby čekání
    /// </summary>
    private System.Windows.Forms.TextBox tbWaitingTime;

    private System.Windows.Forms.Label lblSeconds;
    private System.Windows.Forms.Label lblWaitingTime;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.GroupBox gbActions;
    private System.Windows.Forms.Button btnMoveActionDown;
    private System.Windows.Forms.Button btnMoveActionUp;
    private System.Windows.Forms.Button btnDeleteAction;
    private System.Windows.Forms.Button btnAddAction;
    private BosMon.Gui.BosMonListView lvEvents;
    private System.Windows.Forms.ColumnHeader chFileName;
    private TelegramFilter.Gui.EditFilterListControl tgcEditTelegramsFilterList;
    private System.Windows.Forms.Button btnEditAction;
    private System.Windows.Forms.Button btnEditTimeFilter;
    private System.Windows.Forms.CheckBox cbSilentMode;
    private System.Windows.Forms.TabControl businessLogicTabControl;
    private System.Windows.Forms.TabPage telegramsFilter;
    private System.Windows.Forms.TabPage timeFilter;
    private TimeFilter.gui.EditTimeFilterListControl etcTimeFilterList;
    private System.Windows.Forms.Button btnSelectSourceIds;
    private System.Windows.Forms.CheckBox cbRepeatAlarms;
    private System.Windows.Forms.TabPage events;
    private System.Windows.Forms.GroupBox gbEventSources;
    private System.Windows.Forms.CheckBox cbEventSourcesSilentMode;
    private System.Windows.Forms.Button btnEditEventSourcesTimeFilter;
    private System.Windows.Forms.Button btnSelectSources;
    private System.Windows.Forms.CheckBox cbRepeat;
    private System.Windows.Forms.CheckBox cbSilent;
    private System.Windows.Forms.Button btnEditTimes;
    private System.Windows.Forms.ColumnHeader chDescription;
    private System.Windows.Forms.SplitContainer spliteRight;
    private System.Windows.Forms.SplitContainer scMain;
    private BosMon.Gui.BosMonListView lvEventSources;
    private System.Windows.Forms.ColumnHeader chEventSourceName;
    private System.Windows.Forms.Button btnAddEventSource;
    private System.Windows.Forms.Button btnDeleteEventSource;
    private System.Windows.Forms.Button btnEditEventSource;
    private System.Windows.Forms.ToolStrip tsToolStrip;
    private System.Windows.Forms.ToolStripButton tsbClose;
    private System.Windows.Forms.ToolStripButton tsbAddAlarm;
    private System.Windows.Forms.ToolStripButton tsbDeleteAlarm;
    private System.Windows.Forms.ToolStripSeparator tsSep1;
    private System.Windows.Forms.ToolStripSeparator tsSep2;
    private System.Windows.Forms.ToolStripButton tsbSelectedFromFile;
    private System.Windows.Forms.ToolStripButton tsbSelectedToFile;
    private System.Windows.Forms.ToolStripButton tsbCopyAlarm;
    private System.Windows.Forms.ToolStripSeparator tsSep3;
    private System.Windows.Forms.ToolStripButton tsbTestAlarm;
    private BosMon.Gui.BosMonLargeCheckGroupBox pnCurrentAlarmSettings;
    private System.Windows.Forms.TabPage sourcesList;
    private System.Windows.Forms.CheckBox cbSourcesSilentMode;
    private System.Windows.Forms.Button btnEditSourcesTimeFilter;
    private System.Windows.Forms.GroupBox gbTelegramSources;
    private BosMon.Gui.BosMonListView clbEventSourcesList;
    private System.Windows.Forms.ColumnHeader chCLBEventSourcesText;
    private System.Windows.Forms.Panel pnFilterTelegrams;
    private System.Windows.Forms.Button btnSearch;
    private System.Windows.Forms.Label lblItemText;
    private System.Windows.Forms.TextBox lvItemText;
    private System.Windows.Forms.Panel panel1;
    private BosMon.Gui.BosMonSectionBox gbCurrentAlarmSetting;
    private BosMon.Gui.BosMonSectionBox sbActions;
    private System.Windows.Forms.StatusStrip tsStatusStrip;

    #endregion Vlastnosti

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new BlankImageResources(typeof(AlarmsEditorForm));
        this.imageList1 = new System.Windows.Forms.ImageList(this.components);
        this.btnSelectSources = new System.Windows.Forms.Button();
        this.cbRepeat = new System.Windows.Forms.CheckBox();
        this.cbSilent = new System.Windows.Forms.CheckBox();
        this.btnEditTimes = new System.Windows.Forms.Button();
        this.scMain = new System.Windows.Forms.SplitContainer();
        this.lvAlarmsList = new BosMon.Gui.BosMonListView();
        this.chDescription = new System.Windows.Forms.ColumnHeader();
        this.gbActions = new System.Windows.Forms.GroupBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.pnCurrentAlarmSettings = new BosMon.Gui.BosMonLargeCheckGroupBox();
        this.spliteRight = new System.Windows.Forms.SplitContainer();
        this.gbCurrentAlarmSetting = new BosMon.Gui.BosMonSectionBox();
        this.businessLogicTabControl = new System.Windows.Forms.TabControl();
        this.telegramsFilter = new System.Windows.Forms.TabPage();
        this.btnSelectSourceIds = new System.Windows.Forms.Button();
        this.tgcEditTelegramsFilterList = new TelegramFilter.Gui.EditFilterListControl();
        this.btnEditTimeFilter = new System.Windows.Forms.Button();
        this.cbRepeatAlarms = new System.Windows.Forms.CheckBox();
        this.cbSilentMode = new System.Windows.Forms.CheckBox();
        this.sourcesList = new System.Windows.Forms.TabPage();
        this.btnEditSourcesTimeFilter = new System.Windows.Forms.Button();
        this.cbSourcesSilentMode = new System.Windows.Forms.CheckBox();
        this.gbTelegramSources = new System.Windows.Forms.GroupBox();
        this.clbEventSourcesList = new BosMon.Gui.BosMonListView();
        this.chCLBEventSourcesText = new System.Windows.Forms.ColumnHeader();
        this.timeFilter = new System.Windows.Forms.TabPage();
        this.etcTimeFilterList = new TimeFilter.gui.EditTimeFilterListControl();
        this.events = new System.Windows.Forms.TabPage();
        this.cbEventSourcesSilentMode = new System.Windows.Forms.CheckBox();
        this.gbEventSources = new System.Windows.Forms.GroupBox();
        this.btnAddEventSource = new System.Windows.Forms.Button();
        this.btnDeleteEventSource = new System.Windows.Forms.Button();
        this.btnEditEventSource = new System.Windows.Forms.Button();
        this.lvEventSources = new BosMon.Gui.BosMonListView();
        this.chEventSourceName = new System.Windows.Forms.ColumnHeader();
        this.btnEditEventSourcesTimeFilter = new System.Windows.Forms.Button();
        this.tbDescription = new System.Windows.Forms.TextBox();
        this.lblEdit = new System.Windows.Forms.Label();
        this.sbActions = new BosMon.Gui.BosMonSectionBox();
        this.btnEditAction = new System.Windows.Forms.Button();
        this.lblWaitingTime = new System.Windows.Forms.Label();
        this.lvEvents = new BosMon.Gui.BosMonListView();
        this.chFileName = new System.Windows.Forms.ColumnHeader();
        this.lblSeconds = new System.Windows.Forms.Label();
        this.btnDeleteAction = new System.Windows.Forms.Button();
        this.btnAddAction = new System.Windows.Forms.Button();
        this.tbWaitingTime = new System.Windows.Forms.TextBox();
        this.btnMoveActionUp = new System.Windows.Forms.Button();
        this.btnMoveActionDown = new System.Windows.Forms.Button();
        this.lblIntegrationInfo = new System.Windows.Forms.Label();
        this.tsToolStrip = new System.Windows.Forms.ToolStrip();
        this.tsbClose = new System.Windows.Forms.ToolStripButton();
        this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
        this.tsbAddAlarm = new System.Windows.Forms.ToolStripButton();
        this.tsbDeleteAlarm = new System.Windows.Forms.ToolStripButton();
        this.tsbCopyAlarm = new System.Windows.Forms.ToolStripButton();
        this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
        this.tsbSelectedFromFile = new System.Windows.Forms.ToolStripButton();
        this.tsbSelectedToFile = new System.Windows.Forms.ToolStripButton();
        this.tsSep3 = new System.Windows.Forms.ToolStripSeparator();
        this.tsbTestAlarm = new System.Windows.Forms.ToolStripButton();
        this.pnFilterTelegrams = new System.Windows.Forms.Panel();
        this.btnSearch = new System.Windows.Forms.Button();
        this.lblItemText = new System.Windows.Forms.Label();
        this.lvItemText = new System.Windows.Forms.TextBox();
        this.tsStatusStrip = new System.Windows.Forms.StatusStrip();
        ((System.ComponentModel.ISupportInitialize)(this.scMain)).BeginInit();
        this.scMain.Panel1.SuspendLayout();
        this.scMain.Panel2.SuspendLayout();
        this.scMain.SuspendLayout();
        this.panel1.SuspendLayout();
        this.pnCurrentAlarmSettings.ContentsPanel.SuspendLayout();
        this.pnCurrentAlarmSettings.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.spliteRight)).BeginInit();
        this.spliteRight.Panel1.SuspendLayout();
        this.spliteRight.Panel2.SuspendLayout();
        this.spliteRight.SuspendLayout();
        this.gbCurrentAlarmSetting.ContentsPanel.SuspendLayout();
        this.gbCurrentAlarmSetting.SuspendLayout();
        this.businessLogicTabControl.SuspendLayout();
        this.telegramsFilter.SuspendLayout();
        this.sourcesList.SuspendLayout();
        this.gbTelegramSources.SuspendLayout();
        this.timeFilter.SuspendLayout();
        this.events.SuspendLayout();
        this.gbEventSources.SuspendLayout();
        this.sbActions.ContentsPanel.SuspendLayout();
        this.sbActions.SuspendLayout();
        this.tsToolStrip.SuspendLayout();
        this.pnFilterTelegrams.SuspendLayout();
        this.SuspendLayout();
        // 
        // imageList1
        // 
        this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
        this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
        this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // btnSelectSources
        // 
        this.btnSelectSources.BackColor = System.Drawing.SystemColors.Control;
        this.btnSelectSources.Enabled = false;
        this.btnSelectSources.Location = new System.Drawing.Point(398, 44);
        this.btnSelectSources.Name = "btnSelectSources";
        this.btnSelectSources.Size = new System.Drawing.Size(75, 25);
        this.btnSelectSources.TabIndex = 41;
        this.btnSelectSources.Text = StringResolver.GetString(-1844670563);
        this.btnSelectSources.UseVisualStyleBackColor = false;
        // 
        // cbRepeat
        // 
        this.cbRepeat.AutoSize = true;
        this.cbRepeat.Location = new System.Drawing.Point(6, 49);
        this.cbRepeat.Name = "cbRepeat";
        this.cbRepeat.Size = new System.Drawing.Size(124, 17);
        this.cbRepeat.TabIndex = 40;
        this.cbRepeat.Text = StringResolver.GetString(-1844670531);
        this.cbRepeat.UseVisualStyleBackColor = true;
        // 
        // cbSilent
        // 
        this.cbSilent.AutoSize = true;
        this.cbSilent.Location = new System.Drawing.Point(6, 17);
        this.cbSilent.Name = "cbSilent";
        this.cbSilent.Size = new System.Drawing.Size(179, 17);
        this.cbSilent.TabIndex = 39;
        this.cbSilent.Text = StringResolver.GetString(-1844670892);
        this.cbSilent.UseVisualStyleBackColor = true;
        // 
        // btnEditTimes
        // 
        this.btnEditTimes.BackColor = System.Drawing.SystemColors.Control;
        this.btnEditTimes.Enabled = false;
        this.btnEditTimes.Location = new System.Drawing.Point(398, 12);
        this.btnEditTimes.Name = "btnEditTimes";
        this.btnEditTimes.Size = new System.Drawing.Size(75, 25);
        this.btnEditTimes.TabIndex = 38;
        this.btnEditTimes.Text = StringResolver.GetString(-1844670879);
        this.btnEditTimes.UseVisualStyleBackColor = false;
        // 
        // scMain
        // 
        this.scMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.scMain.BackColor = System.Drawing.SystemColors.Control;
        this.scMain.Location = new System.Drawing.Point(0, 89);
        this.scMain.Name = "scMain";
        // 
        // scMain.Panel1
        // 
        this.scMain.Panel1.BackColor = System.Drawing.SystemColors.Control;
        this.scMain.Panel1.Controls.Add(this.lvAlarmsList);
        this.scMain.Panel1.Controls.Add(this.gbActions);
        // 
        // scMain.Panel2
        // 
        this.scMain.Panel2.Controls.Add(this.panel1);
        this.scMain.Size = new System.Drawing.Size(862, 517);
        this.scMain.SplitterDistance = 134;
        this.scMain.TabIndex = 43;
        // 
        // lvAlarmsList
        // 
        this.lvAlarmsList.AutoSizeLastColumn = true;
        this.lvAlarmsList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.lvAlarmsList.CheckBoxes = true;
        this.lvAlarmsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chDescription});
        this.lvAlarmsList.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lvAlarmsList.DoubleClickActivation = false;
        this.lvAlarmsList.ForbidEmptySelection = true;
        this.lvAlarmsList.FullRowSelect = true;
        this.lvAlarmsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.lvAlarmsList.HideSelection = false;
        this.lvAlarmsList.Location = new System.Drawing.Point(0, 0);
        this.lvAlarmsList.Name = "lvAlarmsList";
        this.lvAlarmsList.Size = new System.Drawing.Size(134, 517);
        this.lvAlarmsList.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.lvAlarmsList.TabIndex = 1;
        this.lvAlarmsList.UseCompatibleStateImageBehavior = false;
        this.lvAlarmsList.View = System.Windows.Forms.View.Details;
        this.lvAlarmsList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvAlarmsList_ItemCheck);
        this.lvAlarmsList.SelectedIndexChanged += new System.EventHandler(this.lvAlarmsList_SelectedIndexChanged);
        this.lvAlarmsList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvAlarmsList_MouseDown);
        this.lvAlarmsList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvAlarmsList_MouseUp);
        // 
        // chDescription
        // 
        this.chDescription.Width = 130;
        // 
        // gbActions
        // 
        this.gbActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.gbActions.Location = new System.Drawing.Point(26, 66);
        this.gbActions.Name = "gbActions";
        this.gbActions.Size = new System.Drawing.Size(718, 175);
        this.gbActions.TabIndex = 36;
        this.gbActions.TabStop = false;
        this.gbActions.Text = "Akce k provedení";
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.SystemColors.Window;
        this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panel1.Controls.Add(this.pnCurrentAlarmSettings);
        this.panel1.Controls.Add(this.lblIntegrationInfo);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Margin = new System.Windows.Forms.Padding(2);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(724, 517);
        this.panel1.TabIndex = 46;
        // 
        // pnCurrentAlarmSettings
        // 
        this.pnCurrentAlarmSettings.Checked = false;
        // 
        // pnCurrentAlarmSettings.ContentsPanel
        // 
        this.pnCurrentAlarmSettings.ContentsPanel.Controls.Add(this.spliteRight);
        this.pnCurrentAlarmSettings.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnCurrentAlarmSettings.ContentsPanel.Enabled = true;
        this.pnCurrentAlarmSettings.ContentsPanel.Location = new System.Drawing.Point(0, 37);
        this.pnCurrentAlarmSettings.ContentsPanel.Name = "ContentsPanel";
        this.pnCurrentAlarmSettings.ContentsPanel.Size = new System.Drawing.Size(722, 478);
        this.pnCurrentAlarmSettings.ContentsPanel.TabIndex = 3;
        this.pnCurrentAlarmSettings.ContentsPanel.Visible = true;
        this.pnCurrentAlarmSettings.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnCurrentAlarmSettings.Location = new System.Drawing.Point(0, 0);
        this.pnCurrentAlarmSettings.Margin = new System.Windows.Forms.Padding(0);
        this.pnCurrentAlarmSettings.Name = "pnCurrentAlarmSettings";
        this.pnCurrentAlarmSettings.Size = new System.Drawing.Size(722, 515);
        this.pnCurrentAlarmSettings.TabIndex = 45;
        this.pnCurrentAlarmSettings.Title = "Aktuální nastavení pro poplach";
        this.pnCurrentAlarmSettings.Visible = false;
        this.pnCurrentAlarmSettings.CheckedChanged += new System.EventHandler(this.pnCurrentAlarmSettings_CheckedChanged);
        // 
        // spliteRight
        // 
        this.spliteRight.BackColor = System.Drawing.SystemColors.Window;
        this.spliteRight.Dock = System.Windows.Forms.DockStyle.Fill;
        this.spliteRight.Location = new System.Drawing.Point(0, 0);
        this.spliteRight.Name = "spliteRight";
        this.spliteRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // spliteRight.Panel1
        // 
        this.spliteRight.Panel1.BackColor = System.Drawing.SystemColors.Window;
        this.spliteRight.Panel1.Controls.Add(this.gbCurrentAlarmSetting);
        this.spliteRight.Panel1.Controls.Add(this.tbDescription);
        this.spliteRight.Panel1.Controls.Add(this.lblEdit);
        // 
        // spliteRight.Panel2
        // 
        this.spliteRight.Panel2.BackColor = System.Drawing.SystemColors.Window;
        this.spliteRight.Panel2.Controls.Add(this.sbActions);
        this.spliteRight.Size = new System.Drawing.Size(722, 478);
        this.spliteRight.SplitterDistance = 294;
        this.spliteRight.TabIndex = 42;
        // 
        // gbCurrentAlarmSetting
        // 
        this.gbCurrentAlarmSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        // 
        // gbCurrentAlarmSetting.ContentsPanel
        // 
        this.gbCurrentAlarmSetting.ContentsPanel.Controls.Add(this.businessLogicTabControl);
        this.gbCurrentAlarmSetting.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.gbCurrentAlarmSetting.ContentsPanel.Enabled = true;
        this.gbCurrentAlarmSetting.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.gbCurrentAlarmSetting.ContentsPanel.Margin = new System.Windows.Forms.Padding(4);
        this.gbCurrentAlarmSetting.ContentsPanel.Name = "ContentsPanel";
        this.gbCurrentAlarmSetting.ContentsPanel.Size = new System.Drawing.Size(717, 230);
        this.gbCurrentAlarmSetting.ContentsPanel.TabIndex = 3;
        this.gbCurrentAlarmSetting.ContentsPanel.Visible = true;
        this.gbCurrentAlarmSetting.Location = new System.Drawing.Point(3, 32);
        this.gbCurrentAlarmSetting.Name = "gbCurrentAlarmSetting";
        this.gbCurrentAlarmSetting.Size = new System.Drawing.Size(717, 258);
        this.gbCurrentAlarmSetting.TabIndex = 41;
        this.gbCurrentAlarmSetting.Title = "Vybräné Alarm nastavení";
        // 
        // businessLogicTabControl
        // 
        this.businessLogicTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.businessLogicTabControl.Controls.Add(this.telegramsFilter);
        this.businessLogicTabControl.Controls.Add(this.sourcesList);
        this.businessLogicTabControl.Controls.Add(this.timeFilter);
        this.businessLogicTabControl.Controls.Add(this.events);
        this.businessLogicTabControl.Location = new System.Drawing.Point(0, 0);
        this.businessLogicTabControl.Margin = new System.Windows.Forms.Padding(4);
        this.businessLogicTabControl.Name = "businessLogicTabControl";
        this.businessLogicTabControl.SelectedIndex = 0;
        this.businessLogicTabControl.Size = new System.Drawing.Size(717, 230);
        this.businessLogicTabControl.TabIndex = 40;
        // 
        // telegramsFilter
        // 
        this.telegramsFilter.BackColor = System.Drawing.SystemColors.Window;
        this.telegramsFilter.Controls.Add(this.btnSelectSourceIds);
        this.telegramsFilter.Controls.Add(this.tgcEditTelegramsFilterList);
        this.telegramsFilter.Controls.Add(this.btnEditTimeFilter);
        this.telegramsFilter.Controls.Add(this.cbRepeatAlarms);
        this.telegramsFilter.Controls.Add(this.cbSilentMode);
        this.telegramsFilter.Location = new System.Drawing.Point(4, 22);
        this.telegramsFilter.Name = "telegramsFilter";
        this.telegramsFilter.Padding = new System.Windows.Forms.Padding(3);
        this.telegramsFilter.Size = new System.Drawing.Size(709, 204);
        this.telegramsFilter.TabIndex = 0;
        this.telegramsFilter.Text = "Filtr telegramů";
        // 
        // btnSelectSourceIds
        // 
        this.btnSelectSourceIds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnSelectSourceIds.BackColor = System.Drawing.SystemColors.Control;
        this.btnSelectSourceIds.Enabled = false;
        this.btnSelectSourceIds.Location = new System.Drawing.Point(609, 175);
        this.btnSelectSourceIds.Name = "btnSelectSourceIds";
        this.btnSelectSourceIds.Size = new System.Drawing.Size(96, 23);
        this.btnSelectSourceIds.TabIndex = 41;
        this.btnSelectSourceIds.Text = StringResolver.GetString(-1844670563);
        this.btnSelectSourceIds.UseVisualStyleBackColor = true;
        this.btnSelectSourceIds.Click += new System.EventHandler(this.btnSelectSourceIds_Click);
        // 
        // tgcEditTelegramsFilterList
        // 
        this.tgcEditTelegramsFilterList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.tgcEditTelegramsFilterList.FilterList = null;
        this.tgcEditTelegramsFilterList.GridLines = true;
        this.tgcEditTelegramsFilterList.Location = new System.Drawing.Point(3, 4);
        this.tgcEditTelegramsFilterList.Margin = new System.Windows.Forms.Padding(4);
        this.tgcEditTelegramsFilterList.Name = "tgcEditTelegramsFilterList";
        this.tgcEditTelegramsFilterList.Size = new System.Drawing.Size(701, 138);
        this.tgcEditTelegramsFilterList.TabIndex = 37;
        // 
        // btnEditTimeFilter
        // 
        this.btnEditTimeFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnEditTimeFilter.BackColor = System.Drawing.SystemColors.Control;
        this.btnEditTimeFilter.Enabled = false;
        this.btnEditTimeFilter.Location = new System.Drawing.Point(610, 146);
        this.btnEditTimeFilter.Name = "btnEditTimeFilter";
        this.btnEditTimeFilter.Size = new System.Drawing.Size(96, 23);
        this.btnEditTimeFilter.TabIndex = 38;
        this.btnEditTimeFilter.Text = StringResolver.GetString(-1844670879);
        this.btnEditTimeFilter.UseVisualStyleBackColor = true;
        this.btnEditTimeFilter.Click += new System.EventHandler(this.btnEditTimeFilter_Click);
        // 
        // cbRepeatAlarms
        // 
        this.cbRepeatAlarms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.cbRepeatAlarms.AutoSize = true;
        this.cbRepeatAlarms.Location = new System.Drawing.Point(6, 178);
        this.cbRepeatAlarms.Name = "cbRepeatAlarms";
        this.cbRepeatAlarms.Size = new System.Drawing.Size(142, 19);
        this.cbRepeatAlarms.TabIndex = 40;
        this.cbRepeatAlarms.Text = StringResolver.GetString(-1844670531);
        this.cbRepeatAlarms.UseVisualStyleBackColor = true;
        this.cbRepeatAlarms.CheckedChanged += new System.EventHandler(this.cbRepeatAlarms_CheckedChanged);
        // 
        // cbSilentMode
        // 
        this.cbSilentMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.cbSilentMode.AutoSize = true;
        this.cbSilentMode.Location = new System.Drawing.Point(6, 149);
        this.cbSilentMode.Name = "cbSilentMode";
        this.cbSilentMode.Size = new System.Drawing.Size(209, 19);
        this.cbSilentMode.TabIndex = 39;
        this.cbSilentMode.Text = StringResolver.GetString(-1844670892);
        this.cbSilentMode.UseVisualStyleBackColor = true;
        this.cbSilentMode.CheckedChanged += new System.EventHandler(this.cbSilentMode_CheckedChanged);
        // 
        // sourcesList
        // 
        this.sourcesList.BackColor = System.Drawing.SystemColors.Window;
        this.sourcesList.Controls.Add(this.btnEditSourcesTimeFilter);
        this.sourcesList.Controls.Add(this.cbSourcesSilentMode);
        this.sourcesList.Controls.Add(this.gbTelegramSources);
        this.sourcesList.Location = new System.Drawing.Point(4, 22);
        this.sourcesList.Name = "sourcesList";
        this.sourcesList.Padding = new System.Windows.Forms.Padding(3);
        this.sourcesList.Size = new System.Drawing.Size(709, 211);
        this.sourcesList.TabIndex = 3;
        this.sourcesList.Text = "Zdroje";
        // 
        // btnEditSourcesTimeFilter
        // 
        this.btnEditSourcesTimeFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnEditSourcesTimeFilter.BackColor = System.Drawing.SystemColors.Control;
        this.btnEditSourcesTimeFilter.Enabled = false;
        this.btnEditSourcesTimeFilter.Location = new System.Drawing.Point(611, 182);
        this.btnEditSourcesTimeFilter.Name = "btnEditSourcesTimeFilter";
        this.btnEditSourcesTimeFilter.Size = new System.Drawing.Size(94, 23);
        this.btnEditSourcesTimeFilter.TabIndex = 38;
        this.btnEditSourcesTimeFilter.Text = StringResolver.GetString(-1844670879);
        this.btnEditSourcesTimeFilter.UseVisualStyleBackColor = true;
        // 
        // cbSourcesSilentMode
        // 
        this.cbSourcesSilentMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.cbSourcesSilentMode.AutoSize = true;
        this.cbSourcesSilentMode.Location = new System.Drawing.Point(6, 185);
        this.cbSourcesSilentMode.Name = "cbSourcesSilentMode";
        this.cbSourcesSilentMode.Size = new System.Drawing.Size(209, 19);
        this.cbSourcesSilentMode.TabIndex = 39;
        this.cbSourcesSilentMode.Text = StringResolver.GetString(-1844670892);
        this.cbSourcesSilentMode.UseVisualStyleBackColor = true;
        // 
        // gbTelegramSources
        // 
        this.gbTelegramSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.gbTelegramSources.Controls.Add(this.clbEventSourcesList);
        this.gbTelegramSources.Location = new System.Drawing.Point(6, 8);
        this.gbTelegramSources.Name = "gbTelegramSources";
        this.gbTelegramSources.Size = new System.Drawing.Size(700, 171);
        this.gbTelegramSources.TabIndex = 43;
        this.gbTelegramSources.TabStop = false;
        this.gbTelegramSources.Text = "Zdroje";
        // 
        // clbEventSourcesList
        // 
        this.clbEventSourcesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.clbEventSourcesList.AutoSizeLastColumn = true;
        this.clbEventSourcesList.CheckBoxes = true;
        this.clbEventSourcesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chCLBEventSourcesText});
        this.clbEventSourcesList.DoubleClickActivation = false;
        this.clbEventSourcesList.ForbidEmptySelection = true;
        this.clbEventSourcesList.FullRowSelect = true;
        this.clbEventSourcesList.GridLines = true;
        this.clbEventSourcesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.clbEventSourcesList.HideSelection = false;
        this.clbEventSourcesList.Location = new System.Drawing.Point(6, 19);
        this.clbEventSourcesList.MultiSelect = false;
        this.clbEventSourcesList.Name = "clbEventSourcesList";
        this.clbEventSourcesList.Size = new System.Drawing.Size(688, 147);
        this.clbEventSourcesList.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.clbEventSourcesList.TabIndex = 41;
        this.clbEventSourcesList.UseCompatibleStateImageBehavior = false;
        this.clbEventSourcesList.View = System.Windows.Forms.View.Details;
        this.clbEventSourcesList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.clbEventSourcesList_ItemChecked);
        // 
        // chCLBEventSourcesText
        // 
        this.chCLBEventSourcesText.Text = "Název";
        this.chCLBEventSourcesText.Width = 682;
        // 
        // timeFilter
        // 
        this.timeFilter.BackColor = System.Drawing.SystemColors.Window;
        this.timeFilter.Controls.Add(this.etcTimeFilterList);
        this.timeFilter.Location = new System.Drawing.Point(4, 22);
        this.timeFilter.Name = "timeFilter";
        this.timeFilter.Padding = new System.Windows.Forms.Padding(3);
        this.timeFilter.Size = new System.Drawing.Size(709, 211);
        this.timeFilter.TabIndex = 1;
        this.timeFilter.Text = "Časový filtr";
        // 
        // etcTimeFilterList
        // 
        this.etcTimeFilterList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.etcTimeFilterList.FilterList = null;
        this.etcTimeFilterList.GridLines = true;
        this.etcTimeFilterList.Location = new System.Drawing.Point(1, 1);
        this.etcTimeFilterList.Margin = new System.Windows.Forms.Padding(4);
        this.etcTimeFilterList.Name = "etcTimeFilterList";
        this.etcTimeFilterList.Size = new System.Drawing.Size(703, 206);
        this.etcTimeFilterList.TabIndex = 0;
        this.etcTimeFilterList.TimeFilterPlugin = null;
        // 
        // events
        // 
        this.events.BackColor = System.Drawing.SystemColors.Window;
        this.events.Controls.Add(this.cbEventSourcesSilentMode);
        this.events.Controls.Add(this.gbEventSources);
        this.events.Controls.Add(this.btnEditEventSourcesTimeFilter);
        this.events.Location = new System.Drawing.Point(4, 22);
        this.events.Name = "events";
        this.events.Padding = new System.Windows.Forms.Padding(3);
        this.events.Size = new System.Drawing.Size(709, 211);
        this.events.TabIndex = 2;
        this.events.Text = StringResolver.GetString(-1844661761);
        // 
        // cbEventSourcesSilentMode
        // 
        this.cbEventSourcesSilentMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.cbEventSourcesSilentMode.AutoSize = true;
        this.cbEventSourcesSilentMode.Location = new System.Drawing.Point(8, 185);
        this.cbEventSourcesSilentMode.Name = "cbEventSourcesSilentMode";
        this.cbEventSourcesSilentMode.Size = new System.Drawing.Size(209, 19);
        this.cbEventSourcesSilentMode.TabIndex = 39;
        this.cbEventSourcesSilentMode.Text = StringResolver.GetString(-1844670892);
        this.cbEventSourcesSilentMode.UseVisualStyleBackColor = true;
        this.cbEventSourcesSilentMode.CheckedChanged += new System.EventHandler(this.cbEventSourcesSilentMode_CheckedChanged);
        // 
        // gbEventSources
        // 
        this.gbEventSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.gbEventSources.Controls.Add(this.btnAddEventSource);
        this.gbEventSources.Controls.Add(this.btnDeleteEventSource);
        this.gbEventSources.Controls.Add(this.btnEditEventSource);
        this.gbEventSources.Controls.Add(this.lvEventSources);
        this.gbEventSources.Location = new System.Drawing.Point(1, 3);
        this.gbEventSources.Name = "gbEventSources";
        this.gbEventSources.Size = new System.Drawing.Size(702, 173);
        this.gbEventSources.TabIndex = 41;
        this.gbEventSources.TabStop = false;
        this.gbEventSources.Text = StringResolver.GetString(-1844671481);
        // 
        // btnAddEventSource
        // 
        this.btnAddEventSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnAddEventSource.Image = ActionIcons.GetAddIcon();
        this.btnAddEventSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnAddEventSource.Location = new System.Drawing.Point(382, 139);
        this.btnAddEventSource.Name = "btnAddEventSource";
        this.btnAddEventSource.Size = new System.Drawing.Size(106, 23);
        this.btnAddEventSource.TabIndex = 8;
        this.btnAddEventSource.Text = "Přidat";
        this.btnAddEventSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnAddEventSource.UseVisualStyleBackColor = true;
        this.btnAddEventSource.Click += new System.EventHandler(this.btnAddEventSource_Click);
        // 
        // btnDeleteEventSource
        // 
        this.btnDeleteEventSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnDeleteEventSource.Enabled = false;
        this.btnDeleteEventSource.Image = ActionIcons.GetDeleteIcon();
        this.btnDeleteEventSource.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnDeleteEventSource.Location = new System.Drawing.Point(606, 139);
        this.btnDeleteEventSource.Name = "btnDeleteEventSource";
        this.btnDeleteEventSource.Size = new System.Drawing.Size(91, 23);
        this.btnDeleteEventSource.TabIndex = 10;
        this.btnDeleteEventSource.Text = "Odstranit";
        this.btnDeleteEventSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnDeleteEventSource.UseVisualStyleBackColor = true;
        this.btnDeleteEventSource.Click += new System.EventHandler(this.btnDeleteEventSource_Click);
        // 
        // btnEditEventSource
        // 
        this.btnEditEventSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnEditEventSource.Enabled = false;
        this.btnEditEventSource.Image = ActionIcons.GetEditIcon();
        this.btnEditEventSource.Location = new System.Drawing.Point(493, 139);
        this.btnEditEventSource.Name = "btnEditEventSource";
        this.btnEditEventSource.Size = new System.Drawing.Size(106, 23);
        this.btnEditEventSource.TabIndex = 9;
        this.btnEditEventSource.Text = StringResolver.GetString(-1844671300);
        this.btnEditEventSource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnEditEventSource.UseVisualStyleBackColor = true;
        this.btnEditEventSource.Click += new System.EventHandler(this.btnEditEventSource_Click);
        // 
        // lvEventSources
        // 
        this.lvEventSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lvEventSources.AutoSizeLastColumn = true;
        this.lvEventSources.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chEventSourceName});
        this.lvEventSources.DoubleClickActivation = false;
        this.lvEventSources.FullRowSelect = true;
        this.lvEventSources.GridLines = true;
        this.lvEventSources.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this.lvEventSources.HideSelection = false;
        this.lvEventSources.Location = new System.Drawing.Point(7, 19);
        this.lvEventSources.MultiSelect = false;
        this.lvEventSources.Name = "lvEventSources";
        this.lvEventSources.Size = new System.Drawing.Size(689, 115);
        this.lvEventSources.TabIndex = 7;
        this.lvEventSources.UseCompatibleStateImageBehavior = false;
        this.lvEventSources.View = System.Windows.Forms.View.Details;
        this.lvEventSources.SelectedIndexChanged += new System.EventHandler(this.lvEventSources_SelectedIndexChanged);
        this.lvEventSources.DoubleClick += new System.EventHandler(this.lvEventSources_DoubleClick);
        // 
        // chEventSourceName
        // 
        this.chEventSourceName.Width = 683;
        // 
        // btnEditEventSourcesTimeFilter
        // 
        this.btnEditEventSourcesTimeFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnEditEventSourcesTimeFilter.Enabled = false;
        this.btnEditEventSourcesTimeFilter.Location = new System.Drawing.Point(615, 182);
        this.btnEditEventSourcesTimeFilter.Name = "btnEditEventSourcesTimeFilter";
        this.btnEditEventSourcesTimeFilter.Size = new System.Drawing.Size(88, 23);
        this.btnEditEventSourcesTimeFilter.TabIndex = 38;
        this.btnEditEventSourcesTimeFilter.Text = StringResolver.GetString(-1844670879);
        this.btnEditEventSourcesTimeFilter.UseVisualStyleBackColor = true;
        this.btnEditEventSourcesTimeFilter.Click += new System.EventHandler(this.btnEditTimeFilter_Click);
        // 
        // tbDescription
        // 
        this.tbDescription.Location = new System.Drawing.Point(99, 9);
        this.tbDescription.Name = "tbDescription";
        this.tbDescription.Size = new System.Drawing.Size(238, 20);
        this.tbDescription.TabIndex = 7;
        this.tbDescription.TextChanged += new System.EventHandler(this.tbDescription_TextChanged);
        // 
        // lblEdit
        // 
        this.lblEdit.AutoSize = true;
        this.lblEdit.Location = new System.Drawing.Point(7, 12);
        this.lblEdit.Name = "lblEdit";
        this.lblEdit.Size = new System.Drawing.Size(86, 15);
        this.lblEdit.TabIndex = 6;
        this.lblEdit.Text = "Popis alarmu:";
        // 
        // sbActions
        // 
        // 
        // sbActions.ContentsPanel
        // 
        this.sbActions.ContentsPanel.Controls.Add(this.btnEditAction);
        this.sbActions.ContentsPanel.Controls.Add(this.lblWaitingTime);
        this.sbActions.ContentsPanel.Controls.Add(this.lvEvents);
        this.sbActions.ContentsPanel.Controls.Add(this.lblSeconds);
        this.sbActions.ContentsPanel.Controls.Add(this.btnDeleteAction);
        this.sbActions.ContentsPanel.Controls.Add(this.btnAddAction);
        this.sbActions.ContentsPanel.Controls.Add(this.tbWaitingTime);
        this.sbActions.ContentsPanel.Controls.Add(this.btnMoveActionUp);
        this.sbActions.ContentsPanel.Controls.Add(this.btnMoveActionDown);
        this.sbActions.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sbActions.ContentsPanel.Enabled = true;
        this.sbActions.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.sbActions.ContentsPanel.Margin = new System.Windows.Forms.Padding(4);
        this.sbActions.ContentsPanel.Name = "ContentsPanel";
        this.sbActions.ContentsPanel.Size = new System.Drawing.Size(722, 152);
        this.sbActions.ContentsPanel.TabIndex = 3;
        this.sbActions.ContentsPanel.Visible = true;
        this.sbActions.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sbActions.Location = new System.Drawing.Point(0, 0);
        this.sbActions.Name = "sbActions";
        this.sbActions.Size = new System.Drawing.Size(722, 180);
        this.sbActions.TabIndex = 37;
        this.sbActions.Title = "Akce k provedení";
        // 
        // btnEditAction
        // 
        this.btnEditAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnEditAction.BackColor = System.Drawing.SystemColors.Control;
        this.btnEditAction.Enabled = false;
        this.btnEditAction.Image = ActionIcons.GetEditIcon();
        this.btnEditAction.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnEditAction.Location = new System.Drawing.Point(477, 124);
        this.btnEditAction.Margin = new System.Windows.Forms.Padding(4);
        this.btnEditAction.Name = "btnEditAction";
        this.btnEditAction.Size = new System.Drawing.Size(102, 23);
        this.btnEditAction.TabIndex = 28;
        this.btnEditAction.Text = StringResolver.GetString(-1844671300);
        this.btnEditAction.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnEditAction.UseVisualStyleBackColor = true;
        this.btnEditAction.Click += new System.EventHandler(this.btnEditAction_Click);
        // 
        // lblWaitingTime
        // 
        this.lblWaitingTime.AutoSize = true;
        this.lblWaitingTime.Location = new System.Drawing.Point(4, 7);
        this.lblWaitingTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lblWaitingTime.Name = "lblWaitingTime";
        this.lblWaitingTime.Size = new System.Drawing.Size(57, 15);
        this.lblWaitingTime.TabIndex = 32;
        this.lblWaitingTime.Text = StringResolver.GetString(-1844671544);
        // 
        // lvEvents
        // 
        this.lvEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lvEvents.AutoSizeLastColumn = true;
        this.lvEvents.CheckBoxes = true;
        this.lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.chFileName});
        this.lvEvents.DoubleClickActivation = false;
        this.lvEvents.ForbidEmptySelection = true;
        this.lvEvents.FullRowSelect = true;
        this.lvEvents.GridLines = true;
        this.lvEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.lvEvents.HideSelection = false;
        this.lvEvents.Location = new System.Drawing.Point(1, 35);
        this.lvEvents.Margin = new System.Windows.Forms.Padding(4);
        this.lvEvents.MultiSelect = false;
        this.lvEvents.Name = "lvEvents";
        this.lvEvents.Size = new System.Drawing.Size(672, 82);
        this.lvEvents.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.lvEvents.TabIndex = 40;
        this.lvEvents.UseCompatibleStateImageBehavior = false;
        this.lvEvents.View = System.Windows.Forms.View.Details;
        this.lvEvents.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvEvents_ItemCheck);
        this.lvEvents.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvEvents_ItemChecked);
        this.lvEvents.SelectedIndexChanged += new System.EventHandler(this.lvEvents_SelectedIndexChanged);
        this.lvEvents.DoubleClick += new System.EventHandler(this.lvEvents_DoubleClick);
        this.lvEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvEvents_MouseDown);
        this.lvEvents.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvEvents_MouseUp);
        // 
        // chFileName
        // 
        this.chFileName.Text = "Název";
        this.chFileName.Width = 666;
        // 
        // lblSeconds
        // 
        this.lblSeconds.AutoSize = true;
        this.lblSeconds.Location = new System.Drawing.Point(147, 7);
        this.lblSeconds.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.lblSeconds.Name = "lblSeconds";
        this.lblSeconds.Size = new System.Drawing.Size(63, 15);
        this.lblSeconds.TabIndex = 34;
        this.lblSeconds.Text = StringResolver.GetString(-1844671609);
        // 
        // btnDeleteAction
        // 
        this.btnDeleteAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnDeleteAction.BackColor = System.Drawing.SystemColors.Control;
        this.btnDeleteAction.Enabled = false;
        this.btnDeleteAction.Image = ActionIcons.GetDeleteIcon();
        this.btnDeleteAction.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnDeleteAction.Location = new System.Drawing.Point(587, 124);
        this.btnDeleteAction.Margin = new System.Windows.Forms.Padding(4);
        this.btnDeleteAction.Name = "btnDeleteAction";
        this.btnDeleteAction.Size = new System.Drawing.Size(86, 23);
        this.btnDeleteAction.TabIndex = 39;
        this.btnDeleteAction.Text = StringResolver.GetString(-1844671579);
        this.btnDeleteAction.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnDeleteAction.UseVisualStyleBackColor = true;
        this.btnDeleteAction.Click += new System.EventHandler(this.btnDeleteAction_Click);
        // 
        // btnAddAction
        // 
        this.btnAddAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnAddAction.BackColor = System.Drawing.SystemColors.Control;
        this.btnAddAction.Image = ActionIcons.GetAddIcon();
        this.btnAddAction.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnAddAction.Location = new System.Drawing.Point(366, 124);
        this.btnAddAction.Margin = new System.Windows.Forms.Padding(4);
        this.btnAddAction.Name = "btnAddAction";
        this.btnAddAction.Size = new System.Drawing.Size(103, 23);
        this.btnAddAction.TabIndex = 38;
        this.btnAddAction.Text = "Přidat";
        this.btnAddAction.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnAddAction.UseVisualStyleBackColor = true;
        this.btnAddAction.Click += new System.EventHandler(this.btnAddAction_Click);
        // 
        // tbWaitingTime
        // 
        this.tbWaitingTime.Location = new System.Drawing.Point(88, 3);
        this.tbWaitingTime.Margin = new System.Windows.Forms.Padding(4);
        this.tbWaitingTime.Name = "tbWaitingTime";
        this.tbWaitingTime.Size = new System.Drawing.Size(49, 20);
        this.tbWaitingTime.TabIndex = 31;
        this.tbWaitingTime.TextChanged += new System.EventHandler(this.tbWaitingTime_TextChanged);
        this.tbWaitingTime.Leave += new System.EventHandler(this.tbWaitingTime_Leave);
        // 
        // btnMoveActionUp
        // 
        this.btnMoveActionUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnMoveActionUp.BackColor = System.Drawing.SystemColors.Control;
        this.btnMoveActionUp.Enabled = false;
        this.btnMoveActionUp.Image = ActionIcons.GetUpIcon();
        this.btnMoveActionUp.Location = new System.Drawing.Point(681, 35);
        this.btnMoveActionUp.Margin = new System.Windows.Forms.Padding(4);
        this.btnMoveActionUp.Name = "btnMoveActionUp";
        this.btnMoveActionUp.Size = new System.Drawing.Size(37, 28);
        this.btnMoveActionUp.TabIndex = 36;
        this.btnMoveActionUp.UseVisualStyleBackColor = true;
        this.btnMoveActionUp.Click += new System.EventHandler(this.btnMoveActionUp_Click);
        // 
        // btnMoveActionDown
        // 
        this.btnMoveActionDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnMoveActionDown.BackColor = System.Drawing.SystemColors.Control;
        this.btnMoveActionDown.Enabled = false;
        this.btnMoveActionDown.Image = ActionIcons.GetDownIcon();
        this.btnMoveActionDown.Location = new System.Drawing.Point(681, 71);
        this.btnMoveActionDown.Margin = new System.Windows.Forms.Padding(4);
        this.btnMoveActionDown.Name = "btnMoveActionDown";
        this.btnMoveActionDown.Size = new System.Drawing.Size(37, 28);
        this.btnMoveActionDown.TabIndex = 37;
        this.btnMoveActionDown.UseVisualStyleBackColor = true;
        this.btnMoveActionDown.Click += new System.EventHandler(this.btnMoveActionDown_Click);
        // 
        // lblIntegrationInfo
        // 
        this.lblIntegrationInfo.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.lblIntegrationInfo.Location = new System.Drawing.Point(3, -10);
        this.lblIntegrationInfo.Name = "lblIntegrationInfo";
        this.lblIntegrationInfo.Size = new System.Drawing.Size(334, 45);
        this.lblIntegrationInfo.TabIndex = 7;
        this.lblIntegrationInfo.Text = StringResolver.GetString(-1844671950);
        this.lblIntegrationInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // tsToolStrip
        // 
        this.tsToolStrip.BackColor = System.Drawing.SystemColors.Window;
        this.tsToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.tsToolStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.tsToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.tsbClose,
        this.tsSep1,
        this.tsbAddAlarm,
        this.tsbDeleteAlarm,
        this.tsbCopyAlarm,
        this.tsSep2,
        this.tsbSelectedFromFile,
        this.tsbSelectedToFile,
        this.tsSep3,
        this.tsbTestAlarm});
        this.tsToolStrip.Location = new System.Drawing.Point(0, 0);
        this.tsToolStrip.Name = "tsToolStrip";
        this.tsToolStrip.Size = new System.Drawing.Size(863, 45);
        this.tsToolStrip.TabIndex = 44;
        this.tsToolStrip.Text = "tsToolStrip";
        // 
        // tsbClose
        // 
        this.tsbClose.Image = ((System.Drawing.Image)(resources.GetObject("tsbClose.Image")));
        this.tsbClose.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbClose.Name = "tsbClose";
        this.tsbClose.Size = new System.Drawing.Size(76, 42);
        this.tsbClose.Text = "Zavřít";
        this.tsbClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
        // 
        // tsSep1
        // 
        this.tsSep1.Name = "tsSep1";
        this.tsSep1.Size = new System.Drawing.Size(6, 45);
        // 
        // tsbAddAlarm
        // 
        this.tsbAddAlarm.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(-1844672173))));
        this.tsbAddAlarm.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbAddAlarm.Name = "tsbAddAlarm";
        this.tsbAddAlarm.Size = new System.Drawing.Size(98, 42);
        this.tsbAddAlarm.Text = "Nový";
        this.tsbAddAlarm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbAddAlarm.Click += new System.EventHandler(this.tsbAddAlarm_Click);
        // 
        // tsbDeleteAlarm
        // 
        this.tsbDeleteAlarm.Enabled = false;
        this.tsbDeleteAlarm.Image = ((System.Drawing.Image)(resources.GetObject("tsbDeleteAlarm.Image")));
        this.tsbDeleteAlarm.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbDeleteAlarm.Name = "tsbDeleteAlarm";
        this.tsbDeleteAlarm.Size = new System.Drawing.Size(75, 42);
        this.tsbDeleteAlarm.Text = "Odstranit";
        this.tsbDeleteAlarm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbDeleteAlarm.Click += new System.EventHandler(this.tsbDeleteAlarm_Click);
        // 
        // tsbCopyAlarm
        // 
        this.tsbCopyAlarm.Enabled = false;
        this.tsbCopyAlarm.Image = ((System.Drawing.Image)(resources.GetObject("tsbCopyAlarm.Image")));
        this.tsbCopyAlarm.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbCopyAlarm.Name = "tsbCopyAlarm";
        this.tsbCopyAlarm.Size = new System.Drawing.Size(98, 42);
        this.tsbCopyAlarm.Text = "Kopírovat";
        this.tsbCopyAlarm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbCopyAlarm.Click += new System.EventHandler(this.tsbCopyAlarm_Click);
        // 
        // tsSep2
        // 
        this.tsSep2.Name = "tsSep2";
        this.tsSep2.Size = new System.Drawing.Size(6, 45);
        // 
        // tsbSelectedFromFile
        // 
        this.tsbSelectedFromFile.Image = ((System.Drawing.Image)(resources.GetObject("tsbSelectedFromFile.Image")));
        this.tsbSelectedFromFile.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbSelectedFromFile.Name = "tsbSelectedFromFile";
        this.tsbSelectedFromFile.Size = new System.Drawing.Size(100, 42);
        this.tsbSelectedFromFile.Text = "Import...";
        this.tsbSelectedFromFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbSelectedFromFile.Click += new System.EventHandler(this.tsbSelectedFromFile_Click);
        // 
        // tsbSelectedToFile
        // 
        this.tsbSelectedToFile.Image = ((System.Drawing.Image)(resources.GetObject("tsbSelectedToFile.Image")));
        this.tsbSelectedToFile.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbSelectedToFile.Name = "tsbSelectedToFile";
        this.tsbSelectedToFile.Size = new System.Drawing.Size(98, 42);
        this.tsbSelectedToFile.Text = "Export...";
        this.tsbSelectedToFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbSelectedToFile.Click += new System.EventHandler(this.tsbSelectedToFile_Click);
        // 
        // tsSep3
        // 
        this.tsSep3.Name = "tsSep3";
        this.tsSep3.Size = new System.Drawing.Size(6, 45);
        // 
        // tsbTestAlarm
        // 
        this.tsbTestAlarm.BackColor = System.Drawing.SystemColors.Control;
        this.tsbTestAlarm.Enabled = false;
        this.tsbTestAlarm.Image = ((System.Drawing.Image)(resources.GetObject(StringResolver.GetString(-1844672322))));
        this.tsbTestAlarm.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.tsbTestAlarm.Name = "tsbTestAlarm";
        this.tsbTestAlarm.Size = new System.Drawing.Size(64, 42);
        this.tsbTestAlarm.Text = StringResolver.GetString(-1844658871);
        this.tsbTestAlarm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.tsbTestAlarm.Click += new System.EventHandler(this.tsbTestAlarm_Click);
        // 
        // pnFilterTelegrams
        // 
        this.pnFilterTelegrams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.pnFilterTelegrams.Controls.Add(this.btnSearch);
        this.pnFilterTelegrams.Controls.Add(this.lblItemText);
        this.pnFilterTelegrams.Controls.Add(this.lvItemText);
        this.pnFilterTelegrams.Location = new System.Drawing.Point(1, 47);
        this.pnFilterTelegrams.Margin = new System.Windows.Forms.Padding(2);
        this.pnFilterTelegrams.Name = "pnFilterTelegrams";
        this.pnFilterTelegrams.Size = new System.Drawing.Size(861, 37);
        this.pnFilterTelegrams.TabIndex = 45;
        // 
        // btnSearch
        // 
        this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnSearch.Enabled = false;
        this.btnSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.Image")));
        this.btnSearch.Location = new System.Drawing.Point(823, 5);
        this.btnSearch.Name = "btnSearch";
        this.btnSearch.Size = new System.Drawing.Size(37, 23);
        this.btnSearch.TabIndex = 27;
        this.btnSearch.UseVisualStyleBackColor = true;
        this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
        // 
        // lblItemText
        // 
        this.lblItemText.AutoSize = true;
        this.lblItemText.Location = new System.Drawing.Point(3, 10);
        this.lblItemText.Name = "lblItemText";
        this.lblItemText.Size = new System.Drawing.Size(37, 15);
        this.lblItemText.TabIndex = 1;
        this.lblItemText.Text = "Filtr: ";
        // 
        // lvItemText
        // 
        this.lvItemText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lvItemText.Location = new System.Drawing.Point(40, 7);
        this.lvItemText.Name = "lvItemText";
        this.lvItemText.Size = new System.Drawing.Size(779, 20);
        this.lvItemText.TabIndex = 2;
        this.lvItemText.TextChanged += new System.EventHandler(this.lvItemText_TextChanged);
        // 
        // tsStatusStrip
        // 
        this.tsStatusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.tsStatusStrip.Location = new System.Drawing.Point(0, 609);
        this.tsStatusStrip.Name = "tsStatusStrip";
        this.tsStatusStrip.Size = new System.Drawing.Size(863, 22);
        this.tsStatusStrip.TabIndex = 46;
        this.tsStatusStrip.Text = "tsStatusStrip";
        // 
        // AlarmsEditorForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(863, 631);
        this.Controls.Add(this.tsStatusStrip);
        this.Controls.Add(this.pnFilterTelegrams);
        this.Controls.Add(this.tsToolStrip);
        this.Controls.Add(this.scMain);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AlarmsEditorForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Nastavení poplachů";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigDlg_FormClosing);
        this.Load += new System.EventHandler(this.EditAlarmSettingsDlg_Load);
        this.ResizeEnd += new System.EventHandler(this.AlarmsEditorForm_ResizeEnd);
        this.scMain.Panel1.ResumeLayout(false);
        this.scMain.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
        this.scMain.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.pnCurrentAlarmSettings.ContentsPanel.ResumeLayout(false);
        this.pnCurrentAlarmSettings.ResumeLayout(false);
        this.spliteRight.Panel1.ResumeLayout(false);
        this.spliteRight.Panel1.PerformLayout();
        this.spliteRight.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.spliteRight)).EndInit();
        this.spliteRight.ResumeLayout(false);
        this.gbCurrentAlarmSetting.ContentsPanel.ResumeLayout(false);
        this.gbCurrentAlarmSetting.ResumeLayout(false);
        this.businessLogicTabControl.ResumeLayout(false);
        this.telegramsFilter.ResumeLayout(false);
        this.telegramsFilter.PerformLayout();
        this.sourcesList.ResumeLayout(false);
        this.sourcesList.PerformLayout();
        this.gbTelegramSources.ResumeLayout(false);
        this.timeFilter.ResumeLayout(false);
        this.events.ResumeLayout(false);
        this.events.PerformLayout();
        this.gbEventSources.ResumeLayout(false);
        this.sbActions.ContentsPanel.ResumeLayout(false);
        this.sbActions.ContentsPanel.PerformLayout();
        this.sbActions.ResumeLayout(false);
        this.tsToolStrip.ResumeLayout(false);
        this.tsToolStrip.PerformLayout();
        this.pnFilterTelegrams.ResumeLayout(false);
        this.pnFilterTelegrams.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
