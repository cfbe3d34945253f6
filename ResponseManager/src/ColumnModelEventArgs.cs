using XPTable.Models;

namespace XPTable.Events;

/// <summary>
/// Holds a column added to or removed from a column model, with its index.
/// </summary>
public sealed class ColumnModelEventArgs
{
	private ColumnModel columnModel;
	private Column column;
	private int fromIndex;
	private int toIndex;

	public ColumnModelEventArgs(ColumnModel columnModel, Column column, int fromIndex, int toIndex)
	{
		// All values are fixed at construction and nothing is validated.
		this.columnModel = columnModel;
		this.column = column;
		this.fromIndex = fromIndex;
		this.toIndex = toIndex;
	}

	public ColumnModel ColumnModel => columnModel;

	public Column Column => column;

	public int FromIndex => fromIndex;

	public int ToIndex => toIndex;
}
