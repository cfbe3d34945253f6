/*
 * Carries what a column-header paint handler needs: the Graphics and bounds, which also go to the
 * base PaintEventArgs as its clip rectangle, plus the column, its header cell style, its index and
 * a ColumnHeaderStyle, and a handled flag that starts false. Code inside the assembly can swap any
 * of these values through the internal setters. Outside code can only read them and set the flag.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class ColumnHeaderPaintArgs : PaintEventArgs
{
    #region Private Member Variables

    private CellBase _column;
    private CellStyle _header;
    private int _columnIndex;
    private ColumnHeaderStyle _style;
    private Rectangle _bounds;
    private bool _handled;

    #endregion

    #region Public Constructors

    public ColumnHeaderPaintArgs(Graphics g, CellBase column, CellStyle header, int columnIndex, ColumnHeaderStyle style, Rectangle bounds) : base(g, bounds)
    {
        _column = column;
        _header = header;
        _columnIndex = columnIndex;
        _style = style;
        _bounds = bounds;
        _handled = false;
    }

    #endregion

    #region Public Member Functions

    public CellBase GetColumn()
    {
        return _column;
    }

    internal void SetColumn(CellBase column)
    {
        _column = column;
    }

    public CellStyle GetHeader()
    {
        return _header;
    }

    internal void SetHeader(CellStyle header)
    {
        _header = header;
    }

    public int GetColumnIndex()
    {
        return _columnIndex;
    }

    internal void SetColumnIndex(int columnIndex)
    {
        _columnIndex = columnIndex;
    }

    public ColumnHeaderStyle GetStyle()
    {
        return _style;
    }

    internal void SetStyle(ColumnHeaderStyle style)
    {
        _style = style;
    }

    public Rectangle GetBounds()
    {
        return _bounds;
    }

    internal void SetBounds(Rectangle bounds)
    {
        // Changes only the stored copy; the base clip rectangle keeps the bounds given to the
        // constructor.
        _bounds = bounds;
    }

    public bool GetHandled()
    {
        return _handled;
    }

    public void SetHandled(bool handled)
    {
        _handled = handled;
    }

    #endregion
}
