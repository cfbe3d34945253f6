#region Using Statements

using System;
using XPTable.Models;
using Microsoft.Win32;

#endregion Using Statements

/// <summary>
/// Event data for one cell: the cell plus its row and column indices. The indices can be changed
/// only inside this assembly.
/// </summary>
internal class CellEventArgs2 : System.EventArgs {

    #region Private Fields

    private GridCell cell;
    private int rowIndex;
    private int columnIndex;

    #endregion Private Fields
    #region Public Constructors

    public CellEventArgs2(GridCell cell, int row, int col) {
        this.cell = cell;
        rowIndex = row;
        columnIndex = col;
    }

    #endregion Public Constructors
    #region Public Methods

    public GridCell Row() { return cell; }
    public int RowIndex() { return rowIndex; }
    internal void SetRowIndex(int value) { rowIndex = value; }
    public int ColumnIndex() { return columnIndex; }
    internal void SetColumnIndex(int value) { columnIndex = value; }
    /// <summary>
    /// CellPos takes the column first, then the row.
    /// </summary>
    public CellPos Position() { return (new CellPos(ColumnIndex(), RowIndex())); }

    #endregion Public Methods
}
