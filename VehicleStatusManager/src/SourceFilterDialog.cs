/*
 * Lets the user edit one configuration entry: its description, enabled flag, watched telegram
 * sources and a filter list. On Load, values are copied from the configuration into the controls,
 * the source list is filled, and the filter editor gets a clone of the stored filter. The change
 * handlers set one shared modified flag. OK writes every value back and closes with OK only when
 * that flag is set; otherwise the dialog closes with Cancel and nothing is written.
 */
using BosMon;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelegramFilter.Filter;
using TelegramFilter.Gui;

internal sealed class SourceFilterDialog : System.Windows.Forms.Form
{
    /// <summary>
    /// Set by the change handlers and the filter editor, reset at the end of Load, and read only in
    /// OkButton_Click to choose between saving and Cancel.
    /// </summary>
    private bool modified;
    /// <summary>
    /// The entry being edited, which is read on Load and written only in OkButton_Click.
    /// </summary>
    private AppConfiguration configuration;
    private IContainer components;
    private Button okButton;
    private Button cancelButton;
    private Label descriptionLabel;
    private TextBox descriptionTextBox;
    private BosMonListView sourcesListView;
    private ColumnHeader sourceColumnHeader;
    private EditFilterListControl2 filterListControl;
    private BosMonSectionCheckBox enabledCheckBox;
    private BosMonSectionBox filterSectionBox;
    private BosMonSectionCheckBox sourcesCheckBox;

    public SourceFilterDialog(AppConfiguration configuration)
    {
        // The configuration is required, and null is rejected before any control is built.
        this.configuration = configuration ?? throw new BosMonArgumentNullException(ResourceCache.GetString(582219142));
        this.InitializeComponent();
    }

    private void LoadSources()
    {
        // The list is cleared and refilled inside one update batch, so it redraws only once.
        using (this.sourcesListView.BeginEndUpdateHelper())
        {
            this.sourcesListView.Items.Clear();
            // Status telegram sources are left out, so they can never be checked or saved as
            // watched sources.
            this.sourcesListView.Items.AddRange(BosMon.Instance.Host.GetEventProcessor<ITelegramEventProcessor>(ResourceCache.GetString(582219145)).Sources
                .Where(source => !(source is StatusTelegramSource))
                .Select(this.CreateSourceItem)
                .ToArray());
        }
    }

    private void DescriptionTextBox_TextChanged(object sender, EventArgs e)
    {
        this.modified = true;
    }

    private void SourceFilterDialog_Load(object sender, EventArgs e)
    {
        this.descriptionTextBox.Text = this.configuration.GetDescription();
        this.enabledCheckBox.Checked = this.configuration.IsEnabled();
        this.sourcesCheckBox.Checked = this.configuration.IsFilterEnabled();
        this.LoadSources();
        // The stored filter receives the edits only through Import on OK, so closing with Cancel
        // leaves it as it was loaded.
        this.filterListControl.FilterList = (FilterList)this.configuration.GetFilter().Clone();
        // This must stay the last step, because setting the text, check boxes and filter list
        // above fires handlers that set the modified flag.
        this.modified = false;
    }

    private void SourcesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        this.modified = true;
    }

    private void Setting_Changed(object sender, EventArgs e)
    {
        this.modified = true;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        if (this.modified)
        {
            // The description is required only when something changed. An unchanged dialog closes
            // as Cancel even with an empty description.
            if (this.descriptionTextBox.Text.Length == 0)
            {
                // This check comes before every setter, so a throw leaves the configuration
                // untouched and the dialog open.
                throw new BosMonException(ResourceCache.GetString(582219178));
            }
            // The setters run in sequence after the description check, so all values are written
            // together in one pass.
            this.configuration.SetEnabled(this.enabledCheckBox.Checked);
            this.configuration.SetDescription(this.descriptionTextBox.Text);
            // Each item's Tag holds the source object that CreateSourceItem stored there.
            this.configuration.SetSources(this.sourcesListView.CheckedItems.Cast<ListViewItem>().Select(item => (ITelegramSource)item.Tag).ToArray());
            this.configuration.SetFilterEnabled(this.sourcesCheckBox.Checked);
            // The edited list is imported into the configuration's existing filter object rather
            // than replacing that object.
            this.configuration.GetFilter().Import((FilterList)this.filterListControl.FilterList);
            this.DialogResult = DialogResult.OK;
        }
        else
        {
            // Nothing changed, so the caller sees Cancel and has nothing to save.
            this.DialogResult = DialogResult.Cancel;
        }
        // The dialog closes on both branches, so the caller tells save from no change only by the
        // DialogResult.
        this.Close();
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        // Nothing is written back here, so any edits made in the dialog are dropped.
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    private void SourcesCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        this.modified = true;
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
    /// The enabled section box holds the description controls, the sources section and the filter
    /// section. Layout stays suspended until every child has been added, and is then resumed for
    /// each control.
    /// </summary>
    private void InitializeComponent()
    {
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.descriptionLabel = new Label();
        this.descriptionTextBox = new TextBox();
        this.filterListControl = new EditFilterListControl2();
        this.sourcesListView = new BosMonListView();
        this.sourceColumnHeader = new ColumnHeader();
        this.enabledCheckBox = new BosMonSectionCheckBox();
        this.sourcesCheckBox = new BosMonSectionCheckBox();
        this.filterSectionBox = new BosMonSectionBox();
        this.enabledCheckBox.ContentsPanel.SuspendLayout();
        this.enabledCheckBox.SuspendLayout();
        this.sourcesCheckBox.ContentsPanel.SuspendLayout();
        this.sourcesCheckBox.SuspendLayout();
        this.filterSectionBox.ContentsPanel.SuspendLayout();
        this.filterSectionBox.SuspendLayout();
        base.SuspendLayout();
        this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.okButton.Location = new Point(235, 457);
        this.okButton.Name = ResourceCache.GetString(582219210);
        this.okButton.Size = new Size(75, 23);
        this.okButton.TabIndex = 0;
        this.okButton.Text = ResourceCache.GetString(582219230);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OkButton_Click);
        this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(316, 457);
        this.cancelButton.Name = ResourceCache.GetString(582219239);
        this.cancelButton.Size = new Size(75, 23);
        this.cancelButton.TabIndex = 1;
        this.cancelButton.Text = ResourceCache.GetString(582219255);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
        this.descriptionLabel.AutoSize = true;
        this.descriptionLabel.Location = new Point(8, 6);
        this.descriptionLabel.Name = ResourceCache.GetString(582221020);
        this.descriptionLabel.Size = new Size(44, 15);
        this.descriptionLabel.TabIndex = 2;
        this.descriptionLabel.Text = ResourceCache.GetString(582218759);
        this.descriptionTextBox.Location = new Point(58, 3);
        this.descriptionTextBox.Name = ResourceCache.GetString(582218763);
        this.descriptionTextBox.Size = new Size(196, 20);
        this.descriptionTextBox.TabIndex = 3;
        this.descriptionTextBox.TextChanged += new EventHandler(this.DescriptionTextBox_TextChanged);
        this.filterListControl.Dock = DockStyle.Fill;
        this.filterListControl.FilterList = null;
        this.filterListControl.GridLines = false;
        this.filterListControl.Location = new Point(0, 0);
        this.filterListControl.Name = ResourceCache.GetString(582218778);
        this.filterListControl.Size = new Size(380, 156);
        this.filterListControl.TabIndex = 7;
        this.filterListControl.FilterModified += (sender, e) =>
        {
            this.modified = true;
        };
        this.sourcesListView.AutoSizeLastColumn = true;
        this.sourcesListView.BorderStyle = BorderStyle.FixedSingle;
        this.sourcesListView.CheckBoxes = true;
        this.sourcesListView.Columns.AddRange(new ColumnHeader[]
        {
            this.sourceColumnHeader
        });
        this.sourcesListView.Dock = DockStyle.Fill;
        this.sourcesListView.DoubleClickActivation = false;
        this.sourcesListView.ForbidEmptySelection = true;
        this.sourcesListView.FullRowSelect = true;
        this.sourcesListView.HeaderStyle = ColumnHeaderStyle.None;
        this.sourcesListView.HideSelection = false;
        this.sourcesListView.Location = new Point(0, 0);
        this.sourcesListView.MultiSelect = false;
        this.sourcesListView.Name = ResourceCache.GetString(582218814);
        this.sourcesListView.Size = new Size(380, 168);
        this.sourcesListView.TabIndex = 13;
        this.sourcesListView.UseCompatibleStateImageBehavior = false;
        this.sourcesListView.View = View.Details;
        this.sourcesListView.ItemChecked += new ItemCheckedEventHandler(this.SourcesListView_ItemChecked);
        this.sourceColumnHeader.Width = 378;
        this.enabledCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.enabledCheckBox.BackColor = SystemColors.Window;
        this.enabledCheckBox.BorderStyle = BorderStyle.FixedSingle;
        this.enabledCheckBox.Checked = false;
        this.enabledCheckBox.ContentsPanel.Controls.Add(this.sourcesCheckBox);
        this.enabledCheckBox.ContentsPanel.Controls.Add(this.filterSectionBox);
        this.enabledCheckBox.ContentsPanel.Controls.Add(this.descriptionLabel);
        this.enabledCheckBox.ContentsPanel.Controls.Add(this.descriptionTextBox);
        this.enabledCheckBox.ContentsPanel.Dock = DockStyle.Fill;
        this.enabledCheckBox.ContentsPanel.Enabled = true;
        this.enabledCheckBox.ContentsPanel.Location = new Point(0, 28);
        this.enabledCheckBox.ContentsPanel.Name = ResourceCache.GetString(582219720);
        this.enabledCheckBox.ContentsPanel.Size = new Size(386, 418);
        this.enabledCheckBox.ContentsPanel.TabIndex = 3;
        this.enabledCheckBox.ContentsPanel.Visible = true;
        this.enabledCheckBox.Location = new Point(3, 3);
        this.enabledCheckBox.Name = ResourceCache.GetString(582218824);
        this.enabledCheckBox.Size = new Size(388, 448);
        this.enabledCheckBox.TabIndex = 5;
        this.enabledCheckBox.Title = ResourceCache.GetString(582218849);
        this.enabledCheckBox.CheckedChanged += (sender, e) =>
        {
            this.modified = true;
        };
        this.sourcesCheckBox.Checked = false;
        this.sourcesCheckBox.ContentsPanel.Controls.Add(this.sourcesListView);
        this.sourcesCheckBox.ContentsPanel.Dock = DockStyle.Fill;
        this.sourcesCheckBox.ContentsPanel.Enabled = true;
        this.sourcesCheckBox.ContentsPanel.Location = new Point(0, 28);
        this.sourcesCheckBox.ContentsPanel.Name = ResourceCache.GetString(582219720);
        this.sourcesCheckBox.ContentsPanel.Size = new Size(380, 168);
        this.sourcesCheckBox.ContentsPanel.TabIndex = 3;
        this.sourcesCheckBox.ContentsPanel.Visible = true;
        this.sourcesCheckBox.Location = new Point(3, 29);
        this.sourcesCheckBox.Name = ResourceCache.GetString(582218879);
        this.sourcesCheckBox.Size = new Size(380, 196);
        this.sourcesCheckBox.TabIndex = 7;
        this.sourcesCheckBox.Title = ResourceCache.GetString(582218906);
        this.sourcesCheckBox.CheckedChanged += new EventHandler(this.SourcesCheckBox_CheckedChanged);
        this.filterSectionBox.ContentsPanel.Controls.Add(this.filterListControl);
        this.filterSectionBox.ContentsPanel.Dock = DockStyle.Fill;
        this.filterSectionBox.ContentsPanel.Enabled = true;
        this.filterSectionBox.ContentsPanel.Location = new Point(0, 28);
        this.filterSectionBox.ContentsPanel.Name = ResourceCache.GetString(582219720);
        this.filterSectionBox.ContentsPanel.Size = new Size(380, 156);
        this.filterSectionBox.ContentsPanel.TabIndex = 3;
        this.filterSectionBox.ContentsPanel.Visible = true;
        this.filterSectionBox.Location = new Point(3, 231);
        this.filterSectionBox.Name = ResourceCache.GetString(582219074);
        this.filterSectionBox.Size = new Size(380, 184);
        this.filterSectionBox.TabIndex = 6;
        this.filterSectionBox.Title = ResourceCache.GetString(582218937);
        base.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.cancelButton;
        base.ClientSize = new Size(394, 487);
        base.Controls.Add(this.enabledCheckBox);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.okButton);
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = ResourceCache.GetString(582218954);
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = ResourceCache.GetString(582218985);
        base.Load += new EventHandler(this.SourceFilterDialog_Load);
        this.enabledCheckBox.ContentsPanel.ResumeLayout(false);
        this.enabledCheckBox.ContentsPanel.PerformLayout();
        this.enabledCheckBox.ResumeLayout(false);
        this.sourcesCheckBox.ContentsPanel.ResumeLayout(false);
        this.sourcesCheckBox.ResumeLayout(false);
        this.filterSectionBox.ContentsPanel.ResumeLayout(false);
        this.filterSectionBox.ResumeLayout(false);
        base.ResumeLayout(false);
    }

    private ListViewItem CreateSourceItem(ITelegramSource source)
    {
        // The row shows the source's description, and its check box marks whether the source is
        // watched.
        ListViewItem item = new ListViewItem(source.SourceDescription);
        // OkButton_Click reads this Tag back to build the array of checked sources.
        item.Tag = source;
        // An item starts checked when its source is in the configured list, matched by Contains on
        // the source object.
        item.Checked = this.configuration.GetSources().Contains(source);
        return item;
    }
}
