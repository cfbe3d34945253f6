partial class WindowPreferencesDialog
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.tableRowsPanel = new System.Windows.Forms.Panel();
        this.filterRowsPanel = new System.Windows.Forms.GroupBox();
        this.filterRowsCountLabel = new System.Windows.Forms.Label();
        this.filterRowsCountEditor = new System.Windows.Forms.TextBox();
        this.filterRowsFilterEditor = new System.Windows.Forms.ComboBox();
        this.filterRowsFilterLabel = new System.Windows.Forms.Label();
        this.filterRowsFilterAddRemoteAlarms = new System.Windows.Forms.CheckBox();
        this.filterRowsAllButton = new System.Windows.Forms.RadioButton();
        this.sortRowsPanel = new System.Windows.Forms.GroupBox();
        this.sortRowsEditor = new System.Windows.Forms.ComboBox();
        this.sortRowsLabel = new System.Windows.Forms.Label();
        this.filterRowsFilterButton = new System.Windows.Forms.RadioButton();
        this.tableViewPanel = new System.Windows.Forms.Panel();
        this.windowSectionBox = new BosMon.Gui.BosMonSectionBox();
        this.timeFormatEditor = new System.Windows.Forms.TextBox();
        this.timeFormatLabel = new System.Windows.Forms.Label();
        this.flowDirectionLabel = new System.Windows.Forms.Label();
        this.windowSizePanel = new System.Windows.Forms.Panel();
        this.windowHeightLabel = new System.Windows.Forms.Label();
        this.windowWidthUnitLabel = new System.Windows.Forms.Label();
        this.windowWidthLabel = new System.Windows.Forms.Label();
        this.windowHeightUnitLabel = new System.Windows.Forms.Label();
        this.windowHeightEditor = new System.Windows.Forms.TextBox();
        this.windowWidthEditor = new System.Windows.Forms.TextBox();
        this.displayLayoutLayoutControl = new System.Windows.Forms.ComboBox();
        this.startMaximizedCheckBox = new System.Windows.Forms.CheckBox();
        this.backColorLabel = new System.Windows.Forms.Label();
        this.backColorEditor = new ColorComboBox();
        this.windowTitleText = new System.Windows.Forms.TextBox();
        this.windowTitleLabel = new System.Windows.Forms.Label();
        this.windowsStyleLabel = new System.Windows.Forms.Label();
        this.layoutLabel = new System.Windows.Forms.Label();
        this.unitDisplayLayout = new System.Windows.Forms.TableLayoutPanel();
        this.layoutBottomLeftButton = new System.Windows.Forms.Button();
        this.secondaryLayoutMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.secondaryMenuNoneItem = new System.Windows.Forms.ToolStripMenuItem();
        this.secondaryMenuFirstOptionItem = new System.Windows.Forms.ToolStripMenuItem();
        this.secondaryMenuSecondOptionItem = new System.Windows.Forms.ToolStripMenuItem();
        this.layoutTopRightButton = new System.Windows.Forms.Button();
        this.layoutTopLeftButton = new System.Windows.Forms.Button();
        this.primaryLayoutMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.primaryMenuSecondOptionItem = new System.Windows.Forms.ToolStripMenuItem();
        this.primaryMenuFirstOptionItem = new System.Windows.Forms.ToolStripMenuItem();
        this.primaryRowLabel = new System.Windows.Forms.Label();
        this.maxPagesUnitLabel = new System.Windows.Forms.Label();
        this.fontNameLabel = new System.Windows.Forms.Label();
        this.maxPagesLabel = new System.Windows.Forms.Label();
        this.fontSizeLabel = new System.Windows.Forms.Label();
        this.maxPagesEditor = new System.Windows.Forms.TextBox();
        this.fontSelectButton = new System.Windows.Forms.Button();
        this.secondaryRowEditor = new System.Windows.Forms.ComboBox();
        this.fontNameValueLabel = new System.Windows.Forms.Label();
        this.secondaryRowLabel = new System.Windows.Forms.Label();
        this.fontSizeValueLabel = new System.Windows.Forms.Label();
        this.primaryRowEditor = new System.Windows.Forms.ComboBox();
        this.maxRowsLabel = new System.Windows.Forms.Label();
        this.maxRowsEditor = new System.Windows.Forms.TextBox();
        this.maxRowsUnitLabel = new System.Windows.Forms.Label();
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox = new System.Windows.Forms.CheckBox();
        this.colorsRowsTableColorsPanel = new System.Windows.Forms.Panel();
        this.channelColorsGroupBox = new System.Windows.Forms.GroupBox();
        this.channelBackColorLabel = new System.Windows.Forms.Label();
        this.channelBackColorEditor = new ColorComboBox();
        this.channelForeColorLabel = new System.Windows.Forms.Label();
        this.channelForeColorEditor = new ColorComboBox();
        this.restoreColorsButton = new System.Windows.Forms.Button();
        this.saveColorsButton = new System.Windows.Forms.Button();
        this.resetColorsButton = new System.Windows.Forms.Button();
        this.channelsLabel = new System.Windows.Forms.Label();
        this.channelsListBox = new System.Windows.Forms.ListBox();
        this.columnsListBox = new System.Windows.Forms.ListBox();
        this.addColumnButton = new System.Windows.Forms.Button();
        this.removeColumnButton = new System.Windows.Forms.Button();
        this.restoreOriginalColumnsButton = new System.Windows.Forms.Button();
        this.columnsPanel = new System.Windows.Forms.Panel();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.displayPanel = new System.Windows.Forms.Panel();
        this.displaySectionBox = new BosMon.Gui.BosMonSectionBox();
        this.autoScrollSectionCheckBox = new BosMon.Gui.BosMonSectionCheckBox();
        this.foreColorLabel = new System.Windows.Forms.Label();
        this.foreColorEditor = new ColorComboBox();
        this.tableRowsPanel.SuspendLayout();
        this.filterRowsPanel.SuspendLayout();
        this.sortRowsPanel.SuspendLayout();
        this.tableViewPanel.SuspendLayout();
        this.windowSectionBox.ContentsPanel.SuspendLayout();
        this.windowSectionBox.SuspendLayout();
        this.windowSizePanel.SuspendLayout();
        this.unitDisplayLayout.SuspendLayout();
        this.secondaryLayoutMenuStrip.SuspendLayout();
        this.primaryLayoutMenuStrip.SuspendLayout();
        this.colorsRowsTableColorsPanel.SuspendLayout();
        this.channelColorsGroupBox.SuspendLayout();
        this.columnsPanel.SuspendLayout();
        this.displayPanel.SuspendLayout();
        this.displaySectionBox.ContentsPanel.SuspendLayout();
        this.displaySectionBox.SuspendLayout();
        this.autoScrollSectionCheckBox.ContentsPanel.SuspendLayout();
        this.autoScrollSectionCheckBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableRowsPanel
        // 
        this.tableRowsPanel.Controls.Add(this.filterRowsPanel);
        this.tableRowsPanel.Controls.Add(this.filterRowsAllButton);
        this.tableRowsPanel.Controls.Add(this.sortRowsPanel);
        this.tableRowsPanel.Controls.Add(this.filterRowsFilterButton);
        this.tableRowsPanel.Location = new System.Drawing.Point(798, 541);
        this.tableRowsPanel.Name = ResourceStrings.Get(-1305858965);
        this.tableRowsPanel.Size = new System.Drawing.Size(276, 286);
        this.tableRowsPanel.TabIndex = 18;
        this.tableRowsPanel.Visible = false;
        // 
        // filterRowsPanel
        // 
        this.filterRowsPanel.Controls.Add(this.filterRowsCountLabel);
        this.filterRowsPanel.Controls.Add(this.filterRowsCountEditor);
        this.filterRowsPanel.Controls.Add(this.filterRowsFilterEditor);
        this.filterRowsPanel.Controls.Add(this.filterRowsFilterLabel);
        this.filterRowsPanel.Controls.Add(this.filterRowsFilterAddRemoteAlarms);
        this.filterRowsPanel.Location = new System.Drawing.Point(91, 31);
        this.filterRowsPanel.Name = ResourceStrings.Get(-1305858950);
        this.filterRowsPanel.Size = new System.Drawing.Size(261, 248);
        this.filterRowsPanel.TabIndex = 1;
        this.filterRowsPanel.TabStop = false;
        this.filterRowsPanel.Text = ResourceStrings.Get(-1305858981);
        // 
        // filterRowsCountLabel
        // 
        this.filterRowsCountLabel.AutoSize = true;
        this.filterRowsCountLabel.Location = new System.Drawing.Point(74, 89);
        this.filterRowsCountLabel.Name = ResourceStrings.Get(-1305859017);
        this.filterRowsCountLabel.Size = new System.Drawing.Size(52, 15);
        this.filterRowsCountLabel.TabIndex = 21;
        this.filterRowsCountLabel.Text = ResourceStrings.Get(-1305859014);
        // 
        // filterRowsCountEditor
        // 
        this.filterRowsCountEditor.Location = new System.Drawing.Point(23, 86);
        this.filterRowsCountEditor.Name = ResourceStrings.Get(-1305859064);
        this.filterRowsCountEditor.Size = new System.Drawing.Size(45, 20);
        this.filterRowsCountEditor.TabIndex = 20;
        // 
        // filterRowsFilterEditor
        // 
        this.filterRowsFilterEditor.FormattingEnabled = true;
        this.filterRowsFilterEditor.Items.AddRange(new object[] {
        ResourceStrings.Get(-1305858059),
        ResourceStrings.Get(-1305858099),
        ResourceStrings.Get(-1305858144)});
        this.filterRowsFilterEditor.Location = new System.Drawing.Point(105, 23);
        this.filterRowsFilterEditor.Name = ResourceStrings.Get(-1305858114);
        this.filterRowsFilterEditor.Size = new System.Drawing.Size(121, 21);
        this.filterRowsFilterEditor.TabIndex = 2;
        // 
        // filterRowsFilterLabel
        // 
        this.filterRowsFilterLabel.AutoSize = true;
        this.filterRowsFilterLabel.Location = new System.Drawing.Point(6, 26);
        this.filterRowsFilterLabel.Name = ResourceStrings.Get(-1305858159);
        this.filterRowsFilterLabel.Size = new System.Drawing.Size(72, 15);
        this.filterRowsFilterLabel.TabIndex = 1;
        this.filterRowsFilterLabel.Text = ResourceStrings.Get(-1305858204);
        // 
        // filterRowsFilterAddRemoteAlarms
        // 
        this.filterRowsFilterAddRemoteAlarms.AutoSize = true;
        this.filterRowsFilterAddRemoteAlarms.Location = new System.Drawing.Point(5, 59);
        this.filterRowsFilterAddRemoteAlarms.Name = ResourceStrings.Get(-1305858186);
        this.filterRowsFilterAddRemoteAlarms.Size = new System.Drawing.Size(233, 19);
        this.filterRowsFilterAddRemoteAlarms.TabIndex = 0;
        this.filterRowsFilterAddRemoteAlarms.Text = ResourceStrings.Get(-1305858216);
        this.filterRowsFilterAddRemoteAlarms.UseVisualStyleBackColor = true;
        // 
        // filterRowsAllButton
        // 
        this.filterRowsAllButton.AutoSize = true;
        this.filterRowsAllButton.Location = new System.Drawing.Point(47, 12);
        this.filterRowsAllButton.Name = ResourceStrings.Get(-1305860916);
        this.filterRowsAllButton.Size = new System.Drawing.Size(89, 19);
        this.filterRowsAllButton.TabIndex = 0;
        this.filterRowsAllButton.TabStop = true;
        this.filterRowsAllButton.Text = ResourceStrings.Get(-1305858302);
        this.filterRowsAllButton.UseVisualStyleBackColor = true;
        // 
        // sortRowsPanel
        // 
        this.sortRowsPanel.Controls.Add(this.sortRowsEditor);
        this.sortRowsPanel.Controls.Add(this.sortRowsLabel);
        this.sortRowsPanel.Location = new System.Drawing.Point(16, 41);
        this.sortRowsPanel.Name = ResourceStrings.Get(-1305858286);
        this.sortRowsPanel.Size = new System.Drawing.Size(261, 245);
        this.sortRowsPanel.TabIndex = 19;
        this.sortRowsPanel.TabStop = false;
        this.sortRowsPanel.Text = ResourceStrings.Get(-1305858981);
        // 
        // sortRowsEditor
        // 
        this.sortRowsEditor.FormattingEnabled = true;
        this.sortRowsEditor.Items.AddRange(new object[] {
        ResourceStrings.Get(-1305858059),
        ResourceStrings.Get(-1305858099),
        ResourceStrings.Get(-1305858144)});
        this.sortRowsEditor.Location = new System.Drawing.Point(119, 40);
        this.sortRowsEditor.Name = ResourceStrings.Get(-1305858320);
        this.sortRowsEditor.Size = new System.Drawing.Size(121, 21);
        this.sortRowsEditor.TabIndex = 4;
        // 
        // sortRowsLabel
        // 
        this.sortRowsLabel.AutoSize = true;
        this.sortRowsLabel.Location = new System.Drawing.Point(20, 43);
        this.sortRowsLabel.Name = ResourceStrings.Get(-1305858357);
        this.sortRowsLabel.Size = new System.Drawing.Size(72, 15);
        this.sortRowsLabel.TabIndex = 3;
        this.sortRowsLabel.Text = ResourceStrings.Get(-1305858204);
        // 
        // filterRowsFilterButton
        // 
        this.filterRowsFilterButton.AutoSize = true;
        this.filterRowsFilterButton.Location = new System.Drawing.Point(157, 12);
        this.filterRowsFilterButton.Name = ResourceStrings.Get(-1305860885);
        this.filterRowsFilterButton.Size = new System.Drawing.Size(71, 19);
        this.filterRowsFilterButton.TabIndex = 1;
        this.filterRowsFilterButton.TabStop = true;
        this.filterRowsFilterButton.Text = ResourceStrings.Get(-1305858338);
        this.filterRowsFilterButton.UseVisualStyleBackColor = true;
        // 
        // tableViewPanel
        // 
        this.tableViewPanel.Controls.Add(this.windowSectionBox);
        this.tableViewPanel.Controls.Add(this.windowTitleText);
        this.tableViewPanel.Controls.Add(this.windowTitleLabel);
        this.tableViewPanel.Location = new System.Drawing.Point(91, 97);
        this.tableViewPanel.Name = ResourceStrings.Get(-1305858385);
        this.tableViewPanel.Size = new System.Drawing.Size(610, 455);
        this.tableViewPanel.TabIndex = 19;
        // 
        // windowSectionBox
        // 
        this.windowSectionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.windowSectionBox.ContentsPanel.Controls.Add(this.timeFormatEditor);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.timeFormatLabel);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.flowDirectionLabel);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.windowSizePanel);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.displayLayoutLayoutControl);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.startMaximizedCheckBox);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.backColorLabel);
        this.windowSectionBox.ContentsPanel.Controls.Add(this.backColorEditor);
        this.windowSectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.windowSectionBox.ContentsPanel.Enabled = true;
        this.windowSectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.windowSectionBox.ContentsPanel.Name = ResourceStrings.Get(-1305858369);
        this.windowSectionBox.ContentsPanel.Size = new System.Drawing.Size(600, 183);
        this.windowSectionBox.ContentsPanel.TabIndex = 3;
        this.windowSectionBox.ContentsPanel.Visible = true;
        this.windowSectionBox.Location = new System.Drawing.Point(7, 55);
        this.windowSectionBox.Name = ResourceStrings.Get(-1305858424);
        this.windowSectionBox.Size = new System.Drawing.Size(600, 211);
        this.windowSectionBox.TabIndex = 60;
        this.windowSectionBox.Title = ResourceStrings.Get(-1305858464);
        // 
        // timeFormatEditor
        // 
        this.timeFormatEditor.Location = new System.Drawing.Point(112, 66);
        this.timeFormatEditor.Name = ResourceStrings.Get(-1305858447);
        this.timeFormatEditor.Size = new System.Drawing.Size(153, 20);
        this.timeFormatEditor.TabIndex = 62;
        // 
        // timeFormatLabel
        // 
        this.timeFormatLabel.AutoSize = true;
        this.timeFormatLabel.Location = new System.Drawing.Point(0, 69);
        this.timeFormatLabel.Name = ResourceStrings.Get(-1305858484);
        this.timeFormatLabel.Size = new System.Drawing.Size(88, 15);
        this.timeFormatLabel.TabIndex = 61;
        this.timeFormatLabel.Text = ResourceStrings.Get(-1305858478);
        // 
        // flowDirectionLabel
        // 
        this.flowDirectionLabel.AutoSize = true;
        this.flowDirectionLabel.Location = new System.Drawing.Point(0, 12);
        this.flowDirectionLabel.Name = ResourceStrings.Get(-1305858514);
        this.flowDirectionLabel.Size = new System.Drawing.Size(70, 15);
        this.flowDirectionLabel.TabIndex = 60;
        this.flowDirectionLabel.Text = ResourceStrings.Get(-1305858500);
        // 
        // windowSizePanel
        // 
        this.windowSizePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.windowSizePanel.Controls.Add(this.windowHeightLabel);
        this.windowSizePanel.Controls.Add(this.windowWidthUnitLabel);
        this.windowSizePanel.Controls.Add(this.windowWidthLabel);
        this.windowSizePanel.Controls.Add(this.windowHeightUnitLabel);
        this.windowSizePanel.Controls.Add(this.windowHeightEditor);
        this.windowSizePanel.Controls.Add(this.windowWidthEditor);
        this.windowSizePanel.Location = new System.Drawing.Point(26, 124);
        this.windowSizePanel.Name = ResourceStrings.Get(-1305858545);
        this.windowSizePanel.Size = new System.Drawing.Size(568, 33);
        this.windowSizePanel.TabIndex = 59;
        // 
        // windowHeightLabel
        // 
        this.windowHeightLabel.AutoSize = true;
        this.windowHeightLabel.Location = new System.Drawing.Point(8, 9);
        this.windowHeightLabel.Name = ResourceStrings.Get(-1305858542);
        this.windowHeightLabel.Size = new System.Drawing.Size(40, 15);
        this.windowHeightLabel.TabIndex = 53;
        this.windowHeightLabel.Text = ResourceStrings.Get(-1305859616);
        // 
        // windowWidthUnitLabel
        // 
        this.windowWidthUnitLabel.AutoSize = true;
        this.windowWidthUnitLabel.Location = new System.Drawing.Point(250, 9);
        this.windowWidthUnitLabel.Name = ResourceStrings.Get(-1305859596);
        this.windowWidthUnitLabel.Size = new System.Drawing.Size(20, 15);
        this.windowWidthUnitLabel.TabIndex = 58;
        this.windowWidthUnitLabel.Text = ResourceStrings.Get(-1305859590);
        // 
        // windowWidthLabel
        // 
        this.windowWidthLabel.AutoSize = true;
        this.windowWidthLabel.Location = new System.Drawing.Point(143, 9);
        this.windowWidthLabel.Name = ResourceStrings.Get(-1305859635);
        this.windowWidthLabel.Size = new System.Drawing.Size(42, 15);
        this.windowWidthLabel.TabIndex = 54;
        this.windowWidthLabel.Text = ResourceStrings.Get(-1305859629);
        // 
        // windowHeightUnitLabel
        // 
        this.windowHeightUnitLabel.AutoSize = true;
        this.windowHeightUnitLabel.Location = new System.Drawing.Point(117, 9);
        this.windowHeightUnitLabel.Name = ResourceStrings.Get(-1305859679);
        this.windowHeightUnitLabel.Size = new System.Drawing.Size(20, 15);
        this.windowHeightUnitLabel.TabIndex = 57;
        this.windowHeightUnitLabel.Text = ResourceStrings.Get(-1305859590);
        // 
        // windowHeightEditor
        // 
        this.windowHeightEditor.Location = new System.Drawing.Point(54, 6);
        this.windowHeightEditor.Name = ResourceStrings.Get(-1305859657);
        this.windowHeightEditor.Size = new System.Drawing.Size(57, 20);
        this.windowHeightEditor.TabIndex = 55;
        // 
        // windowWidthEditor
        // 
        this.windowWidthEditor.Location = new System.Drawing.Point(187, 6);
        this.windowWidthEditor.Name = ResourceStrings.Get(-1305859699);
        this.windowWidthEditor.Size = new System.Drawing.Size(57, 20);
        this.windowWidthEditor.TabIndex = 56;
        // 
        // displayLayoutLayoutControl
        // 
        this.displayLayoutLayoutControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.displayLayoutLayoutControl.FormattingEnabled = true;
        this.displayLayoutLayoutControl.Items.AddRange(new object[] {
        ResourceStrings.Get(-1305859688),
        ResourceStrings.Get(-1305859726),
        ResourceStrings.Get(-1305859756),
        ResourceStrings.Get(-1305859800)});
        this.displayLayoutLayoutControl.Location = new System.Drawing.Point(112, 9);
        this.displayLayoutLayoutControl.Name = ResourceStrings.Get(-1305859828);
        this.displayLayoutLayoutControl.Size = new System.Drawing.Size(153, 21);
        this.displayLayoutLayoutControl.TabIndex = 2;
        // 
        // startMaximizedCheckBox
        // 
        this.startMaximizedCheckBox.AutoSize = true;
        this.startMaximizedCheckBox.Location = new System.Drawing.Point(3, 96);
        this.startMaximizedCheckBox.Name = ResourceStrings.Get(-1305859865);
        this.startMaximizedCheckBox.Size = new System.Drawing.Size(238, 19);
        this.startMaximizedCheckBox.TabIndex = 52;
        this.startMaximizedCheckBox.Text = ResourceStrings.Get(-1305859844);
        this.startMaximizedCheckBox.UseVisualStyleBackColor = true;
        // 
        // backColorLabel
        // 
        this.backColorLabel.AutoSize = true;
        this.backColorLabel.Location = new System.Drawing.Point(0, 41);
        this.backColorLabel.Name = ResourceStrings.Get(-1305859936);
        this.backColorLabel.Size = new System.Drawing.Size(103, 15);
        this.backColorLabel.TabIndex = 30;
        this.backColorLabel.Text = ResourceStrings.Get(-1305859914);
        // 
        // backColorEditor
        // 
        this.backColorEditor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.backColorEditor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.backColorEditor.FormattingEnabled = true;
        this.backColorEditor.Location = new System.Drawing.Point(112, 38);
        this.backColorEditor.Name = ResourceStrings.Get(-1305859954);
        this.backColorEditor.Size = new System.Drawing.Size(153, 21);
        this.backColorEditor.TabIndex = 31;
        // 
        // windowTitleText
        // 
        this.windowTitleText.Location = new System.Drawing.Point(80, 13);
        this.windowTitleText.Name = ResourceStrings.Get(-1305860000);
        this.windowTitleText.Size = new System.Drawing.Size(257, 20);
        this.windowTitleText.TabIndex = 51;
        // 
        // windowTitleLabel
        // 
        this.windowTitleLabel.AutoSize = true;
        this.windowTitleLabel.Location = new System.Drawing.Point(4, 15);
        this.windowTitleLabel.Name = ResourceStrings.Get(-1305859984);
        this.windowTitleLabel.Size = new System.Drawing.Size(70, 15);
        this.windowTitleLabel.TabIndex = 50;
        this.windowTitleLabel.Text = ResourceStrings.Get(-1305860026);
        // 
        // windowsStyleLabel
        // 
        this.windowsStyleLabel.AutoSize = true;
        this.windowsStyleLabel.Location = new System.Drawing.Point(3, 12);
        this.windowsStyleLabel.Name = ResourceStrings.Get(-1305860014);
        this.windowsStyleLabel.Size = new System.Drawing.Size(102, 13);
        this.windowsStyleLabel.TabIndex = 1;
        this.windowsStyleLabel.Text = ResourceStrings.Get(-1305860063);
        // 
        // layoutLabel
        // 
        this.layoutLabel.AutoSize = true;
        this.layoutLabel.Location = new System.Drawing.Point(215, 3);
        this.layoutLabel.Name = ResourceStrings.Get(-1305860040);
        this.layoutLabel.Size = new System.Drawing.Size(51, 15);
        this.layoutLabel.TabIndex = 50;
        this.layoutLabel.Text = ResourceStrings.Get(-1305860082);
        // 
        // unitDisplayLayout
        // 
        this.unitDisplayLayout.ColumnCount = 2;
        this.unitDisplayLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.unitDisplayLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.unitDisplayLayout.Controls.Add(this.layoutBottomLeftButton, 0, 1);
        this.unitDisplayLayout.Controls.Add(this.layoutTopRightButton, 1, 0);
        this.unitDisplayLayout.Controls.Add(this.layoutTopLeftButton, 0, 0);
        this.unitDisplayLayout.Location = new System.Drawing.Point(218, 27);
        this.unitDisplayLayout.Margin = new System.Windows.Forms.Padding(0);
        this.unitDisplayLayout.Name = ResourceStrings.Get(-1305860687);
        this.unitDisplayLayout.RowCount = 2;
        this.unitDisplayLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.unitDisplayLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.unitDisplayLayout.Size = new System.Drawing.Size(99, 61);
        this.unitDisplayLayout.TabIndex = 49;
        // 
        // layoutBottomLeftButton
        // 
        this.layoutBottomLeftButton.ContextMenuStrip = this.secondaryLayoutMenuStrip;
        this.layoutBottomLeftButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layoutBottomLeftButton.Location = new System.Drawing.Point(1, 31);
        this.layoutBottomLeftButton.Margin = new System.Windows.Forms.Padding(1);
        this.layoutBottomLeftButton.Name = ResourceStrings.Get(-1305860065);
        this.layoutBottomLeftButton.Size = new System.Drawing.Size(47, 29);
        this.layoutBottomLeftButton.TabIndex = 10;
        this.layoutBottomLeftButton.UseVisualStyleBackColor = true;
        this.layoutBottomLeftButton.TextChanged += new System.EventHandler(this.OnLayoutBottomLeftButtonTextChanged);
        this.layoutBottomLeftButton.Click += new System.EventHandler(this.OnLayoutBottomLeftButtonClick);
        // 
        // secondaryLayoutMenuStrip
        // 
        this.secondaryLayoutMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.secondaryLayoutMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.secondaryMenuNoneItem,
        this.secondaryMenuFirstOptionItem,
        this.secondaryMenuSecondOptionItem});
        this.secondaryLayoutMenuStrip.Name = ResourceStrings.Get(-1305861216);
        this.secondaryLayoutMenuStrip.Size = new System.Drawing.Size(107, 76);
        this.secondaryLayoutMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler((object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e) =>
        {
            System.Windows.Forms.ContextMenuStrip menuStrip = sender as System.Windows.Forms.ContextMenuStrip;
            if ((menuStrip != null) && (menuStrip.SourceControl != null))
            {
                if (e.ClickedItem.Text == ResourceStrings.Get(-1305858745))
                {
                    menuStrip.SourceControl.Text = string.Empty;
                    return;
                }
                menuStrip.SourceControl.Text = e.ClickedItem.Text;
            }
        }
        );
        // 
        // secondaryMenuNoneItem
        // 
        this.secondaryMenuNoneItem.Name = ResourceStrings.Get(-1305859090);
        this.secondaryMenuNoneItem.Size = new System.Drawing.Size(106, 24);
        this.secondaryMenuNoneItem.Text = ResourceStrings.Get(-1305858745);
        // 
        // secondaryMenuFirstOptionItem
        // 
        this.secondaryMenuFirstOptionItem.Name = ResourceStrings.Get(-1305859135);
        this.secondaryMenuFirstOptionItem.Size = new System.Drawing.Size(106, 24);
        this.secondaryMenuFirstOptionItem.Text = ResourceStrings.Get(-1305858659);
        // 
        // secondaryMenuSecondOptionItem
        // 
        this.secondaryMenuSecondOptionItem.Name = ResourceStrings.Get(-1305859112);
        this.secondaryMenuSecondOptionItem.Size = new System.Drawing.Size(106, 24);
        this.secondaryMenuSecondOptionItem.Text = ResourceStrings.Get(-1305858713);
        // 
        // layoutTopRightButton
        // 
        this.layoutTopRightButton.ContextMenuStrip = this.secondaryLayoutMenuStrip;
        this.layoutTopRightButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layoutTopRightButton.Location = new System.Drawing.Point(50, 1);
        this.layoutTopRightButton.Margin = new System.Windows.Forms.Padding(1);
        this.layoutTopRightButton.Name = ResourceStrings.Get(-1305859149);
        this.layoutTopRightButton.Size = new System.Drawing.Size(48, 28);
        this.layoutTopRightButton.TabIndex = 9;
        this.layoutTopRightButton.UseVisualStyleBackColor = true;
        this.layoutTopRightButton.TextChanged += new System.EventHandler(this.OnLayoutTopRightButtonTextChanged);
        this.layoutTopRightButton.Click += new System.EventHandler(this.OnLayoutTopRightButtonClick);
        // 
        // layoutTopLeftButton
        // 
        this.layoutTopLeftButton.ContextMenuStrip = this.primaryLayoutMenuStrip;
        this.layoutTopLeftButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layoutTopLeftButton.Location = new System.Drawing.Point(1, 1);
        this.layoutTopLeftButton.Margin = new System.Windows.Forms.Padding(1);
        this.layoutTopLeftButton.Name = ResourceStrings.Get(-1305859198);
        this.layoutTopLeftButton.Size = new System.Drawing.Size(47, 28);
        this.layoutTopLeftButton.TabIndex = 8;
        this.layoutTopLeftButton.Text = ResourceStrings.Get(-1305858659);
        this.layoutTopLeftButton.UseVisualStyleBackColor = true;
        this.layoutTopLeftButton.TextChanged += new System.EventHandler(this.OnLayoutTopLeftButtonTextChanged);
        this.layoutTopLeftButton.Click += new System.EventHandler(this.OnLayoutTopLeftButtonClick);
        // 
        // primaryLayoutMenuStrip
        // 
        this.primaryLayoutMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.primaryLayoutMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.primaryMenuSecondOptionItem,
        this.primaryMenuFirstOptionItem});
        this.primaryLayoutMenuStrip.Name = ResourceStrings.Get(-1305861753);
        this.primaryLayoutMenuStrip.Size = new System.Drawing.Size(105, 52);
        this.primaryLayoutMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnPrimaryLayoutMenuItemClicked);
        // 
        // primaryMenuSecondOptionItem
        // 
        this.primaryMenuSecondOptionItem.Name = ResourceStrings.Get(-1305859171);
        this.primaryMenuSecondOptionItem.Size = new System.Drawing.Size(104, 24);
        this.primaryMenuSecondOptionItem.Text = ResourceStrings.Get(-1305858713);
        // 
        // primaryMenuFirstOptionItem
        // 
        this.primaryMenuFirstOptionItem.Name = ResourceStrings.Get(-1305859212);
        this.primaryMenuFirstOptionItem.Size = new System.Drawing.Size(104, 24);
        this.primaryMenuFirstOptionItem.Text = ResourceStrings.Get(-1305858659);
        // 
        // primaryRowLabel
        // 
        this.primaryRowLabel.AutoSize = true;
        this.primaryRowLabel.Location = new System.Drawing.Point(3, 30);
        this.primaryRowLabel.Name = ResourceStrings.Get(-1305859249);
        this.primaryRowLabel.Size = new System.Drawing.Size(50, 15);
        this.primaryRowLabel.TabIndex = 4;
        this.primaryRowLabel.Text = ResourceStrings.Get(-1305859235);
        // 
        // maxPagesUnitLabel
        // 
        this.maxPagesUnitLabel.AutoSize = true;
        this.maxPagesUnitLabel.Location = new System.Drawing.Point(254, 175);
        this.maxPagesUnitLabel.Name = ResourceStrings.Get(-1305859283);
        this.maxPagesUnitLabel.Size = new System.Drawing.Size(20, 15);
        this.maxPagesUnitLabel.TabIndex = 48;
        this.maxPagesUnitLabel.Text = ResourceStrings.Get(-1305859590);
        // 
        // fontNameLabel
        // 
        this.fontNameLabel.AutoSize = true;
        this.fontNameLabel.Location = new System.Drawing.Point(0, 108);
        this.fontNameLabel.Name = ResourceStrings.Get(-1305859277);
        this.fontNameLabel.Size = new System.Drawing.Size(58, 15);
        this.fontNameLabel.TabIndex = 11;
        this.fontNameLabel.Text = ResourceStrings.Get(-1305859327);
        // 
        // maxPagesLabel
        // 
        this.maxPagesLabel.AutoSize = true;
        this.maxPagesLabel.Location = new System.Drawing.Point(143, 176);
        this.maxPagesLabel.Name = ResourceStrings.Get(-1305859309);
        this.maxPagesLabel.Size = new System.Drawing.Size(42, 15);
        this.maxPagesLabel.TabIndex = 19;
        this.maxPagesLabel.Text = ResourceStrings.Get(-1305859629);
        // 
        // fontSizeLabel
        // 
        this.fontSizeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.fontSizeLabel.AutoSize = true;
        this.fontSizeLabel.Location = new System.Drawing.Point(513, 105);
        this.fontSizeLabel.Name = ResourceStrings.Get(-1305859359);
        this.fontSizeLabel.Size = new System.Drawing.Size(44, 15);
        this.fontSizeLabel.TabIndex = 13;
        this.fontSizeLabel.Text = ResourceStrings.Get(-1305859340);
        // 
        // maxPagesEditor
        // 
        this.maxPagesEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.maxPagesEditor.Location = new System.Drawing.Point(191, 173);
        this.maxPagesEditor.Name = ResourceStrings.Get(-1305859333);
        this.maxPagesEditor.Size = new System.Drawing.Size(57, 20);
        this.maxPagesEditor.TabIndex = 20;
        // 
        // fontSelectButton
        // 
        this.fontSelectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.fontSelectButton.Location = new System.Drawing.Point(523, 129);
        this.fontSelectButton.Name = ResourceStrings.Get(-1305859381);
        this.fontSelectButton.Size = new System.Drawing.Size(75, 23);
        this.fontSelectButton.TabIndex = 15;
        this.fontSelectButton.Text = ResourceStrings.Get(-1305859366);
        this.fontSelectButton.UseVisualStyleBackColor = true;
        this.fontSelectButton.Click += new System.EventHandler(this.OnFontSelectButtonClick);
        // 
        // secondaryRowEditor
        // 
        this.secondaryRowEditor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.secondaryRowEditor.FormattingEnabled = true;
        this.secondaryRowEditor.Location = new System.Drawing.Point(64, 52);
        this.secondaryRowEditor.Name = ResourceStrings.Get(-1305859414);
        this.secondaryRowEditor.Size = new System.Drawing.Size(128, 21);
        this.secondaryRowEditor.TabIndex = 7;
        // 
        // fontNameValueLabel
        // 
        this.fontNameValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.fontNameValueLabel.BackColor = System.Drawing.Color.White;
        this.fontNameValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.fontNameValueLabel.Location = new System.Drawing.Point(64, 105);
        this.fontNameValueLabel.Name = ResourceStrings.Get(-1305859398);
        this.fontNameValueLabel.Size = new System.Drawing.Size(443, 18);
        this.fontNameValueLabel.TabIndex = 12;
        this.fontNameValueLabel.Text = ResourceStrings.Get(-1305859436);
        this.fontNameValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // secondaryRowLabel
        // 
        this.secondaryRowLabel.AutoSize = true;
        this.secondaryRowLabel.Location = new System.Drawing.Point(3, 57);
        this.secondaryRowLabel.Name = ResourceStrings.Get(-1305859428);
        this.secondaryRowLabel.Size = new System.Drawing.Size(50, 15);
        this.secondaryRowLabel.TabIndex = 6;
        this.secondaryRowLabel.Text = ResourceStrings.Get(-1305859486);
        // 
        // fontSizeValueLabel
        // 
        this.fontSizeValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.fontSizeValueLabel.BackColor = System.Drawing.Color.White;
        this.fontSizeValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.fontSizeValueLabel.Location = new System.Drawing.Point(563, 102);
        this.fontSizeValueLabel.Name = ResourceStrings.Get(-1305859470);
        this.fontSizeValueLabel.Size = new System.Drawing.Size(35, 18);
        this.fontSizeValueLabel.TabIndex = 14;
        this.fontSizeValueLabel.Text = ResourceStrings.Get(-1305859436);
        this.fontSizeValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // primaryRowEditor
        // 
        this.primaryRowEditor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.primaryRowEditor.FormattingEnabled = true;
        this.primaryRowEditor.Location = new System.Drawing.Point(64, 27);
        this.primaryRowEditor.Name = ResourceStrings.Get(-1305859508);
        this.primaryRowEditor.Size = new System.Drawing.Size(128, 21);
        this.primaryRowEditor.TabIndex = 5;
        // 
        // maxRowsLabel
        // 
        this.maxRowsLabel.AutoSize = true;
        this.maxRowsLabel.Location = new System.Drawing.Point(5, 175);
        this.maxRowsLabel.Name = ResourceStrings.Get(-1305859492);
        this.maxRowsLabel.Size = new System.Drawing.Size(40, 15);
        this.maxRowsLabel.TabIndex = 16;
        this.maxRowsLabel.Text = ResourceStrings.Get(-1305859616);
        // 
        // maxRowsEditor
        // 
        this.maxRowsEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.maxRowsEditor.Location = new System.Drawing.Point(46, 173);
        this.maxRowsEditor.Name = ResourceStrings.Get(-1305859549);
        this.maxRowsEditor.Size = new System.Drawing.Size(57, 20);
        this.maxRowsEditor.TabIndex = 17;
        // 
        // maxRowsUnitLabel
        // 
        this.maxRowsUnitLabel.AutoSize = true;
        this.maxRowsUnitLabel.Location = new System.Drawing.Point(104, 175);
        this.maxRowsUnitLabel.Name = ResourceStrings.Get(-1305859534);
        this.maxRowsUnitLabel.Size = new System.Drawing.Size(20, 15);
        this.maxRowsUnitLabel.TabIndex = 18;
        this.maxRowsUnitLabel.Text = ResourceStrings.Get(-1305859590);
        // 
        // hScrollBarForColumnsNarrowerThanLayoutCheckBox
        // 
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.AutoSize = true;
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.Location = new System.Drawing.Point(12, 711);
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.Name = ResourceStrings.Get(-1305859584);
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.Size = new System.Drawing.Size(208, 19);
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.TabIndex = 1;
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.Text = ResourceStrings.Get(-1305856538);
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.UseVisualStyleBackColor = true;
        this.hScrollBarForColumnsNarrowerThanLayoutCheckBox.Visible = false;
        // 
        // colorsRowsTableColorsPanel
        // 
        this.colorsRowsTableColorsPanel.Controls.Add(this.channelColorsGroupBox);
        this.colorsRowsTableColorsPanel.Controls.Add(this.restoreColorsButton);
        this.colorsRowsTableColorsPanel.Controls.Add(this.saveColorsButton);
        this.colorsRowsTableColorsPanel.Controls.Add(this.resetColorsButton);
        this.colorsRowsTableColorsPanel.Controls.Add(this.channelsLabel);
        this.colorsRowsTableColorsPanel.Controls.Add(this.channelsListBox);
        this.colorsRowsTableColorsPanel.Location = new System.Drawing.Point(106, 156);
        this.colorsRowsTableColorsPanel.Name = ResourceStrings.Get(-1305856563);
        this.colorsRowsTableColorsPanel.Size = new System.Drawing.Size(610, 455);
        this.colorsRowsTableColorsPanel.TabIndex = 20;
        this.colorsRowsTableColorsPanel.Visible = false;
        // 
        // channelColorsGroupBox
        // 
        this.channelColorsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.channelColorsGroupBox.Controls.Add(this.channelBackColorLabel);
        this.channelColorsGroupBox.Controls.Add(this.channelBackColorEditor);
        this.channelColorsGroupBox.Controls.Add(this.channelForeColorLabel);
        this.channelColorsGroupBox.Controls.Add(this.channelForeColorEditor);
        this.channelColorsGroupBox.Location = new System.Drawing.Point(470, 54);
        this.channelColorsGroupBox.Name = ResourceStrings.Get(-1305856545);
        this.channelColorsGroupBox.Size = new System.Drawing.Size(137, 141);
        this.channelColorsGroupBox.TabIndex = 27;
        this.channelColorsGroupBox.TabStop = false;
        this.channelColorsGroupBox.Text = ResourceStrings.Get(-1305856593);
        // 
        // channelBackColorLabel
        // 
        this.channelBackColorLabel.AutoSize = true;
        this.channelBackColorLabel.Location = new System.Drawing.Point(6, 16);
        this.channelBackColorLabel.Name = ResourceStrings.Get(-1305856590);
        this.channelBackColorLabel.Size = new System.Drawing.Size(61, 15);
        this.channelBackColorLabel.TabIndex = 24;
        this.channelBackColorLabel.Text = ResourceStrings.Get(-1305856639);
        // 
        // channelBackColorEditor
        // 
        this.channelBackColorEditor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.channelBackColorEditor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.channelBackColorEditor.FormattingEnabled = true;
        this.channelBackColorEditor.Location = new System.Drawing.Point(7, 32);
        this.channelBackColorEditor.Name = ResourceStrings.Get(-1305856624);
        this.channelBackColorEditor.Size = new System.Drawing.Size(121, 21);
        this.channelBackColorEditor.TabIndex = 25;
        this.channelBackColorEditor.SelectedIndexChanged += new System.EventHandler(this.OnChannelBackColorChanged);
        // 
        // channelForeColorLabel
        // 
        this.channelForeColorLabel.AutoSize = true;
        this.channelForeColorLabel.Location = new System.Drawing.Point(6, 81);
        this.channelForeColorLabel.Name = ResourceStrings.Get(-1305856658);
        this.channelForeColorLabel.Size = new System.Drawing.Size(75, 15);
        this.channelForeColorLabel.TabIndex = 26;
        this.channelForeColorLabel.Text = ResourceStrings.Get(-1305856643);
        // 
        // channelForeColorEditor
        // 
        this.channelForeColorEditor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.channelForeColorEditor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.channelForeColorEditor.FormattingEnabled = true;
        this.channelForeColorEditor.Location = new System.Drawing.Point(7, 100);
        this.channelForeColorEditor.Name = ResourceStrings.Get(-1305856690);
        this.channelForeColorEditor.Size = new System.Drawing.Size(121, 21);
        this.channelForeColorEditor.TabIndex = 28;
        this.channelForeColorEditor.SelectedIndexChanged += new System.EventHandler(this.OnChannelForeColorChanged);
        // 
        // restoreColorsButton
        // 
        this.restoreColorsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.restoreColorsButton.Image = ImageResources2.GetBitmap10();
        this.restoreColorsButton.Location = new System.Drawing.Point(498, 10);
        this.restoreColorsButton.Name = ResourceStrings.Get(-1305856732);
        this.restoreColorsButton.Size = new System.Drawing.Size(28, 23);
        this.restoreColorsButton.TabIndex = 23;
        this.toolTip1.SetToolTip(this.restoreColorsButton, ResourceStrings.Get(-1305856715));
        this.restoreColorsButton.UseVisualStyleBackColor = true;
        this.restoreColorsButton.Click += new System.EventHandler(this.OnRestoreColorsButtonClick);
        // 
        // saveColorsButton
        // 
        this.saveColorsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.saveColorsButton.Image = ImageResources2.GetBitmap06();
        this.saveColorsButton.Location = new System.Drawing.Point(470, 10);
        this.saveColorsButton.Name = ResourceStrings.Get(-1305856738);
        this.saveColorsButton.Size = new System.Drawing.Size(25, 23);
        this.saveColorsButton.TabIndex = 22;
        this.toolTip1.SetToolTip(this.saveColorsButton, ResourceStrings.Get(-1305856788));
        this.saveColorsButton.UseVisualStyleBackColor = true;
        this.saveColorsButton.Click += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SavedColorPair[] colors = new SavedColorPair[this.channelsListBox.Items.Count];
            for (int index = 0; index < colors.Length && index < this.channelsListBox.Items.Count; index++)
            {
                ColoredStatusItem item = (ColoredStatusItem)this.channelsListBox.Items[index];
                SavedColorPair pair = new SavedColorPair(item.GetBackColor(), item.GetForeColor());
                colors[index] = pair;
            }
            savedColors = colors;
            this.restoreColorsButton.Enabled = true;
            BosMon.Gui.BosMonMessageBox.Show(ResourceStrings.Get(-1305858762));
        }
        );
        // 
        // resetColorsButton
        // 
        this.resetColorsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.resetColorsButton.Location = new System.Drawing.Point(344, 425);
        this.resetColorsButton.Name = ResourceStrings.Get(-1305856814);
        this.resetColorsButton.Size = new System.Drawing.Size(120, 23);
        this.resetColorsButton.TabIndex = 29;
        this.resetColorsButton.Text = ResourceStrings.Get(-1305856855);
        this.toolTip1.SetToolTip(this.resetColorsButton, ResourceStrings.Get(-1305856838));
        this.resetColorsButton.UseVisualStyleBackColor = true;
        this.resetColorsButton.Click += new System.EventHandler(this.OnResetColorsButtonClick);
        // 
        // channelsLabel
        // 
        this.channelsLabel.AutoSize = true;
        this.channelsLabel.Location = new System.Drawing.Point(99, -58);
        this.channelsLabel.Name = ResourceStrings.Get(-1305856913);
        this.channelsLabel.Size = new System.Drawing.Size(78, 15);
        this.channelsLabel.TabIndex = 12;
        this.channelsLabel.Text = ResourceStrings.Get(-1305856910);
        // 
        // channelsListBox
        // 
        this.channelsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.channelsListBox.FormattingEnabled = true;
        this.channelsListBox.Location = new System.Drawing.Point(7, 12);
        this.channelsListBox.Name = ResourceStrings.Get(-1305856945);
        this.channelsListBox.Size = new System.Drawing.Size(457, 407);
        this.channelsListBox.TabIndex = 21;
        this.channelsListBox.SelectedIndexChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            if (this.channelsListBox.SelectedIndex >= 0)
            {
                ColoredStatusItem item = (ColoredStatusItem)this.channelsListBox.SelectedItem;
                this.channelBackColorEditor.SelectedIndex = ColorNameTable.GetIndexOfColor(item.GetBackColor().ToKnownColor());
                this.channelForeColorEditor.SelectedIndex = ColorNameTable.GetIndexOfColor(item.GetForeColor().ToKnownColor());
            }
        }
        );
        // 
        // columnsListBox
        // 
        this.columnsListBox.FormattingEnabled = true;
        this.columnsListBox.Location = new System.Drawing.Point(6, 6);
        this.columnsListBox.Name = ResourceStrings.Get(-1305856988);
        this.columnsListBox.Size = new System.Drawing.Size(271, 238);
        this.columnsListBox.TabIndex = 3;
        this.columnsListBox.SelectedIndexChanged += new System.EventHandler(this.OnColumnsListBoxSelectedIndexChanged);
        // 
        // addColumnButton
        // 
        this.addColumnButton.Location = new System.Drawing.Point(37, 244);
        this.addColumnButton.Name = ResourceStrings.Get(-1305856976);
        this.addColumnButton.Size = new System.Drawing.Size(75, 23);
        this.addColumnButton.TabIndex = 4;
        this.addColumnButton.Text = ResourceStrings.Get(-1305857022);
        this.addColumnButton.UseVisualStyleBackColor = true;
        // 
        // removeColumnButton
        // 
        this.removeColumnButton.Location = new System.Drawing.Point(199, 244);
        this.removeColumnButton.Name = ResourceStrings.Get(-1305856995);
        this.removeColumnButton.Size = new System.Drawing.Size(75, 23);
        this.removeColumnButton.TabIndex = 5;
        this.removeColumnButton.Text = ResourceStrings.Get(-1305860399);
        this.removeColumnButton.UseVisualStyleBackColor = true;
        // 
        // restoreOriginalColumnsButton
        // 
        this.restoreOriginalColumnsButton.Location = new System.Drawing.Point(118, 244);
        this.restoreOriginalColumnsButton.Name = ResourceStrings.Get(-1305856017);
        this.restoreOriginalColumnsButton.Size = new System.Drawing.Size(75, 23);
        this.restoreOriginalColumnsButton.TabIndex = 6;
        this.restoreOriginalColumnsButton.Text = ResourceStrings.Get(-1305856008);
        this.restoreOriginalColumnsButton.UseVisualStyleBackColor = true;
        // 
        // columnsPanel
        // 
        this.columnsPanel.Controls.Add(this.restoreOriginalColumnsButton);
        this.columnsPanel.Controls.Add(this.columnsListBox);
        this.columnsPanel.Controls.Add(this.removeColumnButton);
        this.columnsPanel.Controls.Add(this.addColumnButton);
        this.columnsPanel.Location = new System.Drawing.Point(1081, 544);
        this.columnsPanel.Name = ResourceStrings.Get(-1305856053);
        this.columnsPanel.Size = new System.Drawing.Size(277, 270);
        this.columnsPanel.TabIndex = 21;
        this.columnsPanel.Visible = false;
        // 
        // displayPanel
        // 
        this.displayPanel.Controls.Add(this.displaySectionBox);
        this.displayPanel.Controls.Add(this.autoScrollSectionCheckBox);
        this.displayPanel.Location = new System.Drawing.Point(1407, 48);
        this.displayPanel.Name = ResourceStrings.Get(-1305856091);
        this.displayPanel.Size = new System.Drawing.Size(610, 455);
        this.displayPanel.TabIndex = 103;
        // 
        // displaySectionBox
        // 
        this.displaySectionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.displaySectionBox.ContentsPanel.Controls.Add(this.layoutLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.primaryRowLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.unitDisplayLayout);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.maxRowsUnitLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.maxRowsEditor);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.maxPagesUnitLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.maxRowsLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.fontNameLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.primaryRowEditor);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.maxPagesLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.fontSizeValueLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.fontSizeLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.secondaryRowLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.maxPagesEditor);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.fontNameValueLabel);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.fontSelectButton);
        this.displaySectionBox.ContentsPanel.Controls.Add(this.secondaryRowEditor);
        this.displaySectionBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.displaySectionBox.ContentsPanel.Enabled = true;
        this.displaySectionBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.displaySectionBox.ContentsPanel.Name = ResourceStrings.Get(-1305858369);
        this.displaySectionBox.ContentsPanel.Size = new System.Drawing.Size(601, 228);
        this.displaySectionBox.ContentsPanel.TabIndex = 3;
        this.displaySectionBox.ContentsPanel.Visible = true;
        this.displaySectionBox.Location = new System.Drawing.Point(6, 89);
        this.displaySectionBox.Name = ResourceStrings.Get(-1305856076);
        this.displaySectionBox.Size = new System.Drawing.Size(601, 256);
        this.displaySectionBox.TabIndex = 30;
        this.displaySectionBox.Title = ResourceStrings.Get(-1305856116);
        // 
        // autoScrollSectionCheckBox
        // 
        this.autoScrollSectionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.autoScrollSectionCheckBox.Checked = false;
        this.autoScrollSectionCheckBox.ContentsPanel.Controls.Add(this.foreColorLabel);
        this.autoScrollSectionCheckBox.ContentsPanel.Controls.Add(this.foreColorEditor);
        this.autoScrollSectionCheckBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.autoScrollSectionCheckBox.ContentsPanel.Enabled = true;
        this.autoScrollSectionCheckBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.autoScrollSectionCheckBox.ContentsPanel.Name = ResourceStrings.Get(-1305858369);
        this.autoScrollSectionCheckBox.ContentsPanel.Size = new System.Drawing.Size(604, 47);
        this.autoScrollSectionCheckBox.ContentsPanel.TabIndex = 3;
        this.autoScrollSectionCheckBox.ContentsPanel.Visible = true;
        this.autoScrollSectionCheckBox.Location = new System.Drawing.Point(3, 8);
        this.autoScrollSectionCheckBox.Name = ResourceStrings.Get(-1305856109);
        this.autoScrollSectionCheckBox.Size = new System.Drawing.Size(604, 75);
        this.autoScrollSectionCheckBox.TabIndex = 51;
        this.autoScrollSectionCheckBox.Title = ResourceStrings.Get(-1305856129);
        this.autoScrollSectionCheckBox.CheckedChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            return;
        }
        );
        // 
        // foreColorLabel
        // 
        this.foreColorLabel.AutoSize = true;
        this.foreColorLabel.Location = new System.Drawing.Point(3, 16);
        this.foreColorLabel.Name = ResourceStrings.Get(-1305856165);
        this.foreColorLabel.Size = new System.Drawing.Size(103, 15);
        this.foreColorLabel.TabIndex = 0;
        this.foreColorLabel.Text = ResourceStrings.Get(-1305859914);
        // 
        // foreColorEditor
        // 
        this.foreColorEditor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.foreColorEditor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.foreColorEditor.FormattingEnabled = true;
        this.foreColorEditor.Location = new System.Drawing.Point(112, 13);
        this.foreColorEditor.Name = ResourceStrings.Get(-1305856215);
        this.foreColorEditor.Size = new System.Drawing.Size(121, 21);
        this.foreColorEditor.TabIndex = 29;
        // 
        // WindowPreferencesDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(784, 541);
        this.Controls.Add(this.tableViewPanel);
        this.Controls.Add(this.columnsPanel);
        this.Controls.Add(this.displayPanel);
        this.Controls.Add(this.hScrollBarForColumnsNarrowerThanLayoutCheckBox);
        this.Controls.Add(this.colorsRowsTableColorsPanel);
        this.Controls.Add(this.tableRowsPanel);
        this.Name = ResourceStrings.Get(-1305856254);
        this.OkButtonClick += new System.EventHandler(this.OnOkButtonClick);
        this.CancelButtonClick += new System.EventHandler(this.OnCancelButtonClick);
        this.Load += new System.EventHandler(this.OnDialogLoad);
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnDialogKeyDown);
        this.Controls.SetChildIndex(this.tableRowsPanel, 0);
        this.Controls.SetChildIndex(this.colorsRowsTableColorsPanel, 0);
        this.Controls.SetChildIndex(this.hScrollBarForColumnsNarrowerThanLayoutCheckBox, 0);
        this.Controls.SetChildIndex(this.displayPanel, 0);
        this.Controls.SetChildIndex(this.columnsPanel, 0);
        this.Controls.SetChildIndex(this.tableViewPanel, 0);
        this.tableRowsPanel.ResumeLayout(false);
        this.tableRowsPanel.PerformLayout();
        this.filterRowsPanel.ResumeLayout(false);
        this.filterRowsPanel.PerformLayout();
        this.sortRowsPanel.ResumeLayout(false);
        this.sortRowsPanel.PerformLayout();
        this.tableViewPanel.ResumeLayout(false);
        this.tableViewPanel.PerformLayout();
        this.windowSectionBox.ContentsPanel.ResumeLayout(false);
        this.windowSectionBox.ContentsPanel.PerformLayout();
        this.windowSectionBox.ResumeLayout(false);
        this.windowSizePanel.ResumeLayout(false);
        this.windowSizePanel.PerformLayout();
        this.unitDisplayLayout.ResumeLayout(false);
        this.secondaryLayoutMenuStrip.ResumeLayout(false);
        this.primaryLayoutMenuStrip.ResumeLayout(false);
        this.colorsRowsTableColorsPanel.ResumeLayout(false);
        this.colorsRowsTableColorsPanel.PerformLayout();
        this.channelColorsGroupBox.ResumeLayout(false);
        this.channelColorsGroupBox.PerformLayout();
        this.columnsPanel.ResumeLayout(false);
        this.displayPanel.ResumeLayout(false);
        this.displaySectionBox.ContentsPanel.ResumeLayout(false);
        this.displaySectionBox.ContentsPanel.PerformLayout();
        this.displaySectionBox.ResumeLayout(false);
        this.autoScrollSectionCheckBox.ContentsPanel.ResumeLayout(false);
        this.autoScrollSectionCheckBox.ContentsPanel.PerformLayout();
        this.autoScrollSectionCheckBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Panel tableRowsPanel;

    private System.Windows.Forms.GroupBox filterRowsPanel;

    private System.Windows.Forms.RadioButton filterRowsFilterButton;

    private System.Windows.Forms.RadioButton filterRowsAllButton;

    private System.Windows.Forms.ComboBox filterRowsFilterEditor;

    private System.Windows.Forms.Label filterRowsFilterLabel;

    private System.Windows.Forms.CheckBox filterRowsFilterAddRemoteAlarms;

    private System.Windows.Forms.GroupBox sortRowsPanel;

    private System.Windows.Forms.Panel tableViewPanel;

    private System.Windows.Forms.CheckBox hScrollBarForColumnsNarrowerThanLayoutCheckBox;

    private System.Windows.Forms.ComboBox displayLayoutLayoutControl;

    private System.Windows.Forms.Label windowsStyleLabel;

    private System.Windows.Forms.Label filterRowsCountLabel;

    private System.Windows.Forms.TextBox filterRowsCountEditor;

    private System.Windows.Forms.ComboBox sortRowsEditor;

    private System.Windows.Forms.Label sortRowsLabel;

    private System.Windows.Forms.Panel colorsRowsTableColorsPanel;

    private System.Windows.Forms.Label channelBackColorLabel;

    private ColorComboBox channelForeColorEditor;

    private ColorComboBox channelBackColorEditor;

    private System.Windows.Forms.Label channelForeColorLabel;

    private System.Windows.Forms.Label channelsLabel;

    private System.Windows.Forms.ListBox channelsListBox;

    private System.Windows.Forms.ListBox columnsListBox;

    private System.Windows.Forms.Button removeColumnButton;

    private System.Windows.Forms.Button addColumnButton;

    private System.Windows.Forms.Button restoreOriginalColumnsButton;

    private System.Windows.Forms.Panel columnsPanel;

    private System.Windows.Forms.Label fontSizeValueLabel;

    private System.Windows.Forms.Label fontNameValueLabel;

    private System.Windows.Forms.Button fontSelectButton;

    private System.Windows.Forms.Label fontSizeLabel;

    private System.Windows.Forms.Label fontNameLabel;

    private System.Windows.Forms.Label maxRowsLabel;

    private System.Windows.Forms.Label maxRowsUnitLabel;

    private System.Windows.Forms.TextBox maxRowsEditor;

    private System.Windows.Forms.ComboBox secondaryRowEditor;

    private System.Windows.Forms.Label secondaryRowLabel;

    private System.Windows.Forms.ComboBox primaryRowEditor;

    private System.Windows.Forms.Label primaryRowLabel;

    private System.Windows.Forms.Label maxPagesUnitLabel;

    private System.Windows.Forms.Label maxPagesLabel;

    private System.Windows.Forms.TextBox maxPagesEditor;

    private System.Windows.Forms.TableLayoutPanel unitDisplayLayout;

    private System.Windows.Forms.Button layoutTopLeftButton;

    private System.Windows.Forms.Button layoutBottomLeftButton;

    private System.Windows.Forms.Button layoutTopRightButton;

    private System.Windows.Forms.ContextMenuStrip primaryLayoutMenuStrip;

    private System.Windows.Forms.ToolStripMenuItem primaryMenuSecondOptionItem;

    private System.Windows.Forms.ToolStripMenuItem primaryMenuFirstOptionItem;

    private System.Windows.Forms.ContextMenuStrip secondaryLayoutMenuStrip;

    private System.Windows.Forms.ToolStripMenuItem secondaryMenuNoneItem;

    private System.Windows.Forms.ToolStripMenuItem secondaryMenuFirstOptionItem;

    private System.Windows.Forms.ToolStripMenuItem secondaryMenuSecondOptionItem;

    private System.Windows.Forms.Button resetColorsButton;

    private System.Windows.Forms.Button saveColorsButton;

    private System.Windows.Forms.Button restoreColorsButton;

    private System.Windows.Forms.GroupBox channelColorsGroupBox;

    private System.Windows.Forms.ToolTip toolTip1;

    private System.Windows.Forms.Label layoutLabel;

    private System.Windows.Forms.TextBox windowTitleText;

    private System.Windows.Forms.Label windowTitleLabel;

    private System.Windows.Forms.Panel displayPanel;

    private System.Windows.Forms.Label foreColorLabel;

    private ColorComboBox backColorEditor;

    private System.Windows.Forms.Label backColorLabel;

    private ColorComboBox foreColorEditor;

    private System.Windows.Forms.Label windowHeightUnitLabel;

    private System.Windows.Forms.TextBox windowWidthEditor;

    private System.Windows.Forms.TextBox windowHeightEditor;

    private System.Windows.Forms.Label windowWidthLabel;

    private System.Windows.Forms.Label windowHeightLabel;

    private System.Windows.Forms.CheckBox startMaximizedCheckBox;

    private System.Windows.Forms.Panel windowSizePanel;

    private System.Windows.Forms.Label windowWidthUnitLabel;

    private BosMon.Gui.BosMonSectionBox windowSectionBox;

    private BosMon.Gui.BosMonSectionCheckBox autoScrollSectionCheckBox;

    private BosMon.Gui.BosMonSectionBox displaySectionBox;

    private System.Windows.Forms.Label flowDirectionLabel;

    private System.Windows.Forms.TextBox timeFormatEditor;

    private System.Windows.Forms.Label timeFormatLabel;
}
