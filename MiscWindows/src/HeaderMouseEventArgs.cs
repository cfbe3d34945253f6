/*
 * Mouse event arguments for a click on a table column header, carrying the column object, the
 * pane, the column index and the header's bounds. ColumnFilter uses the pane and bounds to place
 * its dialog, and the index to collect that column's values.
 */
using System.Windows.Forms;
using System.Drawing;

class HeaderMouseEventArgs : MouseEventArgs
{
    private ColumnBase table;
    private Pane column;
    private int columnIndex;
    private Rectangle bounds;

    /// <summary>
    /// With no source event, Button is None, Clicks is zero and X and Y are -1.
    /// </summary>
    public HeaderMouseEventArgs(ColumnBase table, Pane column, int columnIndex, Rectangle bounds)
        : base(MouseButtons.None, 0, -1, -1, 0)
    {
        this.table = table;
        this.column = column;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }

    public HeaderMouseEventArgs(ColumnBase table, Pane column, int columnIndex, Rectangle bounds, MouseEventArgs e)
        : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
    {
        this.table = table;
        this.column = column;
        this.columnIndex = columnIndex;
        this.bounds = bounds;
    }

    public ColumnBase Table() { return table; }
    public Pane Column() { return column; }
    public int ColumnIndex() { return columnIndex; }
    public Rectangle Bounds() { return bounds; }
}
