namespace XPTable.Events;

/// <summary>
/// Copies the cell, table, position and bounds from an existing mouse event and adds a handled flag
/// that starts as false.
/// </summary>
public sealed class CellClickEventArgs : CellMouseEventArgs
{
    #region Public Constructors

    public CellClickEventArgs(CellMouseEventArgs item) : base(item.Cell, item.Table, item.CellPos, item.CellRect,
        item)
    {
        SetHandled(false);
    }

    #endregion

    #region Private Member Variables

    private bool _handled;

    #endregion

    #region Public Member Functions

    public bool GetHandled()
    {
        return _handled;
    }

    public void SetHandled(bool status)
    {
        _handled = status;
    }

    #endregion
}
