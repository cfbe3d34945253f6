using BosMon.Gui;
using System;
using System.Drawing;
using System.Windows.Forms;

sealed partial class EditSourceForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button _btnOk;
    private System.Windows.Forms.Button _btnCancel;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox _tbSourceName;
    private BosMon.Gui.BosMonListView _lvTelegramFilter;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private TelegramFilter.Gui.EditFilterListControl2 _efc;
    private BosMon.Gui.BosMonSectionCheckBox checkedListBox2;
    private BosMon.Gui.BosMonSectionBox bosMonSectionBox1;
    private BosMon.Gui.BosMonSectionCheckBox bosMonSectionCheckBox2;

    #region Windows-Designer-generierter Code

    /// <summary>
    /// Dispose any manually used resources
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer properties and controls.
    /// </summary>
    private void InitializeComponent()
    {
        this._btnOk = new System.Windows.Forms.Button();
        this._btnCancel = new System.Windows.Forms.Button();
        this.label2 = new System.Windows.Forms.Label();
        this._tbSourceName = new System.Windows.Forms.TextBox();
        this._efc = new TelegramFilter.Gui.EditFilterListControl2();
        this.checkedListBox2 = new BosMon.Gui.BosMonSectionCheckBox();
        this.bosMonSectionCheckBox2 = new BosMon.Gui.BosMonSectionCheckBox();
        this._lvTelegramFilter = new BosMon.Gui.BosMonListView();
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.bosMonSectionBox1 = new BosMon.Gui.BosMonSectionBox();
        this.checkedListBox2.ContentsPanel.SuspendLayout();
        this.checkedListBox2.SuspendLayout();
        this.bosMonSectionCheckBox2.ContentsPanel.SuspendLayout();
        this.bosMonSectionCheckBox2.SuspendLayout();
        this.bosMonSectionBox1.ContentsPanel.SuspendLayout();
        this.bosMonSectionBox1.SuspendLayout();
        this.SuspendLayout();

        this._btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btnOk.Location = new System.Drawing.Point(235, 457);
        this._btnOk.Name = "_btnOk";
        this._btnOk.Size = new System.Drawing.Size(75, 23);
        this._btnOk.TabIndex = 0;
        this._btnOk.Text = "OK";
        this._btnOk.UseVisualStyleBackColor = true;
        this._btnOk.Click += new System.EventHandler(this._btnOk_Click);

        this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnCancel.Location = new System.Drawing.Point(316, 457);
        this._btnCancel.Name = "_btnCancel";
        this._btnCancel.Size = new System.Drawing.Size(75, 23);
        this._btnCancel.TabIndex = 1;
        this._btnCancel.Text = "Cancel";
        this._btnCancel.UseVisualStyleBackColor = true;
        this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);

        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(8, 6);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(44, 15);
        this.label2.TabIndex = 2;
        this.label2.Text = "Name";

        this._tbSourceName.Location = new System.Drawing.Point(58, 3);
        this._tbSourceName.Name = "_tbSourceName";
        this._tbSourceName.Size = new System.Drawing.Size(196, 20);
        this._tbSourceName.TabIndex = 3;
        this._tbSourceName.TextChanged += new System.EventHandler(this._tbSourceName_TextChanged);

        this._efc.Dock = System.Windows.Forms.DockStyle.Fill;
        this._efc.FilterList = null;
        this._efc.GridLines = false;
        this._efc.Location = new System.Drawing.Point(0, 0);
        this._efc.Name = "_efc";
        this._efc.Size = new System.Drawing.Size(380, 156);
        this._efc.TabIndex = 7;
        this._efc.FilterModified += new System.EventHandler(this._efc_FilterModified);

        this.checkedListBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.checkedListBox2.BackColor = System.Drawing.SystemColors.Window;
        this.checkedListBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.checkedListBox2.Checked = false;

        this.checkedListBox2.ContentsPanel.Controls.Add(this.bosMonSectionCheckBox2);
        this.checkedListBox2.ContentsPanel.Controls.Add(this.bosMonSectionBox1);
        this.checkedListBox2.ContentsPanel.Controls.Add(this.label2);
        this.checkedListBox2.ContentsPanel.Controls.Add(this._tbSourceName);
        this.checkedListBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.checkedListBox2.ContentsPanel.Enabled = true;
        this.checkedListBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.checkedListBox2.ContentsPanel.Name = "SectionPanel";
        this.checkedListBox2.ContentsPanel.Size = new System.Drawing.Size(386, 418);
        this.checkedListBox2.ContentsPanel.TabIndex = 3;
        this.checkedListBox2.ContentsPanel.Visible = true;
        this.checkedListBox2.Location = new System.Drawing.Point(3, 3);
        this.checkedListBox2.Name = "bosMonSectionCheckBox1";
        this.checkedListBox2.Size = new System.Drawing.Size(388, 448);
        this.checkedListBox2.TabIndex = 5;
        this.checkedListBox2.Title = "Properties";
        this.checkedListBox2.CheckedChanged += new System.EventHandler(this.checkedListBox2_CheckedChanged);

        this.bosMonSectionCheckBox2.Checked = false;
        this.bosMonSectionCheckBox2.ContentsPanel.Controls.Add(this._lvTelegramFilter);
        this.bosMonSectionCheckBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.bosMonSectionCheckBox2.ContentsPanel.Enabled = true;
        this.bosMonSectionCheckBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.bosMonSectionCheckBox2.ContentsPanel.Name = "SectionPanel";
        this.bosMonSectionCheckBox2.ContentsPanel.Size = new System.Drawing.Size(380, 168);
        this.bosMonSectionCheckBox2.ContentsPanel.TabIndex = 3;
        this.bosMonSectionCheckBox2.ContentsPanel.Visible = true;
        this.bosMonSectionCheckBox2.Location = new System.Drawing.Point(3, 29);
        this.bosMonSectionCheckBox2.Name = "bosMonSectionCheckBox2";
        this.bosMonSectionCheckBox2.Size = new System.Drawing.Size(380, 196);
        this.bosMonSectionCheckBox2.TabIndex = 7;
        this.bosMonSectionCheckBox2.Title = "Input filter";
        this.bosMonSectionCheckBox2.CheckedChanged += new System.EventHandler(this.bosMonSectionCheckBox2_CheckedChanged);

        this._lvTelegramFilter.AutoSizeLastColumn = true;
        this._lvTelegramFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this._lvTelegramFilter.CheckBoxes = true;
        this._lvTelegramFilter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.columnHeader1});
        this._lvTelegramFilter.Dock = System.Windows.Forms.DockStyle.Fill;
        this._lvTelegramFilter.DoubleClickActivation = false;
        this._lvTelegramFilter.ForbidEmptySelection = true;
        this._lvTelegramFilter.FullRowSelect = true;
        this._lvTelegramFilter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        this._lvTelegramFilter.HideSelection = false;
        this._lvTelegramFilter.Location = new System.Drawing.Point(0, 0);
        this._lvTelegramFilter.MultiSelect = false;
        this._lvTelegramFilter.Name = "Lv_GPS";
        this._lvTelegramFilter.Size = new System.Drawing.Size(380, 168);
        this._lvTelegramFilter.TabIndex = 13;
        this._lvTelegramFilter.UseCompatibleStateImageBehavior = false;
        this._lvTelegramFilter.View = System.Windows.Forms.View.Details;
        this._lvTelegramFilter.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.Lv_GPS_ItemChecked);

        this.columnHeader1.Width = 378;

        this.bosMonSectionBox1.ContentsPanel.Controls.Add(this._efc);
        this.bosMonSectionBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.bosMonSectionBox1.ContentsPanel.Enabled = true;
        this.bosMonSectionBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.bosMonSectionBox1.ContentsPanel.Name = "SectionPanel";
        this.bosMonSectionBox1.ContentsPanel.Size = new System.Drawing.Size(380, 156);
        this.bosMonSectionBox1.ContentsPanel.TabIndex = 3;
        this.bosMonSectionBox1.ContentsPanel.Visible = true;
        this.bosMonSectionBox1.Location = new System.Drawing.Point(3, 231);
        this.bosMonSectionBox1.Name = "bosMonSectionBox1";
        this.bosMonSectionBox1.Size = new System.Drawing.Size(380, 184);
        this.bosMonSectionBox1.TabIndex = 6;
        this.bosMonSectionBox1.Title = "Filter specification";

        this.AcceptButton = this._btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this._btnCancel;
        this.ClientSize = new System.Drawing.Size(394, 487);
        this.Controls.Add(this.checkedListBox2);
        this.Controls.Add(this._btnCancel);
        this.Controls.Add(this._btnOk);

        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "EditSourceForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Input filter";
        this.Load += new System.EventHandler(this.EditSourceForm_Load);
        this.checkedListBox2.ContentsPanel.ResumeLayout(false);
        this.checkedListBox2.ContentsPanel.PerformLayout();
        this.checkedListBox2.ResumeLayout(false);
        this.bosMonSectionCheckBox2.ContentsPanel.ResumeLayout(false);
        this.bosMonSectionCheckBox2.ResumeLayout(false);
        this.bosMonSectionBox1.ContentsPanel.ResumeLayout(false);
        this.bosMonSectionBox1.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion
}
