/*
 * Paints a cell's text after the base painting. It uses the selected or normal text color over the
 * cell's background, inside text bounds narrowed by the indent. For auto-width cells it records
 * the measured text width plus any indent as the preferred width. It draws a focus rectangle only
 * when the cell is focused and selected and the table shows focus rectangles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TextCellRenderer : CellRenderer
  {
  protected override void PaintText(CellPaintEventArgs e)
  {
    base.PaintText(e);
    if (e.GetItem() == null)
      return;
    Rectangle bounds = this.GetIndentRectangle();
    Rectangle rectangle = this.GetTextBounds();
    if (this.HasIndent())
      rectangle.Width -= bounds.Width - 1;
    if (!string.IsNullOrEmpty(e.GetItem().Text))
    {
      if (e.IsSelected())
        this.DrawText(e.Graphics, e.GetItem().Text, this.TextFont, this.GetSelectedTextColor(), (RectangleF) rectangle, e.GetItem().BackColor);
      else
        this.DrawText(e.Graphics, e.GetItem().Text, this.TextFont, this.GetTextColor(), (RectangleF) rectangle, e.GetItem().BackColor);
      if (e.GetItem().IsAutoWidth())
      {
        SizeF textSize = e.Graphics.MeasureString(e.GetItem().Text, this.TextFont);
        // Example: text measuring 40.2 pixels with a 16-pixel indent gives a preferred width of 41
        // + 16 = 57. Empty text still reserves the indent width.
        e.GetItem().SetPreferredWidth((int) Math.Ceiling((double) textSize.Width) + (this.HasIndent() ? bounds.Width : 0));
      }
    }
    else if (e.GetItem().IsAutoWidth())
      e.GetItem().SetPreferredWidth(this.HasIndent() ? bounds.Width : 0);
    if (!e.IsFocused() || !e.IsSelected() || !e.GetOwner().ShowFocusRectangle)
      return;
    // Bounds are fetched fresh here, so the earlier narrowing of the text rectangle does not carry
    // over to the focus rectangle.
    Rectangle inflatedRectangle1 = this.GetTextBounds();
    if (this.HasIndent())
      inflatedRectangle1.Width -= bounds.Width;
    ControlPaint.DrawFocusRectangle(e.Graphics, inflatedRectangle1);
  }
}
