/*
 * Carries a cell's table, column and row as event data; column and row can still be changed within
 * the assembly after the object is built.
 */
using System;

class CellEventArgs : System.EventArgs
{
    private CellModel table;
    private int column, row;

    public CellEventArgs(CellModel table, int column, int row)
    {
        this.table = table;
        this.column = column;
        this.row = row;
    }

    public CellModel GetTable()
    {
        return table;
    }

    public int GetColumn()
    {
        return column;
    }

    internal void SetColumn(int value)
    { column = value; }

    public int GetRow()
    {
        return row;
    }

    internal void SetRow(int value)
    { row = value; }

    public XPTable.Models.CellPos GetCellPos()
    {
        int rowIndex = GetRow();
        // CellPos takes the row first, then the column.
        return new XPTable.Models.CellPos(rowIndex, GetColumn());
    }
}
