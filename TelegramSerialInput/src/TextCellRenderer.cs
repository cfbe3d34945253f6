/*
 * Draws a cell's text in the selected or normal color, narrowing it for a cell button if there is
 * one. It reports the needed width when the item requests auto-sizing and outlines the focused,
 * selected cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TextCellRenderer : CellPainterBase
{
    protected override void PaintCell(CellPaintArgs args)
    {
        base.PaintCell(args);

        if (args.GetItem() == null)
            return;

        Rectangle buttonBounds = GetButtonBounds();
        Rectangle textBounds = GetContentBounds();

        if (HasButton())
        {
            // The text area loses the button width minus one pixel, so a 16-pixel button costs the
            // text 15 pixels, while the focus rectangle below loses the full 16.
            textBounds.Width -= buttonBounds.Width - 1;
        }

        if (!string.IsNullOrEmpty(args.GetItem().Text))
        {
            if (args.IsSelected())
            {
                DrawText(args.Graphics, args.GetItem().Text, TextFont, GetSelectedTextColor(), textBounds, args.GetItem().WordWrap);
            }
            else
            {
                DrawText(args.Graphics, args.GetItem().Text, TextFont, GetTextColor(), textBounds, args.GetItem().WordWrap);
            }

            if (args.GetItem().IsAutoSizeRequested())
            {
                SizeF textSize = args.Graphics.MeasureString(args.GetItem().Text, TextFont);
                // Required width is the measured text rounded up plus any button; for example,
                // 40.2 pixels of text and a 16-pixel button give 57.
                args.GetItem().SetRequiredWidth((int)Math.Ceiling(textSize.Width) + (HasButton() ? buttonBounds.Width : 0));
            }
        }
        else if (args.GetItem().IsAutoSizeRequested())
        {
            // Empty text still reports the button's width, or 0 when there is no button.
            args.GetItem().SetRequiredWidth(HasButton() ? buttonBounds.Width : 0);
        }

        if (args.HasFocus() && args.IsSelected() && args.GetGrid().ShowFocusRectangle)
        {
            Rectangle focusBounds = GetContentBounds();

            if (HasButton())
            {
                focusBounds.Width -= buttonBounds.Width;
            }

            ControlPaint.DrawFocusRectangle(args.Graphics, focusBounds);
        }
    }
}
