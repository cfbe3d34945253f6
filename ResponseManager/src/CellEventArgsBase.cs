/*
 * Event data that names one cell and its row and column indices. The indices can be rewritten
 * internally after construction, and CellPos is rebuilt from their current values on every read.
 */
#region Using Statements

using System;
using XPTable.Models;
using Microsoft.Win32;

#endregion Using Statements

namespace XPTable.Events;

public class CellEventArgsBase : System.EventArgs {

    #region Private Fields

    private Cell cell;
    private int rowIndex;
    private int columnIndex;

    #endregion Private Fields
    #region Public Constructors

    /// <summary>
    /// The column index comes before the row index here, which is the reverse of the CellPos
    /// argument order.
    /// </summary>
    public CellEventArgsBase(Cell cell, int column, int row) {
        this.cell = cell;
        rowIndex = row;
        columnIndex = column;
    }

    #endregion Public Constructors
    #region Public Methods

    public Cell Cell => cell;
    public int Row => rowIndex;
    internal void SetRowIndex(int value) { rowIndex = value; }
    public int Column => columnIndex;
    internal void SetColumnIndex(int value) { columnIndex = value; }
    public CellPos CellPos => new CellPos(Row, Column);

    #endregion Public Methods
}
