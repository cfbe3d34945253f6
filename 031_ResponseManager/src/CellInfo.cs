/// <summary>
/// Holds the position of a cell together with its column.
/// </summary>
internal sealed class CellInfo
{
	private ColumnModel cell;
	private Column column;
	private int row;
	private int columnIndex;

	public CellInfo(ColumnModel cell, Column column, int row, int columnIndex)
	{
		// All values are fixed at construction and nothing is validated.
		this.cell = cell;
		this.column = column;
		this.row = row;
		this.columnIndex = columnIndex;
	}

	public ColumnModel Cell()
	{
		return cell;
	}

	public Column Column()
	{
		return column;
	}

	public int Row()
	{
		return row;
	}

	public int ColumnIndex()
	{
		return columnIndex;
	}
}
