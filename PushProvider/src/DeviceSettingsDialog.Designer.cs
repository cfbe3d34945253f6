using System;
using System.Windows.Forms;
using BosMon.Gui;
using System.Drawing;

internal sealed partial class DeviceSettingsDialog
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.Button cancelButton;
	private System.Windows.Forms.GroupBox accountsGroupBox;
	private BosMon.Gui.BosMonListView deviceAccountsListView;
	private System.Windows.Forms.Button removeButton;
	private System.Windows.Forms.Button addButton;
	private System.Windows.Forms.Label labelCaption;
	private System.Windows.Forms.TextBox labelTextBox;
	private System.Windows.Forms.GroupBox labelGroupBox;
	private System.Windows.Forms.ComboBox templateComboBox;
	private System.Windows.Forms.Label templateLabel;
	private System.Windows.Forms.Button editButton;
	private System.Windows.Forms.ColumnHeader deviceNameColumn;
	private System.Windows.Forms.ColumnHeader deviceAddressColumn;
	private System.Windows.Forms.TextBox commentTextBox;
	private System.Windows.Forms.Label commentLabel;
	private System.Windows.Forms.ToolTip toolTip;
	private BosMon.Gui.HelpPictureBox labelHelpPictureBox;
	private System.Windows.Forms.ComboBox addressComboBox;
	private System.Windows.Forms.Label addressLabel;
	private System.Windows.Forms.Panel devicesPanel;
	private System.Windows.Forms.RadioButton devicesRadioButton;
	private System.Windows.Forms.RadioButton tagsRadioButton;
	private System.Windows.Forms.Label selectionLabel;
	private System.Windows.Forms.Panel tagsPanel;
	private System.Windows.Forms.Button editTagsButton;
	private BosMon.Gui.TagsControl tagsControl;
	private BosMon.Gui.BosMonListView tagAccountsListView;
	private System.Windows.Forms.ColumnHeader tagNameColumn;
	private System.Windows.Forms.ColumnHeader tagAddressColumn;
	private BosMon.Gui.BosMonSectionCheckBox enableCheckBox;

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.okButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.accountsGroupBox = new System.Windows.Forms.GroupBox();
		this.tagsPanel = new System.Windows.Forms.Panel();
		this.tagAccountsListView = new BosMon.Gui.BosMonListView();
		this.tagNameColumn = new System.Windows.Forms.ColumnHeader();
		this.tagAddressColumn = new System.Windows.Forms.ColumnHeader();
		this.editTagsButton = new System.Windows.Forms.Button();
		this.tagsControl = new BosMon.Gui.TagsControl();
		this.selectionLabel = new System.Windows.Forms.Label();
		this.devicesRadioButton = new System.Windows.Forms.RadioButton();
		this.tagsRadioButton = new System.Windows.Forms.RadioButton();
		this.devicesPanel = new System.Windows.Forms.Panel();
		this.deviceAccountsListView = new BosMon.Gui.BosMonListView();
		this.deviceNameColumn = new System.Windows.Forms.ColumnHeader();
		this.deviceAddressColumn = new System.Windows.Forms.ColumnHeader();
		this.addButton = new System.Windows.Forms.Button();
		this.removeButton = new System.Windows.Forms.Button();
		this.editButton = new System.Windows.Forms.Button();
		this.labelCaption = new System.Windows.Forms.Label();
		this.labelTextBox = new System.Windows.Forms.TextBox();
		this.labelGroupBox = new System.Windows.Forms.GroupBox();
		this.labelHelpPictureBox = new BosMon.Gui.HelpPictureBox();
		this.commentTextBox = new System.Windows.Forms.TextBox();
		this.commentLabel = new System.Windows.Forms.Label();
		this.addressComboBox = new System.Windows.Forms.ComboBox();
		this.addressLabel = new System.Windows.Forms.Label();
		this.templateLabel = new System.Windows.Forms.Label();
		this.templateComboBox = new System.Windows.Forms.ComboBox();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.enableCheckBox = new BosMon.Gui.BosMonSectionCheckBox();
		this.accountsGroupBox.SuspendLayout();
		this.tagsPanel.SuspendLayout();
		this.devicesPanel.SuspendLayout();
		this.labelGroupBox.SuspendLayout();
		this.enableCheckBox.ContentsPanel.SuspendLayout();
		this.enableCheckBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// okButton
		// 
		this.okButton.Location = new System.Drawing.Point(233, 582);
		this.okButton.Name = "_okBtn";
		this.okButton.Size = new System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 13;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new System.EventHandler(this.OnOkClick);
		// 
		// cancelButton
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(314, 582);
		this.cancelButton.Name = "_cancelBtn";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 14;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
		// 
		// accountsGroupBox
		// 
		this.accountsGroupBox.Controls.Add(this.tagsPanel);
		this.accountsGroupBox.Controls.Add(this.selectionLabel);
		this.accountsGroupBox.Controls.Add(this.devicesRadioButton);
		this.accountsGroupBox.Controls.Add(this.tagsRadioButton);
		this.accountsGroupBox.Location = new System.Drawing.Point(3, 82);
		this.accountsGroupBox.Name = StringTable.Get(-1768226754);
		this.accountsGroupBox.Size = new System.Drawing.Size(378, 298);
		this.accountsGroupBox.TabIndex = 5;
		this.accountsGroupBox.TabStop = false;
		this.accountsGroupBox.Text = "Display";
		// 
		// tagsPanel
		// 
		this.tagsPanel.Controls.Add(this.tagAccountsListView);
		this.tagsPanel.Controls.Add(this.editTagsButton);
		this.tagsPanel.Controls.Add(this.tagsControl);
		this.tagsPanel.Location = new System.Drawing.Point(0, 37);
		this.tagsPanel.Name = StringTable.Get(-1768223947);
		this.tagsPanel.Size = new System.Drawing.Size(378, 255);
		this.tagsPanel.TabIndex = 14;
		this.tagsPanel.Visible = false;
		// 
		// tagAccountsListView
		// 
		this.tagAccountsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
		this.tagNameColumn,
		this.tagAddressColumn});
		this.tagAccountsListView.DoubleClickActivation = false;
		this.tagAccountsListView.ForbidEmptySelection = true;
		this.tagAccountsListView.FullRowSelect = true;
		this.tagAccountsListView.HideSelection = false;
		this.tagAccountsListView.Location = new System.Drawing.Point(3, 89);
		this.tagAccountsListView.Name = "lvNetworkList";
		this.tagAccountsListView.Size = new System.Drawing.Size(372, 163);
		this.tagAccountsListView.TabIndex = 10;
		this.tagAccountsListView.UseCompatibleStateImageBehavior = false;
		this.tagAccountsListView.View = System.Windows.Forms.View.Details;
		this.tagNameColumn.Text = "Name";
		this.tagNameColumn.Width = 116;
		this.tagAddressColumn.Text = "IP address";
		this.tagAddressColumn.Width = 168;
		// 
		// editTagsButton
		// 
		this.editTagsButton.Location = new System.Drawing.Point(299, 60);
		this.editTagsButton.Name = StringTable.Get(-1768224016);
		this.editTagsButton.Size = new System.Drawing.Size(75, 23);
		this.editTagsButton.TabIndex = 1;
		this.editTagsButton.Text = "Edit";
		this.editTagsButton.UseVisualStyleBackColor = true;
		this.editTagsButton.Click += new System.EventHandler(this.OnEditTagsClick);
		// 
		// tagsControl
		// 
		this.tagsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.tagsControl.Location = new System.Drawing.Point(3, 3);
		this.tagsControl.Name = StringTable.Get(-1768224102);
		this.tagsControl.Size = new System.Drawing.Size(371, 51);
		this.tagsControl.TabIndex = 0;
		// 
		// selectionLabel
		// 
		this.selectionLabel.AutoSize = true;
		this.selectionLabel.Location = new System.Drawing.Point(6, 20);
		this.selectionLabel.Name = StringTable.Get(-1768223339);
		this.selectionLabel.Size = new System.Drawing.Size(84, 15);
		this.selectionLabel.TabIndex = 13;
		this.selectionLabel.Text = "Real time list for:";
		// 
		// devicesRadioButton
		// 
		this.devicesRadioButton.AutoSize = true;
		this.devicesRadioButton.Location = new System.Drawing.Point(179, 17);
		this.devicesRadioButton.Name = StringTable.Get(-1768224094);
		this.devicesRadioButton.Size = new System.Drawing.Size(73, 19);
		this.devicesRadioButton.TabIndex = 11;
		this.devicesRadioButton.TabStop = true;
		this.devicesRadioButton.Text = "Circuit";
		this.devicesRadioButton.UseVisualStyleBackColor = true;
		this.devicesRadioButton.CheckedChanged += new System.EventHandler(delegate(object sender, EventArgs e)
		{
			this.devicesPanel.Visible = this.devicesRadioButton.Checked;
			this.modified = true;
		});
		// 
		// tagsRadioButton
		// 
		this.tagsRadioButton.AutoSize = true;
		this.tagsRadioButton.Location = new System.Drawing.Point(96, 17);
		this.tagsRadioButton.Name = StringTable.Get(-1768224164);
		this.tagsRadioButton.Size = new System.Drawing.Size(78, 19);
		this.tagsRadioButton.TabIndex = 10;
		this.tagsRadioButton.TabStop = true;
		this.tagsRadioButton.Text = StringTable.Get(-1768224177);
		this.tagsRadioButton.UseVisualStyleBackColor = true;
		this.tagsRadioButton.CheckedChanged += new System.EventHandler(this.OnTagsRadioCheckedChanged);
		// 
		// devicesPanel
		// 
		this.devicesPanel.Controls.Add(this.deviceAccountsListView);
		this.devicesPanel.Controls.Add(this.addButton);
		this.devicesPanel.Controls.Add(this.removeButton);
		this.devicesPanel.Controls.Add(this.editButton);
		this.devicesPanel.Location = new System.Drawing.Point(454, 128);
		this.devicesPanel.Name = StringTable.Get(-1768224130);
		this.devicesPanel.Size = new System.Drawing.Size(378, 255);
		this.devicesPanel.TabIndex = 12;
		this.devicesPanel.Visible = false;
		// 
		// deviceAccountsListView
		// 
		this.deviceAccountsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
		this.deviceNameColumn,
		this.deviceAddressColumn});
		this.deviceAccountsListView.DoubleClickActivation = false;
		this.deviceAccountsListView.ForbidEmptySelection = true;
		this.deviceAccountsListView.FullRowSelect = true;
		this.deviceAccountsListView.HideSelection = false;
		this.deviceAccountsListView.Location = new System.Drawing.Point(3, 3);
		this.deviceAccountsListView.Name = StringTable.Get(-1768224145);
		this.deviceAccountsListView.Size = new System.Drawing.Size(372, 220);
		this.deviceAccountsListView.TabIndex = 6;
		this.deviceAccountsListView.UseCompatibleStateImageBehavior = false;
		this.deviceAccountsListView.View = System.Windows.Forms.View.Details;
		this.deviceAccountsListView.SelectedIndexChanged += new System.EventHandler(this.OnDeviceAccountsSelectionChanged);
		this.deviceAccountsListView.DoubleClick += new System.EventHandler(delegate(object sender, EventArgs e)
		{
			if (this.deviceAccountsListView.SelectedItems.Count == 1)
			{
				this.OnEditClick(sender, e);
			}
		});
		this.deviceNameColumn.Text = "Name";
		this.deviceNameColumn.Width = 116;
		this.deviceAddressColumn.Text = "IP address";
		this.deviceAddressColumn.Width = 168;
		// 
		// addButton
		// 
		this.addButton.Location = new System.Drawing.Point(96, 229);
		this.addButton.Name = "_addBtn";
		this.addButton.Size = new System.Drawing.Size(89, 23);
		this.addButton.TabIndex = 7;
		this.addButton.Text = "Add";
		this.addButton.UseVisualStyleBackColor = true;
		this.addButton.Click += new System.EventHandler(this.OnAddClick);
		// 
		// removeButton
		// 
		this.removeButton.Enabled = false;
		this.removeButton.Location = new System.Drawing.Point(286, 229);
		this.removeButton.Name = "_removeBtn";
		this.removeButton.Size = new System.Drawing.Size(89, 23);
		this.removeButton.TabIndex = 9;
		this.removeButton.Text = "Remove";
		this.removeButton.UseVisualStyleBackColor = true;
		this.removeButton.Click += new System.EventHandler(this.OnRemoveClick);
		// 
		// editButton
		// 
		this.editButton.Enabled = false;
		this.editButton.Location = new System.Drawing.Point(191, 229);
		this.editButton.Name = "_editBtn";
		this.editButton.Size = new System.Drawing.Size(89, 23);
		this.editButton.TabIndex = 8;
		this.editButton.Text = "Edit";
		this.editButton.UseVisualStyleBackColor = true;
		this.editButton.Click += new System.EventHandler(this.OnEditClick);
		// 
		// labelCaption
		// 
		this.labelCaption.AutoSize = true;
		this.labelCaption.Location = new System.Drawing.Point(3, 46);
		this.labelCaption.Name = StringTable.Get(-1768226339);
		this.labelCaption.Size = new System.Drawing.Size(33, 15);
		this.labelCaption.TabIndex = 11;
		this.labelCaption.Text = "Site name:";
		// 
		// labelTextBox
		// 
		this.labelTextBox.Location = new System.Drawing.Point(42, 43);
		this.labelTextBox.Multiline = true;
		this.labelTextBox.Name = "_descriptionBox";
		this.labelTextBox.Size = new System.Drawing.Size(326, 99);
		this.labelTextBox.TabIndex = 12;
		this.toolTip.SetToolTip(this.labelTextBox, StringTable.Get(-1768221201));
		this.labelTextBox.TextChanged += new System.EventHandler(this.OnLabelChanged);
		// 
		// labelGroupBox
		// 
		this.labelGroupBox.Controls.Add(this.labelHelpPictureBox);
		this.labelGroupBox.Controls.Add(this.commentTextBox);
		this.labelGroupBox.Controls.Add(this.commentLabel);
		this.labelGroupBox.Controls.Add(this.labelCaption);
		this.labelGroupBox.Controls.Add(this.labelTextBox);
		this.labelGroupBox.Location = new System.Drawing.Point(4, 386);
		this.labelGroupBox.Name = StringTable.Get(-1768221479);
		this.labelGroupBox.Size = new System.Drawing.Size(377, 157);
		this.labelGroupBox.TabIndex = 10;
		this.labelGroupBox.TabStop = false;
		this.labelGroupBox.Text = StringTable.Get(-1768221495);
		// 
		// labelHelpPictureBox
		// 
		this.labelHelpPictureBox.Location = new System.Drawing.Point(352, 17);
		this.labelHelpPictureBox.Margin = new System.Windows.Forms.Padding(0);
		this.labelHelpPictureBox.Name = StringTable.Get(-1768221447);
		this.labelHelpPictureBox.Size = new System.Drawing.Size(16, 16);
		this.labelHelpPictureBox.TabIndex = 15;
		this.labelHelpPictureBox.Click += new System.EventHandler<System.EventArgs>(this.OnLabelHelpClick);
		// 
		// commentTextBox
		// 
		this.commentTextBox.Location = new System.Drawing.Point(42, 17);
		this.commentTextBox.Name = StringTable.Get(-1768221460);
		this.commentTextBox.Size = new System.Drawing.Size(307, 20);
		this.commentTextBox.TabIndex = 14;
		this.commentTextBox.TextChanged += new System.EventHandler(this.OnCommentChanged);
		// 
		// commentLabel
		// 
		this.commentLabel.AutoSize = true;
		this.commentLabel.Location = new System.Drawing.Point(3, 20);
		this.commentLabel.Name = StringTable.Get(-1768226728);
		this.commentLabel.Size = new System.Drawing.Size(33, 15);
		this.commentLabel.TabIndex = 13;
		this.commentLabel.Text = "Target device:";
		// 
		// addressComboBox
		// 
		this.addressComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.addressComboBox.FormattingEnabled = true;
		this.addressComboBox.Location = new System.Drawing.Point(85, 38);
		this.addressComboBox.Name = "_iconVisibility";
		this.addressComboBox.Size = new System.Drawing.Size(296, 21);
		this.addressComboBox.TabIndex = 6;
		this.addressComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAddressListChanged);
		// 
		// addressLabel
		// 
		this.addressLabel.AutoSize = true;
		this.addressLabel.Location = new System.Drawing.Point(8, 41);
		this.addressLabel.Name = StringTable.Get(-1768226680);
		this.addressLabel.Size = new System.Drawing.Size(69, 15);
		this.addressLabel.TabIndex = 5;
		this.addressLabel.Text = "Tooltip default:";
		// 
		// templateLabel
		// 
		this.templateLabel.AutoSize = true;
		this.templateLabel.Location = new System.Drawing.Point(22, 9);
		this.templateLabel.Name = StringTable.Get(-1768226310);
		this.templateLabel.Size = new System.Drawing.Size(55, 15);
		this.templateLabel.TabIndex = 3;
		this.templateLabel.Text = "Server:";
		// 
		// templateComboBox
		// 
		this.templateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.templateComboBox.FormattingEnabled = true;
		this.templateComboBox.Location = new System.Drawing.Point(85, 6);
		this.templateComboBox.Name = "_siteIp";
		this.templateComboBox.Size = new System.Drawing.Size(296, 21);
		this.templateComboBox.TabIndex = 4;
		this.templateComboBox.SelectedIndexChanged += new System.EventHandler(this.OnTemplateChanged);
		// 
		// enableCheckBox
		// 
		this.enableCheckBox.BackColor = System.Drawing.SystemColors.Window;
		this.enableCheckBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.enableCheckBox.Checked = false;
		this.enableCheckBox.ContentsPanel.Controls.Add(this.labelGroupBox);
		this.enableCheckBox.ContentsPanel.Controls.Add(this.addressComboBox);
		this.enableCheckBox.ContentsPanel.Controls.Add(this.accountsGroupBox);
		this.enableCheckBox.ContentsPanel.Controls.Add(this.addressLabel);
		this.enableCheckBox.ContentsPanel.Controls.Add(this.templateLabel);
		this.enableCheckBox.ContentsPanel.Controls.Add(this.templateComboBox);
		this.enableCheckBox.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.enableCheckBox.ContentsPanel.Enabled = true;
		this.enableCheckBox.ContentsPanel.Location = new System.Drawing.Point(0, 28);
		this.enableCheckBox.ContentsPanel.Name = "_contentsPanel";
		this.enableCheckBox.ContentsPanel.Size = new System.Drawing.Size(384, 543);
		this.enableCheckBox.ContentsPanel.TabIndex = 3;
		this.enableCheckBox.ContentsPanel.Visible = true;
		this.enableCheckBox.Location = new System.Drawing.Point(3, 3);
		this.enableCheckBox.Name = "_enableTagCheckBox";
		this.enableCheckBox.Size = new System.Drawing.Size(386, 573);
		this.enableCheckBox.TabIndex = 16;
		this.enableCheckBox.Title = "Enable Tag/JobStep";
		this.enableCheckBox.CheckedChanged += new System.EventHandler(this.OnEnabledChanged);
		// 
		// DeviceSettingsDialog
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(392, 609);
		this.Controls.Add(this.enableCheckBox);
		this.Controls.Add(this.devicesPanel);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "Settings";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Device Configuration";
		this.Load += new System.EventHandler(this.OnDialogLoad);
		this.accountsGroupBox.ResumeLayout(false);
		this.accountsGroupBox.PerformLayout();
		this.tagsPanel.ResumeLayout(false);
		this.devicesPanel.ResumeLayout(false);
		this.labelGroupBox.ResumeLayout(false);
		this.labelGroupBox.PerformLayout();
		this.enableCheckBox.ContentsPanel.ResumeLayout(false);
		this.enableCheckBox.ContentsPanel.PerformLayout();
		this.enableCheckBox.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
