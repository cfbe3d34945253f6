using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Paints a border with rounded right-hand corners.
/// </summary>
sealed class RoundedBorderPainter : CellPainter
{
    /// <summary>
    /// Draws the border.
    /// </summary>
    /// <param name="gfx">The GDI+ drawing surface.</param>
    /// <param name="radius">The radius of the rounded corners.</param>
    /// <param name="penColor">The color of the border.</param>
    protected override void PaintBorder(Graphics gfx, int radius, Color penColor)
    {
        // Shifts down one pixel and trims width by one and height by three so the one-pixel pen
        // stays inside the cell.
        Rectangle bounds = __n32faa9eaeb11f233d00d77ad();
        bounds.Y += 1;
        bounds.Width -= 1;
        bounds.Height -= 3;
        using (GraphicsPath path = CreateBorderPath(bounds, radius))
        {
            using (Pen pen = new Pen(penColor))
            {
                gfx.DrawPath(pen, path);
            }
        }
    }

    /// <summary>
    /// Gets a GraphicsPath to use for the border.
    /// </summary>
    /// <param name="bounds">The rectangle that needs to be returned as a path.</param>
    /// <param name="radius">The radius of the rounded corners.</param>
    /// <returns>A GraphicsPath of the border.</returns>
    protected override GraphicsPath CreateBorderPath(Rectangle bounds, int radius)
    {
        int x = bounds.X, y = bounds.Y, width = bounds.Width, height = bounds.Height;
        GraphicsPath path;
        // The radius is doubled because the arc size is a diameter; radius 4 gives 8 by 8 arcs.
        radius <<= 1;
        path = new GraphicsPath();
        if (radius > 0)
        {
            // The diameter is clamped to height and width so the arcs fit; a 20 by 6 rectangle
            // with radius 5 gets 6 by 6 arcs.
            if (radius > height) radius = height;
            if (radius > width) radius = width;
            path.AddLine(x, y, x + width - radius, y);
            path.AddArc(x + width - radius, y, radius, radius, 270f, 90f);
            path.AddArc(x + width - radius, y + height - radius, radius, radius, 0f, 90f);
            // The path stays open on the left, so no left edge is drawn, unlike the plain
            // rectangle used when radius is zero or less.
            path.AddLine(x + width - radius, y + height, x, y + height);
        }
        else
        {
            path.AddRectangle(bounds);
        }
        return path;
    }
}
