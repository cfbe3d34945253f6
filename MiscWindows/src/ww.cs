/*
 * Two sealed event-argument types extend CellLocationEventArgs with extra payload: one carries a
 * Binding and an arbitrary tag object, the other a Pane and a Rectangle. Both expose their values
 * only through getter methods.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class BindingTag : CellLocationEventArgs
{
    private Binding binding;

    private object tag;

    public BindingTag(Cell2 cell, int x, int y, Binding binding, object tag)
        : base(cell, x, y)
    {
        this.binding = binding;
        this.tag = tag;
    }

    public Binding GetBinding()
    {
        return binding;
    }

    public object GetTag()
    {
        return tag;
    }
}
internal sealed class PaneBounds : CellLocationEventArgs
{
    private Pane pane;

    private Rectangle bounds;

    /// <summary>
    /// Unlike BindingTag, this constructor takes y before x, then passes them to the base as (x,
    /// y); callers must follow this order.
    /// </summary>
    public PaneBounds(Cell2 cell, Pane pane, int y, int x, Rectangle bounds)
        : base(cell, x, y)
    {
        this.pane = pane;
        this.bounds = bounds;
    }

    public Pane GetPane()
    {
        return pane;
    }

    public Rectangle GetBounds()
    {
        return bounds;
    }
}
