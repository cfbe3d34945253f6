using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers;

public class TextCellRenderer : CellRenderer
{
    /// <summary>
    /// Stores the cell font in Font as a side effect; GetTextSize and OnDrawContent rely on it
    /// being set here first.
    /// </summary>
    public override int GetCellHeight(Graphics g, Cell cell)
    {
        base.GetCellHeight(g, cell);

        if (cell == null) return 0;

        Font = cell.Font;

        // The height is measured with the text wrapped at the content width.
        return (int)Math.Ceiling(g.MeasureString(cell.Text, Font, GetContentBounds().Width, GetFormat()).Height);
    }

    private int GetTextSize(Graphics g, Cell cell)
    {
        if (cell == null) return 0;

        return (int)Math.Ceiling(g.MeasureString(cell.Text, Font).Width);
    }

    protected override void PaintForeground(PaintCellEventArgs renderArgs)
    {
        base.PaintForeground(renderArgs);

        //Check if Context was set
        if (renderArgs.GetCell() == null) return;

        var content = renderArgs.GetCell();

        #region PreCalculate Widths

        if (content.WidthNotSet)
        {
            // The unwrapped single-line width is stored so the column can be stretched to fit.
            var width = GetTextSize(renderArgs.Graphics, content);

            content.ContentWidth = width;
        }

        #endregion

        #region Display Text

        var text = content.Text;

        if (!String.IsNullOrEmpty(text))
        {
            if (renderArgs.GetIsEnabled())
                DrawText(renderArgs.Graphics, text, Font, GetForeBrush(), GetContentBounds(), content.IsTextTrimmed);
            else
                DrawText(renderArgs.Graphics, text, Font, GetBrush(), GetContentBounds(), content.IsTextTrimmed);

            // IsTextTrimmed lasts for one paint: a flagged pass draws with it and clears it, and
            // otherwise it is set again when auto-fit finds the text clipped.
            if (content.IsTextTrimmed)
                content.IsTextTrimmed = false;
            else if (renderArgs.GetTable().AutoFitColumns)
                content.IsTextTrimmed = TextOverflows(renderArgs.Graphics, content.Text);
        }
        #endregion

        if (renderArgs.GetIsFocused() && renderArgs.GetIsEnabled() && renderArgs.GetTable().ShowSelectionRectangle)
            ControlPaint.DrawFocusRectangle(renderArgs.Graphics, GetContentBounds());
    }
}
