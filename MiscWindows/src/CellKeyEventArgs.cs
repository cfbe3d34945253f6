/*
 * Key event arguments that carry the table cell the key was pressed in, its pane, its row and
 * column indexes and the cell's bounds. Only KeyData is taken from the original event. Both
 * constructors store the same data: one takes separate indexes, the other a CellPos.
 */
using System.Windows.Forms;
using System.Drawing;

using XPTable.Models;

sealed class CellKeyEventArgs : KeyEventArgs
{
    private Cell2 cell;
    private Pane column;
    private int rowIndex;
    private int columnIndex;
    private Rectangle bounds;

    public CellKeyEventArgs(Cell2 cell, Pane column, int rowIndex, int columnIndex,
        Rectangle bounds, KeyEventArgs e)
        : base(e.KeyData)
    {
        this.cell = cell;
        this.column = column;
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }

    public CellKeyEventArgs(Cell2 cell, Pane column, CellPos pos,
        Rectangle bounds, KeyEventArgs e)
        : base(e.KeyData)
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
    /// Builds a new CellPos on each call from the stored row and column, so it equals the position
    /// given to the constructor.
    /// </summary>
    public CellPos CellPosition()
    {
        return new CellPos(RowIndex(), ColumnIndex());
    }
}
