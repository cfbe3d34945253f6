/*
 * A preferences page that edits the response status catalogue, the response profiles built from
 * it, and the options for deleting multiple statuses. LoadSettings fills the status table once,
 * then the profile table and the option controls from the plugin settings. SaveSettings checks the
 * delay text, writes the status cells back into the catalogue entries, replaces the stored profile
 * list with the profile rows' Tags, and then stores the options and switches the timer. Status
 * rows carry a ResponseRow in Tag, and profile rows carry the profile itself; profile text is
 * rebuilt from the status table whenever a status cell is edited. Delays move between milliseconds
 * in the settings and "Minuten"/"Stunden" text in the combo box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BosMon.Exceptions;
using BosMon.Gui;

using ResponseManager;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;
using XPTable.Renderers;

/// <summary>
/// Summary description for ResponseStatusPreferences.
/// </summary>
internal sealed class ResponseStatusPreferences : UserControl, IPreferencesUserControl
{
    /// <summary>
    /// Builds the controls, then stores the plugin context; a null context throws
    /// BosMonArgumentNullException after the controls already exist.
    /// </summary>
    public ResponseStatusPreferences(PluginContext mmPlugin)
    {
        InitializeComponent();

        this.mmPlugin = mmPlugin ?? throw new BosMonArgumentNullException();
    }

    public HelpLink HelpLink => helpLink;

    /// <summary>
    /// Gives the display text for the status column and its combo editor. It must stay paired with
    /// StringToStatus, because ApplyStatusRows and FillRow read the status type back from this
    /// text.
    /// </summary>
    private string StatusToString(RESPONSE_STATUS_TYPE status)
    {
        switch (status)
        {
            case RESPONSE_STATUS_TYPE.Available:
                return "Verfügbar";

            case RESPONSE_STATUS_TYPE.NotAvailable:
                return "Nicht verfügbar";

            case RESPONSE_STATUS_TYPE.Delayed:
                return "Zeit wird nachgereicht";

            case RESPONSE_STATUS_TYPE.Unknown:
                return "Unbekannt";
        }

        // Any type not listed, Ignore included, shows as "Ignorieren"; StringToStatus maps that
        // text and any other unknown text back to Ignore.
        return "Ignorieren";
    }
    /// <summary>
    /// Needs an exact, case-sensitive match; any other text, empty text included, becomes Ignore.
    /// </summary>
    private RESPONSE_STATUS_TYPE StringToStatus(string term)
    {
        switch (term)
        {
            case "Verfügbar":
                return RESPONSE_STATUS_TYPE.Available;

            case "Nicht verfügbar":
                return RESPONSE_STATUS_TYPE.NotAvailable;

            case "Zeit wird nachgereicht":
                return RESPONSE_STATUS_TYPE.Delayed;

            case "Unbekannt":
                return RESPONSE_STATUS_TYPE.Unknown;
        }

        return RESPONSE_STATUS_TYPE.Ignore;
    }
    /// <summary>
    /// Formats the stored delay for the delay combo box in the form that MinToInt accepts.
    /// </summary>
    private string MinToString(int term)
    {
        // Input is milliseconds, reduced to whole minutes (remainder dropped). Example: 5400000 ->
        // 90 minutes -> "90 Minuten"; 7200000 -> 120 -> "2 Stunden". Zero gives "0 Stunden", and
        // one hour gives "1 Stunden", which MinToInt still reads back.
        term /= 1000 * 60;
        if ((term % 60) == 0)
        {
            return (term / 60).ToString() + " Stunden";
        }

        return term.ToString() + " Minuten";
    }

    /// <summary>
    /// Turns delay text back into milliseconds. SaveSettings first calls it only to validate the
    /// text, then SaveData calls it again to store the value. Text without one of the four unit
    /// endings throws.
    /// </summary>
    private int MinToInt(string term)
    {
        int multi = 0;
        // Matching is case-insensitive through ToLower; the plural suffixes are tested before the
        // singular ones, and the number must be a whole integer, else Int32.Parse throws.
        term = term.ToLower();
        if (term.EndsWith(" minuten"))
        {
            // Cuts the unit together with its leading space, so only the number text is left; for
            // example "15 minuten" (10 chars) becomes "15".
            term = term.Substring(0, term.Length - 8);
            multi = 1000 * 60;
        }
        else if (term.EndsWith(" minute"))
        {
            term = term.Substring(0, term.Length - 7);
            multi = 1000 * 60;
        }
        else if (term.EndsWith(" stunden"))
        {
            term = term.Substring(0, term.Length - 8);
            multi = 1000 * 60 * 60;
        }
        else if (term.EndsWith(" stunde"))
        {
            term = term.Substring(0, term.Length - 7);
            multi = 1000 * 60 * 60;
        }
        else throw new Exception("Ahhhhh");

        // Example: "15 Minuten" -> 15 * 60000 = 900000 ms; "2 Stunden" -> 7200000. Values above
        // about 596 hours overflow int and wrap.
        return Int32.Parse(term) * multi;
    }

    /// <summary>
    /// Fills the delay text, the enable checkbox and the high-status combo from the settings. The
    /// combo lists catalogue descriptions, so status edits that have not been applied yet do not
    /// show there.
    /// </summary>
    private void LoadData()
    {
        this.comboBoxMsgDelay.Text = this.MinToString(this.mmPlugin.Settings.ImplosionLimitMilliseconds);
        this.checkBoxStatusMultipleEnable.Checked = this.mmPlugin.Settings.DeleteStatusMultipleEnable;

        this.comboBoxHiStatus.Items.Clear();
        foreach (IResponseStatus v in ResponseManagementPlugin.GetInstance().Statuses)
        {
            // Unknown and Ignore are left out, so the combo index counts only the remaining
            // statuses, in catalogue order; StatusMultipleHiStatus stores that index, not a status
            // type.
            if (v.StatusType == RESPONSE_STATUS_TYPE.Unknown || v.StatusType == RESPONSE_STATUS_TYPE.Ignore)
                continue;

            this.comboBoxHiStatus.Items.Add(v.Description);
        }

        // The saved index is only applied when it is inside the list; a negative stored index also
        // passes this check and throws.
        if (this.mmPlugin.Settings.StatusMultipleHiStatus < this.comboBoxHiStatus.Items.Count)
            this.comboBoxHiStatus.SelectedIndex = this.mmPlugin.Settings.StatusMultipleHiStatus;
    }

    /// <summary>
    /// SelectedIndex is -1 when no entry is selected, and that value is stored as it is.
    /// </summary>
    private void SaveData()
    {
        // SaveSettings has already checked this text, so MinToInt does not throw here on that
        // path.
        this.mmPlugin.Settings.ImplosionLimitMilliseconds = this.MinToInt(this.comboBoxMsgDelay.Text);
        this.mmPlugin.Settings.DeleteStatusMultipleEnable = this.checkBoxStatusMultipleEnable.Checked;
        this.mmPlugin.Settings.StatusMultipleHiStatus = this.comboBoxHiStatus.SelectedIndex;
    }

    /// <summary>
    /// Makes one status row per catalogue entry, with cells for the kind text, the description and
    /// the colour. Columns 0, 1 and 2 are read by index throughout the class, so they must match
    /// the designer's column order.
    /// </summary>
    private void CreateStatusTable()
    {
        List<ResponseRow> rows = new List<ResponseRow>();
        // New editors are made on every call but are attached only to columns that have none yet.
        ComboBoxCellEditor statusEditor = new ComboBoxCellEditor();
        ColorCellEditor colorEditor = new ColorCellEditor();

        // The kind editor always lists the five kinds in this fixed order, Ignore included.
        statusEditor.Items.Add(this.StatusToString(RESPONSE_STATUS_TYPE.Unknown));
        statusEditor.Items.Add(this.StatusToString(RESPONSE_STATUS_TYPE.Available));
        statusEditor.Items.Add(this.StatusToString(RESPONSE_STATUS_TYPE.Delayed));
        statusEditor.Items.Add(this.StatusToString(RESPONSE_STATUS_TYPE.NotAvailable));
        statusEditor.Items.Add(this.StatusToString(RESPONSE_STATUS_TYPE.Ignore));

        // Editors are only set once, so reloading the table keeps the editors already attached to
        // the columns.
        if (this.tableStatus.ColumnModel.Columns[0].Editor == null)
        {
            this.tableStatus.ColumnModel.Columns[0].Editor = statusEditor;
        }
        if (this.tableStatus.ColumnModel.Columns[2].Editor == null)
        {
            this.tableStatus.ColumnModel.Columns[2].Editor = colorEditor;
        }

        this.tableStatus.TableModel.Rows.Clear();
        // Layout is suspended while the rows are added, and resumed in finally even if building a
        // row throws.
        this.tableStatus.SuspendLayout();
        try
        {
            foreach (ResponseStatusEntry status in ResponseManagementPlugin.GetInstance().Statuses)
            {
                Row newRow = new Row();
                newRow.Cells.Add(new Cell(this.StatusToString(status.StatusType)));
                newRow.Cells.Add(new Cell(status.Description));
                newRow.Cells.Add(new Cell(status.StatusColor));

                ResponseRow responseRow = new ResponseRow();
                // The ResponseRow receives both the table row and the catalogue entry it edits.
                responseRow.SetAccount(newRow);
                responseRow.SetStatus(status);
                // The row Tag carries the ResponseRow; ApplyStatusRows, FillRow and
                // UpdateProfileRow all cast Tag back to ResponseRow.
                newRow.Tag = responseRow;

                this.tableStatus.TableModel.Rows.Add(newRow);
                rows.Add(responseRow);

                // Must run after the row has its Tag, since FillRow reads it.
                this.FillRow(newRow);
            }
        }
        finally
        {
            this.tableStatus.ResumeLayout();
        }

        // Kept for the profile dialogs, which are offered only the enabled statuses.
        this.statusRows = rows.ToArray();
    }

    /// <summary>
    /// Writes every row's cells into the catalogue entries held by its ResponseRow, so the
    /// catalogue changes only on save. The kind is read back from the cell text through
    /// StringToStatus.
    /// </summary>
    private void ApplyStatusRows()
    {
        foreach (Row row in this.tableStatus.TableModel.Rows)
        {
            ResponseRow responseRow = (ResponseRow)row.Tag;
            responseRow.GetStatus().SetStatusType(this.StringToStatus(row.Cells[0].Text));
            responseRow.GetStatus().SetDescription(row.Cells[1].Text);
            ResponseStatusEntry status = responseRow.GetStatus();
            // A colour cell with no data is stored as Transparent.
            status.SetStatusColor(row.Cells[2].Data != null ? (Color)row.Cells[2].Data : Color.Transparent);
        }
    }

    /// <summary>
    /// Rebuilds the profile table from the settings on each load, which drops any profile rows that
    /// were not saved.
    /// </summary>
    private void LoadProfiles()
    {
        this.tableProfiles.SuspendLayout();
        try
        {
            this.tableProfiles.TableModel.Rows.Clear();
            foreach (IResponseProfile profile in this.mmPlugin.Settings.Profiles)
            {
                // Profile names are built from the status table, so the status table must be
                // filled first; LoadSettings does that.
                this.AddProfileRow(profile, this.tableStatus.TableModel.Rows);
            }
        }
        finally
        {
            this.tableProfiles.ResumeLayout();
        }
    }

    /// <summary>
    /// Profiles are written in table order, and each row's Tag is cast to Account.
    /// </summary>
    private void SaveProfiles()
    {
        // Save is suspended so clearing and re-adding profiles is stored as one change, and
        // resumed even if an add throws.
        this.mmPlugin.Settings.Storage.SuspendSave();
        try
        {
            this.mmPlugin.Settings.Profiles.Clear();
            foreach (Row row in this.tableProfiles.TableModel.Rows)
            {
                this.mmPlugin.Settings.Profiles.Add((Account)row.Tag);
            }
        }
        finally
        {
            this.mmPlugin.Settings.Storage.ResumeSave();
        }
    }

    /// <summary>
    /// The order matters: the status table must exist before profile names can be built, and before
    /// LoadData runs.
    /// </summary>
    public void LoadSettings()
    {
        // The status table is built only on the first load; later loads keep the rows and any
        // edits not yet applied.
        if (!this.statusesLoaded)
        {
            this.CreateStatusTable();
            this.statusesLoaded = true;
            // a profile is made from the statuses, so adding one is possible once they are shown
            this.buttonAdd.Enabled = true;
        }
        this.LoadProfiles();
        this.LoadData();
    }

    /// <summary>
    /// Returns false and changes nothing when the delay text cannot be read; otherwise it writes
    /// everything and returns true.
    /// </summary>
    public bool SaveSettings()
    {
        // A delay that MinToInt cannot read answers invalid before anything is written.
        try
        {
            this.MinToInt(this.comboBoxMsgDelay.Text);
        }
        catch (Exception)
        {
            return false;
        }

        // Statuses are applied before the profiles and the delay/options are written.
        this.ApplyStatusRows();
        this.SaveProfiles();
        this.SaveData();

        // The timer follows the checkbox value that SaveData has just stored.
        if (this.mmPlugin.Settings.DeleteStatusMultipleEnable)
        {
            this.mmPlugin.StatusMultipleTimer.Enable();
        }
        else
        {
            this.mmPlugin.StatusMultipleTimer.Disable();
        }

        return true;
    }

    /// <summary>
    /// Derives the ResponseRow's enabled flag and name from the row's cells. It runs for each new
    /// row and after every cell edit.
    /// </summary>
    private void FillRow(Row row)
    {
        ResponseRow responseRow = (ResponseRow)row.Tag;
        RESPONSE_STATUS_TYPE statusType = this.StringToStatus(row.Cells[0].Text);

        // Unknown and Ignore statuses are disabled: their text and colour cells cannot be edited
        // and they are left out of profile names and dialogs.
        responseRow.SetEnabled(statusType != RESPONSE_STATUS_TYPE.Unknown && statusType != RESPONSE_STATUS_TYPE.Ignore);
        responseRow.SetName(row.Cells[1].Text);
        row.Cells[1].Enabled = responseRow.IsEnabled();
        row.Cells[2].Enabled = responseRow.IsEnabled();

        // An enabled status with an empty description takes the status kind text as its
        // description.
        if (responseRow.IsEnabled() && string.IsNullOrEmpty(row.Cells[1].Text))
        {
            row.Cells[1].Text = row.Cells[0].Text;
        }
    }

    /// <summary>
    /// The profile goes into Tag, and the cells are filled before the row joins the table.
    /// </summary>
    private void AddProfileRow(IResponseProfile profile, RowCollection statusRowCollection)
    {
        Row newRow = new Row() { Tag = profile };
        UpdateProfileRow(newRow, statusRowCollection);
        this.tableProfiles.TableModel.Rows.Add(newRow);
    }

    /// <summary>
    /// Rebuilds both profile cells: "Name: status names joined by comma" and the tag's name, or
    /// empty when there is no tag. For example, profile "A" with enabled statuses named "X" and "Y"
    /// gives "A: X, Y".
    /// </summary>
    private static void UpdateProfileRow(Row row, RowCollection statusRowCollection)
    {
        IResponseProfile profile = (IResponseProfile)row.Tag;

        row.Cells.Clear();
        row.Cells.Add(new Cell(profile.Name + ": " + string.Join(", ", EnumerateStatusNames().ToArray())));
        row.Cells.Add(new Cell(profile.Tag != null ? profile.Tag.Name : string.Empty));

        // This local iterator captures profile and statusRowCollection. It runs only when ToArray
        // enumerates it, which is why it can be declared after that call.
        IEnumerable<string> EnumerateStatusNames()
        {
            foreach (IResponseStatus status in profile.ResponseStatuses)
            {
                // Every status row is checked for each of the profile's statuses, so the cost is
                // profile statuses times status rows.
                foreach (Row statusRow in statusRowCollection)
                {
                    ResponseRow responseRow = (ResponseRow)statusRow.Tag;
                    // Statuses are matched by reference to the catalogue entries, so each name
                    // appears in the order of the profile's own status list.
                    if (status == responseRow.GetStatus() && responseRow.IsEnabled())
                    {
                        yield return responseRow.GetName();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offers a new Account to the dialog along with the enabled status rows only. statusRows is
    /// set at this point because buttonAdd is enabled only after CreateStatusTable.
    /// </summary>
    private void buttonAdd_Click(object sender, EventArgs e)
    {
        Account account = new Account();
        AccountEditForm form = new AccountEditForm(account, this.statusRows.Where(row => row.IsEnabled()));
        if (form.ShowDialog() == DialogResult.OK)
        {
            // The dialog's EditedAccount is the one added; it reaches the settings only through
            // SaveProfiles.
            this.AddProfileRow(form.EditedAccount, this.tableStatus.TableModel.Rows);
        }
    }

    /// <summary>
    /// On OK the row text is rebuilt from the same Tag object that was handed to the dialog.
    /// </summary>
    private void buttonEdit_Click(object sender, EventArgs e)
    {
        // Assumes one selected row; the button is enabled only when exactly one row is selected,
        // but row activation calls this directly.
        Row row = this.tableProfiles.SelectedRows[0];
        Account account = (Account)row.Tag;
        AccountEditForm form = new AccountEditForm(account, this.statusRows.Where(statusRow => statusRow.IsEnabled()));
        if (form.ShowDialog() == DialogResult.OK)
        {
            UpdateProfileRow(row, this.tableStatus.TableModel.Rows);
        }
    }

    /// <summary>
    /// Removes the selected row only from the table; the settings change when SaveProfiles runs.
    /// </summary>
    private void buttonDelete_Click(object sender, EventArgs e)
    {
        this.tableProfiles.TableModel.Rows.Remove(this.tableProfiles.SelectedRows[0]);
    }

    /// <summary>
    /// Activating a row opens the same edit dialog as the Edit button.
    /// </summary>
    private void tableProfiles_RowActivated(object sender, CellMouseEventArgs e)
    {
        this.buttonEdit_Click(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Edit and Delete are enabled exactly when one profile row is selected.
    /// </summary>
    private void tableProfiles_SelectionChanged(object sender, SelectionEventArgs e)
    {
        this.buttonEdit.Enabled = this.tableProfiles.SelectedRows.Length == 1;
        this.buttonDelete.Enabled = this.buttonEdit.Enabled;
    }

    /// <summary>
    /// Updates the edited row's enabled state and name first, so the profile rows rebuilt after it
    /// read the current values.
    /// </summary>
    private void tableStatus_AfterEdit(object sender, CellEditEventArgs e)
    {
        this.FillRow(e.Cell.Row);
        // Every profile row is rebuilt after any status edit, since a changed description or kind
        // changes its status names.
        foreach (Row row in this.tableProfiles.TableModel.Rows)
        {
            UpdateProfileRow(row, this.tableStatus.TableModel.Rows);
        }
    }

    /// <summary>
    /// Disposes the designer container when there is one, then the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Designer layout. The status columns are added as kind, description, colour, which gives the
    /// indices 0, 1 and 2 used in code. Edit, Delete and Add start disabled. The delay combo keeps
    /// the default editable style, so free text can reach MinToInt, not only the listed presets.
    /// </summary>
    private void InitializeComponent()
    {
        DataSourceColumnBinder columnBuilder1 = new DataSourceColumnBinder();
        DragDropRenderer emptyStateOverlay1 = new DragDropRenderer();
        DataSourceColumnBinder columnBuilder2 = new DataSourceColumnBinder();
        DragDropRenderer emptyStateOverlay2 = new DragDropRenderer();
        this.tableStatus = new Table();
        this.columnModel1 = new ColumnModel();
        this.columnDescription = new TextColumn();
        this.columnStatusType = new DescriptionColumn();
        this.columnColor = new ColorColumn();
        this.tableModel1 = new TableModel();
        this.buttonDelete = new System.Windows.Forms.Button();
        this.buttonEdit = new System.Windows.Forms.Button();
        this.tableProfiles = new Table();
        this.columnModel2 = new ColumnModel();
        this.columnProfile = new TextColumn();
        this.columnTag = new TextColumn();
        this.tableModel2 = new TableModel();
        this.comboBoxHiStatus = new System.Windows.Forms.ComboBox();
        this.labelHiStatus = new System.Windows.Forms.Label();
        this.comboBoxMsgDelay = new System.Windows.Forms.ComboBox();
        this.labelMsgDelay = new System.Windows.Forms.Label();
        this.bosMonSectionBox1 = new BosMon.Gui.BosMonSectionBox();
        this.bosMonSectionBox2 = new BosMon.Gui.BosMonSectionBox();
        this.buttonAdd = new System.Windows.Forms.Button();
        this.checkBoxStatusMultipleEnable = new BosMon.Gui.BosMonSectionCheckBox();
        this.panel1 = new System.Windows.Forms.Panel();
        ((System.ComponentModel.ISupportInitialize)(this.tableStatus)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tableProfiles)).BeginInit();
        this.bosMonSectionBox1.ContentsPanel.SuspendLayout();
        this.bosMonSectionBox1.SuspendLayout();
        this.bosMonSectionBox2.ContentsPanel.SuspendLayout();
        this.bosMonSectionBox2.SuspendLayout();
        this.checkBoxStatusMultipleEnable.ContentsPanel.SuspendLayout();
        this.checkBoxStatusMultipleEnable.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        this.tableStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tableStatus.GridColor = System.Drawing.Color.Black;
        this.tableStatus.ColumnModel = this.columnModel1;
        this.tableStatus.HeaderContextMenu = null;
        this.tableStatus.DataSourceColumnBinder = columnBuilder1;
        emptyStateOverlay1.ForeColor = System.Drawing.Color.Red;
        this.tableStatus.DragDropRenderer = emptyStateOverlay1;
        this.tableStatus.EditStartAction = XPTable.Editors.EditStartAction.SingleClick;
        this.tableStatus.FullRowSelect = true;
        this.tableStatus.GridLines = XPTable.Models.GridLines.Both;
        this.tableStatus.HideSelection = false;
        this.tableStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.tableStatus.Location = new System.Drawing.Point(3, 8);
        this.tableStatus.Name = "tableStatus";
        this.tableStatus.NoItemsText = string.Empty;
        this.tableStatus.Size = new System.Drawing.Size(606, 188);
        this.tableStatus.TabIndex = 0;
        this.tableStatus.TableModel = this.tableModel1;
        this.tableStatus.Text = "Status";
        this.tableStatus.BorderColor = System.Drawing.Color.Black;
        this.tableStatus.AfterEdit += new CellEditEventHandler(this.tableStatus_AfterEdit);
        this.columnModel1.Columns.AddRange(new Column[] {
            this.columnStatusType,
            this.columnDescription,
            this.columnColor});
        this.columnDescription.IsTextTrimmed = false;
        this.columnDescription.Text = "Beschreibung";
        this.columnDescription.Width = 300;
        this.columnStatusType.IsTextTrimmed = false;
        this.columnStatusType.Text = "Status";
        this.columnStatusType.Width = 150;
        this.columnColor.IsTextTrimmed = false;
        this.columnColor.Sortable = false;
        this.columnColor.Text = "Farbe";
        this.columnColor.Width = 100;
        this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonDelete.Enabled = false;
        this.buttonDelete.Image = ResourceImages.Delete_16x16;
        this.buttonDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.buttonDelete.Location = new System.Drawing.Point(505, 159);
        this.buttonDelete.Name = "buttonDelete";
        this.buttonDelete.Size = new System.Drawing.Size(96, 23);
        this.buttonDelete.TabIndex = 3;
        this.buttonDelete.Text = "Entfernen";
        this.buttonDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.buttonDelete.UseVisualStyleBackColor = true;
        this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
        this.buttonEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonEdit.Enabled = false;
        this.buttonEdit.Image = ResourceImages.Edit_16x16;
        this.buttonEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.buttonEdit.Location = new System.Drawing.Point(390, 159);
        this.buttonEdit.Name = "buttonEdit";
        this.buttonEdit.Size = new System.Drawing.Size(109, 23);
        this.buttonEdit.TabIndex = 2;
        this.buttonEdit.Text = "Bearbeiten";
        this.buttonEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.buttonEdit.UseVisualStyleBackColor = true;
        this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
        this.tableProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tableProfiles.GridColor = System.Drawing.Color.Black;
        this.tableProfiles.ColumnModel = this.columnModel2;
        this.tableProfiles.HeaderContextMenu = null;
        this.tableProfiles.DataSourceColumnBinder = columnBuilder2;
        emptyStateOverlay2.ForeColor = System.Drawing.Color.Red;
        this.tableProfiles.DragDropRenderer = emptyStateOverlay2;
        this.tableProfiles.FullRowSelect = true;
        this.tableProfiles.HideSelection = false;
        this.tableProfiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.tableProfiles.Location = new System.Drawing.Point(3, 8);
        this.tableProfiles.Name = "tableProfiles";
        this.tableProfiles.NoItemsText = string.Empty;
        this.tableProfiles.Size = new System.Drawing.Size(602, 145);
        this.tableProfiles.TabIndex = 0;
        this.tableProfiles.TableModel = this.tableModel2;
        this.tableProfiles.Text = "tableProfiles";
        this.tableProfiles.BorderColor = System.Drawing.Color.Black;
        this.tableProfiles.RowActivated += new CellMouseEventHandler(this.tableProfiles_RowActivated);
        this.tableProfiles.SelectionChanged += new SelectionEventHandler(this.tableProfiles_SelectionChanged);
        this.columnModel2.Columns.AddRange(new Column[] {
            this.columnProfile,
            this.columnTag});
        this.columnProfile.Editable = false;
        this.columnProfile.IsTextTrimmed = false;
        this.columnProfile.Text = "Beschreibung";
        this.columnProfile.Width = 300;
        this.columnTag.IsTextTrimmed = false;
        this.columnTag.Text = "Kennung";
        this.columnTag.Width = 250;
        this.comboBoxHiStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxHiStatus.FormattingEnabled = true;
        this.comboBoxHiStatus.Location = new System.Drawing.Point(250, 14);
        this.comboBoxHiStatus.Name = "comboBoxHiStatus";
        this.comboBoxHiStatus.Size = new System.Drawing.Size(121, 21);
        this.comboBoxHiStatus.TabIndex = 38;
        this.labelHiStatus.AutoSize = true;
        this.labelHiStatus.Location = new System.Drawing.Point(195, 17);
        this.labelHiStatus.Name = "labelHiStatus";
        this.labelHiStatus.Size = new System.Drawing.Size(24, 15);
        this.labelHiStatus.TabIndex = 37;
        this.labelHiStatus.Text = "bei";
        this.comboBoxMsgDelay.FormattingEnabled = true;
        this.comboBoxMsgDelay.Items.AddRange(new object[] {
            "5 Minuten",
            "10 Minuten",
            "15 Minuten",
            "30 Minuten",
            "1 Stunde",
            "2 Stunden"});
        this.comboBoxMsgDelay.Location = new System.Drawing.Point(49, 14);
        this.comboBoxMsgDelay.Name = "comboBoxMsgDelay";
        this.comboBoxMsgDelay.Size = new System.Drawing.Size(124, 21);
        this.comboBoxMsgDelay.TabIndex = 36;
        this.labelMsgDelay.AutoSize = true;
        this.labelMsgDelay.Location = new System.Drawing.Point(3, 17);
        this.labelMsgDelay.Name = "labelMsgDelay";
        this.labelMsgDelay.Size = new System.Drawing.Size(36, 15);
        this.labelMsgDelay.TabIndex = 35;
        this.labelMsgDelay.Text = "Zeit:";
        this.bosMonSectionBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.bosMonSectionBox1.ContentsPanel.Controls.Add(this.tableStatus);
        this.bosMonSectionBox1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.bosMonSectionBox1.ContentsPanel.Enabled = true;
        this.bosMonSectionBox1.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.bosMonSectionBox1.ContentsPanel.Name = "ContentsPanel";
        this.bosMonSectionBox1.ContentsPanel.Size = new System.Drawing.Size(604, 207);
        this.bosMonSectionBox1.ContentsPanel.TabIndex = 3;
        this.bosMonSectionBox1.ContentsPanel.Visible = true;
        this.bosMonSectionBox1.Location = new System.Drawing.Point(3, 3);
        this.bosMonSectionBox1.Name = "bosMonSectionBox1";
        this.bosMonSectionBox1.Size = new System.Drawing.Size(604, 235);
        this.bosMonSectionBox1.TabIndex = 0;
        this.bosMonSectionBox1.Title = "Status";
        this.bosMonSectionBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.buttonDelete);
        this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.tableProfiles);
        this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.buttonEdit);
        this.bosMonSectionBox2.ContentsPanel.Controls.Add(this.buttonAdd);
        this.bosMonSectionBox2.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.bosMonSectionBox2.ContentsPanel.Enabled = true;
        this.bosMonSectionBox2.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.bosMonSectionBox2.ContentsPanel.Name = "ContentsPanel";
        this.bosMonSectionBox2.ContentsPanel.Size = new System.Drawing.Size(604, 196);
        this.bosMonSectionBox2.ContentsPanel.TabIndex = 3;
        this.bosMonSectionBox2.ContentsPanel.Visible = true;
        this.bosMonSectionBox2.Location = new System.Drawing.Point(3, 244);
        this.bosMonSectionBox2.Name = "bosMonSectionBox2";
        this.bosMonSectionBox2.Size = new System.Drawing.Size(604, 224);
        this.bosMonSectionBox2.TabIndex = 1;
        this.bosMonSectionBox2.Title = "Profile";
        this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonAdd.Enabled = false;
        this.buttonAdd.Image = ResourceImages.Add_16x16;
        this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.buttonAdd.Location = new System.Drawing.Point(275, 159);
        this.buttonAdd.Name = "buttonAdd";
        this.buttonAdd.Size = new System.Drawing.Size(109, 23);
        this.buttonAdd.TabIndex = 1;
        this.buttonAdd.Text = "Hinzufügen";
        this.buttonAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.buttonAdd.UseVisualStyleBackColor = true;
        this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
        this.checkBoxStatusMultipleEnable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.checkBoxStatusMultipleEnable.Checked = false;
        this.checkBoxStatusMultipleEnable.ContentsPanel.Controls.Add(this.comboBoxHiStatus);
        this.checkBoxStatusMultipleEnable.ContentsPanel.Controls.Add(this.labelMsgDelay);
        this.checkBoxStatusMultipleEnable.ContentsPanel.Controls.Add(this.labelHiStatus);
        this.checkBoxStatusMultipleEnable.ContentsPanel.Controls.Add(this.comboBoxMsgDelay);
        this.checkBoxStatusMultipleEnable.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.checkBoxStatusMultipleEnable.ContentsPanel.Enabled = true;
        this.checkBoxStatusMultipleEnable.ContentsPanel.Location = new System.Drawing.Point(0, 28);
        this.checkBoxStatusMultipleEnable.ContentsPanel.Name = "ContentsPanel";
        this.checkBoxStatusMultipleEnable.ContentsPanel.Size = new System.Drawing.Size(604, 48);
        this.checkBoxStatusMultipleEnable.ContentsPanel.TabIndex = 3;
        this.checkBoxStatusMultipleEnable.ContentsPanel.Visible = true;
        this.checkBoxStatusMultipleEnable.Location = new System.Drawing.Point(3, 474);
        this.checkBoxStatusMultipleEnable.Name = "checkBoxStatusMultipleEnable";
        this.checkBoxStatusMultipleEnable.Size = new System.Drawing.Size(604, 76);
        this.checkBoxStatusMultipleEnable.TabIndex = 2;
        this.checkBoxStatusMultipleEnable.Title = "Mehrfache Status löschen";
        this.panel1.AutoScroll = true;
        this.panel1.Controls.Add(this.checkBoxStatusMultipleEnable);
        this.panel1.Controls.Add(this.bosMonSectionBox2);
        this.panel1.Controls.Add(this.bosMonSectionBox1);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(610, 554);
        this.panel1.TabIndex = 6;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panel1);
        this.Name = "ResponseStatusPreferences";
        this.Size = new System.Drawing.Size(610, 554);
        ((System.ComponentModel.ISupportInitialize)(this.tableStatus)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tableProfiles)).EndInit();
        this.bosMonSectionBox1.ContentsPanel.ResumeLayout(false);
        this.bosMonSectionBox1.ResumeLayout(false);
        this.bosMonSectionBox2.ContentsPanel.ResumeLayout(false);
        this.bosMonSectionBox2.ResumeLayout(false);
        this.checkBoxStatusMultipleEnable.ContentsPanel.ResumeLayout(false);
        this.checkBoxStatusMultipleEnable.ContentsPanel.PerformLayout();
        this.checkBoxStatusMultipleEnable.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Source of the settings, the storage and the multiple-status timer used when loading and
    /// saving.
    /// </summary>
    private PluginContext mmPlugin;
    /// <summary>
    /// Set after the first CreateStatusTable, so later loads keep the status rows.
    /// </summary>
    private bool statusesLoaded;
    /// <summary>
    /// Null until the first load; it holds the rows offered to the profile dialogs.
    /// </summary>
    private ResponseRow[] statusRows;

    private readonly HelpLink helpLink = HelpLink.CreateFromIdentifier("RM.Allgemein.Einstellungen", "Einstellungen/Beantwortungsmanager.htm", "Hü");

    private System.ComponentModel.IContainer components = null;
    private Table tableStatus;
    private ColumnModel columnModel1;
    private TextColumn columnDescription;
    private DescriptionColumn columnStatusType;
    private TableModel tableModel1;
    private System.Windows.Forms.Button buttonDelete;
    private System.Windows.Forms.Button buttonEdit;
    private System.Windows.Forms.Button buttonAdd;
    private Table tableProfiles;
    private ColumnModel columnModel2;
    private TableModel tableModel2;
    private TextColumn columnProfile;
    private ColorColumn columnColor;
    private System.Windows.Forms.ComboBox comboBoxMsgDelay;
    private System.Windows.Forms.Label labelMsgDelay;
    private System.Windows.Forms.ComboBox comboBoxHiStatus;
    private System.Windows.Forms.Label labelHiStatus;
    private TextColumn columnTag;
    private BosMon.Gui.BosMonSectionBox bosMonSectionBox1;
    private BosMon.Gui.BosMonSectionBox bosMonSectionBox2;
    private BosMon.Gui.BosMonSectionCheckBox checkBoxStatusMultipleEnable;
    private System.Windows.Forms.Panel panel1;
}
