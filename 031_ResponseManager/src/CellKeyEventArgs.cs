using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;
/// <summary>
/// Key event data for one grid cell, carrying the key from the source event with the table, column,
/// row and column index of that cell.
/// </summary>
internal sealed class CellKeyEventArgs : KeyEventArgs
{
    private GridCell table;
    private GridColumn column;
    private int row;
    private int columnIndex;
    private Rectangle bounds;
    /// <summary>
    /// Only the KeyData of the source event is kept; whether it was marked handled is not carried
    /// over.
    /// </summary>
    public CellKeyEventArgs(GridCell table, GridColumn column, int row, int columnIndex, Rectangle bounds, KeyEventArgs keyEventArgs) : base(keyEventArgs.KeyData)
    {
        this.table = table;
        this.column = column;
        this.row = row;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }
    /// <summary>
    /// Same as the other constructor, with the row and column index taken from the given cell
    /// position.
    /// </summary>
    public CellKeyEventArgs(GridCell table, GridColumn column, CellPos cellPos, Rectangle bounds, KeyEventArgs keyEventArgs) : base(keyEventArgs.KeyData)
    {
        this.table = table;
        this.column = column;
        this.row = cellPos.djo();
        this.columnIndex = cellPos.djq();
        this.bounds = bounds;
    }
    public GridCell GetTable()
    {
        CellKeyEventArgs args = this;
        GridCell result = args.table;
        return result;
    }
    public GridColumn GetColumn()
    {
        CellKeyEventArgs args = this;
        GridColumn result = args.column;
        return result;
    }
    public int GetRow()
    {
        CellKeyEventArgs args = this;
        int result = args.row;
        return result;
    }
    public int GetColumnIndex()
    {
        CellKeyEventArgs args = this;
        int result = args.columnIndex;
        return result;
    }
    public Rectangle GetBounds()
    {
        CellKeyEventArgs args = this;
        Rectangle result = args.bounds;
        return result;
    }
    /// <summary>
    /// Builds a new position from the stored row and column index, so changing it does not alter
    /// this event.
    /// </summary>
    public CellPos GetCellPos()
    {
        int row = this.GetRow();
        CellPos cellPos = new CellPos(row, this.GetColumnIndex());
        return cellPos;
    }
}
