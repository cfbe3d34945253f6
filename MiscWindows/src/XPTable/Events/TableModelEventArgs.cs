/*
 * Event data for a table model change, giving the model, the affected row and a from and a to row
 * index. All four are fixed at construction and exposed read-only.
 */
namespace XPTable.Events;

using XPTable.Models;

using System;

public sealed class TableModelEventArgs : EventArgs
{
    private TableModel model;
    private Row row;
    private int rowFromIndex;
    private int rowToIndex;

    public TableModelEventArgs(TableModel model, Row row, int rowFromIndex, int rowToIndex)
    {
        this.model = model;
        this.row = row;
        this.rowFromIndex = rowFromIndex;
        this.rowToIndex = rowToIndex;
    }

    public TableModel TableModel => model;
    public Row Row => row;
    public int RowFromIndex => rowFromIndex;
    public int RowToIndex => rowToIndex;
}
