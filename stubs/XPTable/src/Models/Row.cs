// XPTable stand-in (see README, "XPTable"): no copy holds Row; written from its callers, with only the members they use.
using System;
using System.ComponentModel;
using System.Drawing;
using XPTable.Events;

namespace XPTable.Models
{
	public delegate void RowEventHandler(object sender, RowEventArgs e);

	/// <summary>What changed in a row.</summary>
	public enum RowEventType { Unknown = 0, Added, Removed, CellAdded, CellRemoved, SubRowAdded, SubRowRemoved, NestedCountChanged, PropertyChanged }

	/// <summary>A row of a table model: its cells, and its sub-rows where it is a parent row.</summary>
	public class Row
	{
		private RowCollection subRows;
		private bool collapsed = true;

		public Row()
		{
			Cells = new CellCollection(this);
		}

		public Row(params Cell[] cells) : this()
		{
			Cells.AddRange(cells);
		}

		public CellCollection Cells { get; }
		public object Tag { get; set; }
		public TableModel TableModel { get; internal set; }
		/// <summary>The row's index in its table model (kept by the model).</summary>
		public int Index { get; internal set; } = -1;
		/// <summary>The parent row, where this row is a sub-row.</summary>
		public Row Parent { get; set; }
		/// <summary>The 1-based position among the parent's sub-rows.</summary>
		public int ChildIndex { get; internal set; }
		public RowCollection SubRows => subRows ??= new RowCollection(this);
		public bool IsCollapsed
		{
			get => collapsed;
			set { if (collapsed != value) { collapsed = value; PropertyChanged?.Invoke(this, new RowEventArgs(this, RowEventType.NestedCountChanged, Parent)); } }
		}
		public RowAlignment Alignment { get; set; } = RowAlignment.Center;
		public bool Enabled { get; set; } = true;
		public bool Editable { get; set; } = true;
		public Font Font { get; set; }
		public Color ForeColor { get; set; } = Color.Black;

		public event RowEventHandler PropertyChanged;

		internal void OnChildAdded(RowEventArgs e)
		{
			e.GetRow().TableModel = TableModel;
			TableModel?.OnRowChanged(this);
		}

		internal void OnChildRemoved(RowEventArgs e)
		{
			TableModel?.OnRowChanged(this);
		}

		internal void OnCellPropertyChanged(Cell cell, CellEventType kind, object oldValue)
		{
			TableModel?.Table?.OnCellPropertyChanged(new CellEventArgs(cell, cell.Index, Index, kind, oldValue));
		}

		internal void OnCellsChanged()
		{
			TableModel?.OnRowChanged(this);
		}
	}
}

namespace XPTable.Models
{
	/// <summary>The properties of a cell style (no copy holds this enum; written from CellStyle, its one caller).</summary>
	public enum StyleProperty { Font, BackColor, ForeColor, Padding, Wrap, VerticalAlignment, Alignment }
}
