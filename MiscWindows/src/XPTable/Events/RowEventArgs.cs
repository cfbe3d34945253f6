/*
 * Carries a row event: the row, its parent row and the event type. The public constructor leaves
 * the cell as null and both the row and column indexes as -1.
 */
using System;
namespace XPTable.Events;

using XPTable.Models;

/// <summary>
/// Event data for column-level table events; GetIndex reports the row's index (-1 without a row) unless SetIndex is called.
/// </summary>
public sealed class RowEventArgs : EventArgs
{
	private Row row;

	private Row parentRow;

	private int index;

	private Cell cell;

	private int columnIndex;

	private int rowIndex;

	private RowEventType eventType;

	public RowEventArgs(Row row, RowEventType eventType, Row parentRow)
		: this(row, -1, null, -1, -1, eventType)
	{
		this.parentRow = parentRow;
	}

	private RowEventArgs(Row row, int index, Cell cell, int rowIndex, int columnIndex, RowEventType eventType)
	{
		this.row = row;
		this.index = index;
		// A non-null row's own Index replaces the index argument. So the index is -1 only when no
		// row is given.
		if (row != null)
		{
			this.index = row.Index;
		}
		this.cell = cell;
		this.rowIndex = rowIndex;
		this.columnIndex = columnIndex;
		this.eventType = eventType;
	}

	public Row GetRow()
	{
		return row;
	}

	public Row GetParentRow()
	{
		return parentRow;
	}

	public int GetIndex()
	{
		return index;
	}

	/// <summary>
	/// Code in the same assembly can replace the reported index after construction, and GetIndex
	/// then returns the new value.
	/// </summary>
	internal void SetIndex(int value)
	{
		index = value;
	}

	public Cell GetCell()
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

	public RowEventType GetEventType()
	{
		return eventType;
	}
}
