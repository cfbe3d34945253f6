/*
 * Event data holding a GridColumn, a cell position and a value, set once by the constructor and
 * read back through accessor methods.
 */
using System;

internal sealed class CellValueEventArgs : EventArgs
{
	private GridColumn table;

	private object value;

	private CellPosition cell;

	public CellValueEventArgs(GridColumn table, CellPosition cell, object value)
	{
		this.table = table;
		this.cell = cell;
		this.value = value;
	}

	public GridColumn Table()
	{
		return this.table;
	}

	public CellPosition Cell()
	{
		return this.cell;
	}

	public object Value()
	{
		return this.value;
	}
}
