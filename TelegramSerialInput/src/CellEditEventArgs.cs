using System.Drawing;
using XPTable.Editors;
using XPTable.Models;

namespace XPTable.Events;

/// <summary>
/// Holds an edited cell with its editor, table and bounds, and whether a handler cancelled or handled the edit.
/// </summary>
public class CellEditEventArgs : CellEventArgsBase
{
    private ICellEditor editor;
    private Table      table;
    private Rectangle  bounds;
    private bool       cancel;
    private bool       handled;

    /// <summary>
    /// The base takes the column before the row, the reverse of this constructor's parameter order.
    /// </summary>
    public CellEditEventArgs(Cell cell, ICellEditor editor, Table table, int row, int column, Rectangle cellRect)
            : base(cell, column, row)
    {
        this.editor   = editor;
        this.table    = table;
        this.bounds   = cellRect;
        // An edit starts not cancelled; handled keeps its default of false because it is never
        // assigned here.
        this.cancel   = false;
    }

    public ICellEditor Editor => editor;

    public Table Table => table;

    public Rectangle CellRect => bounds;

    public bool Cancel
    {
        get => cancel;
        set => cancel = value;
    }

    public bool Handled
    {
        get => handled;
        set => handled = value;
    }
}
