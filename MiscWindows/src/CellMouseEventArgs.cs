/*
 * Mouse event arguments that carry a table cell, its pane, its row and column indexes and the
 * cell's bounds. The four constructors differ in two ways: the position comes either as a CellPos
 * or as two indexes. Button, clicks, coordinates and wheel delta are either copied from an
 * original mouse event or set to fixed defaults.
 */
using System.Windows.Forms;

using XPTable.Models;

using System.Drawing;

sealed class CellMouseEventArgs : MouseEventArgs
{
    private Cell2 cell;
    private Pane column;
    private int rowIndex;
    private int columnIndex;
    private Rectangle bounds;

    /// <summary>
    /// Without a source event the base gets no button, zero clicks, position (-1, -1) and zero
    /// delta, so Button reads None and X and Y read -1.
    /// </summary>
    public CellMouseEventArgs(Cell2 cell, Pane column, CellPos pos,
        Rectangle bounds)
        : base(MouseButtons.None, 0, -1, -1, 0)
    {
        this.cell = cell;
        this.column = column;
        this.rowIndex = pos.Row;
        this.columnIndex = pos.Column;
        this.bounds = bounds;
    }

    public CellMouseEventArgs(Cell2 cell, Pane column, int rowIndex, int columnIndex,
        Rectangle bounds)
        : base(MouseButtons.None, 0, -1, -1, 0)
    {
        this.cell = cell;
        this.column = column;
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }

    /// <summary>
    /// Copies button, click count, coordinates and wheel delta from e, so handlers see the real
    /// pointer data alongside the cell.
    /// </summary>
    public CellMouseEventArgs(Cell2 cell, Pane column, int rowIndex, int columnIndex,
        Rectangle bounds, MouseEventArgs e)
        : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
    {
        this.cell = cell;
        this.column = column;
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }

    public CellMouseEventArgs(Cell2 cell, Pane column, CellPos pos,
        Rectangle bounds, MouseEventArgs e)
        : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
    {
        this.cell = cell;
        this.column = column;
        this.rowIndex = pos.Row;
        this.columnIndex = pos.Column;
        this.bounds = bounds;
    }

    public Cell2 Cell() { return cell; }
    public Pane Column() { return column; }
    public int RowIndex() { return rowIndex; }
    public int ColumnIndex() { return columnIndex; }
    public Rectangle Bounds() { return bounds; }

    /// <summary>
    /// Rebuilds a CellPos from the stored indexes on each call.
    /// </summary>
    public CellPos CellPosition()
    {
        return new CellPos(RowIndex(), ColumnIndex());
    }
}
