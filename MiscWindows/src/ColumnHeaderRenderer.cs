/*
 * Paints a table column header. PaintContent draws the themed header background. PaintOverlay then
 * draws an optional combo-box button, an image, a sort arrow and the text. Each of these takes its
 * width out of one shared text rectangle, in that order. If e.alc() returns null, the background
 * is drawn in the Normal state and the overlay draws nothing. When the column's
 * bvXZ4OZhPMDegkjeXPr01JOX flag is set, the widths actually drawn are added up and stored in efx.
 * GetCellAt separates points inside the sort-icon bounds from the rest of the header.
 */
using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using XPTable.Models;

internal sealed class ColumnHeaderRenderer : CellRendererBase2
{
	protected override void PaintContent(CellPaintArgs e)
	{
		base.PaintContent(e);
		if (e.alc() == null)
		{
			ThemeRenderer.cyg(e.Graphics, e.alk(), DrawState.Normal);
		}
		else
		{
			// The column's efy state is converted to DrawState by its numeric value.
			ThemeRenderer.cyg(e.Graphics, e.alk(), (DrawState)e.alc().efy);
		}
	}

	protected override void PaintOverlay(CellPaintArgs e)
	{
		base.PaintOverlay(e);
		if (e.alc() == null)
		{
			return;
		}
		Rectangle textRect = __n9dbf6eb2ddfa641b4f724f2d();
		int imageWidth = 0;
		int arrowWidth = 0;
		int textWidth = 0;
		if (e.alc().egc)
		{
			Rectangle buttonRect = GetSortIconBounds();
			// The button is drawn but not shifted, so it overlaps the right end of the text area,
			// which only loses its width.
			textRect.Width -= buttonRect.Width;
			ThemeRenderer.cyh(e.Graphics, buttonRect, ComboBoxState.Normal);
		}
		if (e.alc().Image != null)
		{
			Rectangle imageRect = GetImageBounds();
			textRect.Width -= imageRect.Width;
			textRect.X += imageRect.Width;
			if (e.alc().ImageOnRight)
			{
				// For example, with a full area of X=0 and Width=100 and a 16-pixel image, the
				// text area is X=16, W=84. With ImageOnRight the image moves to X=84 and the text
				// goes back to X=0, keeping W=84.
				imageRect.X = __n9dbf6eb2ddfa641b4f724f2d().Right - imageRect.Width;
				textRect.X = __n9dbf6eb2ddfa641b4f724f2d().X;
			}
			// When cys() is false and the column is Pressed, the image is nudged one pixel right
			// and down. The text gets the same nudge below.
			if (!ThemeRenderer.cys() && e.alc().efy == ColumnState.Pressed)
			{
				imageRect.X++;
				imageRect.Y++;
			}
			DrawImageCell(e.Graphics, e.alc().Image, imageRect, e.alc().egi);
			imageWidth = imageRect.Width;
		}
		if (!ThemeRenderer.cys() && e.alc().efy == ColumnState.Pressed)
		{
			textRect.X++;
			textRect.Y++;
		}
		if (e.alc().llAUO121XPSzhMtLe() != System.Windows.Forms.SortOrder.None)
		{
			Rectangle arrowRect = GetArrowBounds();
			// Right-aligned headers put the arrow at the text's left edge and move the text past
			// it. Otherwise the arrow takes the right end.
			if (__n07f9099becb1588666c1cbe3() == ColumnAlignment.Right)
			{
				arrowRect.X = textRect.Left;
				textRect.Width -= arrowRect.Width;
				textRect.X += arrowRect.Width;
			}
			else
			{
				arrowRect.X = textRect.Right - arrowRect.Width;
				textRect.Width -= arrowRect.Width;
			}
			DrawSortIcon(e.Graphics, arrowRect, e.alc().llAUO121XPSzhMtLe(), e.alc().egi);
			arrowWidth = arrowRect.Width;
		}
		if (e.alc().Text != null && e.alc().Text.Length > 0 && textRect.Width > 0)
		{
			if (e.alc().egi)
			{
				e.Graphics.DrawString(e.alc().Text, edg, amb(), textRect, amc());
			}
			else
			{
				// Disabled columns (egi false) draw their text in the system gray-text color. The
				// brush is disposed even if DrawString throws.
				SolidBrush brush = new SolidBrush(SystemPens.GrayText.Color);
				try
				{
					e.Graphics.DrawString(e.alc().Text, edg, brush, textRect, amc());
				}
				finally
				{
					brush.Dispose();
				}
			}
			if (e.alc().bvXZ4OZhPMDegkjeXPr01JOX())
			{
				// The text is measured only when efx will be updated. It is rounded up so the
				// stored width is never too small.
				textWidth = (int)Math.Ceiling(e.Graphics.MeasureString(e.alc().Text, edg).Width);
			}
			if (e.ale().efo)
			{
				e.alc().vxLWKa7ofVci(alz(e.Graphics, e.alc().Text));
			}
		}
		// Parts that were skipped count as zero. Text that was not drawn (null, empty or no room)
		// adds nothing to efx.
		if (e.alc().bvXZ4OZhPMDegkjeXPr01JOX())
		{
			e.alc().efx = imageWidth + arrowWidth + textWidth;
		}
	}

	public override DrawResult GetCellAt(int x, int y)
	{
		if (GetSortIconBounds().Contains(x, y))
		{
			return DrawResult.DropDownButton;
		}
		return DrawResult.Header;
	}
}
