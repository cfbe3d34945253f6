using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers;

/// <summary>
/// Represents Cell containing image and colored background for XPTable.
/// </summary>
public sealed class ColorCellRenderer : DropDownCellRenderer
{
    private bool bColorVisible;
    private bool bRGBVisible;

    /// <summary>
    /// Creates a new ColorCellRenderer.
    /// </summary>
    public ColorCellRenderer()
    {
        this.bColorVisible = true;
        this.bRGBVisible = true;
    }

    /// <summary>
    /// Calculates the Rectangle for color. Assumed to be 16 pix wide by the height of the cell.
    /// </summary>
    /// <param name="rowAlign">The row alignment.</param>
    /// <param name="colAlign">The column alignment.</param>
    /// <returns>The Rectangle the color will be drawn to</returns>
    protected Rectangle GetSwatchBounds(RowAlignment rowAlign, ColumnAlignment colAlign)
    {
        // The swatch is inset 2 px from the cell's left and top edges, is always 16 px wide, and
        // is 6 px shorter than the cell. For example, a cell at (10,20) sized 100x22 gives a
        // swatch at (12,22) sized 16x16.
        Rectangle rect = this.GetBounds();

        rect.X += 2;
        rect.Y += 2;
        rect.Height -= 6;
        rect.Width = 16;

        return rect;
    }

    /// <summary>
    /// Gets whether color visible
    /// </summary>
    public bool GetDrawSwatch()
    {
        return this.bColorVisible;
    }

    /// <summary>
    /// Sets whether color visible
    /// </summary>
    public void SetDrawSwatch(bool value)
    {
        this.bColorVisible = value;
    }

    /// <summary>
    /// Gets whether RGB string visible
    /// </summary>
    public bool GetDrawText()
    {
        return this.bRGBVisible;
    }

    /// <summary>
    /// Sets whether RGB string visible
    /// </summary>
    public void SetDrawText(bool value)
    {
        this.bRGBVisible = value;
    }

    /// <summary>
    /// Takes the color and RGB string visibility from the column before painting.
    /// </summary>
    /// <param name="e">Contains information about the event.</param>
    public override void OnPaintCell(PaintCellEventArgs e)
    {
        // Both flags are set on every paint, so a value from one cell never carries over to the
        // next. Columns that are not ColorColumn show only the text, with no swatch.
        if (e.GetTable().ColumnModel.Columns[e.GetColumn()] is ColorColumn)
        {
            ColorColumn c = (ColorColumn)e.GetTable().ColumnModel.Columns[e.GetColumn()];
            this.SetDrawSwatch(c.ColorVisible);
            this.SetDrawText(c.RGBVisible);
        }
        else
        {
            this.SetDrawSwatch(false);
            this.SetDrawText(true);
        }

        base.OnPaintCell(e);
    }

    /// <summary>
    /// This method is invoked when the Painting
    /// event has fired.
    /// </summary>
    /// <param name="e">Contains information about the event.</param>
    protected override void PaintForeground(PaintCellEventArgs e)
    {
        // The base paints first, so the swatch and text are drawn over its output.
        base.PaintForeground(e);

        // no cell model, so return
        if (e.GetCell() == null)
        {
            return;
        }

        String strRGB;
        Graphics gr;
        Color color = Color.Empty;
        // Data that is not a Color leaves color Empty. That skips the swatch and shows "(No
        // Color)" as the text.
        if (e.GetCell().Data != null)
        {
            if (e.GetCell().Data is Color)
            {
                color = (Color)e.GetCell().Data;
            }
        }

        /// START COLOR RELATED PAINTING CODE

        Rectangle buttonRect = this.GetDropDownButtonBounds();
        Rectangle drawRect = this.GetBounds();
        if (this.HasDropDownButton())
        {
            // Keeps the drawing area off the drop-down button, less one pixel. For example, a 100
            // px cell with a 17 px button leaves 84 px.
            drawRect.Width -= buttonRect.Width - 1;
        }

        // The clip stops the swatch and text from painting over the button.
        e.Graphics.SetClip(drawRect);

        Rectangle colorRectangle;

        // used to indent the cell contents, so they don't hide the cell's content (if they are present)
        int startOffset = 0; // indicates where the string drawing can start
        if (this.GetDrawSwatch() == true)
        {
            colorRectangle = this.GetSwatchBounds(e.GetTable().TableModel.Rows[e.GetRow()].Alignment, e.GetTable().ColumnModel.Columns[e.GetColumn()].Alignment);

            if (color != Color.Empty)
            {
                using (SolidBrush brushBorder = new SolidBrush(color))
                {
                    // Highlighted cells get the swatch at full colour. Other cells are drawn into
                    // a bitmap and greyed by DrawImageDisabled against the renderer's BackColor.
                    if (e.GetIsEnabled())
                    {
                        e.Graphics.FillRectangle(brushBorder, colorRectangle);
                        e.Graphics.DrawRectangle(SystemPens.ControlText, colorRectangle);
                    }
                    else
                    {
                        using (Bitmap b = new Bitmap(colorRectangle.Width, colorRectangle.Height))
                        {
                            using (gr = Graphics.FromImage(b))
                            {
                                gr.FillRectangle(brushBorder, 0, 0, colorRectangle.Width, colorRectangle.Height);
                                // The border is one pixel smaller because DrawRectangle covers
                                // width+1 by height+1 pixels, so a full-size border would fall off
                                // the bitmap.
                                gr.DrawRectangle(SystemPens.ControlText, 0, 0, colorRectangle.Width - 1, colorRectangle.Height - 1);
                            }

                            ControlPaint.DrawImageDisabled(e.Graphics, b, colorRectangle.X, colorRectangle.Y, this.BackColor);
                        }
                    }

                    startOffset = colorRectangle.Width;
                    // Text starts 2 px right of the swatch. For example, drawRect X=10 and width
                    // 84 with a swatch at X=12 gives Right=28, so text X=30 and width 84-20=64.
                    drawRect.X = colorRectangle.Right + 2;
                    drawRect.Width -= colorRectangle.Width + 4;
                }
            }
        }

        /// END COLOR RELATED PAINTING CODE

        /// START RGB STRING RELATED PAINTING CODE

        int strOffset = 0;
        if (this.GetDrawText() == true)
        {
            strRGB = string.Empty; // used for RGB string drawing
            if (color.IsEmpty)
            {
                strRGB = "(No Color)";
            }
            else if (color.IsNamedColor || color.IsSystemColor)
            {
                // Named and system colours show their name instead of numbers.
                strRGB = color.Name;
            }
            else
            {
                // Alpha is prefixed only when the colour is not opaque. For example, "128,255,0,0"
                // against "255,0,0".
                if (color.A != 255)
                {
                    strRGB = strRGB + color.A.ToString() + ",";
                }
                strRGB = strRGB + color.R.ToString() + "," + color.G.ToString() + "," + color.B.ToString();
            }

            if (e.GetIsEnabled())
            {
                e.Graphics.DrawString(strRGB, this.Font, this.GetForeBrush(), drawRect, this.GetFormat());
            }
            else
            {
                e.Graphics.DrawString(strRGB, this.Font, this.GetBrush(), drawRect, this.GetFormat());
            }

            if (e.GetCell().WidthNotSet)
            {
                strOffset = (int)Math.Ceiling(e.Graphics.MeasureString(strRGB, this.Font).Width);
            }
        }

        /// END RGB STRING RELATED PAINTING CODE


        // now needed height?
        if (e.GetCell().WidthNotSet)
        {
            // The value is a sum of widths: the swatch (0 when none was drawn), the measured text,
            // and the button if there is one.
            e.GetCell().ContentWidth = startOffset + strOffset + (this.HasDropDownButton() ? buttonRect.Width : 0);
        }

        // draw right focus rect
        if (e.GetIsFocused() && e.GetIsEnabled() && e.GetTable().FullRowSelect)
        {
            // The focus rectangle uses the whole cell less the button, not the narrowed text area.
            Rectangle rect = this.GetBounds();
            if (this.HasDropDownButton())
            {
                rect.Width -= buttonRect.Width;
            }

            ControlPaint.DrawFocusRectangle(e.Graphics, rect);
        }      
    }
}
