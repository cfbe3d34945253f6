using System;

/// <summary>
/// Event data for a change to one row, with the grid model and the row and column indexes where it
/// happened.
/// </summary>
sealed class RowChangedEventArgs : EventArgs
{
    private GridModel model;
    private ListRow row;
    private int rowIndex;
    private int columnIndex;

    /// <summary>
    /// The column index comes before the row index in this parameter list, so check the argument
    /// order when calling.
    /// </summary>
    public RowChangedEventArgs(GridModel model, ListRow row, int columnIndex, int rowIndex)
    {
        this.model = model;
        this.row = row;
        this.columnIndex = columnIndex;
        this.rowIndex = rowIndex;
    }

    public GridModel Table() { return model; }
    public ListRow Row() { return row; }
    public int ColumnIndex() { return columnIndex; }
    public int RowIndex() { return rowIndex; }
}
