using System.Drawing;

/// <summary>
/// Provides data about a cell being edited together with its owner and edit area.
/// </summary>
internal sealed class CellEditInfo : CellEventArgs2
{
    private GridColumn owner;

    private Rectangle bounds;

    /// <summary>
    /// The base constructor receives column before row, the reverse of this constructor's parameter
    /// order.
    /// </summary>
    public CellEditInfo(GridCell cell, GridColumn owner, int row, int column, Rectangle bounds)
        : base(cell, column, row)
    {
        this.owner = owner;
        this.bounds = bounds;
    }

    public GridColumn GetOwner()
    {
        return owner;
    }

    public Rectangle GetBounds()
    {
        return bounds;
    }
}
