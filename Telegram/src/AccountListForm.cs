/*
 * Loads the configured accounts into a three-column list when the form loads, and each row carries
 * its account object so that edits and deletes act on rows directly. Add, edit and delete change
 * only the list and mark it dirty. OK then writes every row back in list order through SaveItems.
 * The edit and delete buttons start disabled and are turned on by selection changes. Double-click
 * and the edit button both use the single-row edit path.
 */
#nullable disable
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Utils;

/// <summary>
/// Lists accounts and lets the user edit them; each row keeps its account in Tag, and nothing is
/// saved until OK is pressed with unsaved changes.
/// </summary>
internal sealed class AccountListForm : Form
{
	private readonly BosMonSectionsConfiguration manager;

	/// <summary>
	/// Set by add, edit and delete, and cleared after saving. It decides whether OK saves anything.
	/// </summary>
	private bool dirty;

	private System.ComponentModel.IContainer components;

	private Button okButton;

	private BosMonListView devicesListView;

	private ColumnHeader primaryColumnHeader;

	private ColumnHeader secondaryColumnHeader;

	private ColumnHeader tagsColumnHeader;

	private Button addButton;

	private Button editButton;

	private Button deleteButton;

	private BosMonSectionBox devicesSectionBox;

	#region Constructor

	public AccountListForm(BosMonSectionsConfiguration manager)
	{
		// A null manager throws before any controls are built, so the form cannot exist without a
		// source for loading and saving.
		this.manager = manager ?? throw new BosMonArgumentNullException();

		InitializeComponent();
	}

	#endregion

	#region Utility functions

	private void AddSettingsToListView(BosMonListView view, AccountPrefsConfiguration[] settings)
	{
		using (view.BeginEndUpdateHelper())
		{
			// Clearing first keeps a reload from duplicating rows.
			view.Items.Clear();
			foreach (AccountPrefsConfiguration setting in settings)
			{
                // The account's tag array is joined with a separator from the resources into the
                // text for the third column.
                string tagsStr = ArrayEx.Concat(ResourceStrings2.GetString(694528568), setting.GetAccountTags(), true);

                ListViewItem item = new ListViewItem(new string[] { 
                        setting.GetCommandName(), 
                        setting.GetTemplate(),
                        tagsStr}) { Tag = setting };
				view.Items.Add(item);
			}
		}
	}

	private AccountPrefsConfiguration[] GetSettingsFromListView(BosMonListView view)
	{
		// Rows are saved in their current order; every Tag must hold an AccountPrefsConfiguration,
		// or the cast throws.
		return view.Items
				.Cast<ListViewItem>()
				.Select(y => (AccountPrefsConfiguration)y.Tag)
				.ToArray();
	}

    #endregion

    #region Controls events

    private void AddButton_Click(BosMonListView view)
    {
        // A null account opens the dialog for a new entry.
        var addAccForm = new AccountEditDialog(null);
        var result = addAccForm.ShowDialog();
        // On cancel the list and dirty flag are left untouched.
        if (result == DialogResult.OK)
        {
            // The account returned by the dialog becomes the row's Tag, and that object is what OK
            // later saves.
            var obj = addAccForm.Account();
            string tagsStr = ArrayEx.Concat(ResourceStrings2.GetString(694528568), obj.GetAccountTags(), true);

            ListViewItem item = new ListViewItem(new string[] {
                        obj.GetCommandName(),
                        obj.GetTemplate(),
                        tagsStr}) { Tag = obj };
            view.Items.Add(item);
            dirty = true;
        }
    }

    private void EditButton_Click(ListViewItem item)
    {
        // The row is edited in place. The dialog's result replaces the Tag and the first two
        // cells, and the row keeps its position in the saved order.
        AccountPrefsConfiguration existing = (AccountPrefsConfiguration)item.Tag;

        var editAccForm = new AccountEditDialog(existing);
        var result = editAccForm.ShowDialog();
        if (result == DialogResult.OK)
        {
            var obj = editAccForm.Account();
            item.Tag = obj;
            item.SubItems[0].Text = obj.GetCommandName();
            item.SubItems[1].Text = obj.GetTemplate();
            dirty = true;
        }
    }

    private void DeleteButton_Click(BosMonListView view, ListViewItem item)
    {
        // The row leaves the list at once, but the stored configuration changes only when OK
        // saves.
        view.Items.Remove(item);
        dirty = true;
    }

    /// <summary>
    /// The caller gets Cancel when nothing changed, even though OK was pressed.
    /// </summary>
    private void OkButton_Click(object? sender, EventArgs e)
    {
        if (dirty)
        {
            // The whole list is passed, not only the changed rows, so the saved set is exactly
            // what the list shows.
            this.manager.SaveItems(GetSettingsFromListView(devicesListView));

            dirty = false;

            DialogResult = DialogResult.OK;
        }
        else
        {
            DialogResult = DialogResult.Cancel;
        }

        // Close runs in both branches, so the form closes whether or not anything was saved.
        Close();
    }

    private void DevicesListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Editing needs exactly one selected row, deleting needs at least one.
        editButton.Enabled = devicesListView.SelectedItems.Count == 1;
        deleteButton.Enabled = devicesListView.SelectedItems.Count > 0;
    }

    private void DevicesListView_DoubleClick(object sender, EventArgs e)
    {
        // When several rows are selected, a double-click does nothing.
        if (devicesListView.SelectedItems.Count == 1)
        {
            EditButton_Click(devicesListView.SelectedItems[0]);
        }
    }

    private void DeleteSelectedButton_Click(object sender, EventArgs e)
    {
        // The selection is copied first, because removing items changes SelectedItems while it is
        // being walked.
        devicesListView.SelectedItems
            .Cast<ListViewItem>()
            .ToList()
            .ForEach(RemoveFromDevicesList);
    }

    private void AccountListForm_Load(object sender, EventArgs e)
    {
        // Rows are filled on Load rather than in the constructor, after InitializeComponent has
        // created the list view.
        AddSettingsToListView(devicesListView, manager.GetLoadedItems());
    }

    private void RemoveFromDevicesList(ListViewItem item)
    {
        // Lets ForEach pass each item along with the form's own list view, so every removal also
        // sets dirty.
        DeleteButton_Click(devicesListView, item);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Releases the designer's components only when called through Dispose, then lets the base form
    /// clean up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.okButton = new Button();
        this.devicesListView = new BosMonListView();
        this.primaryColumnHeader = new ColumnHeader();
        this.secondaryColumnHeader = new ColumnHeader();
        this.tagsColumnHeader = new ColumnHeader();
        this.editButton = new Button();
        this.deleteButton = new Button();
        this.devicesSectionBox = new BosMonSectionBox();
        this.addButton = new Button();
        this.devicesSectionBox.ContentsPanel.SuspendLayout();
        this.devicesSectionBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // okButton
        // 
        this.okButton.Location = new Point(529, 407);
        this.okButton.Name = ResourceStrings2.GetString(694528560);
        this.okButton.Size = new Size(75, 23);
        this.okButton.TabIndex = 0;
        this.okButton.Text = ResourceStrings2.GetString(694528577);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OkButton_Click);
        // 
        // devicesListView
        // 
        this.devicesListView.Columns.AddRange(new ColumnHeader[] {
            this.primaryColumnHeader,
            this.secondaryColumnHeader,
            this.tagsColumnHeader});
        this.devicesListView.DoubleClickActivation = false;
        this.devicesListView.HideSelection = false;
        this.devicesListView.Location = new Point(8, 8);
        this.devicesListView.Name = ResourceStrings2.GetString(694528593);
        this.devicesListView.Size = new Size(586, 330);
        this.devicesListView.TabIndex = 1;
        this.devicesListView.UseCompatibleStateImageBehavior = false;
        this.devicesListView.View = View.Details;
        this.devicesListView.SelectedIndexChanged += new EventHandler(this.DevicesListView_SelectedIndexChanged);
        this.devicesListView.DoubleClick += new EventHandler(this.DevicesListView_DoubleClick);
        // 
        // primaryColumnHeader
        // 
        this.primaryColumnHeader.Text = ResourceStrings2.GetString(694528610);
        this.primaryColumnHeader.Width = 103;
        // 
        // secondaryColumnHeader
        // 
        this.secondaryColumnHeader.Text = ResourceStrings2.GetString(694528638);
        this.secondaryColumnHeader.Width = 242;
        // 
        // tagsColumnHeader
        // 
        this.tagsColumnHeader.Text = ResourceStrings2.GetString(694528905);
        this.tagsColumnHeader.Width = 144;
        // 
        // editButton
        // 
        this.editButton.Enabled = false;
        this.editButton.Image = Resources2.GetBitmap3();
        this.editButton.ImageAlign = ContentAlignment.MiddleLeft;
        this.editButton.Location = new Point(386, 344);
        this.editButton.Name = ResourceStrings2.GetString(694528902);
        this.editButton.Size = new Size(107, 23);
        this.editButton.TabIndex = 3;
        this.editButton.Text = ResourceStrings2.GetString(694528711);
        this.editButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.editButton.UseVisualStyleBackColor = true;
        this.editButton.Click += (sender, e) =>
        {
            if (devicesListView.SelectedItems.Count == 1)
            {
                EditButton_Click(devicesListView.SelectedItems[0]);
            }
        };
        // 
        // deleteButton
        // 
        this.deleteButton.Enabled = false;
        this.deleteButton.Image = Resources2.GetBitmap2();
        this.deleteButton.ImageAlign = ContentAlignment.MiddleLeft;
        this.deleteButton.Location = new Point(499, 344);
        this.deleteButton.Name = ResourceStrings2.GetString(694528912);
        this.deleteButton.Size = new Size(95, 23);
        this.deleteButton.TabIndex = 4;
        this.deleteButton.Text = ResourceStrings2.GetString(694528928);
        this.deleteButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.deleteButton.UseVisualStyleBackColor = true;
        this.deleteButton.Click += new EventHandler(this.DeleteSelectedButton_Click);
        // 
        // devicesSectionBox
        // 
        this.devicesSectionBox.BackColor = SystemColors.Window;
        this.devicesSectionBox.BorderStyle = BorderStyle.FixedSingle;
        // 
        // devicesSectionBox.ContentsPanel
        // 
        this.devicesSectionBox.ContentsPanel.Controls.Add(this.devicesListView);
        this.devicesSectionBox.ContentsPanel.Controls.Add(this.addButton);
        this.devicesSectionBox.ContentsPanel.Controls.Add(this.deleteButton);
        this.devicesSectionBox.ContentsPanel.Controls.Add(this.editButton);
        this.devicesSectionBox.ContentsPanel.Dock = DockStyle.Fill;
        this.devicesSectionBox.ContentsPanel.Enabled = true;
        this.devicesSectionBox.ContentsPanel.Location = new Point(0, 28);
        this.devicesSectionBox.ContentsPanel.Name = ResourceStrings2.GetString(694528747);
        this.devicesSectionBox.ContentsPanel.Size = new Size(600, 370);
        this.devicesSectionBox.ContentsPanel.TabIndex = 3;
        this.devicesSectionBox.ContentsPanel.Visible = true;
        this.devicesSectionBox.Location = new Point(2, 1);
        this.devicesSectionBox.Name = ResourceStrings2.GetString(694528760);
        this.devicesSectionBox.Size = new Size(602, 400);
        this.devicesSectionBox.TabIndex = 6;
        this.devicesSectionBox.Title = ResourceStrings2.GetString(694528514);
        // 
        // addButton
        // 
        this.addButton.Image = Resources2.GetBitmap1();
        this.addButton.ImageAlign = ContentAlignment.MiddleLeft;
        this.addButton.Location = new Point(273, 344);
        this.addButton.Name = ResourceStrings2.GetString(694528951);
        this.addButton.Size = new Size(107, 23);
        this.addButton.TabIndex = 2;
        this.addButton.Text = ResourceStrings2.GetString(694528962);
        this.addButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.addButton.UseVisualStyleBackColor = true;
        this.addButton.Click += (sender, e) => AddButton_Click(devicesListView);
        // 
        // AccountListForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(607, 437);
        this.Controls.Add(this.devicesSectionBox);
        this.Controls.Add(this.okButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings2.GetString(694528981);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = ResourceStrings2.GetString(694529022);
        this.Load += new EventHandler(this.AccountListForm_Load);
        this.devicesSectionBox.ContentsPanel.ResumeLayout(false);
        this.devicesSectionBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
