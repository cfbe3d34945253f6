partial class DescriptionPickerForm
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DescriptionPickerForm));
        System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Markeringar", System.Windows.Forms.HorizontalAlignment.Left);
        System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Otilldelade", System.Windows.Forms.HorizontalAlignment.Left);
        System.Windows.Forms.ListViewGroup listViewGroup3 = new System.Windows.Forms.ListViewGroup("Numera", System.Windows.Forms.HorizontalAlignment.Left);
        this._btOK = new System.Windows.Forms.Button();
        this._btCancel = new System.Windows.Forms.Button();
        this._panelMain = new System.Windows.Forms.Panel();
        this._rrIssiTab = new BosMon.Gui.BosMonSectionRadioButton();
        this._labelIssi = new System.Windows.Forms.Label();
        this._tbIssi = new System.Windows.Forms.TextBox();
        this._labelOpta = new System.Windows.Forms.Label();
        this._tbOpta = new System.Windows.Forms.TextBox();
        this._rbListTab = new BosMon.Gui.BosMonSectionRadioButton();
        this._labelModel = new System.Windows.Forms.Label();
        this._llUncheckAll = new System.Windows.Forms.LinkLabel();
        this._llCheckAll = new System.Windows.Forms.LinkLabel();
        this._btClearFilter = new System.Windows.Forms.Button();
        this._filterLabel = new System.Windows.Forms.Label();
        this._textBoxSearch = new System.Windows.Forms.TextBox();
        this._listView = new BosMon.Gui.BosMonListView();
        this._columnHeaderAddress = new System.Windows.Forms.ColumnHeader();
        this._columnHeaderOpta = new System.Windows.Forms.ColumnHeader();
        this._columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
        this._panelMain.SuspendLayout();
        this._rrIssiTab.ContentsPanel.SuspendLayout();
        this._rrIssiTab.SuspendLayout();
        this._rbListTab.ContentsPanel.SuspendLayout();
        this._rbListTab.SuspendLayout();
        this.SuspendLayout();
        // 
        // _btOK
        // 
        this._btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btOK.Location = new System.Drawing.Point(397, 402);
        this._btOK.Name = "_btOK";
        this._btOK.Size = new System.Drawing.Size(75, 23);
        this._btOK.TabIndex = 5;
        this._btOK.Text = "Lägg till";
        this._btOK.UseVisualStyleBackColor = true;
        this._btOK.Click += new System.EventHandler(this._btOK_Click);
        // 
        // _btCancel
        // 
        this._btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btCancel.Location = new System.Drawing.Point(478, 402);
        this._btCancel.Name = "_btCancel";
        this._btCancel.Size = new System.Drawing.Size(75, 23);
        this._btCancel.TabIndex = 6;
        this._btCancel.Text = "Avbryt";
        this._btCancel.UseVisualStyleBackColor = true;
        this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
        // 
        // _panelMain
        // 
        this._panelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this._panelMain.BackColor = System.Drawing.SystemColors.Window;
        this._panelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._panelMain.Controls.Add(this._rrIssiTab);
        this._panelMain.Controls.Add(this._rbListTab);
        this._panelMain.Location = new System.Drawing.Point(3, 3);
        this._panelMain.Name = "_panelMain";
        this._panelMain.Size = new System.Drawing.Size(550, 393);
        this._panelMain.TabIndex = 14;
        // 
        // _rrIssiTab
        // 
        this._rrIssiTab.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this._rrIssiTab.Checked = true;
        // 
        // _rrIssiTab.ContentsPanel
        // 
        this._rrIssiTab.ContentsPanel.Controls.Add(this._labelIssi);
        this._rrIssiTab.ContentsPanel.Controls.Add(this._tbIssi);
        this._rrIssiTab.ContentsPanel.Controls.Add(this._labelOpta);
        this._rrIssiTab.ContentsPanel.Controls.Add(this._tbOpta);
        this._rrIssiTab.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._rrIssiTab.ContentsPanel.Enabled = true;
        this._rrIssiTab.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this._rrIssiTab.ContentsPanel.Name = "ContentsPanel";
        this._rrIssiTab.ContentsPanel.Size = new System.Drawing.Size(537, 42);
        this._rrIssiTab.ContentsPanel.TabIndex = 3;
        this._rrIssiTab.ContentsPanel.Visible = true;
        this._rrIssiTab.Location = new System.Drawing.Point(6, 3);
        this._rrIssiTab.Name = "_rrIssiTab";
        this._rrIssiTab.Size = new System.Drawing.Size(537, 70);
        this._rrIssiTab.TabIndex = 12;
        this._rrIssiTab.Title = "Ange ett ISSI och ev. radiotyp och registreringsnummer för ett TETRA-fordon";
        this._rrIssiTab.CheckedChanged += new System.EventHandler(this._rbIssiTab_CheckedChanged);
        // 
        // _labelIssi
        // 
        this._labelIssi.AutoSize = true;
        this._labelIssi.Location = new System.Drawing.Point(20, 16);
        this._labelIssi.Name = "label1";
        this._labelIssi.Size = new System.Drawing.Size(32, 15);
        this._labelIssi.TabIndex = 1;
        this._labelIssi.Text = "ISSI:";
        // 
        // _tbIssi
        // 
        this._tbIssi.Location = new System.Drawing.Point(53, 13);
        this._tbIssi.Name = "_tbIssi";
        this._tbIssi.Size = new System.Drawing.Size(100, 20);
        this._tbIssi.TabIndex = 0;
        this._tbIssi.TextChanged += new System.EventHandler(this._tbIssi_TextChanged);
        this._tbIssi.Leave += new System.EventHandler(this._tbIssi_Leave);
        // 
        // _labelOpta
        // 
        this._labelOpta.AutoSize = true;
        this._labelOpta.Location = new System.Drawing.Point(236, 16);
        this._labelOpta.Name = "_labelOpta";
        this._labelOpta.Size = new System.Drawing.Size(36, 15);
        this._labelOpta.TabIndex = 4;
        this._labelOpta.Text = "Opta:";
        // 
        // _tbOpta
        // 
        this._tbOpta.Location = new System.Drawing.Point(275, 13);
        this._tbOpta.Name = "_tbOpta";
        this._tbOpta.Size = new System.Drawing.Size(229, 20);
        this._tbOpta.TabIndex = 3;
        // 
        // _rbListTab
        // 
        this._rbListTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this._rbListTab.Checked = false;
        // 
        // _rbListTab.ContentsPanel
        // 
        this._rbListTab.ContentsPanel.Controls.Add(this._labelModel);
        this._rbListTab.ContentsPanel.Controls.Add(this._llUncheckAll);
        this._rbListTab.ContentsPanel.Controls.Add(this._llCheckAll);
        this._rbListTab.ContentsPanel.Controls.Add(this._btClearFilter);
        this._rbListTab.ContentsPanel.Controls.Add(this._filterLabel);
        this._rbListTab.ContentsPanel.Controls.Add(this._textBoxSearch);
        this._rbListTab.ContentsPanel.Controls.Add(this._listView);
        this._rbListTab.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._rbListTab.ContentsPanel.Enabled = true;
        this._rbListTab.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this._rbListTab.ContentsPanel.Name = "ContentsPanel";
        this._rbListTab.ContentsPanel.Size = new System.Drawing.Size(537, 272);
        this._rbListTab.ContentsPanel.TabIndex = 3;
        this._rbListTab.ContentsPanel.Visible = true;
        this._rbListTab.Location = new System.Drawing.Point(6, 88);
        this._rbListTab.Name = "_rbListTab";
        this._rbListTab.Size = new System.Drawing.Size(537, 300);
        this._rbListTab.TabIndex = 13;
        this._rbListTab.Title = "Markera/avmarkera TETRA-fordon i förteckningen";
        this._rbListTab.CheckedChanged += new System.EventHandler(this._rbListTab_CheckedChanged);
        // 
        // _labelModel
        // 
        this._labelModel.AutoSize = true;
        this._labelModel.Location = new System.Drawing.Point(3, 34);
        this._labelModel.Name = "_labelModel";
        this._labelModel.Size = new System.Drawing.Size(70, 15);
        this._labelModel.TabIndex = 32;
        this._labelModel.Text = "Markera alla:";
        // 
        // _llUncheckAll
        // 
        this._llUncheckAll.AutoSize = true;
        this._llUncheckAll.Location = new System.Drawing.Point(127, 34);
        this._llUncheckAll.Name = "_llUncheckAll";
        this._llUncheckAll.Size = new System.Drawing.Size(39, 15);
        this._llUncheckAll.TabIndex = 31;
        this._llUncheckAll.TabStop = true;
        this._llUncheckAll.Text = "Ingen";
        this._llUncheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._llUncheckAll_LinkClicked);
        // 
        // _llCheckAll
        // 
        this._llCheckAll.AutoSize = true;
        this._llCheckAll.Location = new System.Drawing.Point(94, 34);
        this._llCheckAll.Name = "_llCheckSelected";
        this._llCheckAll.Size = new System.Drawing.Size(27, 15);
        this._llCheckAll.TabIndex = 30;
        this._llCheckAll.TabStop = true;
        this._llCheckAll.Text = "Alla";
        this._llCheckAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._llCheckAll_LinkClicked);
        // 
        // _btClearFilter
        // 
        this._btClearFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._btClearFilter.Enabled = false;
        this._btClearFilter.Image = ((System.Drawing.Image)(resources.GetObject("_llUncheckSelected.Image")));
        this._btClearFilter.Location = new System.Drawing.Point(497, -1);
        this._btClearFilter.Name = "_llUncheckSelected";
        this._btClearFilter.Size = new System.Drawing.Size(37, 23);
        this._btClearFilter.TabIndex = 29;
        this._btClearFilter.UseVisualStyleBackColor = true;
        this._btClearFilter.Click += new System.EventHandler(this._btClearFilter_Click);
        // 
        // _filterLabel
        // 
        this._filterLabel.AutoSize = true;
        this._filterLabel.Location = new System.Drawing.Point(3, 4);
        this._filterLabel.Name = "_filterLabel";
        this._filterLabel.Size = new System.Drawing.Size(89, 15);
        this._filterLabel.TabIndex = 27;
        this._filterLabel.Text = "Filtrera predikat:";
        // 
        // _textBoxSearch
        // 
        this._textBoxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this._textBoxSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._textBoxSearch.Location = new System.Drawing.Point(97, 2);
        this._textBoxSearch.Name = "_textBoxSearch";
        this._textBoxSearch.Size = new System.Drawing.Size(395, 20);
        this._textBoxSearch.TabIndex = 28;
        this._textBoxSearch.TextChanged += new System.EventHandler(this._textBoxSearch_TextChanged);
        // 
        // _listView
        // 
        this._listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this._listView.AutoSizeLastColumn = true;
        this._listView.CheckBoxes = true;
        this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this._columnHeaderAddress,
        this._columnHeaderOpta,
        this._columnHeaderDescription});
        this._listView.DoubleClickActivation = false;
        this._listView.FullRowSelect = true;
        this._listView.GridLines = true;
        listViewGroup1.Header = "Markeringar";
        listViewGroup1.Name = "listViewGroup1";
        listViewGroup2.Header = "Otilldelade";
        listViewGroup2.Name = "listViewGroup2";
        listViewGroup3.Header = "Numera";
        listViewGroup3.Name = "listViewGroup3";
        this._listView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
        listViewGroup1,
        listViewGroup2,
        listViewGroup3});
        this._listView.HideSelection = false;
        this._listView.Location = new System.Drawing.Point(3, 52);
        this._listView.Name = "_listView";
        this._listView.Size = new System.Drawing.Size(531, 217);
        this._listView.TabIndex = 2;
        this._listView.UseCompatibleStateImageBehavior = false;
        this._listView.View = System.Windows.Forms.View.Details;
        this._listView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this._listView_ItemChecked);
        // 
        // _columnHeaderAddress
        // 
        this._columnHeaderAddress.Text = "ISSI";
        this._columnHeaderAddress.Width = 82;
        // 
        // _columnHeaderOpta
        // 
        this._columnHeaderOpta.Text = "Opta";
        this._columnHeaderOpta.Width = 131;
        // 
        // _columnHeaderDescription
        // 
        this._columnHeaderDescription.Text = "Beskrivning";
        this._columnHeaderDescription.Width = 314;
        // 
        // DescriptionPickerForm
        // 
        this.AcceptButton = this._btOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this._btCancel;
        this.ClientSize = new System.Drawing.Size(558, 435);
        this.Controls.Add(this._panelMain);
        this.Controls.Add(this._btCancel);
        this.Controls.Add(this._btOK);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AddDialogForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Radiofordon";
        this.Load += new System.EventHandler(this.DescriptionPickerForm_Load);
        this.ResizeEnd += new System.EventHandler(this.DescriptionPickerForm_ResizeEnd);
        this._panelMain.ResumeLayout(false);
        this._rrIssiTab.ContentsPanel.ResumeLayout(false);
        this._rrIssiTab.ContentsPanel.PerformLayout();
        this._rrIssiTab.ResumeLayout(false);
        this._rbListTab.ContentsPanel.ResumeLayout(false);
        this._rbListTab.ContentsPanel.PerformLayout();
        this._rbListTab.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button _btOK;
    private System.Windows.Forms.Button _btCancel;
    private System.Windows.Forms.TextBox _tbIssi;
    private System.Windows.Forms.Label _labelIssi;
    private BosMon.Gui.BosMonListView _listView;
    private System.Windows.Forms.TextBox _textBoxSearch;
    private System.Windows.Forms.Label _filterLabel;
    private System.Windows.Forms.ColumnHeader _columnHeaderAddress;
    private System.Windows.Forms.ColumnHeader _columnHeaderOpta;
    private System.Windows.Forms.ColumnHeader _columnHeaderDescription;
    private System.Windows.Forms.Button _btClearFilter;
    private BosMon.Gui.BosMonSectionRadioButton _rrIssiTab;
    private BosMon.Gui.BosMonSectionRadioButton _rbListTab;
    private System.Windows.Forms.Panel _panelMain;
    private System.Windows.Forms.TextBox _tbOpta;
    private System.Windows.Forms.Label _labelOpta;
    private System.Windows.Forms.Label _labelModel;
    private System.Windows.Forms.LinkLabel _llUncheckAll;
    private System.Windows.Forms.LinkLabel _llCheckAll;
}
