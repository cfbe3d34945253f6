using System.Windows.Forms;
using XPTable.Models;
using XPTable.Renderers;

/// <summary>
/// Dialog to edit response group settings.
/// </summary>
internal sealed partial class AccountEditForm : Form
{
	#region Methods

	/// <summary>
	/// Releases unmanaged and - optionally - managed resources.
	/// </summary>
	/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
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
		var columnBuilder		= new DataSourceColumnBinder();
		var emptyStateOverlay	= new DragDropRenderer();
		this.btnOK				= new System.Windows.Forms.Button();
		this.btnCancel			= new System.Windows.Forms.Button();
		this.lvwResponseItems	= new Table();
		this.cmResponseItems	= new ColumnModel();
		this.colName			= new CheckBoxColumn();
		this.spResponseItems	= new TableModel();
		this.txtName			= new System.Windows.Forms.TextBox();
		this.lblName			= new System.Windows.Forms.Label();
		this.cbAccountTag		= new System.Windows.Forms.ComboBox();
		this.lblAccountTag		= new System.Windows.Forms.Label();
		this.bsbResponseItems	= new BosMon.Gui.BosMonSectionBox();
		this.bsbBasicInfo		= new BosMon.Gui.BosMonSectionBox();
		((System.ComponentModel.ISupportInitialize)(this.lvwResponseItems)).BeginInit();
		this.bsbResponseItems.ContentsPanel.SuspendLayout();
		this.bsbResponseItems.SuspendLayout();
		this.bsbBasicInfo.ContentsPanel.SuspendLayout();
		this.bsbBasicInfo.SuspendLayout();
		this.SuspendLayout();
		// 
		// btnOK
		// 
		this.btnOK.Location		= new System.Drawing.Point(273, 270);
		this.btnOK.Name			= "btnOK";
		this.btnOK.Size			= new System.Drawing.Size(75, 23);
		this.btnOK.TabIndex		= 0;
		this.btnOK.Text			= "&OK";
		this.btnOK.UseVisualStyleBackColor = true;
		this.btnOK.Click		+= this.OnBtnOKClick;
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location		= new System.Drawing.Point(354, 270);
		this.btnCancel.Name			= "btnCancel";
		this.btnCancel.Size			= new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex		= 1;
		this.btnCancel.Text			= "&Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click		+= this.OnBtnCancelClick;
		// 
		// lvwResponseItems
		// 
		this.lvwResponseItems.GridColor		= System.Drawing.Color.Black;
		this.lvwResponseItems.ColumnModel	= this.cmResponseItems;
		this.lvwResponseItems.DataSourceColumnBinder = columnBuilder;
		this.lvwResponseItems.Dock		= System.Windows.Forms.DockStyle.Fill;
		emptyStateOverlay.ForeColor = System.Drawing.Color.Red;
		this.lvwResponseItems.DragDropRenderer = emptyStateOverlay;
		this.lvwResponseItems.FullRowSelect	= false;
		this.lvwResponseItems.Location		= new System.Drawing.Point(0, 0);
		this.lvwResponseItems.Name			= "lvwResponseItems";
		this.lvwResponseItems.NoItemsText	= string.Empty;
		this.lvwResponseItems.Size			= new System.Drawing.Size(425, 136);
		this.lvwResponseItems.TabIndex		= 2;
		this.lvwResponseItems.TableModel	= this.spResponseItems;
		this.lvwResponseItems.Text			= "lvwResponseItems";
		this.lvwResponseItems.ForeColor		= System.Drawing.Color.Black;
		// 
		// cmResponseItems
		// 
		this.cmResponseItems.Columns.AddRange(new Column[] { this.colName });
		// 
		// colName
		// 
		this.colName.Sortable = false;
		this.colName.Text		= "Name";
		this.colName.Width		= 422;
		// 
		// txtName
		// 
		this.txtName.Location	= new System.Drawing.Point(124, 8);
		this.txtName.Name		= "txtName";
		this.txtName.Size		= new System.Drawing.Size(172, 20);
		this.txtName.TabIndex	= 4;
		// 
		// lblName
		// 
		this.lblName.AutoSize	= true;
		this.lblName.Location	= new System.Drawing.Point(74, 11);
		this.lblName.Name		= "lblName";
		this.lblName.Size		= new System.Drawing.Size(44, 15);
		this.lblName.TabIndex	= 3;
		this.lblName.Text		= "&Name:";
		// 
		// cbAccountTag
		// 
		this.cbAccountTag.DropDownStyle	= System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbAccountTag.FormattingEnabled	= true;
		this.cbAccountTag.Location			= new System.Drawing.Point(124, 34);
		this.cbAccountTag.Name				= "cbAccountTag";
		this.cbAccountTag.Size				= new System.Drawing.Size(172, 21);
		this.cbAccountTag.TabIndex			= 7;
		// 
		// lblAccountTag
		// 
		this.lblAccountTag.AutoSize		= true;
		this.lblAccountTag.Location		= new System.Drawing.Point(3, 37);
		this.lblAccountTag.Name			= "lblAccountTag";
		this.lblAccountTag.Size			= new System.Drawing.Size(116, 15);
		this.lblAccountTag.TabIndex		= 6;
		this.lblAccountTag.Text			= "Account Ta&g assigned:";
		// 
		// bsbResponseItems
		// 
		this.bsbResponseItems.BackColor			= System.Drawing.SystemColors.Window;
		// 
		// bsbResponseItems.ContentsPanel
		// 
		this.bsbResponseItems.ContentsPanel.Controls.Add(this.lvwResponseItems);
		this.bsbResponseItems.ContentsPanel.Dock	= System.Windows.Forms.DockStyle.Fill;
		this.bsbResponseItems.ContentsPanel.Enabled	= true;
		this.bsbResponseItems.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.bsbResponseItems.ContentsPanel.Name	= "ContentsPanel";
		this.bsbResponseItems.ContentsPanel.Size	= new System.Drawing.Size(425, 136);
		this.bsbResponseItems.ContentsPanel.TabIndex = 3;
		this.bsbResponseItems.ContentsPanel.Visible	= true;
		this.bsbResponseItems.Location			= new System.Drawing.Point(0, 61);
		this.bsbResponseItems.Name				= "bsbResponseItems";
		this.bsbResponseItems.Size				= new System.Drawing.Size(425, 164);
		this.bsbResponseItems.TabIndex			= 8;
		this.bsbResponseItems.Title				= "Response Items";
		// 
		// bsbBasicInfo
		// 
		this.bsbBasicInfo.BackColor				= System.Drawing.SystemColors.Window;
		this.bsbBasicInfo.BorderStyle			= System.Windows.Forms.BorderStyle.FixedSingle;
		// 
		// bsbBasicInfo.ContentsPanel
		// 
		this.bsbBasicInfo.ContentsPanel.Controls.Add(this.lblName);
		this.bsbBasicInfo.ContentsPanel.Controls.Add(this.bsbResponseItems);
		this.bsbBasicInfo.ContentsPanel.Controls.Add(this.txtName);
		this.bsbBasicInfo.ContentsPanel.Controls.Add(this.cbAccountTag);
		this.bsbBasicInfo.ContentsPanel.Controls.Add(this.lblAccountTag);
		this.bsbBasicInfo.ContentsPanel.Dock	= System.Windows.Forms.DockStyle.Fill;
		this.bsbBasicInfo.ContentsPanel.Enabled	= true;
		this.bsbBasicInfo.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.bsbBasicInfo.ContentsPanel.Name	= "ContentsPanel";
		this.bsbBasicInfo.ContentsPanel.Size	= new System.Drawing.Size(424, 231);
		this.bsbBasicInfo.ContentsPanel.TabIndex = 3;
		this.bsbBasicInfo.ContentsPanel.Visible	= true;
		this.bsbBasicInfo.Location				= new System.Drawing.Point(3, 3);
		this.bsbBasicInfo.Name					= "bsbBasicInfo";
		this.bsbBasicInfo.Size					= new System.Drawing.Size(426, 261);
		this.bsbBasicInfo.TabIndex				= 9;
		this.bsbBasicInfo.Title					= "Response Item Group";
		// 
		// AccountEditForm
		// 
		this.AcceptButton		= this.btnOK;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode		= System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton		= this.btnCancel;
		this.ClientSize			= new System.Drawing.Size(433, 299);
		this.Controls.Add(this.bsbBasicInfo);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOK);
		this.FormBorderStyle	= System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox		= false;
		this.MinimizeBox		= false;
		this.Name				= "ResponseGroupDlg";
		this.ShowIcon			= false;
		this.ShowInTaskbar		= false;
		this.StartPosition		= System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text				= "New Response Item Group";
		this.Load				+= (sender, args) => { txtName.Text = EditedAccount.Name; InitControls(); InitResponseItems(); };
		((System.ComponentModel.ISupportInitialize)(this.lvwResponseItems)).EndInit();
		this.bsbResponseItems.ContentsPanel.ResumeLayout(false);
		this.bsbResponseItems.ResumeLayout(false);
		this.bsbBasicInfo.ContentsPanel.ResumeLayout(false);
		this.bsbBasicInfo.ContentsPanel.PerformLayout();
		this.bsbBasicInfo.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion //Windows Form Designer generated code
	
	#region Private fields

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;
	
	/// <summary>
	/// OK button.
	/// </summary>
	private System.Windows.Forms.Button btnOK;
	
	/// <summary>
	/// Cancel button.
	/// </summary>
	private System.Windows.Forms.Button btnCancel;

	/// <summary>
	/// Response Items list.
	/// </summary>
	private Table lvwResponseItems;

	/// <summary>
	/// Response Items column model.
	/// </summary>
	private ColumnModel cmResponseItems;

	/// <summary>
	/// Response Items name column.
	/// </summary>
	private CheckBoxColumn colName;

	/// <summary>
	/// Response Items row provider.
	/// </summary>
	private TableModel spResponseItems;
	
	/// <summary>
	/// Name label.
	/// </summary>
	private System.Windows.Forms.Label lblName;

	/// <summary>
	/// Name text box.
	/// </summary>
	private System.Windows.Forms.TextBox txtName;

	/// <summary>
	/// Account Tag label.
	/// </summary>
	private System.Windows.Forms.Label lblAccountTag;
	
	/// <summary>
	/// Account Tag combo box.
	/// </summary>
	private System.Windows.Forms.ComboBox cbAccountTag;

	/// <summary>
	/// Response items section container.
	/// </summary>
	private BosMon.Gui.BosMonSectionBox bsbResponseItems;

	/// <summary>
	/// Basic Information section container.
	/// </summary>
	private BosMon.Gui.BosMonSectionBox bsbBasicInfo;
	#endregion
	#endregion //Methods
}
