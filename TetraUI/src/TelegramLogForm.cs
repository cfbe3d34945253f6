/*
 * Shows TETRA talking events from the configured sources as a capped, newest-first list in a
 * virtual-mode grid, with column layout, search filter and message sending. Talking-end events
 * arrive from the event processor, are filtered by source id, marshalled to the UI thread and
 * wrapped in rows held in a filterable list. The grid never stores values: it asks for each cell
 * through CellValueNeeded, and RowCount is kept equal to the number of rows passing the filter.
 * Column visibility, order and width are read from the configuration at load and written back
 * whenever the user changes them. Rows are disposed when removed or when the form closes, which
 * detaches their description event handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BosMon;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;
using TetraUI;
using TetraUI.Gui;
using TetraUI.Properties;
using Resources = TetraUI.Properties.Resources; // BosMon.Resources is public here

internal sealed class TelegramLogForm : BosMonMdiForm
{
    /// <summary>
    /// Upper limit on stored rows; once an insert pushes the total past it, the oldest rows at the
    /// end of the list are disposed and removed.
    /// </summary>
    private const int MaxRowCount = 1000;

    private readonly ITetraEventProcessor eventProcessor;
    private readonly PluginHost pluginHost;
    private readonly PreferencesForm mainFormConfiguration;
    /// <summary>
    /// True while RowCount is being assigned; the cell value and formatting handlers return at once
    /// while it is set.
    /// </summary>
    private bool populated;
    /// <summary>
    /// True while columns are rearranged from the configuration, so ColumnDisplayIndexChanged does
    /// not write priorities back mid-update.
    /// </summary>
    private bool updatingColumns;
    /// <summary>
    /// Set after rows are added, because only displayed rows were resized then; the next scroll
    /// resizes all rows once and clears it.
    /// </summary>
    private bool resizeRowsOnScroll;
    /// <summary>
    /// Begin time of the newest row placed at the top; an older incoming row is sorted into
    /// position instead of going to index 0.
    /// </summary>
    private long lastTimestamp;
    /// <summary>
    /// Set at the end of Load so column width changes made while the grid is being built are not
    /// saved.
    /// </summary>
    private bool shown;
    /// <summary>
    /// Set once closing goes ahead, stopping width changes during teardown from being written to
    /// the configuration.
    /// </summary>
    private bool formReallyClosed;
    private SearchMode searchMode;
    /// <summary>
    /// The indexer and GetTotalCount are used for every stored row, while GetCount and
    /// GetVisibleItems give the rows passing the filter, which are the ones the grid shows.
    /// RowMatches is the filter predicate.
    /// </summary>
    private FilterableList<TelegramRow> data = new FilterableList<TelegramRow>(RowMatches);

    private IContainer components;
    private Panel panelOverlay;
    private HintTextBox linkLabelSetupHelp;
    private MenuStrip menuStrip;
    private ToolStripMenuItem toolStripMenuItemTelegramLog;
    private ToolStripMenuItem toolStripMenuItemSettings;
    private ToolStripMenuItem toolStripMenuItemClose;
    private ToolStripMenuItem toolStripMenuItemClearAll;
    private ContextMenuStrip contextMenuStripColumns;
    private DataGridView dataGridView;
    private ToolStripMenuItem toolStripMenuItemReload;
    private ContextMenuStrip contextMenuStripCells;
    private ToolStripMenuItem toolStripMenuItemResend;
    private ToolStripMenuItem toolStripSendEmergencyMenuItem;
    private ToolStripMenuItem tetraTalkingCellMenuItem;
    private BosMonSearchBox searchBox;

    public TelegramLogForm(PluginHost pluginHost, PreferencesForm mainFormConfiguration)
        : base("TetraUI", mainFormConfiguration)
    {
        // Both arguments are required; the configuration is read by nearly every method and by
        // each row's date formatting.
        if (pluginHost == null) throw new BosMonArgumentNullException(nameof(pluginHost));
        if (mainFormConfiguration == null) throw new BosMonArgumentNullException(nameof(mainFormConfiguration));

        this.pluginHost = pluginHost;
        this.mainFormConfiguration = mainFormConfiguration;
        // The form only renders talking events; it takes them from the event processor registered
        // under this key.
        this.eventProcessor = Instance.Host.GetEventProcessor<ITetraEventProcessor>("TetraInput");

        this.InitializeComponent();

        // The grid and the overlay both fill the client area; UpdateTelegramSourceState shows
        // exactly one of them.
        this.dataGridView.Dock = DockStyle.Fill;
        this.panelOverlay.Dock = DockStyle.Fill;
    }

    #region Initialize form

    /// <summary>
    /// Subscribes to the talking events, fills the setup help text, builds the columns and applies
    /// the display settings; shown is set last so later width changes are persisted.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e)
    {
        eventProcessor.TalkingBeginEvent += TelegramEventProcessor_TalkingBeginEvent;
        eventProcessor.TalkingUpdateEvent += TelegramEventProcessor_TalkingUpdateEvent;
        eventProcessor.TalkingEndEvent += TelegramEventProcessor_TalkingEndEvent;

        linkLabelSetupHelp.Text = Resources.LinkLabelSetupHelpText;
        // The link is appended at the end of the text; selecting everything first lets the centre
        // alignment apply to the whole text before the selection is cleared.
        linkLabelSetupHelp.InsertLink(Resources.LinkLabelSetupHelpLinkText, linkLabelSetupHelp.Text.Length);
        linkLabelSetupHelp.SelectAll();
        linkLabelSetupHelp.SelectionAlignment = HorizontalAlignment.Center;
        linkLabelSetupHelp.DeselectAll();

        InitializeDataGridView();
        ActivateDataGridViewColumns();

        UpdateGuiConfig();

        shown = true;
    }

    /// <summary>
    /// Creates one grid column per configured column, in configuration order, so a grid column
    /// index matches its configuration index. Text columns take their width from Level; DispoStatis
    /// and GasDieselStrom columns become fixed 30-pixel image button columns, with the cell
    /// template marked selected only for DispoStatis.
    /// </summary>
    private void InitializeDataGridView()
    {
        var newColumns = new DataGridViewColumn[mainFormConfiguration.Columns.Length];
        for (var i = 0; i < newColumns.Length; i++)
        {
            var column = mainFormConfiguration.Columns[i];
            if (column.GetMode() == ScanOptions.ScanMode.Text)
            {
                newColumns[i] = new DataGridViewTextBoxColumn
                                {
                                    HeaderText = column.GetTitle(),
                                    Width = column.Level,
                                    DisplayIndex = i,
                                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                                    Tag = column
                                };
            }
            else if (column.GetMode() == ScanOptions.ScanMode.DispoStatis ||
                     column.GetMode() == ScanOptions.ScanMode.GasDieselStrom)
            {
                var imageColumn = new TelegramColumn
                                  {
                                      HeaderText = column.GetTitle(),
                                      Width = 30,
                                      DisplayIndex = i,
                                      AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                                      Tag = column
                                  };
                var cellTemplate = new DefaultImageButtonCell();
                cellTemplate.SetSelected(column.GetMode() == ScanOptions.ScanMode.DispoStatis);
                imageColumn.CellTemplate = cellTemplate;
                imageColumn.Resizable = DataGridViewTriState.False;
                newColumns[i] = imageColumn;
            }
        }

        dataGridView.Columns.Clear();
        dataGridView.Columns.AddRange(newColumns);
        dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    }

    /// <summary>
    /// Applies each column's enabled flag and priority. Columns are visited in ascending priority,
    /// so each DisplayIndex assignment lands in its final place even though the grid shifts other
    /// columns when one moves.
    /// </summary>
    private void ActivateDataGridViewColumns()
    {
        updatingColumns = true;
        try
        {
            foreach (var columnIndex in Enumerable.Range(0, mainFormConfiguration.Columns.Length).OrderBy(i => mainFormConfiguration.Columns[i].GetPriority()))
            {
                var column = mainFormConfiguration.Columns[columnIndex];
                dataGridView.Columns[columnIndex].Visible = column.IsEnabled();
                dataGridView.Columns[columnIndex].DisplayIndex = column.GetPriority();
            }
        }
        finally
        {
            // Cleared in finally so a failure cannot leave display-index changes permanently
            // ignored.
            updatingColumns = false;
        }

        UpdateAutomaticColumnToFillRemaining();
    }

    /// <summary>
    /// Gives Fill mode to the visible text column displayed furthest right and None to all others.
    /// Example: visible text columns at display indexes 2 and 5 and an image column at 6 give the
    /// column at 5 Fill. With no visible text column, column 0 keeps Fill.
    /// </summary>
    private void UpdateAutomaticColumnToFillRemaining()
    {
        var fillColumnIndex = 0;
        var fillColumnDisplayIndex = 0;
        for (var i = 0; i < dataGridView.Columns.Count; i++)
        {
            var column = dataGridView.Columns[i];
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            if (column.Visible && column.CellTemplate is DataGridViewTextBoxCell && column.DisplayIndex >= fillColumnDisplayIndex)
            {
                fillColumnIndex = i; 
                fillColumnDisplayIndex = column.DisplayIndex;           
            }
        }

        dataGridView.Columns[fillColumnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
    }

    #endregion

    #region Persistence

    /// <summary>
    /// Removes count stored rows starting at index, measured over all rows rather than just the
    /// visible ones. Example: 1003 rows trimmed with index 1000 and count 3 removes the three
    /// oldest. A range past the end throws; a count of zero does nothing.
    /// </summary>
    private void RemoveRowsAndUpdateDataGridView(int index, int count)
    {
        if (index < 0 || index + count > data.GetTotalCount()) throw new BosMonArgumentException();
        if (count == 0) return;

        for (var i = index; i < count + index; i++)             
            data[i].Dispose();
        data.RemoveItems(index, count);          
        UpdateDataGridView();
    }
    #endregion

    #region Form Updating

    /// <summary>
    /// Setting RowCount makes the grid rebuild its rows; the populated flag keeps the cell handlers
    /// from reading rows while that happens.
    /// </summary>
    private void UpdateDataGridView()
    {
        populated = true;
        dataGridView.RowCount = data.GetCount();
        populated = false;
    }

    /// <summary>
    /// Deletes the selected rows and then selects whichever row now sits where the topmost deleted
    /// row was. If the deleted rows were at the end, the index is out of range and nothing is
    /// selected.
    /// </summary>
    private void RemoveSelectedRows()
    {
        var topSelectedRow = -1;
        var selectedIndices = dataGridView.SelectedRows.Cast<DataGridViewRow>().Select(gridRow => gridRow.Index).ToArray();
        // Grid indexes are turned into row objects before anything is removed, because each
        // removal shifts the indexes of later rows.
        var dataRows = selectedIndices.Select(rowIndex => data.GetVisibleItems()[rowIndex]).ToArray();

        for (var i = 0; i < selectedIndices.Length; i++)
        {
            if (selectedIndices[i] < topSelectedRow || topSelectedRow < 0)
                topSelectedRow = selectedIndices[i];
        }

        foreach (var dataRow in dataRows)
        {
            dataRow.Dispose();
            data.RemoveItem(dataRow);
        }

        UpdateDataGridView();

        if (topSelectedRow >= 0 && topSelectedRow < dataGridView.Rows.Count)
            dataGridView.Rows[topSelectedRow].Selected = true;
        dataGridView.Refresh();
    }

    /// <summary>
    /// Inserts rows keeping the list sorted newest-first by begin time, trims it to MaxRowCount,
    /// and keeps scroll position and selection on the same rows even though new rows push them
    /// down.
    /// </summary>
    private void AddRowsToDataGridView(TelegramRow[] rows)
    {
        var firstDisplayedRow = dataGridView.FirstDisplayedScrollingRowIndex;
        var selectedRows = dataGridView.SelectedRows;
        var insertedCount = 0;

        foreach (var row in rows)
        {
            var timestamp = row.Data.UtcTimestampBegin;
            // An older row is placed before the first stored row that is not newer. Example:
            // stored begin times 50, 40, 30 and incoming 35 give insert index 2 and the order 50,
            // 40, 35, 30.
            if (timestamp < lastTimestamp)
            {
                var insertIndex = 0;
                for (; insertIndex < data.GetTotalCount(); insertIndex++)
                {
                    if (data[insertIndex].Data.UtcTimestampBegin <= timestamp)
                        break;
                }

                if (data.InsertItem(insertIndex, row))
                    insertedCount++;
            }
            else
            {
                // A row at least as new as any seen goes to the top and becomes the new reference
                // time.
                if (data.InsertItem(0, row))
                    insertedCount++;
                lastTimestamp = timestamp;
            }
        }

        if (data.GetTotalCount() > MaxRowCount)
            RemoveRowsAndUpdateDataGridView(MaxRowCount, data.GetTotalCount() - MaxRowCount);
        else
            dataGridView.RowCount = data.GetCount();

        // A view scrolled away from the top moves one row down so the same rows stay in sight; at
        // the top the new row is shown instead.
        if (insertedCount > 0 && firstDisplayedRow > 0)
            dataGridView.FirstDisplayedScrollingRowIndex = Math.Min(firstDisplayedRow + 1, dataGridView.RowCount - 1);

        if (insertedCount > 0)
        {
            if (dataGridView.SelectedRows.Count > 1 || dataGridView.SelectedRows.Count > 0 && dataGridView.SelectedRows[0].Index > 0)
            {
                // Selected indexes are moved down one row, highest first, so a row selected in one
                // step is not unselected by the next. Example: rows 4 and 5 become 5 and 6.
                var previouslySelected = selectedRows.Cast<DataGridViewRow>().Select(gridRow => gridRow.Index).OrderByDescending(rowIndex => rowIndex).ToArray();
                foreach (var rowIndex in previouslySelected)
                {
                    if (rowIndex < dataGridView.Rows.Count)
                        dataGridView.Rows[rowIndex].Selected = false;
                    if (rowIndex + 1 < dataGridView.Rows.Count)
                        dataGridView.Rows[rowIndex + 1].Selected = true;
                }
            }
        }

        // Only displayed rows are resized here for speed; the rest wait for the next scroll.
        dataGridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.DisplayedCells);
        resizeRowsOnScroll = true;
    }

    /// <summary>
    /// Shows the grid if at least one id listed by GetColumnOrder matches a source known to the
    /// input processor, otherwise shows the setup overlay. A null or empty list also shows the
    /// overlay.
    /// </summary>
    private void UpdateTelegramSourceState()
    {
        var tetraInputProcessor = Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TetraInput");

        if (mainFormConfiguration.GetColumnOrder() != null && mainFormConfiguration.GetColumnOrder().Length > 0)
        {
            foreach (var sourceId in mainFormConfiguration.GetColumnOrder())
            {
                if (tetraInputProcessor.Sources.TryGetValue(sourceId, out var tmp))
                {
                    // At least one source available ==> don't show overlay
                    panelOverlay.Visible = false;
                    dataGridView.Visible = true;
                    return;
                }
            }
        }

        // No sources available ==> Show overlay instead
        panelOverlay.Visible = true;
        dataGridView.Visible = false;
    }

    /// <summary>
    /// Opens the preferences dialog; only after OK are MDI mode, display settings and column layout
    /// reapplied from the edited configuration.
    /// </summary>
    public void ShowSettings()
    {
        using var dlg = new DisplayPreferencesPage(mainFormConfiguration);

        if (dlg.ShowDialog() == DialogResult.OK)
        {
            IsMdi = mainFormConfiguration.IsMdiChild;
            UpdateGuiConfig();
            ActivateDataGridViewColumns();
        }
    }

    /// <summary>
    /// Updates title, overlay state, header visibility, grid lines and font from the configuration.
    /// </summary>
    private void UpdateGuiConfig()
    {
        WindowTitle = mainFormConfiguration.WindowTitle;
        UpdateFormText();

        UpdateTelegramSourceState();

        dataGridView.ColumnHeadersVisible = mainFormConfiguration.GetAutoSave();
        // GetShowSeconds adds horizontal lines and GetHighlightWeekends vertical lines: both give
        // Single, either alone gives SingleHorizontal or SingleVertical, neither gives None.
        if (mainFormConfiguration.GetShowSeconds())
            dataGridView.CellBorderStyle = mainFormConfiguration.GetHighlightWeekends() ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.SingleHorizontal;
        else if (mainFormConfiguration.GetHighlightWeekends())
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
        else
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;

        dataGridView.Font = mainFormConfiguration.GetDisplayFont();
    }

    #endregion
 
    #region Main UI

    private bool OpenDetailsDlg(ITetraTalkingData tetraData)
    {
        using var dlg = new TelegramDetailsDlg(this, tetraData.CallingPartyExtensions);
        dlg.ShowDialog();
        return false;
    }

    #endregion

    #region Event handling

    /// <summary>
    /// Turns a finished talk into a new row. Events from sources not listed by GetColumnOrder are
    /// dropped before any thread switch.
    /// </summary>
    private void TelegramEventProcessor_TalkingEndEvent(object sender, TalkingEventArgs e)
    {
        var sourceIds = mainFormConfiguration.GetColumnOrder();
        if (sourceIds is null || !sourceIds.Contains(e.Data.SourceId))
            return;

        if (InvokeRequired)
        {
            // Re-runs this handler on the UI thread, where InvokeRequired is false and the row is
            // built and added.
            BeginInvoke(new TalkingEventHandler(TelegramEventProcessor_TalkingEndEvent), sender, e);
            return;
        }

        // The description slots are read with as-casts, so a different type gives null, which the
        // row treats as no description.
        var row = new TelegramRow(this, e.Data, e.Data.CallingPartyExtensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as TetraIssiDescription, e.Data.CalledPartyExtensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as IDescription);
        AddRowsToDataGridView(new []{ row});
    }

    private void TelegramEventProcessor_TalkingUpdateEvent(object sender, TalkingEventArgs e)
    {
        var sourceIds = mainFormConfiguration.GetColumnOrder();
        if (sourceIds is null || !sourceIds.Contains(e.Data.SourceId))
            return;

        if (InvokeRequired)
        {
            BeginInvoke(new TalkingEventHandler(TelegramEventProcessor_TalkingUpdateEvent), sender, e);
        }
    }

    private void TelegramEventProcessor_TalkingBeginEvent(object sender, TalkingEventArgs e)
    {
        var sourceIds = mainFormConfiguration.GetColumnOrder();
        if (sourceIds is null || !sourceIds.Contains(e.Data.SourceId))
            return;

        if (InvokeRequired)
        {
            BeginInvoke(new TalkingEventHandler(TelegramEventProcessor_TalkingBeginEvent), sender, e);
        }
    }

    /// <summary>
    /// Records whether closing went ahead, so later column width changes are not saved.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        formReallyClosed = !e.Cancel;
    }

    private void MainForm_FormDeleting(object sender, EventArgs e)
    {
        // Deleting the form also removes its configuration from the stored channel configurations.
        pluginHost.GetConfigStore().GetChannelConfigurations().Remove(mainFormConfiguration);
    }

    private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Unsubscribing first stops new rows from arriving while the stored rows are disposed.
        eventProcessor.TalkingBeginEvent -= TelegramEventProcessor_TalkingBeginEvent;
        eventProcessor.TalkingUpdateEvent -= TelegramEventProcessor_TalkingUpdateEvent;
        eventProcessor.TalkingEndEvent -= TelegramEventProcessor_TalkingEndEvent;

        for (var i = 0; i < data.GetTotalCount(); i++)
            data[i].Dispose();
    }

    /// <summary>
    /// Ctrl+F opens the search box in filter mode with empty text; KeyPreview lets the form see the
    /// key before the grid.
    /// </summary>
    private void MainForm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Control && e.KeyCode == Keys.F)
        {
            searchMode = SearchMode.Filter;
            searchBox.Visible = true;
            searchBox.Topic = Resources.SearchTopic;
            searchBox.SearchText = string.Empty;
            searchBox.Focus();
            UpdateFormText();
            e.Handled = true;
        }
    }

    private void linkLabelSetupHelp_LinkClicked(object sender, LinkClickedEventArgs e)
    {
        ShowSettings();
    }

    private void toolStripMenuItemSettings_Click(object sender, EventArgs e)
    {
        ShowSettings();
    }

    private void toolStripMenuItemClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void toolStripMenuItemClearAll_Click(object sender, EventArgs e)
    {
        if (DialogResult.Yes == BosMonMessageBox.Show(Resources.ToolStripMenuItemClearAllQuestion, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            RemoveRowsAndUpdateDataGridView(0, data.GetTotalCount());
    }

    /// <summary>
    /// Every edit attempt is cancelled, so cells remain display-only.
    /// </summary>
    private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
        e.Cancel = true;
    }

    private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // Header double-clicks have row index -1 and are ignored, as are rows beyond the visible
        // count.
        if (e.RowIndex < 0 || e.RowIndex >= data.GetCount())
            return;

        OpenDetailsDlg(data.GetVisibleItems()[e.RowIndex].Data);
    }

    private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        if (populated)
            return;

        // Each row supplies its own style; it is assigned only when it differs, avoiding a
        // repeated assignment for every formatted cell.
        if (dataGridView.Rows[e.RowIndex].DefaultCellStyle != data.GetVisibleItems()[e.RowIndex].CellStyle)
            dataGridView.Rows[e.RowIndex].DefaultCellStyle = data.GetVisibleItems()[e.RowIndex].CellStyle;
    }

    /// <summary>
    /// In virtual mode the grid requests each value here; the visible row fills it by column index.
    /// </summary>
    private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
        if (populated)
            return;

        data.GetVisibleItems()[e.RowIndex].FillCellValue(e);
    }

    private void dataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            // Right-clicking an unselected row selects only that row, so the context menu acts on
            // the clicked row.
            if (e.RowIndex >= 0 && !dataGridView.Rows[e.RowIndex].Selected)
            {
                dataGridView.ClearSelection();
                dataGridView.Rows[e.RowIndex].Selected = true;
            }

            contextMenuStripCells.Show(Control.MousePosition);
        }
    }

    private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
            contextMenuStripColumns.Show(Control.MousePosition);
    }

    /// <summary>
    /// A column dragged by the user stores its new position as its priority and saves settings;
    /// programmatic moves are skipped through updatingColumns.
    /// </summary>
    private void dataGridView_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (updatingColumns)
            return;

        ((ScanOptions) e.Column.Tag).SetPriority(e.Column.DisplayIndex);
        mainFormConfiguration.WriteColumnSettings();
        UpdateAutomaticColumnToFillRemaining();
    }

    private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (!formReallyClosed && shown)
        {
            // Grid and configuration column indexes match because the columns were created in
            // configuration order.
            mainFormConfiguration.Columns[e.Column.Index].Level = e.Column.Width;
            mainFormConfiguration.WriteColumnSettings();
        }

        // Row heights are recalculated because a changed width can change how cell text wraps.
        dataGridView.AutoResizeRows();
    }

    private void dataGridView_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            RemoveSelectedRows();
            e.Handled = true;
            return;
        }

        // Return is consumed so the grid does not move the selection to the next row.
        if (e.KeyCode == Keys.Return)
            e.Handled = true;
    }

    /// <summary>
    /// The menu is rebuilt on every opening so the check marks reflect the current enabled flags.
    /// </summary>
    private void ContextMenuStripColumns_Opening(object sender, CancelEventArgs e)
    {
        this.contextMenuStripColumns.Items.Clear();
        for (var i = 0; i < mainFormConfiguration.Columns.Length; i++)
        {
            var item = new ToolStripMenuItem(mainFormConfiguration.Columns[i].GetSubtitle())
            {
                Tag = mainFormConfiguration.Columns[i],
                Checked = mainFormConfiguration.Columns[i].IsEnabled()
            };
            this.contextMenuStripColumns.Items.Add(item);
        }
    }

    private void ContextMenuStripColumns_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        // Clicking an item toggles that column, relayouts the grid and saves the change.
        var column = (ScanOptions)e.ClickedItem.Tag;
        column.SetEnabled(!column.IsEnabled());
        ActivateDataGridViewColumns();

        mainFormConfiguration.WriteColumnSettings();
    }

    private void dataGridView_Scroll(object sender, ScrollEventArgs e)
    {
        if (resizeRowsOnScroll)
        {
            resizeRowsOnScroll = false;
            dataGridView.AutoResizeRows();   
        }
    }

    /// <summary>
    /// The cell context menu only opens with exactly one row selected, so index 0 of the selection
    /// is that row.
    /// </summary>
    private void TelegramDetailsMenuItem_Click(object sender, EventArgs e)
    {
        OpenDetailsDlg(data.GetVisibleItems()[dataGridView.SelectedRows[0].Index].Data);
    }

    private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        SetButtonState(dataGridView, e.RowIndex, e.ColumnIndex, PushButtonState.Pressed);
    }

    private void dataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
    {
        SetButtonState(dataGridView, e.RowIndex, e.ColumnIndex, PushButtonState.Normal);
    }

    /// <summary>
    /// Shows pressed or normal state only on image button cells that are selected; header and row
    /// header clicks carry index -1 and are ignored.
    /// </summary>
    private void SetButtonState(DataGridView dataGrid, int rowIndex, int cellIndex, PushButtonState state)
    {
        if (rowIndex > -1 && cellIndex > -1)
        {
            var cell = dataGrid.Rows[rowIndex].Cells[cellIndex] as ImageButtonCell;
            if (cell != null)
            {
                if (cell.IsSelected())
                    cell.SetButtonState(state);
            }
        }
    }

    private void contextMenuStripCells_Opening(object sender, CancelEventArgs e)
    {
        if (dataGridView.SelectedRows.Count != 1)
        {
            e.Cancel = true;
            return;
        }

        if (dataGridView.SelectedRows.Count == 1)
        {
            toolStripMenuItemResend.Visible = true;
            tetraTalkingCellMenuItem.Visible = true;

            var sdses = TetraInputPlugin.SdsTemplates;
            toolStripSendEmergencyMenuItem.Visible = false;
            // The template submenu is rebuilt each time and stays hidden unless at least one
            // template exists.
            toolStripSendEmergencyMenuItem.DropDownItems.Clear();
            if (sdses != null)
            {
                foreach (var sds in sdses)
                {
                    toolStripSendEmergencyMenuItem.DropDownItems.Add(new ToolStripMenuItem(sds.ShortDescription) {Tag = sds});
                    toolStripSendEmergencyMenuItem.Visible = true;
                }
            }
        }
    }

    private async void toolStripSendEmergencyMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        // The default port is obtained before the clicked template is read; the chosen template is
        // sent to the calling party of the selected row while a wait dialog is shown.
        var tetraInput = TetraInputPlugin.RequireSdsDefaultPort();

        var sds = (SdsTemplate)e.ClickedItem.Tag;
        var selectedData = data.GetVisibleItems()[dataGridView.SelectedRows[0].Index].Data;
        if (sds != null)
        {
            await TetraUIPlugin.SendMessageWithWaitDialogAsync(tetraInput.Sds, selectedData.CallingParty, sds.MessageType, sds.Text);
        }
    }

    private void toolStripMenuItemResendSDS_Click(object sender, EventArgs e)
    {
        var selectedData = data.GetVisibleItems()[dataGridView.SelectedRows[0].Index].Data;
        // Opens the send dialog with the calling party of the selected row as its only recipient.
        using var dlg = new SimpleSendSdsDlg(new[] { selectedData.CallingParty });
        dlg.ShowDialog();
    }

    private void toolStripMenuItemCloseSearch_Click(object sender, EventArgs e)
    {
        searchBox.Visible = false;
        searchMode = SearchMode.NonActive;
        dataGridView.SuspendLayout();
        // A null filter shows every stored row again.
        this.data.ApplyFilter(null);
        dataGridView.RowCount = this.data.GetCount();
        dataGridView.ResumeLayout();
        UpdateFormText();
    }

    private void searchBox_SearchTextChanged(object sender, EventArgs e)
    {
        if (searchMode == SearchMode.Filter)
        {
            this.dataGridView.SuspendLayout();
            // RowCount is set to 0 first so the grid does not ask for values at old indexes while
            // the filter changes the visible set.
            this.dataGridView.RowCount = 0;
            this.data.ApplyFilter(searchBox.SearchText);
            this.dataGridView.RowCount = this.data.GetCount();
            this.dataGridView.ResumeLayout();
            UpdateFormText();
        }
        else
        {
            this.data.ApplyFilter(null);
        }
    }

    #endregion

    /// <summary>
    /// A row matches when the text appears in its calling OPTA, calling party, or the short or long
    /// description of the calling party; a missing description contributes null.
    /// </summary>
    private static bool RowMatches(string text, TelegramRow row)
    {
        var description = row.CallingDescription;
        return AnyContainsText(text, new[]
                                     {
                                         row.Data.CallingOpta,
                                         row.Data.CallingParty,
                                         description != null ? description.GetDisplayShortDescription() : null,
                                         description != null ? description.GetDisplayLongDescription() : null
                                     });
    }

    internal static bool AnyContainsText(string text, string[] values)
    {
        // Null values count as empty strings, and matching ignores case. Example: "abc" matches
        // "xABCy". Empty text matches every row, since IndexOf returns 0 for it.
        return values.Any(value => (value ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    private void UpdateFormText()
    {
        // While a filter is active the title also shows the search text; in MDI mode the product
        // name prefix is omitted.
        if (this.searchBox.SearchText.Length > 0 && this.searchMode == SearchMode.Filter)
        {
            this.Text = (IsMdi ? string.Empty : Application.ProductName + @" - ") + mainFormConfiguration.WindowTitle + Resources.SearchStatusFmt + searchBox.SearchText;
            return;
        }

        this.Text = (IsMdi ? string.Empty : Application.ProductName + @" - ") + mainFormConfiguration.WindowTitle;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls and hooks up every event handler used above. The grid is
    /// read-only and in virtual mode, so its values come from CellValueNeeded.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        var columnHeadersCellStyle = new DataGridViewCellStyle();
        var defaultCellStyle = new DataGridViewCellStyle();
        var rowHeadersCellStyle = new DataGridViewCellStyle();
        var resources = new FormImages();
        this.panelOverlay = new Panel();
        this.linkLabelSetupHelp = new HintTextBox();
        this.menuStrip = new MenuStrip();
        this.toolStripMenuItemTelegramLog = new ToolStripMenuItem();
        this.toolStripMenuItemSettings = new ToolStripMenuItem();
        this.toolStripMenuItemClearAll = new ToolStripMenuItem();
        this.toolStripMenuItemClose = new ToolStripMenuItem();
        this.toolStripMenuItemReload = new ToolStripMenuItem();
        this.contextMenuStripColumns = new ContextMenuStrip(this.components);
        this.dataGridView = new DataGridView();
        this.contextMenuStripCells = new ContextMenuStrip(this.components);
        this.toolStripMenuItemResend = new ToolStripMenuItem();
        this.toolStripSendEmergencyMenuItem = new ToolStripMenuItem();
        this.tetraTalkingCellMenuItem = new ToolStripMenuItem();
        this.searchBox = new BosMonSearchBox();
        this.panelOverlay.SuspendLayout();
        this.menuStrip.SuspendLayout();
        ((ISupportInitialize)this.dataGridView).BeginInit();
        this.contextMenuStripCells.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelOverlay
        // 
        this.panelOverlay.BackColor = SystemColors.Window;
        this.panelOverlay.BorderStyle = BorderStyle.FixedSingle;
        this.panelOverlay.Controls.Add(this.linkLabelSetupHelp);
        this.panelOverlay.Location = new Point(107, 25);
        this.panelOverlay.Name = "panelOverlay";
        this.panelOverlay.Size = new Size(305, 124);
        this.panelOverlay.TabIndex = 12;
        this.panelOverlay.Visible = false;
        // 
        // linkLabelSetupHelp
        // 
        this.linkLabelSetupHelp.Anchor = AnchorStyles.None;
        this.linkLabelSetupHelp.BorderStyle = BorderStyle.None;
        this.linkLabelSetupHelp.Location = new Point(3, 4);
        this.linkLabelSetupHelp.Name = "linkLabelSetupHelp";
        this.linkLabelSetupHelp.Size = new Size(297, 115);
        this.linkLabelSetupHelp.TabIndex = 13;
        this.linkLabelSetupHelp.Text = string.Empty;
        this.linkLabelSetupHelp.WordWrap = false;
        this.linkLabelSetupHelp.LinkClicked += new LinkClickedEventHandler(this.linkLabelSetupHelp_LinkClicked);
        // 
        // menuStrip
        // 
        this.menuStrip.ImageScalingSize = new Size(18, 18);
        this.menuStrip.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemTelegramLog });
        this.menuStrip.Location = new Point(0, 0);
        this.menuStrip.Name = "menuStrip";
        this.menuStrip.Size = new Size(551, 28);
        this.menuStrip.TabIndex = 13;
        this.menuStrip.Text = "menuStrip";
        this.menuStrip.Visible = false;
        // 
        // toolStripMenuItemTelegramLog
        // 
        this.toolStripMenuItemTelegramLog.DropDownItems.AddRange(new ToolStripItem[] { this.toolStripMenuItemSettings, this.toolStripMenuItemClearAll, this.toolStripMenuItemClose, this.toolStripMenuItemReload });
        this.toolStripMenuItemTelegramLog.MergeAction = MergeAction.MatchOnly;
        this.toolStripMenuItemTelegramLog.MergeIndex = 3;
        this.toolStripMenuItemTelegramLog.Name = "toolStripMenuItemTelegramLog";
        this.toolStripMenuItemTelegramLog.Size = new Size(70, 24);
        this.toolStripMenuItemTelegramLog.Text = Resources.MenuTelegramLog;
        // 
        // toolStripMenuItemSettings
        // 
        this.toolStripMenuItemSettings.Name = "toolStripMenuItemSettings";
        this.toolStripMenuItemSettings.Size = new Size(224, 26);
        this.toolStripMenuItemSettings.Text = Resources.MenuSettings;
        this.toolStripMenuItemSettings.Click += new EventHandler(this.toolStripMenuItemSettings_Click);
        // 
        // toolStripMenuItemClearAll
        // 
        this.toolStripMenuItemClearAll.Name = "toolStripMenuItemClearAll";
        this.toolStripMenuItemClearAll.Size = new Size(224, 26);
        this.toolStripMenuItemClearAll.Text = Resources.MenuClearAll;
        this.toolStripMenuItemClearAll.Click += new EventHandler(this.toolStripMenuItemClearAll_Click);
        // 
        // toolStripMenuItemClose
        // 
        this.toolStripMenuItemClose.Name = "toolStripMenuItemClose";
        this.toolStripMenuItemClose.Size = new Size(224, 26);
        this.toolStripMenuItemClose.Text = Resources.MenuClose;
        this.toolStripMenuItemClose.Click += new EventHandler(this.toolStripMenuItemClose_Click);
        // 
        // toolStripMenuItemReload
        // 
        this.toolStripMenuItemReload.Name = "toolStripMenuItemReload";
        this.toolStripMenuItemReload.Size = new Size(224, 26);
        this.toolStripMenuItemReload.Text = Resources.MenuReload;
        // 
        // contextMenuStripColumns
        // 
        this.contextMenuStripColumns.ImageScalingSize = new Size(18, 18);
        this.contextMenuStripColumns.Name = "contextMenuStripColumns";
        this.contextMenuStripColumns.Size = new Size(61, 4);
        this.contextMenuStripColumns.Opening += new CancelEventHandler(this.ContextMenuStripColumns_Opening);
        this.contextMenuStripColumns.ItemClicked += new ToolStripItemClickedEventHandler(this.ContextMenuStripColumns_ItemClicked);
        // 
        // dataGridView
        // 
        this.dataGridView.AllowUserToAddRows = false;
        this.dataGridView.AllowUserToDeleteRows = false;
        this.dataGridView.AllowUserToOrderColumns = true;
        this.dataGridView.AllowUserToResizeRows = false;
        this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        this.dataGridView.BackgroundColor = SystemColors.Window;
        this.dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SunkenVertical;
        columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        columnHeadersCellStyle.BackColor = SystemColors.Control;
        columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
        columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
        columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
        columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
        this.dataGridView.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
        this.dataGridView.ColumnHeadersHeight = 26;
        defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        defaultCellStyle.BackColor = SystemColors.Window;
        defaultCellStyle.ForeColor = SystemColors.ControlText;
        defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
        defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
        defaultCellStyle.WrapMode = DataGridViewTriState.False;
        this.dataGridView.DefaultCellStyle = defaultCellStyle;
        this.dataGridView.Dock = DockStyle.Fill;
        this.dataGridView.Location = new Point(0, 28);
        this.dataGridView.Name = "dataGridView";
        this.dataGridView.ReadOnly = true;
        rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        rowHeadersCellStyle.BackColor = SystemColors.Control;
        rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
        rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
        rowHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
        rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
        this.dataGridView.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
        this.dataGridView.RowHeadersVisible = false;
        this.dataGridView.RowHeadersWidth = 47;
        this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        this.dataGridView.Size = new Size(551, 178);
        this.dataGridView.TabIndex = 14;
        this.dataGridView.VirtualMode = true;
        this.dataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dataGridView_CellBeginEdit);
        this.dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
        this.dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
        this.dataGridView.CellMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseClick);
        this.dataGridView.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseDown);
        this.dataGridView.CellMouseUp += new DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseUp);
        this.dataGridView.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dataGridView_CellValueNeeded);
        this.dataGridView.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(this.dataGridView_ColumnDisplayIndexChanged);
        this.dataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
        this.dataGridView.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
        this.dataGridView.Scroll += new ScrollEventHandler(this.dataGridView_Scroll);
        this.dataGridView.KeyDown += new KeyEventHandler(this.dataGridView_KeyDown);
        // 
        // contextMenuStripCells
        // 
        this.contextMenuStripCells.ImageScalingSize = new Size(20, 20);
        this.contextMenuStripCells.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemResend, this.toolStripSendEmergencyMenuItem, this.tetraTalkingCellMenuItem });
        this.contextMenuStripCells.Name = "contextMenuStripCells";
        this.contextMenuStripCells.Size = new Size(223, 76);
        this.contextMenuStripCells.Opening += new CancelEventHandler(this.contextMenuStripCells_Opening);
        // 
        // toolStripMenuItemResend
        // 
        this.toolStripMenuItemResend.Name = "toolStripMenuItemResend";
        this.toolStripMenuItemResend.Size = new Size(222, 24);
        this.toolStripMenuItemResend.Text = Resources.MenuResendSds;
        this.toolStripMenuItemResend.Click += new EventHandler(this.toolStripMenuItemResendSDS_Click);
        // 
        // toolStripSendEmergencyMenuItem
        // 
        this.toolStripSendEmergencyMenuItem.Name = "toolStripSendEmergencyMenuItem";
        this.toolStripSendEmergencyMenuItem.Size = new Size(222, 24);
        this.toolStripSendEmergencyMenuItem.Text = Resources.MenuSendSdsTemplate;
        this.toolStripSendEmergencyMenuItem.Visible = false;
        this.toolStripSendEmergencyMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.toolStripSendEmergencyMenuItem_DropDownItemClicked);
        // 
        // tetraTalkingCellMenuItem
        // 
        this.tetraTalkingCellMenuItem.Name = "tetraTalkingCellMenuItem";
        this.tetraTalkingCellMenuItem.Size = new Size(222, 24);
        this.tetraTalkingCellMenuItem.Text = Resources.MenuTelegramDetails;
        this.tetraTalkingCellMenuItem.Click += new EventHandler(this.TelegramDetailsMenuItem_Click);
        // 
        // searchBox
        // 
        this.searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.searchBox.BackColor = SystemColors.Window;
        this.searchBox.BorderStyle = BorderStyle.FixedSingle;
        this.searchBox.Location = new Point(339, 12);
        this.searchBox.Name = "searchBox";
        this.searchBox.SearchText = string.Empty;
        this.searchBox.Size = new Size(200, 52);
        this.searchBox.TabIndex = 15;
        this.searchBox.Topic = Resources.SearchTopic;
        this.searchBox.Visible = false;
        this.searchBox.CloseClick += new EventHandler(this.toolStripMenuItemCloseSearch_Click);
        this.searchBox.SearchTextChanged += new EventHandler(this.searchBox_SearchTextChanged);
        // 
        // TelegramLogForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(551, 206);
        this.Controls.Add(this.searchBox);
        this.Controls.Add(this.dataGridView);
        this.Controls.Add(this.panelOverlay);
        this.Controls.Add(this.menuStrip);
        this.Icon = (Icon)resources.GetObject("$this.Icon");
        this.KeyPreview = true;
        this.Name = "TelegramLogForm";
        this.StartPosition = FormStartPosition.Manual;
        this.Text = "TetraUI";
        this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
        this.FormDeleting += new EventHandler(this.MainForm_FormDeleting);
        this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
        this.Load += new EventHandler(this.MainForm_Load);
        this.KeyDown += new KeyEventHandler(this.MainForm_KeyDown);
        this.panelOverlay.ResumeLayout(false);
        this.menuStrip.ResumeLayout(false);
        this.menuStrip.PerformLayout();
        ((ISupportInitialize)this.dataGridView).EndInit();
        this.contextMenuStripCells.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Filter means search text narrows the rows; NonActive means the filter is cleared.
    /// </summary>
    private enum SearchMode
    {
        NonActive,
        Filter
    }

    /// <summary>
    /// Matches the talking event handlers so they can be passed to BeginInvoke.
    /// </summary>
    private delegate void TalkingEventHandler(object sender, TalkingEventArgs e);

    /// <summary>
    /// One grid row for a finished talk: keeps the talk data and its calling and called
    /// descriptions, turns a column index into display text, and detaches from the descriptions on
    /// dispose.
    /// </summary>
    private sealed class TelegramRow : IDisposable
    {
        public readonly ITetraTalkingData Data;
        public readonly TetraIssiDescription CallingDescription;
        public readonly IDescription CalledDescription;
        public readonly TelegramLogForm owner;
        private bool disposed;
        /// <summary>
        /// Per-row style applied by the form's CellFormatting handler.
        /// </summary>
        public DataGridViewCellStyle CellStyle = new DataGridViewCellStyle();

        public TelegramRow(TelegramLogForm owner, ITetraTalkingData data, TetraIssiDescription callingDescription, IDescription calledDescription)
        {
            if (owner == null)
                throw new BosMonArgumentNullException(nameof(owner));

            if (data == null)
                throw new BosMonArgumentNullException(nameof(data));

            this.owner = owner;
            this.Data = data;
            this.CallingDescription = callingDescription;
            this.CalledDescription = calledDescription;

            // Both descriptions are optional; a handler is attached only to those present and
            // detached again in Dispose.
            if (CallingDescription != null)
                CallingDescription.ItemModified += OnOptaDescritionItemModified;

            if (CalledDescription != null)
                CalledDescription.ItemModified += OnCalledPartyDescriptorItemModified;
        }

        public void FillCellValue(DataGridViewCellValueEventArgs e)
        {
            // Indexes 13 and 14 are the image button columns and get no value here.
            if (e.ColumnIndex < 13)
                e.Value = GetCellText(e.ColumnIndex);
        }

        /// <summary>
        /// Column indexes follow the fixed configuration order. Example: index 3 gives the calling
        /// party, index 11 the called party; any unknown index gives an empty string.
        /// </summary>
        public string GetCellText(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0:
                    // The begin time is stored as UTC ticks and shown in local time using the
                    // configured date format.
                    var date = new DateTime(Data.UtcTimestampBegin, DateTimeKind.Utc);
                    date = date.ToLocalTime();
                    return date.ToString(owner.mainFormConfiguration.GetDateFormat());
                case 1:
                    // Duration is the difference between end and begin ticks.
                    return Misc.TicksToDurationString(Data.UtcTimestampEnd - Data.UtcTimestampBegin);
                case 2:
                    return Data.CallingOpta;
                case 3:
                    return Data.CallingParty;
                case 4:
                    return CallingDescription != null ? CallingDescription.GetDisplayShortDescription() : string.Empty;
                case 5:
                    return CallingDescription != null ? CallingDescription.GetDisplayLongDescription() : string.Empty;
                case 6:
                    return CallingDescription != null ? CallingDescription.GetDisplayLocation() : string.Empty;
                case 7:
                    // With a description but no Parent, columns 7 to 9 give null, which the grid
                    // shows as an empty cell.
                    return CallingDescription != null ? CallingDescription.Parent?.Site : string.Empty;
                case 8:
                    return CallingDescription != null ? CallingDescription.Parent?.VehicleType : string.Empty;
                case 9:
                    return CallingDescription != null ? CallingDescription.Parent?.ExternalId : string.Empty;
                case 10:
                    return CalledDescription != null ? CalledDescription.GetDisplayShortDescription() : string.Empty;
                case 11:
                    return Data.CalledParty;
                case 12:
                    return GetTetraSourceStatus();
                case 13:
                    return Resources.DispoStatusIconPath;
                case 14:
                    return Resources.GasDieselStromIconPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Shows the source's description if the input processor still knows the source, otherwise
        /// its numeric id.
        /// </summary>
        private string GetTetraSourceStatus()
        {
            if (Instance.Host.GetEventProcessor<ITelegramEventProcessor>("TetraInput").Sources.TryGetValue(
                Data.SourceId, out var rc))
            {
                return rc.SourceDescription;
            }

            return Data.SourceId.ToString();
        }

        private void OnCalledPartyDescriptorItemModified(object sender, DescriptionItemModifiedEventArgs e)
        {
        }

        private void OnOptaDescritionItemModified(object sender, DescriptionItemModifiedEventArgs e)
        {
        }

        protected bool IsDisposed()
        {
            return disposed;
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless; each handler is detached once so the
        /// description objects stop referring to this row.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;

                if (CallingDescription != null)
                {
                    CallingDescription.ItemModified -= OnOptaDescritionItemModified;
                }

                if (CalledDescription != null)
                {
                    CalledDescription.ItemModified -= OnCalledPartyDescriptorItemModified;
                }
            }
        }
        #endregion
    }
}
