/*
 * Paints table column headers with a vertical gradient, then draws each header's image, sort arrow
 * and text. DrawBackground chooses between two looks: an unpressed gradient with light top and
 * left edges and darker right and bottom edges, or a flat pressed fill with an outline.
 * DrawContent starts from the client rectangle and lays it out in order: the image takes space
 * first, then the sort arrow, and the text gets what is left. When the column auto-resizes,
 * DrawContent also records the width these parts take. The three color setters only store the
 * value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using XPTable.Models;

internal sealed class GradientHeaderRenderer : HeaderRendererBase
{
	public GradientHeaderRenderer()
	{
		// The default gradient runs from a bluish grey at the top to a near white at the bottom.
		this.startColor = Color.FromArgb(200, 209, 215);
		this.endColor = Color.FromArgb(239, 239, 239);
		// Color.Empty here means the pressed fill is derived from the start color in
		// DrawBackground.
		this.pressedColor = Color.Empty;
	}

	[Category("Appearance")]
	[Description("The start color of a ColumnHeaders gradient")]
	public Color StartColor
	{
		get
		{
			return this.startColor;
		}
		set
		{
			if (this.startColor != value)
			{
				this.startColor = value;
			}
		}
	}

	[Category("Appearance")]
	[Description("The end color of a ColumnHeaders gradient")]
	public Color EndColor
	{
		get
		{
			return this.endColor;
		}
		set
		{
			if (this.endColor != value)
			{
				this.endColor = value;
			}
		}
	}

	[Category("Appearance")]
	[Description("The color of a ColumnHeader when it is in a pressed state")]
	public Color PressedColor
	{
		get
		{
			return this.pressedColor;
		}
		set
		{
			if (this.pressedColor != value)
			{
				this.pressedColor = value;
			}
		}
	}

	protected override void DrawBackground(HeaderPaintEventArgs e)
	{
		base.DrawBackground(e);
		// A null column is painted the same way as an unpressed one.
		if (e.GetColumn() == null || e.GetColumn().ColumnState != ColumnState.Pressed)
		{
			using (LinearGradientBrush gradientBrush = new LinearGradientBrush(e.GetBounds(), this.StartColor, this.EndColor, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(gradientBrush, e.GetBounds());
			}
			using (Pen pen = new Pen(this.EndColor))
			{
				// EndColor on the top and left acts as a highlight and StartColor on the right and
				// bottom as a shadow. The -1 and -2 offsets keep the lines inside the bounds,
				// since Right and Bottom are exclusive.
				e.Graphics.DrawLine(pen, e.GetBounds().Left, e.GetBounds().Top, e.GetBounds().Right - 2, e.GetBounds().Top);
				e.Graphics.DrawLine(pen, e.GetBounds().Left, e.GetBounds().Top, e.GetBounds().Left, e.GetBounds().Bottom - 1);
			}
			using (Pen pen2 = new Pen(this.StartColor))
			{
				e.Graphics.DrawLine(pen2, e.GetBounds().Right - 1, e.GetBounds().Top, e.GetBounds().Right - 1, e.GetBounds().Bottom - 1);
				e.Graphics.DrawLine(pen2, e.GetBounds().Left + 1, e.GetBounds().Bottom - 1, e.GetBounds().Right - 1, e.GetBounds().Bottom - 1);
			}
			return;
		}
		Color color = this.PressedColor;
		// With no pressed color set, a lightened start color is used instead.
		if (color == Color.Empty)
		{
			color = ControlPaint.Light(this.startColor);
		}
		using (SolidBrush solidBrush = new SolidBrush(color))
		{
			e.Graphics.FillRectangle(solidBrush, e.GetBounds());
		}
		using (Pen pen3 = new Pen(this.StartColor))
		{
			// Width and height are reduced by 1 because a one-pixel pen outline would otherwise
			// extend one pixel past the bounds.
			e.Graphics.DrawRectangle(pen3, e.GetBounds().X, e.GetBounds().Y, e.GetBounds().Width - 1, e.GetBounds().Height - 1);
		}
	}

	protected override void DrawContent(HeaderPaintEventArgs e)
	{
		base.DrawContent(e);
		if (e.GetColumn() == null)
		{
			return;
		}
		Rectangle textRect = this.GetClientRectangle();
		Rectangle imageRect = Rectangle.Empty;
		int imageWidth = 0;
		int arrowWidth = 0;
		int textWidth = 0;
		if (e.GetColumn().Image != null)
		{
			imageRect = this.CalcImageRect();
			// The image's width is taken from the left of the text area. For an image on the
			// right, the image moves to the client's right edge and the text X returns to the
			// client's left, while the text width stays reduced.
			textRect.Width -= imageRect.Width;
			textRect.X += imageRect.Width;
			if (e.GetColumn().ImageOnRight)
			{
				imageRect.X = this.GetClientRectangle().Right - imageRect.Width;
				textRect.X = this.GetClientRectangle().X;
			}
			if (e.GetColumn().ColumnState == ColumnState.Pressed)
			{
				// A pressed header shifts the image and the text one pixel down and right.
				imageRect.X++;
				imageRect.Y++;
			}
			this.DrawImage(e.Graphics, e.GetColumn().Image, imageRect, e.GetColumn().Enabled);
			imageWidth = imageRect.Width;
		}
		if (e.GetColumn().ColumnState == ColumnState.Pressed)
		{
			textRect.X++;
			textRect.Y++;
		}
		if (e.GetColumn().GetSortOrder() != SortOrder.None)
		{
			Rectangle arrowRect = this.CalcSortArrowRect();
			// Right-aligned text gets the arrow at the left edge of the text area, and other
			// alignments get it at the right. For example, with text X=10, width 100 and arrow
			// width 8, the non-right case puts the arrow at X=102 and shrinks the text width to
			// 92.
			if (this.GetAlignment() == ColumnAlignment.Right)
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
			this.DrawSortArrow(e.Graphics, arrowRect, e.GetColumn().GetSortOrder(), e.GetColumn().Enabled);
			arrowWidth = arrowRect.Width;
		}
		// Text is drawn only when it is non-empty and some width remains after the image and
		// arrow.
		if (e.GetColumn().Text != null && e.GetColumn().Text.Length > 0 && textRect.Width > 0)
		{
			if (e.GetColumn().Enabled)
			{
				e.Graphics.DrawString(e.GetColumn().Text, this.Font, this.GetForeBrush(), textRect, this.GetStringFormat());
			}
			else
			{
				using (SolidBrush solidBrush = new SolidBrush(SystemPens.GrayText.Color))
				{
					e.Graphics.DrawString(e.GetColumn().Text, this.Font, solidBrush, textRect, this.GetStringFormat());
				}
			}
			if (e.GetColumn().IsAutoResizeEnabled())
			{
				// The measured width is rounded up, so 42.3 pixels becomes 43.
				textWidth = (int)Math.Ceiling((double)e.Graphics.MeasureString(e.GetColumn().Text, this.Font).Width);
			}
			if (e.GetTable().EnableToolTips)
			{
				e.GetColumn().SetIsTextTrimmed(this.IsTextTrimmed(e.Graphics, e.GetColumn().Text));
			}
		}
		if (e.GetColumn().IsAutoResizeEnabled())
		{
			// The content width is the sum of the image, arrow and text widths, and any part that
			// was not drawn adds 0.
			e.GetColumn().ContentWidth = imageWidth + arrowWidth + textWidth;
		}
	}

	private Color startColor;

	private Color endColor;

	private Color pressedColor;
}
