using AddTelegramDescriptions;
using BosMon.Gui;
using System.ComponentModel;
using System.Windows.Forms;
using TelegramsWindow;

partial class TelegramsForm
{
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private IContainer components;

    /// <summary>
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new MissingResourceManager(typeof(TelegramsForm));
        this.telegramsDataGrid = new System.Windows.Forms.DataGridView();
        this.contextMenuBSWheader = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.registerChangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mainMenu = new System.Windows.Forms.MenuStrip();
        this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
        this.mnuFileExport = new System.Windows.Forms.ToolStripMenuItem();
        this.mnuFilePrint = new System.Windows.Forms.ToolStripMenuItem();
        this.mnuFileDelete = new System.Windows.Forms.ToolStripMenuItem();
        this.mnuFileClose = new System.Windows.Forms.ToolStripMenuItem();
        this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.deleteSelectedTelegramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.deleteSelectedTelegramsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openTelegramDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openLocationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.sendSDStoTetraPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.sendSDSTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.labelForCreatingLinks = new System.Windows.Forms.Panel();
        this.linkLabel = new RichTextEditor();
        this.timerPurgeQueue = new System.Windows.Forms.Timer(this.components);
        this.searchBox = new BosMonSearchBox();
        ((System.ComponentModel.ISupportInitialize)(this.telegramsDataGrid)).BeginInit();
        this.contextMenuBSWheader.SuspendLayout();
        this.mainMenu.SuspendLayout();
        this.contextMenuStrip.SuspendLayout();
        this.labelForCreatingLinks.SuspendLayout();
        this.SuspendLayout();
        // 
        // telegramsDataGrid
        // 
        this.telegramsDataGrid.AllowUserToAddRows = false;
        this.telegramsDataGrid.AllowUserToDeleteRows = false;
        this.telegramsDataGrid.AllowUserToOrderColumns = true;
        this.telegramsDataGrid.AllowUserToResizeRows = false;
        this.telegramsDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        this.telegramsDataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
        this.telegramsDataGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SunkenVertical;
        this.telegramsDataGrid.ColumnHeadersHeight = 29;
        this.telegramsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.telegramsDataGrid.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.telegramsDataGrid.Location = new System.Drawing.Point(0, 0);
        this.telegramsDataGrid.Name = "telegramsDataGrid";
        this.telegramsDataGrid.ReadOnly = true;
        this.telegramsDataGrid.RowHeadersVisible = false;
        this.telegramsDataGrid.RowHeadersWidth = 51;
        this.telegramsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.telegramsDataGrid.Size = new System.Drawing.Size(787, 479);
        this.telegramsDataGrid.TabIndex = 0;
        this.telegramsDataGrid.VirtualMode = true;
        this.telegramsDataGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.TelegramDataGridView_CellBeginEdit);
        this.telegramsDataGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.TelegramDataGridView_CellDoubleClick);
        this.telegramsDataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.TelegramsDataGrid_CellFormatting);
        this.telegramsDataGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.TelegramDataGridView_CellMouseClick);
        this.telegramsDataGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.TelegramDataGridView_CellValueNeeded);
        this.telegramsDataGrid.ColumnDisplayIndexChanged += new System.Windows.Forms.DataGridViewColumnEventHandler((object sender, DataGridViewColumnEventArgs e) => 
        {
            if (this.showInitialization)
            {
                return;
            }

            if (e.Column.Tag is StationConfiguration item) 
            { 
                item.SetPrimaryValue(e.Column.DisplayIndex);
                this.UpdateFillColumn();
                this.UpdateDisplayIndexData();
            }
        });
        this.telegramsDataGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.TelegramDataGrid_ColumnHeaderMouseClick);
        this.telegramsDataGrid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.TelegramsDataGrid_ColumnWidthChanged);
        this.telegramsDataGrid.Scroll += new System.Windows.Forms.ScrollEventHandler(this.TelegramsDataGrid_Scroll);
        this.telegramsDataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TelegramDataGridView_KeyDown);
        // 
        // contextMenuBSWheader
        // 
        this.contextMenuBSWheader.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.contextMenuBSWheader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.registerChangeToolStripMenuItem});
        this.contextMenuBSWheader.Name = "contextMenuBSWheader";
        this.contextMenuBSWheader.ShowCheckMargin = true;
        this.contextMenuBSWheader.ShowImageMargin = false;
        this.contextMenuBSWheader.Size = new System.Drawing.Size(81, 26);
        this.contextMenuBSWheader.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuBSWheader_Opening);
        this.contextMenuBSWheader.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler((object sender, ToolStripItemClickedEventArgs e) =>
        {
            if (e.ClickedItem.Tag is StationConfiguration item)
            {
                item.SetEnabled(!item.IsEnabled());
                this.Telegram_FillShownColumns();
            }
        });
        // 
        // registerChangeToolStripMenuItem
        // 
        this.registerChangeToolStripMenuItem.Name = "registerChangeToolStripMenuItem";
        this.registerChangeToolStripMenuItem.Size = new System.Drawing.Size(80, 22);
        this.registerChangeToolStripMenuItem.Text = "Spalte";
        // 
        // mainMenu
        // 
        this.mainMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.mainMenu.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.menuItemFile});
        this.mainMenu.Location = new System.Drawing.Point(0, 0);
        this.mainMenu.Name = "mainMenu";
        this.mainMenu.Size = new System.Drawing.Size(787, 28);
        this.mainMenu.TabIndex = 1;
        this.mainMenu.Text = "mainMenu";
        this.mainMenu.Visible = false;
        // 
        // menuItemFile
        // 
        this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.mnuFileExport,
        this.mnuFilePrint,
        this.mnuFileDelete,
        this.mnuFileClose});
        this.menuItemFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
        this.menuItemFile.MergeIndex = 3;
        this.menuItemFile.Name = "menuItemFile";
        this.menuItemFile.Size = new System.Drawing.Size(54, 24);
        this.menuItemFile.Text = "Datei";
        // 
        // mnuFileExport
        // 
        this.mnuFileExport.Name = "mnuFileExport";
        this.mnuFileExport.Size = new System.Drawing.Size(145, 22);
        this.mnuFileExport.Text = "Export...";
        this.mnuFileExport.Click += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.ShowSettings(null);
        });
        // 
        // mnuFilePrint
        // 
        this.mnuFilePrint.Name = "mnuFilePrint";
        this.mnuFilePrint.Size = new System.Drawing.Size(145, 22);
        this.mnuFilePrint.Text = "Print";
        this.mnuFilePrint.Click += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.PrintList();
        });
        // 
        // mnuFileDelete
        // 
        this.mnuFileDelete.Name = "mnuFileDelete";
        this.mnuFileDelete.Size = new System.Drawing.Size(145, 22);
        this.mnuFileDelete.Text = "Delete";
        this.mnuFileDelete.Click += new System.EventHandler(this.ClearQueueToolStripMenuItem_Click);
        // 
        // mnuFileClose
        // 
        this.mnuFileClose.Name = "mnuFileClose";
        this.mnuFileClose.Size = new System.Drawing.Size(145, 22);
        this.mnuFileClose.Text = "Schließen";
        this.mnuFileClose.Click += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            this.Close();
        });
        // 
        // contextMenuStrip
        // 
        this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
        this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.deleteSelectedTelegramToolStripMenuItem,
        this.deleteSelectedTelegramsToolStripMenuItem,
        this.openTelegramDetailsToolStripMenuItem,
        this.openInformationToolStripMenuItem,
        this.openLocationToolStripMenuItem,
        this.sendSDStoTetraPortToolStripMenuItem,
        this.sendSDSTemplateToolStripMenuItem});
        this.contextMenuStrip.Name = "contextMenuStrip";
        this.contextMenuStrip.Size = new System.Drawing.Size(242, 158);
        this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.TelegramDataGridView_ContextMenuStrip_Opening);
        this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.TelegramDataGridView_ContextMenuStrip_Click);
        // 
        // deleteSelectedTelegramToolStripMenuItem
        // 
        this.deleteSelectedTelegramToolStripMenuItem.Name = "deleteSelectedTelegramToolStripMenuItem";
        this.deleteSelectedTelegramToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.deleteSelectedTelegramToolStripMenuItem.Text = "Delete Selected Telegram";
        this.deleteSelectedTelegramToolStripMenuItem.Visible = false;
        // 
        // deleteSelectedTelegramsToolStripMenuItem
        // 
        this.deleteSelectedTelegramsToolStripMenuItem.Name = "deleteSelectedTelegramsToolStripMenuItem";
        this.deleteSelectedTelegramsToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.deleteSelectedTelegramsToolStripMenuItem.Text = "Delete Selected Telegrams";
        this.deleteSelectedTelegramsToolStripMenuItem.Visible = false;
        // 
        // openTelegramDetailsToolStripMenuItem
        // 
        this.openTelegramDetailsToolStripMenuItem.Name = "openTelegramDetailsToolStripMenuItem";
        this.openTelegramDetailsToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.openTelegramDetailsToolStripMenuItem.Text = "Open Telegram Details";
        this.openTelegramDetailsToolStripMenuItem.Visible = false;
        // 
        // openInformationToolStripMenuItem
        // 
        this.openInformationToolStripMenuItem.Name = "openInformationToolStripMenuItem";
        this.openInformationToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.openInformationToolStripMenuItem.Text = "Open Information Window";
        this.openInformationToolStripMenuItem.Visible = false;
        // 
        // openLocationToolStripMenuItem
        // 
        this.openLocationToolStripMenuItem.Name = "openLocationToolStripMenuItem";
        this.openLocationToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.openLocationToolStripMenuItem.Text = "Open Location";
        this.openLocationToolStripMenuItem.Visible = false;
        // 
        // sendSDStoTetraPortToolStripMenuItem
        // 
        this.sendSDStoTetraPortToolStripMenuItem.Name = "sendSDStoTetraPortToolStripMenuItem";
        this.sendSDStoTetraPortToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.sendSDStoTetraPortToolStripMenuItem.Text = "Send Sds to select port";
        this.sendSDStoTetraPortToolStripMenuItem.Visible = false;
        // 
        // sendSDSTemplateToolStripMenuItem
        // 
        this.sendSDSTemplateToolStripMenuItem.Name = "sendSDSTemplateToolStripMenuItem";
        this.sendSDSTemplateToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
        this.sendSDSTemplateToolStripMenuItem.Text = "Send Msg / Template";
        this.sendSDSTemplateToolStripMenuItem.Visible = false;
        this.sendSDSTemplateToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.SendSDSTemplateToolStripMenuItem_DropDownItemClicked);
        // 
        // labelForCreatingLinks
        // 
        this.labelForCreatingLinks.BackColor = System.Drawing.SystemColors.Window;
        this.labelForCreatingLinks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.labelForCreatingLinks.Controls.Add(this.linkLabel);
        this.labelForCreatingLinks.Location = new System.Drawing.Point(15, 83);
        this.labelForCreatingLinks.Name = "labelForCreatingLinks";
        this.labelForCreatingLinks.Size = new System.Drawing.Size(305, 124);
        this.labelForCreatingLinks.TabIndex = 5;
        this.labelForCreatingLinks.Visible = false;
        // 
        // linkLabel
        // 
        this.linkLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.linkLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.linkLabel.Location = new System.Drawing.Point(3, 10);
        this.linkLabel.Name = "linkLabel";
        this.linkLabel.Size = new System.Drawing.Size(297, 103);
        this.linkLabel.TabIndex = 4;
        this.linkLabel.Text = "";
        this.linkLabel.WordWrap = false;
        this.linkLabel.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.LinkLabel_LinkClicked);
        // 
        // timerPurgeQueue
        // 
        this.timerPurgeQueue.Interval = 30000;
        this.timerPurgeQueue.Tick += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            long oldestTimestamp = System.DateTime.Now.Ticks - this.configuration.GetMaxTelegramCount() * System.TimeSpan.TicksPerSecond;
            int keepCount = this.telegramCollection.GetTotalCount();
            while (keepCount > 0 && this.telegramCollection[keepCount - 1].GetTelegram().Timestamp < oldestTimestamp)
            {
                keepCount--;
            }
            if (keepCount < this.telegramCollection.GetTotalCount())
            {
                this.telegramCollection.RemoveRange(keepCount, this.telegramCollection.GetTotalCount() - keepCount);
            }
        });
        // 
        // searchBox
        // 
        this.searchBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.searchBox.BackColor = System.Drawing.SystemColors.Window;
        this.searchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.searchBox.Location = new System.Drawing.Point(575, 12);
        this.searchBox.Name = "searchBox";
        this.searchBox.SearchText = "";
        this.searchBox.Size = new System.Drawing.Size(200, 52);
        this.searchBox.TabIndex = 7;
        this.searchBox.Topic = "Hit to search";
        this.searchBox.Visible = false;
        this.searchBox.CloseClick += new System.EventHandler(this.SearchBox_CloseClick);
        this.searchBox.SearchTextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
        {
            if (this.searchMode == SearchMode.TOPIC)
            {
                this.telegramsDataGrid.SuspendLayout();
                this.telegramsDataGrid.RowCount = 0;
                this.telegramCollection.ApplyFilter(this.searchBox.SearchText);
                this.telegramsDataGrid.RowCount = this.telegramCollection.GetCount();
                this.telegramsDataGrid.ResumeLayout();
                this.Filter();
            }
            else
            {
                this.telegramCollection.ApplyFilter(null);
            }
        });
        // 
        // TelegramsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(787, 479);
        this.Controls.Add(this.searchBox);
        this.Controls.Add(this.telegramsDataGrid);
        this.Controls.Add(this.mainMenu);
        this.Controls.Add(this.labelForCreatingLinks);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.KeyPreview = true;
        this.MainMenuStrip = this.mainMenu;
        this.Name = "Telegrams";
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = "Telegrams";
        this.FormDeleting += new System.EventHandler(this.BtnDelete_Click);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MdiForm_FormClosing);
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler((sender, EventArgs) =>
        {
            TelegramsPlugin.TelegramProcessor.Sources.CollectionChanged -= this.TelegramProcessors_SourcesUpdate;
            this.mainFrm.Resize -= this.MainFrmStateChanged;
            AddTelegramDescriptionsPlugin.OnAction -= this.AddTelegramDescriptionsPluginAction;
            AddTelegramDescriptionsPlugin.OnModified -= this.AddTelegramDescriptionsPluginChanged;
            this.telegramCollection.CollectionChanged -= this.OnItemsChanged;
            this.ignoreddGridCellValueNeeded = true;
            this.telegramCollection.Clear();
            this.printDoc.Dispose(); 
        });
        this.Load += new System.EventHandler(this.MainForm_Shown);
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridView_KeyDown);
        this.Resize += new System.EventHandler(this.BosMonMdiForm_Resize);
        ((System.ComponentModel.ISupportInitialize)(this.telegramsDataGrid)).EndInit();
        this.contextMenuBSWheader.ResumeLayout(false);
        this.mainMenu.ResumeLayout(false);
        this.mainMenu.PerformLayout();
        this.contextMenuStrip.ResumeLayout(false);
        this.labelForCreatingLinks.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.DataGridView telegramsDataGrid;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem deleteSelectedTelegramToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem deleteSelectedTelegramsToolStripMenuItem;
    private System.Windows.Forms.ContextMenuStrip contextMenuBSWheader;
    private System.Windows.Forms.ToolStripMenuItem registerChangeToolStripMenuItem;
    private System.Windows.Forms.MenuStrip mainMenu;
    private System.Windows.Forms.ToolStripMenuItem menuItemFile;
    private System.Windows.Forms.ToolStripMenuItem mnuFileExport;
    private System.Windows.Forms.ToolStripMenuItem mnuFileDelete;
    private System.Windows.Forms.ToolStripMenuItem mnuFileClose;
    private System.Windows.Forms.Panel labelForCreatingLinks;
    private RichTextEditor linkLabel;
    private System.Windows.Forms.ToolStripMenuItem mnuFilePrint;
    private System.Windows.Forms.ToolStripMenuItem openLocationToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openInformationToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openTelegramDetailsToolStripMenuItem;
    private System.Windows.Forms.Timer timerPurgeQueue;
    private System.Windows.Forms.ToolStripMenuItem sendSDStoTetraPortToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem sendSDSTemplateToolStripMenuItem;
    private BosMonSearchBox searchBox;
}
