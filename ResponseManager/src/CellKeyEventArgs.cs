/*
 * Packages a key press with the table cell it happened in: the cell, its table, its row and column
 * index, and its on-screen rectangle. Both constructors fill the same fields, one from separate
 * indices and one from a CellPos, and pass only the key data on to KeyEventArgs.
 */
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Events;

public sealed class CellKeyEventArgs : KeyEventArgs
{
    private Cell cell;
    private Table table;
    private int row;
    private int columnIndex;
    private Rectangle bounds;
    public CellKeyEventArgs(Cell cell, Table table, int row, int columnIndex, Rectangle bounds, KeyEventArgs keyEventArgs) : base(keyEventArgs.KeyData)
    {
        this.cell = cell;
        this.table = table;
        this.row = row;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }
    public CellKeyEventArgs(Cell cell, Table table, CellPos cellPos, Rectangle bounds, KeyEventArgs keyEventArgs) : base(keyEventArgs.KeyData)
    {
        this.cell = cell;
        this.table = table;
        this.row = cellPos.Row;
        this.columnIndex = cellPos.Column;
        this.bounds = bounds;
    }
    public Cell Cell => cell;
    public Table Table => table;
    public int Row => row;
    public int Column => columnIndex;
    public Rectangle CellRect => bounds;
    /// <summary>
    /// Rebuilt from Row and Column on each read rather than stored.
    /// </summary>
    public CellPos CellPos => new CellPos(Row, Column);
}
