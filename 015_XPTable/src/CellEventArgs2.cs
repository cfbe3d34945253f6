using System;
using XPTable.Models;

/// <summary>
/// Event data for column-level table events; GetIndex reports -1 unless SetIndex is called.
/// </summary>
internal sealed class CellEventArgs2 : EventArgs
{
	private ListRow column;

	private ListRow targetColumn;

	private int index;

	private Cell2 cell;

	private int columnIndex;

	private int rowIndex;

	private TableModel owner;

	/// <summary>
	/// Only public constructor: the cell stays null and the row and column indices stay -1.
	/// </summary>
	public CellEventArgs2(ListRow column, TableModel owner, ListRow targetColumn)
		: this(column, -1, null, -1, -1, owner)
	{
		this.targetColumn = targetColumn;
	}

	private CellEventArgs2(ListRow column, int index, Cell2 cell, int rowIndex, int columnIndex, TableModel owner)
	{
		this.column = column;
		this.index = index;
		if (column != null)
		{
			index = column.yx();
		}
		this.cell = cell;
		this.rowIndex = rowIndex;
		this.columnIndex = columnIndex;
		this.owner = owner;
	}

	public ListRow GetColumn()
	{
		return column;
	}

	public ListRow GetTargetColumn()
	{
		return targetColumn;
	}

	public int GetIndex()
	{
		return index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	public Cell2 GetCell()
	{
		return cell;
	}

	public int GetRowIndex()
	{
		return rowIndex;
	}

	public int GetColumnIndex()
	{
		return columnIndex;
	}

	public TableModel GetOwner()
	{
		return owner;
	}
}
