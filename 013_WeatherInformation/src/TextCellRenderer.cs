using System;
using System.Drawing;
using System.Windows.Forms;

internal class TextCellRenderer : OwnerDrawButtonBase
{
    /// <summary>
    /// Stores the cell font in m_Font as a side effect; GetTextSize and OnDrawContent rely on it
    /// being set here first.
    /// </summary>
    public override int GetPreferredHeight(Graphics g, CellModel cell)
    {
        base.GetPreferredHeight(g, cell);

        if (cell == null) return 0;

        m_Font = cell.Font;

        // The height is measured with the text wrapped at the content width.
        return (int)Math.Ceiling(g.MeasureString(cell.Text, m_Font, GetContentBounds().Width, GetStringFormat()).Height);
    }

    private int GetTextSize(Graphics g, CellModel cell)
    {
        if (cell == null) return 0;

        return (int)Math.Ceiling(g.MeasureString(cell.Text, m_Font).Width);
    }

    protected override void OnDrawContent(CellPaintEventArgs renderArgs)
    {
        base.OnDrawContent(renderArgs);

        //Check if Context was set
        if (renderArgs.GetCellModel() == null) return;

        var content = renderArgs.GetCellModel();

        #region PreCalculate Widths

        if (content.HasToCalculateSizes())
        {
            // The unwrapped single-line width is stored so the column can be stretched to fit.
            var width = GetTextSize(renderArgs.Graphics, content);

            content.SetTextSize(width);
        }

        #endregion

        #region Display Text

        var text = content.Text;

        if (!String.IsNullOrEmpty(text))
        {
            if (renderArgs.GetIsHighlighted())
                DrawText(renderArgs.Graphics, text, m_Font, GetTextBrushOfSelected(), GetContentBounds(), content.DontDraw);
            else
                DrawText(renderArgs.Graphics, text, m_Font, GetTextBrush(), GetContentBounds(), content.DontDraw);

            // DontDraw lasts for one paint: a flagged pass draws with it and clears it, and
            // otherwise it is set again when auto-fit finds the text clipped.
            if (content.DontDraw)
                content.SetDontDraw(false);
            else if (renderArgs.GetCellStyle().AutoFitColumnWidth)
                content.SetDontDraw(IsTextClipped(renderArgs.Graphics, content.Text));
        }
        #endregion

        if (renderArgs.GetIsFocused() && renderArgs.GetIsHighlighted() && renderArgs.GetCellStyle().ShowCellFocus)
            ControlPaint.DrawFocusRectangle(renderArgs.Graphics, GetContentBounds());
    }
}
