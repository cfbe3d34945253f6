/*
 * Carries a table model, a grid row and a cell's row and column indices; the constructor stores
 * them without checks and the getter methods return them unchanged.
 */
using System;

/// <summary>
/// Provides data about an event raised for a cell.
/// </summary>
internal sealed class CellEventArgs : EventArgs
{
	private StatusProvider tableModel;
	private GridRow cellModel;
	private int column;
	private int row;

	/// <summary>
	/// Row comes before column here, so swapped arguments still compile but give the wrong cell.
	/// </summary>
	public CellEventArgs(StatusProvider tableModel, GridRow cellModel, int row, int column)
	{
		this.tableModel = tableModel;
		this.cellModel = cellModel;
		this.row = row;
		this.column = column;
	}

	public StatusProvider TableModel()
	{
		return tableModel;
	}

	public GridRow CellModel()
	{
		return cellModel;
	}

	public int Row()
	{
		return row;
	}

	public int Column()
	{
		return column;
	}
}
