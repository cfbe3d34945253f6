/*
 * Paints a table cell whose Data is a string array as a rounded box. Entry 0 (Priority) goes in a
 * left column CircleWidth wide, entry 1 (Small) in a strip NeoTopWidth high to its right, and
 * entry 2 (Title) wraps below that strip. GetCellHeight and PaintForeground copy the three strings
 * into shared fields, and the helpers read those fields, so they reflect only the cell handled
 * last. Painting never sets Font; it keeps the value GetCellHeight last took from a cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;
using XPTable.Renderers;

internal sealed class TwoLineCellRenderer : TextCellRenderer
{
    #region Public Constructors

    public TwoLineCellRenderer(Font titleFont, Font smallFont)
    {
        this.NeoTitleFont = titleFont;
        this.NeoSmallFont = smallFont;
    }

    #endregion

    #region Private Member Variables

    private Font NeoTitleFont;
    private Font NeoSmallFont;
    /// <summary>
    /// Height of the Small strip and the downward shift of the Title area; GetCellHeight adds it to
    /// the measured Title height.
    /// </summary>
    private int NeoTopWidth = 20;
    /// <summary>
    /// Width of the Priority column; the header and Title areas start CircleWidth plus 10 pixels to
    /// its right, and GetTextSize adds it to the text width.
    /// </summary>
    private int CircleWidth = 40;

    #endregion

    #region Private Fields

    /// <summary>
    /// Overwritten from cell data before every measure or paint, so the values belong to whichever
    /// cell was handled last.
    /// </summary>
    private String Small;
    private String Title;
    private String Priority;

    #endregion

    #region Private Member Functions

    /// <summary>
    /// Returns the wider of Title and Small, both measured in Font rather than the two custom
    /// fonts, plus CircleWidth and 10. Example: Title 83.2 and Small 60 wide give 84 + 40 + 10 =
    /// 134.
    /// </summary>
    private int GetTextSize(Graphics g)
    {
        SizeF text = g.MeasureString(Title, Font);
        SizeF small = g.MeasureString(Small, Font);

        if (text.Width > small.Width)
            return (int)Math.Ceiling(text.Width) + CircleWidth + 10; //Add extra Endspace
        else
            return (int)Math.Ceiling(small.Width) + CircleWidth + 10;
    }

    #endregion

    #region Override Methods

    public override int GetCellHeight(Graphics g, Cell cell)
    {
        // The base call sets Font from the cell and measures cell.Text; its result is discarded.
        base.GetCellHeight(g, cell);

        if (cell != null)
        {
            // Retrieve the shared data from the cell
            String[] data = (String[])cell.Data;

            Priority = data[0];
            Small = data[1];
            Title = data[2];

            Font = cell.Font;

            // Title is wrapped to the second-line width, so a longer title adds lines. Example: a
            // Title measuring 31.4 high gives 32 + 20 + 15 = 67.
            return (int)Math.Ceiling(g.MeasureString(Title, Font, GetSecondLineBounds().Width, GetFormat()).Height) + NeoTopWidth + 15; //Add extra Endspace
        }

        return 0;
    }

    #endregion

    #region Private Member Functions

    /// <summary>
    /// Content bounds shrunk by 5 pixels on every side; only the focus rectangle uses it.
    /// </summary>
    protected Rectangle GetCellBounds()
    {
        Rectangle renderRect = GetBounds();

        // Calculate the bounds for the Text
        renderRect = new Rectangle(renderRect.Location, renderRect.Size);

        renderRect.Width -= Renderer.ActiveCount;
        renderRect.Height -= Renderer.ActiveCount;

        //Calc X
        renderRect.X += GetPadding().GetLeft() + 1;

        //Calc Y
        renderRect.Y += GetPadding().GetTop();

        //Calc Width
        renderRect.Width -= (GetPadding().GetRight() + GetPadding().GetLeft() + 1);

        //Calc Height
        renderRect.Height -= (GetPadding().GetTop() + GetPadding().GetBottom());

        renderRect.X += 5;
        renderRect.Y += 5;

        renderRect.Width -= 10;
        renderRect.Height -= 10;

        return renderRect;
    }

    /// <summary>
    /// Like GetCellBounds, then moved CircleWidth + 10 right and NeoTopWidth down. Example: bounds
    /// at 0,0, width 200, zero padding and ActiveCount 0 give X = 56, Y = 25, width 139.
    /// </summary>
    protected Rectangle GetSecondLineBounds()
    {
        Rectangle renderRect = GetBounds();

        // Calculate the bounds for the Text
        renderRect = new Rectangle(renderRect.Location, renderRect.Size);

        renderRect.Width -= Renderer.ActiveCount;
        renderRect.Height -= Renderer.ActiveCount;

        //Calc X
        renderRect.X += GetPadding().GetLeft() + 1;

        //Calc Y
        renderRect.Y += GetPadding().GetTop();

        //Calc Width
        renderRect.Width -= (GetPadding().GetRight() + GetPadding().GetLeft() + 1);

        //Calc Height
        renderRect.Height -= (GetPadding().GetTop() + GetPadding().GetBottom());

        renderRect.X += 5;
        renderRect.Y += 5;

        renderRect.Width -= 10;
        renderRect.Height -= 10;

        renderRect.Width -= (10 + CircleWidth);
        renderRect.X += (10 + CircleWidth);
        renderRect.Y += NeoTopWidth;
        renderRect.Height -= NeoTopWidth;

        return renderRect;
    }

    /// <summary>
    /// Same horizontal span as GetSecondLineBounds, but the height is fixed to NeoTopWidth instead
    /// of following the cell height, and the bottom padding is not applied.
    /// </summary>
    protected Rectangle GetHeaderBounds()
    {
        Rectangle renderRect = GetBounds();

        // Calculate the bounds for the Text
        renderRect = new Rectangle(renderRect.Location, renderRect.Size);

        renderRect.Width -= Renderer.ActiveCount;

        //Calc X
        renderRect.X += GetPadding().GetLeft() + 1;

        //Calc Y
        renderRect.Y += GetPadding().GetTop();

        //Calc Width
        renderRect.Width -= (GetPadding().GetRight() + GetPadding().GetLeft() + 1);

        renderRect.X += 5;
        renderRect.Y += 5;

        renderRect.Width -= 10;

        renderRect.Width -= (10 + CircleWidth);
        renderRect.X += (10 + CircleWidth);

        renderRect.Height = NeoTopWidth;

        return renderRect;
    }

    /// <summary>
    /// Fixed at CircleWidth wide over the full inner height; unlike the other areas, its width is
    /// not reduced by ActiveCount or the right padding.
    /// </summary>
    protected Rectangle GetIconBounds()
    {
        Rectangle renderRect = GetBounds();

        // Calculate the bounds for the Text
        renderRect = new Rectangle(renderRect.Location, renderRect.Size);

        renderRect.Height -= Renderer.ActiveCount;

        //Calc X
        renderRect.X += GetPadding().GetLeft() + 1;

        //Calc Y
        renderRect.Y += GetPadding().GetTop();

        //Calc Height
        renderRect.Height -= (GetPadding().GetTop() + GetPadding().GetBottom());

        renderRect.X += 5;
        renderRect.Y += 5;
        renderRect.Height -= 10;

        renderRect.Width = CircleWidth;

        return renderRect;
    }

    protected GraphicsPath CreateRoundedPath(Rectangle rect, int radius)
    {
        return CreateRoundedRectanglePath(rect, radius);
    }

    protected GraphicsPath CreateFilledRoundedPath(Rectangle rect, int radius)
    {
        return CreateRoundedRectanglePath(rect, radius);
    }

    /// <summary>
    /// radius is doubled into the arc diameter, then clamped to height and width so corners fit a
    /// small rectangle; 0 or less yields a plain rectangle. Example: radius 5 on a rectangle 8 high
    /// gives diameter 8.
    /// </summary>
    protected GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int radius)
    {
        int x = rect.X,
            y = rect.Y,
            width = rect.Width,
            height = rect.Height;

        radius <<= 1;
        GraphicsPath path = new GraphicsPath();

        if (radius > 0)
        {
            if (radius > height)
                radius = height;

            if (radius > width)
                radius = width;

            path.AddArc(x, y, radius, radius, 180, 90); // topleft
            path.AddArc(x + width - radius, y, radius, radius, 270, 90); // topright
            path.AddArc(x + width - radius, y + height - radius, radius, radius, 0, 90); // bottomright
            path.AddArc(x, y + height - radius, radius, radius, 90, 90); // bottomleft
            path.CloseFigure();
        }
        else
            path.AddRectangle(rect);

        return path;
    }

    /// <summary>
    /// Inset one pixel further than DrawInside on the right and bottom, because a pen stroke covers
    /// the pixel on the path's far edge while a fill stops before it.
    /// </summary>
    private void DrawRect(Graphics g, int radius, Color color)
    {
        Rectangle renderRect = GetContentBounds();
        renderRect.X += 1;
        renderRect.Y += 1;
        renderRect.Width -= 3;
        renderRect.Height -= 3;

        using (GraphicsPath path = CreateRoundedPath(renderRect, radius))
        {
            using (Pen p = new Pen(color))
            {
                g.DrawPath(p, path);
            }
        }
    }

    /// <summary>
    /// Fills the rounded content area; PaintForeground calls it before DrawRect so the outline
    /// lands on top.
    /// </summary>
    private void DrawInside(Graphics g, int radius, Color color)
    {
        Rectangle renderRect = GetContentBounds();
        renderRect.X += 1;
        renderRect.Y += 1;
        renderRect.Width -= 2;
        renderRect.Height -= 2;

        GraphicsPath path = CreateFilledRoundedPath(renderRect, radius);

        using (SolidBrush brush = new SolidBrush(color))
        {
            g.FillPath(brush, path);
        }
    }

    #endregion

    #region Draw Methods

    /// <summary>
    /// Title wraps inside the second-line bounds in the cell font; the cell's IsTextTrimmed flag is
    /// passed on as dontDraw.
    /// </summary>
    private void DrawTitle(Graphics g, Boolean selected, Boolean dontDraw)
    {
        if (selected)
            DrawText(g, Title, Font, GetForeBrush(), GetSecondLineBounds(), dontDraw);
        else
            DrawText(g, Title, Font, GetForeBrush(), GetSecondLineBounds(), dontDraw);
    }

    /// <summary>
    /// Drawn with NeoTitleFont inside the left icon column.
    /// </summary>
    private void DrawPriority(Graphics g, Boolean selected)
    {
        if (selected)
            DrawText(g, Priority, NeoTitleFont, GetForeBrush(), GetIconBounds(), false);
        else
            DrawText(g, Priority, NeoTitleFont, GetForeBrush(), GetIconBounds(), false);
    }

    /// <summary>
    /// Drawn with NeoSmallFont in the strip above the Title.
    /// </summary>
    private void DrawSmall(Graphics g, Boolean selected)
    {
        if (selected)
            DrawText(g, Small, NeoSmallFont, GetForeBrush(), GetHeaderBounds(), false);
        else
            DrawText(g, Small, NeoSmallFont, GetForeBrush(), GetHeaderBounds(), false);
    }

    #endregion

    #region Renderer settings

    /// <summary>
    /// Bounds minus ActiveCount and the padding, with one extra pixel taken from the left;
    /// DrawInside, DrawRect and the base GetCellHeight build on it.
    /// </summary>
    public override Rectangle GetContentBounds()
    {
        Rectangle renderRect = GetBounds();

        // Calculate the bounds for the Text
        renderRect = new Rectangle(renderRect.Location, renderRect.Size);

        renderRect.Width -= Renderer.ActiveCount;
        renderRect.Height -= Renderer.ActiveCount;

        //Calc X
        renderRect.X += GetPadding().GetLeft() + 1;

        //Calc Y
        renderRect.Y += GetPadding().GetTop();

        //Calc Width
        renderRect.Width -= (GetPadding().GetRight() + GetPadding().GetLeft() + 1);

        //Calc Height
        renderRect.Height -= (GetPadding().GetTop() + GetPadding().GetBottom());

        return renderRect;
    }

    /// <summary>
    /// Does not call the base PaintForeground, and unlike TextCellRenderer it never clears or
    /// recomputes IsTextTrimmed.
    /// </summary>
    protected override void PaintForeground(PaintCellEventArgs args)
    {
        if (args.GetCell() == null) return;

        //Just a variable to reduce the code size
        var tmp = args.GetCell();

        #region Get metadata

        // Retrieve the shared data from the cell
        String[] data = (String[])tmp.Data;

        Priority = data[0];
        Small = data[1];
        Title = data[2];

        // ContentWidth is only filled while WidthNotSet holds; GetTextSize uses Font as left by
        // the last GetCellHeight.
        if (tmp.WidthNotSet)
        {
            //Here we store the text size for the stretch function
            var width = GetTextSize(args.Graphics);

            tmp.ContentWidth = width;
        }
        #endregion

        #region Draw One Element

        DrawInside(args.Graphics, 5, tmp.BackColor);
        DrawRect(args.Graphics, 5, Color.Black);

        // Each part is skipped when its string is null or empty, leaving its area blank.
        if (!String.IsNullOrEmpty(Priority))
            DrawPriority(args.Graphics, args.GetIsSelected());

        if (!String.IsNullOrEmpty(Small))
            DrawSmall(args.Graphics, args.GetIsSelected());

        if (!String.IsNullOrEmpty(Title))
            DrawTitle(args.Graphics, args.GetIsSelected(), tmp.IsTextTrimmed);

        #endregion

        #region Handle selection

        // Drawn only when the cell is focused and selected and the table shows selection
        // rectangles.
        if (args.GetIsFocused() && args.GetIsSelected() && args.GetTable().ShowSelectionRectangle)
            ControlPaint.DrawFocusRectangle(args.Graphics, GetCellBounds());

        #endregion
    }

    #endregion
}
