/*
 * Draws a table cell that holds an image and, in scaled mode, a caption to its right. LoadRowState
 * sets the scaled flag for each row before painting. The paint override then places the image with
 * CalculateImageBounds, using the inherited alignment, and draws it with DrawImage. It draws the
 * caption into the space left over and, when bvk asks for it, reports the combined width through
 * bvj.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

internal sealed class ImageCellRenderer : OwnerDrawButtonBase
{
	/// <summary>
	/// True by default and for rows without ScaleRowData; when true the image is fitted into the
	/// cell and kept at its left edge.
	/// </summary>
	private bool scaled;

	public ImageCellRenderer()
	{
		this.scaled = true;
	}

	protected Rectangle CalculateImageBounds(Image image, ImageSizeMode sizeMode, RowAlignment rowAlignment, ColumnAlignment columnAlignment)
	{
		bool flag = this.IsScaled();
		if (flag) {
			sizeMode = ImageSizeMode.ScaledToFit;
		}
		Rectangle result = this.GetBounds();
		bool flag2 = sizeMode == ImageSizeMode.Normal;
		if (flag2) {
			bool flag3 = image.Width < result.Width;
			if (flag3) {
				result.Width = image.Width;
			}
			bool flag4 = image.Height < result.Height;
			if (flag4) {
				result.Height = image.Height;
			}
		} else {
			bool flag5 = sizeMode == ImageSizeMode.ScaledToFit;
			if (flag5) {
				// Shrinks only when the image reaches or exceeds the cell in either dimension,
				// using the smaller ratio so both sides fit with the aspect kept. Example: bounds
				// 100x50 and image 200x80 give ratios 0.5 and 0.625, so the image becomes 100x40.
				bool flag6 = image.Width >= result.Width || image.Height >= result.Height;
				if (flag6) {
					double widthRatio = (double)result.Width / (double)image.Width;
					double heightRatio = (double)result.Height / (double)image.Height;
					double ratio = Math.Min(widthRatio, heightRatio);
					result.Width = (int)((double)image.Width * ratio);
					result.Height = (int)((double)image.Height * ratio);
				} else {
					result.Width = image.Width;
					result.Height = image.Height;
				}
			} else {
				// NoClip keeps the natural size even when larger than the cell; any other mode
				// keeps the full cell rectangle.
				bool flag7 = sizeMode == ImageSizeMode.NoClip;
				if (flag7) {
					result.Width = image.Width;
					result.Height = image.Height;
				}
			}
		}
		bool flag8 = rowAlignment == RowAlignment.Center;
		if (flag8) {
			// Example: in a cell 50 high, an image 40 high moves down by 5.
			result.Y += (this.GetBounds().Height - result.Height) / 2;
		} else {
			bool flag9 = rowAlignment == RowAlignment.Bottom;
			if (flag9) {
				result.Y = this.GetBounds().Bottom - result.Height;
			}
		}
		// Horizontal alignment is skipped in scaled mode, so the image stays at the left and the
		// caption can start right after its width.
		bool flag10 = !this.IsScaled();
		if (flag10) {
			bool flag11 = columnAlignment == ColumnAlignment.Center;
			if (flag11) {
				result.X += (this.GetBounds().Width - result.Width) / 2;
			} else {
				bool flag12 = columnAlignment == ColumnAlignment.Right;
				if (flag12) {
					result.X = this.GetBounds().Right - result.Width;
				}
			}
		}
		return result;
	}

	public bool IsScaled()
	{
		return this.scaled;
	}

	public override void LoadRowState(CellPaintEventArgs args)
	{
		// The row's entry in the style's dnu collection decides scaling; any other object, null
		// included, means scaled.
		object rowData = args.GetCellStyle().drr.dnu[args.GetRow()];
		bool flag = rowData is ScaleRowData;
		if (flag) {
			this.scaled = ((ScaleRowData)rowData).dod;
		} else {
			this.scaled = true;
		}
		base.LoadRowState(args);
	}

	protected override void __nec3233f2aafe36e7065ff824(CellPaintEventArgs args)
	{
		base.__nec3233f2aafe36e7065ff824(args);
		// Only the base painting happens when there is no cell model or no image in dqy.
		bool flag = args.GetCellModel() == null || args.GetCellModel().dqy == null;
		if (!flag) {
			Rectangle imageBounds = this.CalculateImageBounds(args.GetCellModel().dqy, args.GetCellModel().dqz, this.GetRowAlignment(), this.GetColumnAlignment());
			// Size modes other than Normal are stretched into the computed rectangle even when not
			// scaled.
			bool flag2 = this.IsScaled() || args.GetCellModel().dqz != ImageSizeMode.Normal;
			this.DrawImage(args.Graphics, args.GetCellModel().dqy, imageBounds, flag2, args.GetCellStyle().Enabled);
			int textWidth = 0;
			bool flag3 = this.IsScaled();
			if (flag3) {
				bool flag4 = args.GetCellModel().dqm != null && args.GetCellModel().dqm.Length > 0;
				if (flag4) {
					bool flag5 = args.GetCellModel().bvk();
					if (flag5) {
						// The text width, rounded up, only feeds the width reported through bvj;
						// it stays 0 when no caption is measured.
						textWidth = (int)Math.Ceiling((double)args.Graphics.MeasureString(args.GetCellModel().dqm, this.Font).Width);
					}
					Rectangle bounds = this.GetBounds();
					// The caption area begins after the image's width; it is skipped when no width
					// remains.
					bounds.X += imageBounds.Width;
					bounds.Width -= imageBounds.Width;
					bool flag6 = bounds.Width > 0;
					if (flag6) {
						bool flag7 = args.GetIsHighlighted();
						if (flag7) {
							args.Graphics.DrawString(args.GetCellModel().dqm, this.Font, this.GetForeBrush(), bounds, this.GetTextFormat());
						} else {
							args.Graphics.DrawString(args.GetCellModel().dqm, this.Font, this.ze(), bounds, this.GetTextFormat());
						}
					}
				}
			}
			bool flag8 = args.GetCellModel().bvk();
			if (flag8) {
				// Reports caption width plus the image's natural width, not its drawn width.
				args.GetCellModel().bvj(textWidth + args.GetCellModel().dqy.Width);
			}
			bool flag9 = args.GetIsFocused() && args.GetIsHighlighted() && args.GetCellStyle().dsx;
			if (flag9) {
				ControlPaint.DrawFocusRectangle(args.Graphics, this.GetBounds());
			}
		}
	}

	protected void DrawImage(Graphics graphics, Image image, Rectangle bounds, bool scale, bool enabled)
	{
		if (scale) {
			if (enabled) {
				graphics.DrawImage(image, bounds);
			} else {
				// The disabled path draws at the image's own size, so a bitmap resized to the
				// bounds is made first and disposed afterwards.
				Image scaledImage = new Bitmap(image, bounds.Width, bounds.Height);
				try {
					ControlPaint.DrawImageDisabled(graphics, scaledImage, bounds.X, bounds.Y, this.GetBackBrush().Color);
				} finally {
					scaledImage.Dispose();
				}
			}
		} else {
			bool flag = enabled;
			if (flag) {
				graphics.DrawImageUnscaled(image, bounds);
			} else {
				ControlPaint.DrawImageDisabled(graphics, image, bounds.X, bounds.Y, this.GetBackBrush().Color);
			}
		}
	}
}
