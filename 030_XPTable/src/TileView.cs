using System.Drawing;

/// <summary>
/// Holds per-tile state for a list view: owner, model, bounds and two visual flags.
/// </summary>
internal class TileView : TileBase
{
    private CellEditor host;
    private TileModel  model;
    private Rectangle  bounds;
    private bool       selected;
    private bool       highlighted;

    /// <summary>
    /// The base takes simDebugMode before normDebugMode, the reverse of this constructor's
    /// parameter order.
    /// </summary>
    public TileView(CellItem cellItem, CellEditor host, TileModel model, int normDebugMode, int simDebugMode, Rectangle bounds)
            : base(cellItem, simDebugMode, normDebugMode)
    {
        this.host     = host;
        this.model    = model;
        this.bounds   = bounds;
        // Tiles start unselected; highlighted keeps its default of false because it is never
        // assigned here.
        this.selected = false;
    }

    public CellEditor GetHost()
    {
        return host;
    }

    public TileModel GetModel()
    {
        return model;
    }

    public Rectangle GetBounds()
    {
        return bounds;
    }

    public bool IsSelected()
    {
        return selected;
    }

    public void SetSelected(bool selected)
    {
        this.selected = selected;
    }

    public bool IsHighlighted()
    {
        return highlighted;
    }

    public void SetHighlighted(bool highlighted)
    {
        this.highlighted = highlighted;
    }
}
