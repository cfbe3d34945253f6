/*
 * Edits one account's enabled flag, status index and tags in a modal dialog. On load it fills the
 * status list from the plugin's statuses and copies the account's values into the controls. It
 * then clears a changed flag that status, checkbox and tag edits set. OK writes the controls back
 * to the account and reports OK only when that flag is set; otherwise it reports Cancel and saves
 * nothing. Tags reach the control through a connector that wraps it and raises add and remove
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.UserManagement;
using ResponseManager;

internal sealed class AccountStatusDialog : Form
	{
	public AccountStatusDialog(ActionSettings account)
		{
		// The dialog reads and writes this account directly, so it must not be null.
		this.account = (account ?? throw new BosMonArgumentNullException(StringTable.bhu(1770923223)));
		this.InitializeComponent();
		// The connector can be built only after InitializeComponent, because tagsControl is null
		// until then.
		this.tagsConnector = new TagsControlConnector<AccountTag>(this.tagsControl);
		}

	private void OnTagsChanged(object sender, TagsControlEventArgs<AccountTag> e)
		{
		this.changed = true;
		}

	private void LoadTags()
		{
		this.tagsConnector.Items = this.account.GetAccountTags();
		}

	private void SaveTags()
		{
		this.account.SetAccountTags(this.tagsConnector.Items);
		}

	private void LoadSettings()
		{
		this.enabledSection.Checked = this.account.Enabled;
		this.LoadTags();
		// A stored status index beyond the loaded status list is ignored and the box keeps no
		// selection.
		if (this.account.GetStatusCode() < this.statusComboBox.Items.Count)
			{
			this.statusComboBox.SelectedIndex = this.account.GetStatusCode();
			}
		}

	private void SaveSettings()
		{
		this.SaveTags();
		this.account.Enabled = this.enabledSection.Checked;
		// SelectedIndex is -1 when nothing is selected, and that value is stored as is.
		this.account.SetStatusCode(this.statusComboBox.SelectedIndex);
		}

	private void AccountStatusDialog_Load(object sender, EventArgs e)
		{
		// Entries follow the plugin's status order, so a position in the list is the stored status
		// value.
		this.statusComboBox.Items.Clear();
		// The list is rebuilt on every load, so it shows the statuses the plugin holds when the
		// dialog opens.
		foreach (IResponseStatus responseStatus in (IEnumerable<IResponseStatus>)ResponseManagementPlugin.GetInstance().Statuses)
			{
			this.statusComboBox.Items.Add(responseStatus.Description);
			}
		this.LoadSettings();
		// Handlers are attached only after loading, so filling the tags does not count as an edit.
		this.tagsConnector.TagsAdded += this.OnTagsChanged;
		this.tagsConnector.TagsRemoved += this.OnTagsChanged;
		// Loading fires SelectedIndexChanged and can fire CheckedChanged, which both set the flag,
		// so it is cleared here.
		this.changed = false;
		}

	private void OkButton_Click(object sender, EventArgs e)
		{
		// With no edits, OK saves nothing and reports Cancel.
		if (this.changed)
			{
			this.SaveSettings();
			this.DialogResult = DialogResult.OK;
			}
		else
			{
			this.DialogResult = DialogResult.Cancel;
			}
		this.Close();
		}

	private void CancelButton_Click(object sender, EventArgs e)
		{
		this.DialogResult = DialogResult.Cancel;
		this.Close();
		}

	private void StatusComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
		this.changed = true;
		}

	private void AccountStatusDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
		// Detaching stops the connector from calling into this closed dialog.
		this.tagsConnector.TagsAdded -= this.OnTagsChanged;
		this.tagsConnector.TagsRemoved -= this.OnTagsChanged;
		}

	protected override void Dispose(bool disposing)
		{
		if (disposing && this.components != null)
			{
			this.components.Dispose();
			}
		base.Dispose(disposing);
		}

	/// <summary>
	/// Builds the layout and wires the handlers. The edit-tags button opens a separate tags dialog
	/// seeded with the connector's items. When that dialog returns OK, it replaces the items and
	/// marks the dialog changed. Toggling the section also marks it changed.
	/// </summary>
	private void InitializeComponent()
		{
		this.cancelButton = new Button();
		this.okButton = new Button();
		this.editTagsButton = new Button();
		this.tagsControl = new TagsControl();
		this.tagsLabel = new Label();
		this.statusComboBox = new ComboBox();
		this.statusLabel = new Label();
		this.enabledSection = new BosMonSectionCheckBox();
		this.enabledSection.ContentsPanel.SuspendLayout();
		this.enabledSection.SuspendLayout();
		base.SuspendLayout();
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(313, 172);
		this.cancelButton.Name = StringTable.bhu(1770922105);
		this.cancelButton.Size = new Size(75, 23);
		this.cancelButton.TabIndex = 3;
		this.cancelButton.Text = StringTable.bhu(1770922121);
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += this.CancelButton_Click;
		this.okButton.Location = new Point(232, 172);
		this.okButton.Name = StringTable.bhu(1770922094);
		this.okButton.Size = new Size(75, 23);
		this.okButton.TabIndex = 2;
		this.okButton.Text = StringTable.bhu(1770922098);
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += this.OkButton_Click;
		this.editTagsButton.Location = new Point(292, 102);
		this.editTagsButton.Name = StringTable.bhu(1770923224);
		this.editTagsButton.Size = new Size(75, 23);
		this.editTagsButton.TabIndex = 43;
		this.editTagsButton.Text = StringTable.bhu(1770923829);
		this.editTagsButton.UseVisualStyleBackColor = true;
		this.editTagsButton.Click += delegate(object sender, EventArgs e)
		{
			EditTagsDlg editTagsDlg = new EditTagsDlg();
			editTagsDlg.Tags = this.tagsConnector.Items;
			if (editTagsDlg.ShowDialog() == DialogResult.OK)
				{
				this.tagsConnector.Items = editTagsDlg.Tags;
				this.changed = true;
				}
		};
		this.tagsControl.BorderStyle = BorderStyle.FixedSingle;
		this.tagsControl.Location = new Point(142, 43);
		this.tagsControl.Name = StringTable.bhu(1770923254);
		this.tagsControl.Size = new Size(225, 53);
		this.tagsControl.TabIndex = 42;
		this.tagsLabel.AutoSize = true;
		this.tagsLabel.Location = new Point(6, 43);
		this.tagsLabel.Name = StringTable.bhu(1770922209);
		this.tagsLabel.Size = new Size(119, 15);
		this.tagsLabel.TabIndex = 41;
		this.tagsLabel.Text = StringTable.bhu(1770923267);
		this.statusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.statusComboBox.FormattingEnabled = true;
		this.statusComboBox.Location = new Point(142, 9);
		this.statusComboBox.Name = StringTable.bhu(1770923875);
		this.statusComboBox.Size = new Size(225, 21);
		this.statusComboBox.TabIndex = 40;
		this.statusComboBox.SelectedIndexChanged += this.StatusComboBox_SelectedIndexChanged;
		this.statusLabel.AutoSize = true;
		this.statusLabel.Location = new Point(17, 12);
		this.statusLabel.Name = StringTable.bhu(1770922169);
		this.statusLabel.Size = new Size(103, 15);
		this.statusLabel.TabIndex = 39;
		this.statusLabel.Text = StringTable.bhu(1770923288);
		this.enabledSection.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
		this.enabledSection.BackColor = SystemColors.Window;
		this.enabledSection.BorderStyle = BorderStyle.FixedSingle;
		this.enabledSection.Checked = false;
		this.enabledSection.ContentsPanel.Controls.Add(this.editTagsButton);
		this.enabledSection.ContentsPanel.Controls.Add(this.statusLabel);
		this.enabledSection.ContentsPanel.Controls.Add(this.tagsControl);
		this.enabledSection.ContentsPanel.Controls.Add(this.statusComboBox);
		this.enabledSection.ContentsPanel.Controls.Add(this.tagsLabel);
		this.enabledSection.ContentsPanel.Dock = DockStyle.Fill;
		this.enabledSection.ContentsPanel.Enabled = true;
		this.enabledSection.ContentsPanel.Location = new Point(0, 28);
		this.enabledSection.ContentsPanel.Name = StringTable.bhu(1770922266);
		this.enabledSection.ContentsPanel.Size = new Size(383, 133);
		this.enabledSection.ContentsPanel.TabIndex = 3;
		this.enabledSection.ContentsPanel.Visible = true;
		this.enabledSection.Location = new Point(3, 3);
		this.enabledSection.Name = StringTable.bhu(1770923312);
		this.enabledSection.Size = new Size(385, 163);
		this.enabledSection.TabIndex = 6;
		this.enabledSection.Title = StringTable.bhu(1770923348);
		this.enabledSection.CheckedChanged += delegate(object sender, EventArgs e)
		{
			this.changed = true;
		};
		base.AcceptButton = this.okButton;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.CancelButton = this.cancelButton;
		base.ClientSize = new Size(392, 203);
		base.Controls.Add(this.enabledSection);
		base.Controls.Add(this.cancelButton);
		base.Controls.Add(this.okButton);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringTable.bhu(1770923361);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringTable.bhu(1770922329);
		base.FormClosed += this.AccountStatusDialog_FormClosed;
		base.Load += this.AccountStatusDialog_Load;
		this.enabledSection.ContentsPanel.ResumeLayout(false);
		this.enabledSection.ContentsPanel.PerformLayout();
		this.enabledSection.ResumeLayout(false);
		base.ResumeLayout(false);
		}

	/// <summary>
	/// Wraps tagsControl. It is the list that LoadTags fills and SaveTags reads.
	/// </summary>
	private readonly TagsControlConnector<AccountTag> tagsConnector;

	private readonly ActionSettings account;

	/// <summary>
	/// Set by any status, enabled or tag edit and cleared at the end of loading. OK saves only when
	/// it is true.
	/// </summary>
	private bool changed;

	private IContainer components = null;

	private Button cancelButton;

	private Button okButton;

	private ComboBox statusComboBox;

	private Label statusLabel;

	private TagsControl tagsControl;

	private Label tagsLabel;

	private Button editTagsButton;

	private BosMonSectionCheckBox enabledSection;
	}
