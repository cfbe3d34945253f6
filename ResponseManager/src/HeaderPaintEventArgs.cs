/*
 * Event data for painting one table column header. It carries the column, the table, the column
 * index, the header style, the bounds and a pressed flag. The header rectangle becomes both the
 * paint clip rectangle and the stored bounds.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class HeaderPaintEventArgs : PaintEventArgs
{
	private Column column;
	private GridColumn table;
	private int columnIndex;
	private ColumnHeaderStyle headerStyle;
	private Rectangle bounds;
	private bool pressed;
	/// <summary>
	/// The same rectangle is passed to PaintEventArgs as the clip area and kept as bounds;
	/// SetBounds later changes only the stored copy.
	/// </summary>
	public HeaderPaintEventArgs(Graphics graphics, Column headerColumn, GridColumn headerTable, int index, ColumnHeaderStyle style, Rectangle headerRect) : base(graphics, headerRect)
	{
		column = headerColumn;
		table = headerTable;
		columnIndex = index;
		column = headerColumn;
		headerStyle = style;
		bounds = headerRect;
		// Headers start unpressed. SetPressed is public, while the other setters are internal.
		pressed = false;
	}
	public Column GetColumn()
	{
		return column;
	}
	internal void SetColumn(Column value)
	{
		column = value;
	}
	public GridColumn GetTable()
	{
		return table;
	}
	internal void SetTable(GridColumn value)
	{
		table = value;
	}
	public int GetColumnIndex()
	{
		return columnIndex;
	}
	internal void SetColumnIndex(int value)
	{
		columnIndex = value;
	}
	public ColumnHeaderStyle GetHeaderStyle()
	{
		return headerStyle;
	}
	internal void SetHeaderStyle(ColumnHeaderStyle value)
	{
		headerStyle = value;
	}
	public Rectangle GetBounds()
	{
		return bounds;
	}
	internal void SetBounds(Rectangle value)
	{
		bounds = value;
	}
	public bool IsPressed()
	{
		return pressed;
	}
	public void SetPressed(bool value)
	{
		pressed = value;
	}
}
