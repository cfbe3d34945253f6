using System;
using System.Drawing;

using BosMon;
using XPTable.Models;
using BosMon.Log;
using BosMon.Exceptions;

/// <summary>
/// Paints a cell's value as a progress bar, drawing a greyed copy when the cell is disabled and
/// optionally overlaying the percentage text.
/// </summary>
sealed class ProgressBarRenderer : ProgressBarCellRenderer
{
	bool showText = true;

	public ProgressBarRenderer()
	{
	}

	public Rectangle GetInnerBounds()
	{
		Rectangle r = GetClientBounds();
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

	public override void LoadState(PaintCellEventArgs e)
	{
		// Text is drawn only when the column is a ProgressBarColumn that asks for it; any other
		// column type turns the text off.
		if(e.GetTable().ColumnModel.Columns[e.GetColumn()] is ProgressBarColumn)
			showText = (e.GetTable().ColumnModel.Columns[e.GetColumn()] as ProgressBarColumn).DrawPercentageText;
		else
			showText = false;

		base.LoadState(e);
	}

	protected override void PaintBackground(PaintCellEventArgs e)
	{
		base.PaintBackground(e);

		if(e.GetCell() == null)
			return;

		Bitmap bmp;
		Rectangle r = GetInnerBounds();

		// Clears the inner area first so nothing from an earlier paint shows through around the
		// track.
		e.Graphics.FillRectangle(SystemBrushes.Window, GetInnerBounds());

		r = GetInnerBounds();

		if(e.GetEnabled())
		{
			if(ThemeHelper.IsClassicStyle())
				r.Inflate(-1, -1);

			ThemeHelper.DrawProgressTrack(e.Graphics, r);
		}
		else
		{
			// A disabled cell draws the track into an offscreen bitmap, then paints that bitmap
			// greyed by ControlPaint.
			bmp = new Bitmap(r.Width, r.Height);
			try
			{
				using(Graphics g = System.Drawing.Graphics.FromImage(bmp))
					ThemeHelper.DrawProgressTrack(g, new Rectangle(0, 0, r.Width, r.Height));

				System.Windows.Forms.ControlPaint.DrawImageDisabled(e.Graphics, bmp, r.X, r.Y, GetBackBrush().Color);
			}
			finally
			{
				bmp.Dispose();
			}
		}
	}

	protected override void PaintProgressText(PaintCellEventArgs e)
	{
		base.PaintProgressText(e);

		if(e.GetCell() == null)
			return;

		int value = 0;
		if(e.GetCell().Data != null)
		{
			if(e.GetCell().Data is int)
				value = (int)e.GetCell().Data;
		}

		// Values outside 0..100 are clamped, so a bad value never draws a bar wider than the track
		// or a negative width; non-int data counts as 0.
		if(value < 0)
			value = 0;
		else if(value > 100)
			value = 100;

		Bitmap bmp;
		Graphics g;

		Rectangle r = GetInnerBounds();
		r.Inflate(-2, -2);

		if(ThemeHelper.IsClassicStyle())
			r.Inflate(-1, -1);

		// The bar width scales with the percentage, for example 50 on an inner width of 96 gives
		// 48 pixels.
		r.Width = (int)((double)value / 100.0F * (double)r.Width);

		// paint the bar
		if(e.GetEnabled())
			ThemeHelper.DrawProgressChunks(e.Graphics, r);
		else
		{
			bmp = new Bitmap(r.Width, r.Height);
			try
			{
				using(g = Graphics.FromImage(bmp))
					ThemeHelper.DrawProgressChunks(g, new Rectangle(0, 0, r.Width, r.Height));

				System.Windows.Forms.ControlPaint.DrawImageDisabled(e.Graphics, bmp, r.X, r.Y, GetBackBrush().Color);
			}
			finally
			{
				bmp.Dispose();
			}
		}

		if(GetShowText())
		{
			SetAlignment(ColumnAlignment.Center);
			SetLineAlignment(RowAlignment.Center);

			using(Font font = new Font(FontObject.FontFamily, FontObject.SizeInPoints, FontStyle.Bold))
			{
				string s = string.Format(StringTable.Get(1770914845), value);

				e.Graphics.DrawString(
					s,
					font,
					e.GetEnabled() ? SystemBrushes.ControlText : Brushes.White,
					GetInnerBounds(),
					GetStringFormat());

				if(!ThemeHelper.IsClassicStyle())
				{
					// The current clip is saved so it can be restored once the text over the bar
					// has been drawn.
					Region oldClip = e.Graphics.Clip;
					// Paint the "selected" text on top of "unselected" text
					// Setting the clip to highlight makes Text distinquishable.
					Rectangle rect = GetInnerBounds();
					// The clip covers only the filled part plus the 2-pixel inset, so the
					// highlight-coloured text shows on the bar and the normal text shows
					// elsewhere.
					rect.Width = (r.Width + 2);
					e.Graphics.SetClip(rect);
					e.Graphics.DrawString(
						s,
						font,
						e.GetTable().Enabled ? SystemBrushes.HighlightText : Brushes.White,
						GetInnerBounds(),
						GetStringFormat());
					e.Graphics.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
				}
			}
		}

		if(e.GetFocused() && e.GetEnabled() && e.GetTable().FullRowSelect)
			System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, GetInnerBounds());
	}
}
