// XPTable stand-in (see README, "XPTable"): the event arguments and handlers that no copy holds, and the one set of
// handler names (the copies' delegate files each name them differently), written from their callers.
using System;
using XPTable.Models;

namespace XPTable.Events
{
	/// <summary>The rows selected after a change of a table model's selection.</summary>
	public class SelectionEventArgs : EventArgs
	{
		public SelectionEventArgs(TableModel source, Row[] newSelectedRows)
		{
			TableModel = source;
			NewSelectedRows = newSelectedRows;
		}

		public TableModel TableModel { get; }
		public Row[] NewSelectedRows { get; }
	}

	/// <summary>A click on the button of a button cell.</summary>
	public class CellButtonEventArgs : CellEventArgsBase
	{
		public CellButtonEventArgs(Cell cell, int column, int row) : base(cell, column, row) { }
	}

	/// <summary>What changed in a cell.</summary>
	public enum CellEventType { Unknown = 0, TextChanged, DataChanged, CheckStateChanged, StyleChanged }

	public delegate void CellEventHandler(object sender, CellEventArgs e);
	public delegate void CellButtonEventHandler(object sender, CellButtonEventArgs e);
	public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);
	public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);
	public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);
	public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);
	public delegate void CellKeyEventHandler(object sender, CellKeyEventArgs e);
	public delegate void CellFocusEventHandler(object sender, CellFocusEventArgs e);
	public delegate void PaintCellEventHandler(object sender, PaintCellEventArgs e);
	public delegate void ColumnModelEventHandler(object sender, ColumnModelEventArgs e);
}
