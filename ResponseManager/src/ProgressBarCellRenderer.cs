/*
 * Paints a table cell as a progress bar from an integer value clamped to 0-100, with an optional
 * bold percentage text on top. OnPaintCell takes the text setting from the cell's column, if it is
 * a ProgressBarColumn, before handing on to the base painting. PaintBackground draws the empty
 * track and PaintForeground draws the filled part, the text and the focus rectangle. In a disabled
 * cell the track and bar are drawn into an off-screen bitmap and then blitted in the disabled
 * look.
 */
using System;
using System.Drawing;

using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers;

public sealed class ProgressBarCellRenderer : CellRenderer
{
	/// <summary>
	/// Overwritten on every OnPaintCell, so a value from SetShowText lasts only until the next cell
	/// is painted.
	/// </summary>
	bool showText = true;

	public ProgressBarCellRenderer()
	{
	}

	/// <summary>
	/// Shrinks the cell bounds by one pixel on each side, e.g. a 100x20 cell at (0,0) gives
	/// (1,1,98,18).
	/// </summary>
	public Rectangle GetInnerBounds()
	{
		Rectangle r = GetBounds();
		r.Inflate(-1, -1);
		return r;
	}

	public bool GetShowText()
	{
		return showText;
	}

	public void SetShowText(bool value)
	{
		showText = value;
	}

	public override void OnPaintCell(PaintCellEventArgs e)
	{
		// Any column that is not a ProgressBarColumn turns the text off.
		if(e.GetTable().ColumnModel.Columns[e.GetColumn()] is ProgressBarColumn)
			showText = (e.GetTable().ColumnModel.Columns[e.GetColumn()] as ProgressBarColumn).DrawPercentageText;
		else
			showText = false;

		base.OnPaintCell(e);
	}

	protected override void PaintBackground(PaintCellEventArgs e)
	{
		base.PaintBackground(e);

		if(e.GetCell() == null)
			return;

		Bitmap bmp;
		Rectangle r = GetInnerBounds();

		e.Graphics.FillRectangle(SystemBrushes.Window, GetInnerBounds());

		r = GetInnerBounds();

		if(e.GetIsEnabled())
		{
			// Without visual styles the track is inset one more pixel on each side.
			if(!ThemeManager.VisualStylesEnabled)
				r.Inflate(-1, -1);

			ThemeManager.DrawProgressTrack(e.Graphics, r);
		}
		else
		{
			// The track is drawn at the bitmap origin so DrawImageDisabled can place it at the
			// cell position; the bitmap is disposed even if drawing throws.
			bmp = new Bitmap(r.Width, r.Height);
			try
			{
				using(Graphics g = System.Drawing.Graphics.FromImage(bmp))
					ThemeManager.DrawProgressTrack(g, new Rectangle(0, 0, r.Width, r.Height));

				System.Windows.Forms.ControlPaint.DrawImageDisabled(e.Graphics, bmp, r.X, r.Y, GetBackBrush().Color);
			}
			finally
			{
				bmp.Dispose();
			}
		}
	}

	protected override void PaintForeground(PaintCellEventArgs e)
	{
		base.PaintForeground(e);

		if(e.GetCell() == null)
			return;

		// Null or non-int data counts as 0, and the value is then clamped, so 150 paints as 100
		// and -5 as 0.
		int value = 0;
		if(e.GetCell().Data != null)
		{
			if(e.GetCell().Data is int)
				value = (int)e.GetCell().Data;
		}

		if(value < 0)
			value = 0;
		else if(value > 100)
			value = 100;

		Bitmap bmp;
		Graphics g;

		Rectangle r = GetInnerBounds();
		// The bar sits two pixels inside the inner bounds, or three without visual styles.
		r.Inflate(-2, -2);

		if(!ThemeManager.VisualStylesEnabled)
			r.Inflate(-1, -1);

		// Scales the bar width by the percentage, e.g. value 40 on a 90-pixel-wide area gives 36.
		r.Width = (int)((double)value / 100.0F * (double)r.Width);

		// paint the bar
		if(e.GetIsEnabled())
			ThemeManager.DrawProgressChunks(e.Graphics, r);
		else if(r.Width > 0)
		{
			bmp = new Bitmap(r.Width, r.Height);
			try
			{
				using(g = Graphics.FromImage(bmp))
					ThemeManager.DrawProgressChunks(g, new Rectangle(0, 0, r.Width, r.Height));

				System.Windows.Forms.ControlPaint.DrawImageDisabled(e.Graphics, bmp, r.X, r.Y, GetBackBrush().Color);
			}
			finally
			{
				bmp.Dispose();
			}
		}

		if(GetShowText())
		{
			SetColumnAlignment(ColumnAlignment.Center);
			SetRowAlignment(RowAlignment.Center);

			using(Font font = new Font(Font.FontFamily, Font.SizeInPoints, FontStyle.Bold))
			{
				// The text uses the clamped value, so it never shows more than 100 or less than 0.
				string s = string.Format(StringTable.Get(1770914845), value);

				e.Graphics.DrawString(
					s,
					font,
					e.GetIsEnabled() ? SystemBrushes.ControlText : Brushes.White,
					GetInnerBounds(),
					GetFormat());

				if(!!ThemeManager.VisualStylesEnabled)
				{
					// The text is drawn again in the highlight color, clipped to the inner bounds
					// up to the bar's right edge, so only the part over the filled bar changes
					// color; the previous clip is restored afterwards.
					Region oldClip = e.Graphics.Clip;
					// Paint the "selected" text on top of "unselected" text
					// Setting the clip to highlight makes Text distinquishable.
					Rectangle rect = GetInnerBounds();
					rect.Width = (r.Width + 2);
					e.Graphics.SetClip(rect);
					e.Graphics.DrawString(
						s,
						font,
						e.GetTable().Enabled ? SystemBrushes.HighlightText : Brushes.White,
						GetInnerBounds(),
						GetFormat());
					e.Graphics.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
				}
			}
		}

		// The focus rectangle is drawn only for a focused, enabled cell in a table with full-row
		// select.
		if(e.GetIsFocused() && e.GetIsEnabled() && e.GetTable().FullRowSelect)
			System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, GetInnerBounds());
	}
}
