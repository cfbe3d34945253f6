using System.Drawing;
using System.Windows.Forms;

using XPTable.Models;

namespace XPTable.Events;

/// <summary>
/// Provides information about a mouse event on a cell.
/// </summary>
public class CellMouseEventArgs : System.Windows.Forms.MouseEventArgs
{
	private Cell cell;
	private Table table;
	private int row;
	private int col;
	Rectangle cellBounds;

	/// <summary>
	/// Initializes a new instance of the CellMouseEventArgs class.
	/// </summary>
	/// <param name="table">The table that this mouse event originated in.</param>
	/// <param name="cell">The cell of the mouse event.</param>
	/// <param name="cellPos">The CellPos that contains the event.</param>
	/// <param name="cellBounds">The bounds of the cell that contains the mouse event.</param>
	public CellMouseEventArgs(Cell cell, Table table, XPTable.Models.CellPos cellPos, Rectangle cellBounds) : base(MouseButtons.None, 0, -1, -1, 0)
	{
		// Without a source MouseEventArgs, the base receives no button, zero clicks, X and Y of
		// -1, and zero delta. Handlers therefore see -1 coordinates for an activation that did not
		// come from the mouse.
		this.table = table;
		this.cell = cell;
		// Row and column are read from cellPos once. CellPos later builds a new CellPos from
		// these stored values.
		this.row = cellPos.Row;
		this.col = cellPos.Column;
		this.cellBounds = cellBounds;
	}

	/// <summary>
	/// Initializes a new instance of the CellMouseEventArgs class.
	/// </summary>
	/// <param name="table">The table that this mouse event originated in.</param>
	/// <param name="cell">The cell of the mouse event.</param>
	/// <param name="row">The row of the cell that contains the mouse event.</param>
	/// <param name="col">The column of the cell that contains the mouse event.</param>
	/// <param name="cellBounds">The bounds of the cell that contains the mouse event.</param>
	public CellMouseEventArgs(Cell cell, Table table, int row, int col, Rectangle cellBounds) : base(MouseButtons.None, 0, -1, -1, 0)
	{
		this.table = table;
		this.cell = cell;
		this.row = row;
		this.col = col;
		this.cellBounds = cellBounds;
	}

	/// <summary>
	/// Initializes a new instance of the CellMouseEventArgs class.
	/// </summary>
	/// <param name="table">The table that this mouse event originated in.</param>
	/// <param name="cell">The cell of the mouse event.</param>
	/// <param name="row">The row of the cell that contains the mouse event.</param>
	/// <param name="col">The column of the cell that contains the mouse event.</param>
	/// <param name="cellBounds">The bounds of the cell that contains the mouse event.</param>
	/// <param name="mea">A MouseEventArg object that contains this mouse event's data.</param>
	public CellMouseEventArgs(Cell cell, Table table, int row, int col, Rectangle cellBounds, System.Windows.Forms.MouseEventArgs mea) : base(mea.Button, mea.Clicks, mea.X, mea.Y, mea.Delta)
	{
		// Button, clicks, coordinates and wheel delta come from mea. A null mea throws before this
		// body runs, because the base call reads its members.
		this.table = table;
		this.cell = cell;
		this.row = row;
		this.col = col;
		this.cellBounds = cellBounds;
	}

	/// <summary>
	/// Initializes a new instance of the CellMouseEventArgs class.
	/// </summary>
	/// <param name="table">The table that this mouse event originated in.</param>
	/// <param name="cell">The cell of the mouse event.</param>
	/// <param name="cellPos">The CellPos that contains the mouse event.</param>
	/// <param name="cellBounds">The boudns of the cell that contains the mouse event.</param>
	/// <param name="mea">A MouseEventArg object that contains this mouse event's data.</param>
	public CellMouseEventArgs(Cell cell, Table table, XPTable.Models.CellPos cellPos, Rectangle cellBounds, System.Windows.Forms.MouseEventArgs mea) : base(mea.Button, mea.Clicks, mea.X, mea.Y, mea.Delta)
	{
		this.table = table;
		this.cell = cell;
		this.row = cellPos.Row;
		this.col = cellPos.Column;
		this.cellBounds = cellBounds;
	}

	/// <summary>
	/// Gets the table that generated this mouse event.
	/// </summary>
	public Table Table => table;

	/// <summary>
	/// Gets the cell of this mouse event.
	/// </summary>
	public Cell Cell => cell;

	/// <summary>
	/// Gets the row index of the cell represented by this object.
	/// </summary>
	public int Row => row;

	/// <summary>
	/// Gets the column index of the cell represented by this object.
	/// </summary>
	public int Column => col;

	/// <summary>
	/// Gets the bounds of the cell that generated this mouse event.
	/// </summary>
	public Rectangle CellRect => cellBounds;

	/// <summary>
	/// Gets the cell position as a CellPos
	/// </summary>
	public XPTable.Models.CellPos CellPos
	{
		get
		{
		// Each call returns a new CellPos built from the stored row and column.
		return new XPTable.Models.CellPos(Row, Column);
		}
	}
}
