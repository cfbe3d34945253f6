using System.Drawing;
using XPTable.Models;

namespace XPTable.Events;

/// <summary>
/// Provides data about a cell being edited together with its owner and edit area.
/// </summary>
public sealed class CellFocusEventArgs : CellEventArgsBase
{
    private Table table;

    private Rectangle bounds;

    /// <summary>
    /// The base constructor receives column before row, the reverse of this constructor's parameter
    /// order.
    /// </summary>
    public CellFocusEventArgs(Cell cell, Table table, int row, int column, Rectangle cellRect)
        : base(cell, column, row)
    {
        this.table = table;
        this.bounds = cellRect;
    }

    public Table Table => table;

    public Rectangle CellRect => bounds;
}
