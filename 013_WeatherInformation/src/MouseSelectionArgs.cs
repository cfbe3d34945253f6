/// <summary>
/// Copies the cell, table, position and bounds from an existing mouse event and adds a flag that
/// starts as false.
/// </summary>
internal sealed class MouseSelectionArgs : CellMouseEventArgs
{
    #region Public Constructors

    public MouseSelectionArgs(CellMouseEventArgs item) : base(item.GetCell(), item.GetTable(), item.GetCellPosition(), item.GetCellBounds(),
        item)
    {
        SetFlagged(false);
    }

    #endregion

    #region Private Member Variables

    private bool _flagged;

    #endregion

    #region Public Member Functions

    public bool GetFlagged()
    {
        return _flagged;
    }

    public void SetFlagged(bool status)
    {
        _flagged = status;
    }

    #endregion
}
