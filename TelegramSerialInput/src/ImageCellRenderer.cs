using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

/// <summary>
/// Renders a cell's image and, for image-only columns, the cell's text
/// beside it.
/// </summary>
internal sealed class ImageCellRenderer : CellRendererBase
{
	/// <summary>
	/// Determines if the image fills the cell, no matter what
	/// the value of the <see cref="ImageSizeMode"/> property
	/// is.
	/// </summary>
	private bool _fillCell;

	/// <summary>
	/// Creates a renderer that fills the cell by default.
	/// </summary>
	public ImageCellRenderer()
	{
		// Fill stays on until LoadState reads the setting from the painted column.
		_fillCell = true;
	}

	/// <summary>
	/// Returns the rectangle for where the image should be drawn. In
	/// the default implementation, the image will be shrunk if
	/// <code>imageSizeMode = ImageSizeMode.Normal</code> and the
	/// image is bigger than the rectangle specified. If
	/// <code>imageSizeMode = ImageSizeMode.NoClip</code> then the
	/// image will not be scaled and will be drawn as specified.
	/// If <code>imageSizeMode = ImageSizeMode.ScaledToFit</code> then
	/// the image will be scaled, preserving its aspect ratio, so that
	/// its width or its height will be the same as the scale rectangle,
	/// depending on which side is shorter first. Then, if necessary,
	/// the image will be aligned so that it can fit into the cell's
	/// rectangle.
	/// </summary>
	/// <param name="image"></param>
	/// <param name="imageSizeMode"></param>
	/// <param name="rowAlign"></param>
	/// <param name="colAlign"></param>
	/// <returns></returns>
	protected Rectangle CalculateImageBounds(Image image, ImageSizeMode imageSizeMode,
	                                         RowAlignment rowAlign, ColumnAlignment colAlign)
	{
		// Image-only cells always scale to fit, whatever mode the cell asks for.
		if (IsImageOnly())
		{
			imageSizeMode = ImageSizeMode.ScaledToFit;
		}

		// rectangle in which the image will fit into
		Rectangle resultRect = GetContentRectangle();

		// Normal only shrinks the box to the image. A larger image keeps the content size.
		if (imageSizeMode == ImageSizeMode.Normal)
		{
			// don't scale larger than image.Width and image.Height
			if (image.Width < resultRect.Width)
			{
				resultRect.Width = image.Width;
			}

			if (image.Height < resultRect.Height)
			{
				resultRect.Height = image.Height;
			}
		}
		else if (imageSizeMode == ImageSizeMode.ScaledToFit)
		{
			// An image smaller on both sides keeps its own size, so scaling never enlarges it.
			if (image.Width < resultRect.Width && image.Height < resultRect.Height)
			{
				resultRect.Width = image.Width;
				resultRect.Height = image.Height;
			}
			else
			{
				// scale the image so that it fits into the
				// cell's rectangle.
				double wScale = (double) resultRect.Width / (double) image.Width;
				double hScale = (double) resultRect.Height / (double) image.Height;
				// The smaller factor keeps the aspect ratio and fits both sides. For example, a
				// 40x20 box and an 80x80 image give factors 0.5 and 0.25, so the image becomes
				// 20x20. The int casts truncate.
				double scale = Math.Min(wScale, hScale);

				resultRect.Width = (int) (image.Width * scale);
				resultRect.Height = (int) (image.Height * scale);
			}
		}
		else if (imageSizeMode == ImageSizeMode.NoClip)
		{
			// set the width and height even if larger than
			// the content rectangle
			resultRect.Width = image.Width;
			resultRect.Height = image.Height;
		}

		// align the image vertically
		if (rowAlign == RowAlignment.Center)
		{
			// With NoClip, a taller image makes the spare height negative, so the image moves up.
			resultRect.Y += (GetContentRectangle().Height - resultRect.Height)/2;
		}
		else if (rowAlign == RowAlignment.Bottom)
		{
			resultRect.Y = GetContentRectangle().Bottom - resultRect.Height;
		}

		// align the image horizontally (if fillCell is false)
		if (!IsImageOnly())
		{
			// Image-only cells keep the image at the left edge, because DrawContent places the
			// text directly after the image width.
			if (colAlign == ColumnAlignment.Center)
			{
				resultRect.X += (GetContentRectangle().Width - resultRect.Width)/2;
			}
			else if (colAlign == ColumnAlignment.Right)
			{
				resultRect.X = GetContentRectangle().Right - resultRect.Width;
			}
		}

		return resultRect;
	}

	/// <summary>
	/// Determines if the image should fill the cell, no matter what
	/// the value of the <see cref="ImageSizeMode"/> property is.
	/// </summary>
	/// <returns></returns>
	public bool IsImageOnly()
	{
		return _fillCell;
	}

	/// <summary>
	/// Reads the fill setting from the column that is painted.
	/// </summary>
	/// <param name="value"></param>
	public override void LoadState(CellPaintArgs value)
	{
		// The flag is set in both branches on every paint, so it never carries over from the
		// previous cell.
		object column = value.GetTable().ColumnModel.Columns[value.GetColumnIndex()];
		if (column is ColumnInfo)
		{
			_fillCell = ((ColumnInfo) column).ImageOnly;
		}
		else // if its not an ImageCell just turn it off
		{
			_fillCell = true;
		}

		base.LoadState(value);
	}

	/// <summary>
	/// Draws an image in the cell's rectangle. If the cell is in
	/// edit mode then the width of the editor is set.
	/// </summary>
	/// <param name="value"></param>
	protected override void DrawContent(CellPaintArgs value)
	{
		base.DrawContent(value);

		// don't draw if there is no image!
		if (value.GetCell() == null || value.GetCell().Image == null) return;

		Rectangle imageRect = CalculateImageBounds(value.GetCell().Image, value.GetCell().ImageSizeMode, GetRowAlignment(),
		                                           GetColumnAlignment());

		// An image-only column, or any mode but Normal, stretches the image to imageRect.
		// Otherwise the image is drawn at its own size.
		bool fillCell = IsImageOnly() || value.GetCell().ImageSizeMode != ImageSizeMode.Normal;
		DrawCellImage(value.Graphics, value.GetCell().Image, imageRect, fillCell, value.GetTable().Enabled);
		// The width is only measured while editing. The editor then gets the text width plus the
		// image width.
		int cellWidth = 0;
		if (IsImageOnly())
		{
			if (value.GetCell().Text != null && value.GetCell().Text.Length > 0)
			{
				if (value.GetCell().IsEditing())
				{
					cellWidth = (int) Math.Ceiling(value.Graphics.MeasureString(value.GetCell().Text, Font).Width);
				}

				Rectangle textRect = GetContentRectangle();
				textRect.X += imageRect.Width;
				textRect.Width -= imageRect.Width;

				// Text is skipped when the image uses up the whole content width.
				if (textRect.Width > 0)
				{
					if (value.IsSelected())
					{
						value.Graphics.DrawString(value.GetCell().Text, Font, GetSelectionForeColorBrush(), textRect, GetStringFormat());
					}
					else
					{
						value.Graphics.DrawString(value.GetCell().Text, Font, GetTextBrush(), textRect, GetStringFormat());
					}
				}
			}
		}

		// if currently editing the cell set the width of the required editor
		if (value.GetCell().IsEditing())
		{
			// set the width of the editor control
			value.GetCell().SetEditorWidth(cellWidth + value.GetCell().Image.Width);
		}

		// The focus outline is drawn only when the cell is focused and selected and full-row
		// selection is on.
		if (value.IsFocused() && value.IsSelected() && value.GetTable().FullRowSelect)
		{
			ControlPaint.DrawFocusRectangle(value.Graphics, GetContentRectangle());
		}
	}

	/// <summary>
	/// Draws the specified <see cref="Image"/> into the specified rectangle,
	/// ensuring the image is only drawn within the rectangle's boundaries.
	/// </summary>
	/// <param name="graphics">The <see cref="Graphics"/> object associated with the drawing
	/// operation.</param>
	/// <param name="image">The <see cref="Image"/> to draw.</param>
	/// <param name="destRect">The <see cref="Rectangle"/> into which the image should be
	/// drawn.</param>
	/// <param name="fillCell"></param>
	/// <param name="enabled">Determines if the image should be drawn disabled</param>
	protected void DrawCellImage(Graphics graphics, Image image, Rectangle destRect, bool fillCell, bool enabled)
	{
		if (fillCell)
		{
			if (enabled)
			{
				graphics.DrawImage(image, destRect);
			}
			else
			{
				// DrawImageDisabled takes no size, so a bitmap scaled to destRect is made first
				// and disposed after drawing.
				using (Image newImage = new Bitmap(image, destRect.Width, destRect.Height))
				{
					ControlPaint.DrawImageDisabled(graphics, newImage, destRect.X, destRect.Y, GetForeColorBrush().Color);
				}
			}
		}
		else
		{
			if (enabled)
			{
				graphics.DrawImageUnscaled(image, destRect);
			}
			else
			{
				// The image is drawn at its own size from the top-left corner of destRect.
				ControlPaint.DrawImageDisabled(graphics, image, destRect.X, destRect.Y, GetForeColorBrush().Color);
			}
		}
	}
}
