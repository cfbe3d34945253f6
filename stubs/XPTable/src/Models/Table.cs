// XPTable stand-in (see README, "XPTable"): no copy holds the Table control; written from its callers (031's
// preferences tables, 013's warnings list, 030's column editor, and the linked renderers, editors and sorters), with
// only the members they use: drawing (header, cells through their columns' renderers, grid lines, selection), mouse
// and keys (selection, editing through the columns' editors, check boxes and buttons through their renderers),
// sorting by a header click, the header's context menu and a vertical scroll bar.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models
{
	public class Table : Control, ISupportInitialize
	{
		private ColumnModel columnModel;
		private TableModel tableModel;
		private readonly VScrollBar vScroll = new VScrollBar { Visible = false };
		private int updateCount;
		private CellPos focusedCell = CellPos.Empty;
		private CellPos hotCell = CellPos.Empty;
		private CellPos editingCell = CellPos.Empty;
		private ICellEditor editingCellEditor;
		private int sortColumn = -1;

		public Table()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.Selectable | ControlStyles.UserPaint, true);
			BackColor = Color.White;
			vScroll.Dock = DockStyle.Right;
			vScroll.ValueChanged += (s, e) => Invalidate();
			Controls.Add(vScroll);
		}

		#region Models and look
		public ColumnModel ColumnModel
		{
			get => columnModel;
			set
			{
				if (columnModel == value) return;
				if (columnModel != null) columnModel.Table = null;
				columnModel = value;
				if (value != null) value.Table = this;
				OnColumnsChanged();
			}
		}

		public TableModel TableModel
		{
			get => tableModel;
			set
			{
				if (tableModel == value) return;
				if (tableModel != null) tableModel.Table = null;
				tableModel = value;
				if (value != null) value.Table = this;
				OnRowsChanged();
			}
		}

		public int RowCount => tableModel?.Rows.Count ?? 0;
		public int ColumnCount => columnModel?.Columns.Count ?? 0;
		public GridLines GridLines { get; set; } = GridLines.None;
		public Color GridColor { get; set; } = SystemColors.Control;
		public Color BorderColor { get; set; } = Color.Black;
		public bool FullRowSelect { get; set; }
		public bool MultiSelect { get; set; }
		public bool HideSelection { get; set; }
		public ColumnHeaderStyle HeaderStyle { get; set; } = ColumnHeaderStyle.Clickable;
		public string NoItemsText { get; set; } = string.Empty;
		public EditStartAction EditStartAction { get; set; } = EditStartAction.DoubleClick;
		public bool EnableToolTips { get; set; }
		/// <summary>Whether the text editor lets multi-line (word-wrapped) cells take several lines.</summary>
		public bool AllowMultiline { get; set; }
		/// <summary>Whether the editors swallow the Enter and Escape that end an edit.</summary>
		public bool SuppressEditorTerminatorBeep { get; set; } = true;
		public Color SelectionBackColor { get; set; } = SystemColors.Highlight;
		public Color SelectionForeColor { get; set; } = SystemColors.HighlightText;
		public Color UnfocusedSelectionBackColor { get; set; } = SystemColors.Control;
		public Color UnfocusedSelectionForeColor { get; set; } = SystemColors.ControlText;
		public Color AlternatingRowColor { get; set; } = Color.Transparent;
		public int AlternatingRowSpan { get; set; } = 1;
		public Color SortedColumnBackColor { get; set; } = Color.Transparent;
		/// <summary>The menu a right click on the header opens (the columns to show).</summary>
		public HeaderContextMenu HeaderContextMenu { get; set; } = new HeaderContextMenu();
		/// <summary>Draws where dragged rows would drop (the table has no row drag-and-drop of its own; see README).</summary>
		public IDragDropRenderer DragDropRenderer { get; set; } = new DragDropRenderer();
		/// <summary>Makes columns and cells for a bound data source (the table binds none; see README).</summary>
		public DataSourceColumnBinder DataSourceColumnBinder { get; set; } = new DataSourceColumnBinder();
		public string DataMember { get; set; }
		public bool VScroll => vScroll.Visible;
		public int HeaderHeight => HeaderStyle == ColumnHeaderStyle.None || columnModel == null ? 0 : columnModel.HeaderHeight;
		public int RowHeight => tableModel?.RowHeight ?? 15;
		public int TopIndex => vScroll.Visible ? vScroll.Value : 0;
		public CellPos FocusedCell { get => focusedCell; set { focusedCell = value; Invalidate(); } }
		/// <summary>Whether columns are widened to their cells' text (the text renderer then marks clipped text).</summary>
		public bool AutoFitColumns { get; set; }
		/// <summary>Whether the focused cell of a selected row is drawn with a focus rectangle.</summary>
		public bool ShowSelectionRectangle { get; set; } = true;
		/// <summary>The tool tip that shows the cells' tool tip texts (where <see cref="EnableToolTips"/>).</summary>
		public ToolTip ToolTip { get; } = new ToolTip();
		public event EventHandler<CellToolTipEventArgs> CellToolTipPopup;

		public Row[] SelectedRows => tableModel?.Selections.SelectedItems ?? new Row[0];

		public event SelectionEventHandler SelectionChanged;
		public event CellEditEventHandler EditingStopping;
		public event CellEditEventHandler AfterEdit;
		public event CellEditEventHandler EditingCancelled;
		/// <summary>A double click on a row's cell.</summary>
		public event CellMouseEventHandler RowActivated;
		/// <summary>A click on a cell; a handler that sets it handled keeps the click from the cell's renderer (no check, button or edit).</summary>
		public event CellClickEventHandler CellClick;
		public event CellButtonEventHandler CellButtonClicked;
		/// <summary>A cell's text, value, check state or look changed.</summary>
		public event CellEventHandler CellPropertyChanged;
		#endregion

		#region Layout
		public void BeginUpdate() => updateCount++;

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
				OnRowsChanged();
		}

		public void BeginInit() => BeginUpdate();
		public void EndInit() => EndUpdate();

		internal void OnColumnsChanged()
		{
			columnModel?.Columns.RecalculateLayout();
			Invalidate();
		}

		internal void OnRowsChanged()
		{
			if (updateCount > 0) return;
			int visibleRows = Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight);
			vScroll.Visible = RowCount > visibleRows;
			vScroll.Maximum = Math.Max(0, RowCount - 1);
			vScroll.LargeChange = visibleRows;
			if (vScroll.Value > Math.Max(0, RowCount - visibleRows))
				vScroll.Value = Math.Max(0, RowCount - visibleRows);
			Invalidate();
		}

		/// <summary>Clears what the table shows of the rows before they are all removed.</summary>
		internal void ResetView()
		{
			StopEditing();
			focusedCell = hotCell = CellPos.Empty;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ToolTip.Dispose();
				HeaderContextMenu?.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			OnRowsChanged();
		}

		public Rectangle HeaderRectangle => new Rectangle(0, 0, ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0), HeaderHeight);

		/// <summary>The bounds of the cell in client coordinates (empty where the row is scrolled out of view).</summary>
		public Rectangle CellRect(int row, int column)
		{
			Column c = columnModel?.Columns[column];
			if (c == null || row < TopIndex || row >= RowCount)
				return Rectangle.Empty;
			return new Rectangle(c.X, HeaderHeight + (row - TopIndex) * RowHeight, c.Width, RowHeight);
		}

		public Rectangle CellRect(CellPos cellPos) => CellRect(cellPos.Row, cellPos.Column);

		public int RowIndexAt(int x, int y)
		{
			if (y < HeaderHeight) return -1;
			int row = TopIndex + (y - HeaderHeight) / RowHeight;
			return row < RowCount ? row : -1;
		}

		public int ColumnIndexAt(int x, int y) => columnModel?.ColumnIndexAtX(x) ?? -1;

		public CellPos CellPosAt(int x, int y)
		{
			int row = RowIndexAt(x, y), column = ColumnIndexAt(x, y);
			return row < 0 || column < 0 ? CellPos.Empty : new CellPos(row, column);
		}

		private Cell CellAt(CellPos pos) => pos.IsEmpty ? null : tableModel?.Rows[pos.Row]?.Cells[pos.Column];
		#endregion

		#region Drawing
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			if (columnModel == null) return;
			int width = HeaderRectangle.Width;
			if (HeaderHeight > 0)
				PaintHeader(g);
			if (RowCount == 0)
			{
				if (!string.IsNullOrEmpty(NoItemsText))
					TextRenderer.DrawText(g, NoItemsText, Font, new Rectangle(0, HeaderHeight, width, RowHeight * 2), ForeColor,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}
			else
			{
				for (int row = TopIndex; row < RowCount && HeaderHeight + (row - TopIndex) * RowHeight < ClientSize.Height; row++)
					for (int column = 0; column < ColumnCount; column++)
						if (columnModel.Columns[column].Visible)
							PaintCell(g, row, column);
			}
			PaintGridLines(g, width);
			using (Pen pen = new Pen(BorderColor))
				g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}

		private void PaintHeader(Graphics g)
		{
			Rectangle header = HeaderRectangle;
			g.FillRectangle(SystemBrushes.Control, header);
			for (int i = 0; i < ColumnCount; i++)
			{
				Column c = columnModel.Columns[i];
				if (!c.Visible) continue;
				Rectangle r = new Rectangle(c.X, 0, c.Width, header.Height);
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
				TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.Left | (c.IsTextTrimmed ? TextFormatFlags.EndEllipsis : 0);
				TextRenderer.DrawText(g, c.Text, Font, Rectangle.Inflate(r, -3, 0), c.Enabled ? ForeColor : SystemColors.GrayText, flags);
				if (i == sortColumn && c.SortOrder != SortOrder.None)
				{
					int x = r.Right - 12, y = r.Top + r.Height / 2;
					Point[] arrow = c.SortOrder == SortOrder.Ascending
						? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 3) }
						: new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 3) };
					g.FillPolygon(SystemBrushes.ControlDark, arrow);
				}
			}
		}

		private void PaintCell(Graphics g, int row, int column)
		{
			Cell cell = tableModel.Rows[row].Cells[column];
			Rectangle rect = CellRect(row, column);
			bool selected = tableModel.Selections.IsRowSelected(row) && (FullRowSelect || focusedCell.Column == column);
			bool focused = Focused && focusedCell.Row == row && focusedCell.Column == column;
			Column c = columnModel.Columns[column];
			PaintCellEventArgs args = new PaintCellEventArgs(g, cell, this, column, row, selected, focused,
				column == sortColumn, c.Editable && (cell == null || cell.Editable), c.Enabled && (cell == null || cell.Enabled), rect);
			Region clip = g.Clip;
			g.SetClip(rect);
			try
			{
				c.Renderer.OnPaintCell(args);
			}
			finally
			{
				g.Clip = clip;
			}
		}

		private void PaintGridLines(Graphics g, int width)
		{
			if (GridLines == GridLines.None) return;
			int bottom = RowCount == 0 ? HeaderHeight : Math.Min(ClientSize.Height, HeaderHeight + (RowCount - TopIndex) * RowHeight);
			using (Pen pen = new Pen(GridColor))
			{
				if (GridLines == GridLines.Columns || GridLines == GridLines.Both || GridLines == GridLines.RowsColumnsOnlyParent)
					for (int i = 0; i < ColumnCount; i++)
						if (columnModel.Columns[i].Visible)
							g.DrawLine(pen, columnModel.Columns[i].Right - 1, HeaderHeight, columnModel.Columns[i].Right - 1, bottom);
				if (GridLines != GridLines.Columns)
					for (int row = TopIndex; row < RowCount; row++)
					{
						if ((GridLines == GridLines.RowsOnlyParent || GridLines == GridLines.RowsColumnsOnlyParent) && tableModel.Rows[row].Parent != null)
							continue;
						int y = HeaderHeight + (row - TopIndex + 1) * RowHeight - 1;
						g.DrawLine(pen, 0, y, Math.Min(width, columnModel.VisibleColumnWidth), y);
					}
			}
		}
		#endregion

		#region Mouse and keys
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (e.Y < HeaderHeight)
			{
				if (e.Button == MouseButtons.Right && HeaderContextMenu != null && HeaderContextMenu.Enabled)
					HeaderContextMenu.ShowForControl(this, e.Location);
				return;
			}
			CellPos pos = CellPosAt(e.X, e.Y);
			if (pos.IsEmpty)
				return;
			if (IsEditing && pos != editingCell)
				StopEditing();
			if ((e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) && columnModel.Columns[pos.Column].Selectable)
			{
				if (MultiSelect && (ModifierKeys & Keys.Control) == Keys.Control)
				{
					if (tableModel.Selections.IsRowSelected(pos.Row)) tableModel.Selections.RemoveCell(pos.Row, pos.Column);
					else tableModel.Selections.AddCell(pos.Row, pos.Column);
				}
				else if (MultiSelect && (ModifierKeys & Keys.Shift) == Keys.Shift)
					tableModel.Selections.AddShiftSelectedCell(pos.Row, pos.Column);
				else
					tableModel.Selections.SelectCell(pos.Row, pos.Column);
				SetFocusedCell(pos);
			}
			RaiseCellMouse(pos, e, (r, a) => r.OnMouseDown(a));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			CellPos pos = CellPosAt(e.X, e.Y);
			if (!pos.IsEmpty && e.Y >= HeaderHeight)
				RaiseCellMouse(pos, e, (r, a) => r.OnMouseUp(a));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			CellPos pos = e.Y < HeaderHeight ? CellPos.Empty : CellPosAt(e.X, e.Y);
			if (pos != hotCell)
			{
				if (!hotCell.IsEmpty && hotCell.Row < RowCount)
					RaiseCellMouse(hotCell, e, (r, a) => r.OnMouseLeave(a));
				hotCell = pos;
				if (!pos.IsEmpty)
					RaiseCellMouse(pos, e, (r, a) => r.OnMouseEnter(a));
			}
			else if (!pos.IsEmpty)
				RaiseCellMouse(pos, e, (r, a) => r.OnMouseMove(a));
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y < HeaderHeight)
			{
				int column = ColumnIndexAt(e.X, e.Y);
				if (e.Button == MouseButtons.Left && column >= 0)
				{
					if (HeaderStyle == ColumnHeaderStyle.Clickable && columnModel.Columns[column].Sortable)
						Sort(column);
				}
				return;
			}
			CellPos pos = CellPosAt(e.X, e.Y);
			if (pos.IsEmpty)
				return;
			CellClickEventArgs click = new CellClickEventArgs(new CellMouseEventArgs(CellAt(pos), this, pos, CellRect(pos), e));
			CellClick?.Invoke(this, click);
			if (!click.GetHandled())
				RaiseCellMouse(pos, e, (r, a) => r.OnClick(a));
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			CellPos pos = e.Y < HeaderHeight ? CellPos.Empty : CellPosAt(e.X, e.Y);
			if (pos.IsEmpty)
				return;
			CellMouseEventArgs args = RaiseCellMouse(pos, e, (r, a) => r.OnDoubleClick(a));
			RowActivated?.Invoke(this, args);
		}

		private CellMouseEventArgs RaiseCellMouse(CellPos pos, MouseEventArgs e, Action<ICellRenderer, CellMouseEventArgs> raise)
		{
			CellMouseEventArgs args = new CellMouseEventArgs(CellAt(pos), this, pos, CellRect(pos), e);
			ICellRenderer renderer = columnModel.Columns[pos.Column]?.Renderer;
			if (renderer != null)
				raise(renderer, args);
			return args;
		}

		private void SetFocusedCell(CellPos pos)
		{
			if (pos == focusedCell) return;
			CellPos old = focusedCell;
			focusedCell = pos;
			if (!old.IsEmpty && old.Row < RowCount && old.Column < ColumnCount)
				columnModel.Columns[old.Column].Renderer.OnLostFocus(new CellFocusEventArgs(CellAt(old), this, old.Row, old.Column, CellRect(old)));
			if (!pos.IsEmpty)
				columnModel.Columns[pos.Column].Renderer.OnFocus(new CellFocusEventArgs(CellAt(pos), this, pos.Row, pos.Column, CellRect(pos)));
			Invalidate();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Enter: case Keys.Escape:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (IsEditing)
			{
				if (e.KeyCode == Keys.Enter) StopEditing();
				else if (e.KeyCode == Keys.Escape) CancelEditing();
				return;
			}
			if (focusedCell.IsEmpty || RowCount == 0)
			{
				if (RowCount > 0 && (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up))
					MoveFocus(new CellPos(0, 0));
				return;
			}
			switch (e.KeyCode)
			{
				case Keys.Up: MoveFocus(new CellPos(Math.Max(0, focusedCell.Row - 1), focusedCell.Column)); return;
				case Keys.Down: MoveFocus(new CellPos(Math.Min(RowCount - 1, focusedCell.Row + 1), focusedCell.Column)); return;
				case Keys.Left: MoveFocus(new CellPos(focusedCell.Row, Math.Max(0, focusedCell.Column - 1))); return;
				case Keys.Right: MoveFocus(new CellPos(focusedCell.Row, Math.Min(ColumnCount - 1, focusedCell.Column + 1))); return;
				case Keys.F2:
					if (IsCellEditable(focusedCell)) EditCell(focusedCell);
					return;
			}
			columnModel.Columns[focusedCell.Column]?.Renderer.OnKeyDown(new CellKeyEventArgs(CellAt(focusedCell), this, focusedCell, CellRect(focusedCell), e));
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (!IsEditing && !focusedCell.IsEmpty && focusedCell.Row < RowCount)
				columnModel.Columns[focusedCell.Column]?.Renderer.OnKeyUp(new CellKeyEventArgs(CellAt(focusedCell), this, focusedCell, CellRect(focusedCell), e));
		}

		private void MoveFocus(CellPos pos)
		{
			tableModel.Selections.SelectCell(pos.Row, pos.Column);
			SetFocusedCell(pos);
			if (pos.Row < TopIndex) vScroll.Value = pos.Row;
			else if (vScroll.Visible && pos.Row >= TopIndex + vScroll.LargeChange) vScroll.Value = pos.Row - vScroll.LargeChange + 1;
		}

		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
		protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

		/// <summary>Resets the tool tip's delay, as the mouse enters another cell.</summary>
		public void ResetMouseEventArgs()
		{
			ToolTip.Active = EnableToolTips;
		}

		/// <summary>Raised before a cell's tool tip shows; a handler may change its text or cancel it.</summary>
		public void OnCellToolTipPopup(CellToolTipEventArgs e)
		{
			if (!EnableToolTips)
				e.Cancel = true;
			CellToolTipPopup?.Invoke(this, e);
		}

		/// <summary>Called by the button renderer when a cell's button is clicked.</summary>
		public void OnCellButtonClicked(CellButtonEventArgs e) => CellButtonClicked?.Invoke(this, e);

		internal void OnCellPropertyChanged(CellEventArgs e)
		{
			Invalidate();
			CellPropertyChanged?.Invoke(this, e);
		}

		internal void OnSelectionChanged(SelectionEventArgs e)
		{
			Invalidate();
			SelectionChanged?.Invoke(this, e);
		}
		#endregion

		#region Editing
		public bool IsEditing => editingCellEditor != null;
		public CellPos EditingCell => editingCell;
		public ICellEditor EditingCellEditor => editingCellEditor;

		/// <summary>Whether the cell's column, row and the cell itself are editable, enabled and the cell has an editor.</summary>
		public bool IsCellEditable(CellPos cellPos)
		{
			Cell cell = CellAt(cellPos);
			Column column = columnModel?.Columns[cellPos.Column];
			return cell != null && column != null && column.IsEditable && cell.Editable && cell.Enabled
				&& cell.Row.Editable && cell.Row.Enabled && columnModel.GetCellEditor(cellPos.Column) != null;
		}

		/// <summary>Starts editing the cell with its column's editor (unless a BeginEditing handler cancels).</summary>
		public void EditCell(CellPos cellPos)
		{
			if (IsEditing)
				StopEditing();
			if (!IsCellEditable(cellPos))
				return;
			ICellEditor editor = columnModel.GetCellEditor(cellPos.Column);
			if (!editor.PrepareForEditing(CellAt(cellPos), this, cellPos, CellRect(cellPos), false))
				return;
			editingCell = cellPos;
			editingCellEditor = editor;
			editor.StartEditing();
		}

		public void EditCell(int row, int column) => EditCell(new CellPos(row, column));

		/// <summary>Stops editing and keeps the editor's value.</summary>
		public void StopEditing()
		{
			if (!IsEditing) return;
			editingCellEditor.StopEditing();
			EndEdit();
		}

		public void CancelEditing()
		{
			if (!IsEditing) return;
			editingCellEditor.CancelEditing();
			EndEdit();
		}

		/// <summary>Called by the editors before the edited value is stored; a handler may cancel (keep the cell as it was).</summary>
		public void OnEditingStopping(CellEditEventArgs e) => EditingStopping?.Invoke(this, e);

		/// <summary>Called by the editors once the edited value is in the cell.</summary>
		public void OnAfterEditing(CellEditEventArgs e)
		{
			EndEdit();
			AfterEdit?.Invoke(this, e);
		}

		public void OnEditingCancelled(CellEditEventArgs e)
		{
			EndEdit();
			EditingCancelled?.Invoke(this, e);
		}

		private void EndEdit()
		{
			editingCell = CellPos.Empty;
			editingCellEditor = null;
			Invalidate();
		}
		#endregion

		#region Sorting
		/// <summary>Sorts by the column: ascending first, then each further call the other way.</summary>
		public void Sort(int column)
		{
			Column c = columnModel.Columns[column];
			Sort(column, c.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
		}

		/// <summary>The sort algorithm; AutoSort takes the insertion sort for fewer than 1000 rows, else the merge sort (both stable).</summary>
		public SortType SortType { get; set; } = SortType.AutoSort;

		/// <summary>Sorts the rows by the column's cells with the column's comparer, by <see cref="SortType"/>.</summary>
		public void Sort(int column, SortOrder sortOrder)
		{
			if (tableModel == null || columnModel?.Columns[column] == null)
				return;
			StopEditing();
			Column c = columnModel.Columns[column];
			Type comparerType = c.Comparer ?? c.GetModelType() ?? typeof(TextComparer);
			ComparerBase comparer = (ComparerBase)Activator.CreateInstance(comparerType, tableModel, column, sortOrder);
			Row[] selected = SelectedRows;
			// fewer than two rows are in order already (the heap sort would swap with row -1)
			if (RowCount > 1)
			{
				SortType type = SortType != SortType.AutoSort ? SortType : RowCount < 1000 ? SortType.InsertionSort : SortType.MergeSort;
				SorterBase sorter = type == SortType.HeapSort ? new HeapSorter(tableModel, column, comparer, sortOrder)
					: type == SortType.ShellSort ? new ShellSorter(tableModel, column, comparer, sortOrder)
					: type == SortType.MergeSort ? new MergeSorter(tableModel, column, comparer, sortOrder)
					: (SorterBase)new InsertionSorter(tableModel, column, comparer, sortOrder);
				sorter.Sort();
				tableModel.Reindex();
			}
			for (int i = 0; i < ColumnCount; i++)
				columnModel.Columns[i].SortOrder = i == column ? sortOrder : SortOrder.None;
			sortColumn = column;
			if (selected.Length > 0)
			{
				tableModel.Selections.SelectCell(selected[0].Index, 0);
				foreach (Row row in selected)
					tableModel.Selections.AddCell(row.Index, 0);
			}
			Invalidate();
		}
		#endregion
	}
}
