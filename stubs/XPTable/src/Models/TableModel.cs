// XPTable stand-in (see README, "XPTable"): no copy holds TableModel, ColumnModel or the selection; written from their
// callers, with only the members they use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using XPTable.Events;

namespace XPTable.Models
{
	/// <summary>The rows of a table and which of them are selected.</summary>
	[ToolboxItem(false)]
	public class TableModel : Component
	{
		public TableModel()
		{
			Rows = new RowCollection(this);
			Selections = new Selection(this);
		}

		public RowCollection Rows { get; }
		public Selection Selections { get; }
		public Table Table { get; internal set; }
		public int RowHeight { get; set; } = 15;

		internal void NotifyAdded(TableModelEventArgs e)
		{
			Reindex();
			if (e.Row != null)
			{
				e.Row.TableModel = this;
				foreach (Row sub in e.Row.SubRows)
					sub.TableModel = this;
			}
			Table?.OnRowsChanged();
		}

		internal void NotifyRemoved(TableModelEventArgs e)
		{
			if (e.Row != null)
				e.Row.TableModel = null;
			Reindex();
			Selections.Clear();
			Table?.OnRowsChanged();
		}

		internal void OnRowChanged(Row row)
		{
			Table?.Invalidate();
		}

		/// <summary>Sets each row's index after a change of order (the sorters set rows in place).</summary>
		internal void Reindex()
		{
			for (int i = 0; i < Rows.Count; i++)
				Rows[i].Index = i;
		}
	}

	/// <summary>The selected rows and cells of a table model, and the cell where a selection was started.</summary>
	public sealed class Selection
	{
		private readonly TableModel owner;
		private readonly List<Row> rows = new List<Row>();

		internal Selection(TableModel owner)
		{
			this.owner = owner;
		}

		/// <summary>The selected rows, in the model's order.</summary>
		public Row[] SelectedItems => rows.OrderBy(r => r.Index).ToArray();
		public bool IsEmpty => rows.Count == 0;
		public CellPos ShiftSelectionStart { get; private set; } = CellPos.Empty;

		public bool IsRowSelected(int row) => rows.Any(r => r.Index == row);

		public void SelectCell(int row, int column)
		{
			rows.Clear();
			AddCell(row, column);
			ShiftSelectionStart = new CellPos(row, column);
		}

		public void AddCell(int row, int column)
		{
			Row r = owner.Rows[row];
			if (r != null && !rows.Contains(r))
				rows.Add(r);
			Changed();
		}

		/// <summary>Selects every row between the selection's start and the given row.</summary>
		public void AddShiftSelectedCell(int row, int column)
		{
			int from = ShiftSelectionStart.IsEmpty ? row : ShiftSelectionStart.Row;
			rows.Clear();
			for (int i = Math.Min(from, row); i <= Math.Max(from, row); i++)
				if (owner.Rows[i] != null) rows.Add(owner.Rows[i]);
			Changed();
		}

		public void RemoveCell(int row, int column)
		{
			rows.RemoveAll(r => r.Index == row);
			Changed();
		}

		public void Clear()
		{
			if (rows.Count == 0)
				return;
			rows.Clear();
			Changed();
		}

		private void Changed()
		{
			owner.Table?.OnSelectionChanged(new SelectionEventArgs(owner, SelectedItems));
		}
	}

	/// <summary>The columns of a table, and the height of its header.</summary>
	[ToolboxItem(false)]
	public class ColumnModel : Component
	{
		public ColumnModel()
		{
			Columns = new ColumnCollection(this);
		}

		public ColumnCollection Columns { get; }
		public Table Table { get; internal set; }
		public int HeaderHeight { get; set; } = 20;
		public int VisibleColumnWidth => Columns.GetVisibleWidth();

		/// <summary>The columns' cell editors, by the names the columns give (<see cref="Column.GetFormatString"/>).</summary>
		private readonly Dictionary<string, Editors.ICellEditor> editors = new Dictionary<string, Editors.ICellEditor>();

		/// <summary>The editor of the column's cells: the column's own, else one shared per editor name.</summary>
		public Editors.ICellEditor GetCellEditor(int column)
		{
			Column c = Columns[column];
			if (c == null)
				return null;
			if (c.Editor != null)
				return c.Editor;
			string name = c.GetFormatString();
			if (name == null)
				return c.CreateEditor();
			if (!editors.TryGetValue(name, out Editors.ICellEditor editor))
				editors[name] = editor = c.CreateEditor();
			return editor;
		}

		/// <summary>The index of the visible column under the given x (in header coordinates), or -1.</summary>
		public int ColumnIndexAtX(int x)
		{
			for (int i = 0; i < Columns.Count; i++)
				if (Columns[i].Visible && x >= Columns[i].X && x < Columns[i].Right)
					return i;
			return -1;
		}

		internal void OnColumnAdded(ColumnModelEventArgs e)
		{
			if (e.Column != null)
				e.Column.ColumnModel = this;
			Table?.OnColumnsChanged();
		}

		internal void OnColumnRemoved(ColumnModelEventArgs e)
		{
			if (e.Column != null)
				e.Column.ColumnModel = null;
			Table?.OnColumnsChanged();
		}

		internal void OnColumnPropertyChanged(ColumnEventArgs e)
		{
			if (e.GetKind() == ColumnEventType.WidthChanged || e.GetKind() == ColumnEventType.VisibleChanged)
				Columns.RecalculateLayout();
			Table?.OnColumnsChanged();
		}
	}
}
