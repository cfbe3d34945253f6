/*
 * Forms an abstract XPTable text-cell renderer and editor that keeps per-cell text, a format
 * provider, padding and a gray-text brush for subclasses to draw with. Most event handlers first
 * copy the event's bounds into the renderer and take padding from the event's cell, or
 * CellPadding.Empty when there is no cell. This keeps later layout and drawing in step with the
 * current cell. OnCellEvent also settles alignment and text before calling PaintBackground and
 * then PaintForeground, which is empty here and left to subclasses. The mouse-up and mouse-move
 * handlers can start editing, depending on the column's EditStartAction flags.
 */
using System;
using System.Drawing;
using System.Globalization;
using XPTable.Editors;
using XPTable.Models;


internal abstract class TextCellRenderer2 : CellRendererBase, CellEditor, IAlignedLayout, IDisposable
{
	private string text;

	private IFormatProvider formatProvider;

	/// <summary>
	/// Created in the constructor and released in Dispose; after disposal GetTextBrush returns
	/// null.
	/// </summary>
	private SolidBrush grayTextBrush;

	private CellPadding padding;

	protected TextCellRenderer2()
	{
		text = string.Empty;
		formatProvider = CultureInfo.CurrentCulture;
		grayTextBrush = new SolidBrush(SystemColors.GrayText);
		padding = CellPadding.Empty;
	}

	public override void Dispose()
	{
		// Base disposal runs first; the null check and reset make a second Dispose call skip the
		// brush.
		base.Dispose();
		if (grayTextBrush != null)
		{
			grayTextBrush.Dispose();
			grayTextBrush = null;
		}
	}

	protected object GetCellValue(Cell2 cell)
	{
		return cell.eai();
	}

	protected void SetCellValue(Cell2 cell, object value)
	{
		cell.eaj(value);
	}

	/// <summary>
	/// Only refreshes padding and edg from the cell and returns 0; overrides can build on the state
	/// set here.
	/// </summary>
	public virtual int MeasureContent(Graphics graphics, Cell2 cell)
	{
		SetPadding(cell.ehx);
		edg = cell.ehw;
		return 0;
	}

	protected void DrawTextSafely(Graphics graphics, string value, Font font, Brush brush, RectangleF bounds, bool wordWrap)
	{
		// The shared format's flags are saved so that NoWrap, added only for this call when
		// wordWrap is false, can be taken off again afterwards.
		StringFormatFlags formatFlags = amc().FormatFlags;
		if (!wordWrap)
		{
			amc().FormatFlags = amc().FormatFlags | StringFormatFlags.NoWrap;
		}
		try
		{
			graphics.DrawString(value, font, brush, bounds, amc());
		}
		catch (Exception ex)
		{
			// Every argument is attached to the exception's Data under its own key, and throw;
			// rethrows with the original stack trace intact.
			ex.Data.Add(StringResources.Resolve(835317848), value);
			ex.Data.Add(StringResources.Resolve(835317840), font.ToString());
			ex.Data.Add(StringResources.Resolve(835317935), brush.ToString());
			ex.Data.Add(StringResources.Resolve(835317947), bounds.ToString());
			ex.Data.Add(StringResources.Resolve(835317899), wordWrap);
			throw;
		}
		if (!wordWrap)
		{
			// Restores the saved flags so later draws through amc() start from them again.
			amc().FormatFlags = formatFlags;
		}
	}

	public override Rectangle __n9dbf6eb2ddfa641b4f724f2d()
	{
		// Shrinks the content bounds by alw in width and height, then insets them by the padding
		// plus one extra pixel on the left. With padding left 2, right 3, top 1 and bottom 1, X
		// grows by 3, Y by 1, width loses alw plus 6 and height loses alw plus 2.
		Rectangle rect = new Rectangle(GetContentBounds().Location, GetContentBounds().Size);
		rect.Width = rect.Width - CellRendererBase.alw;
		rect.Height = rect.Height - CellRendererBase.alw;
		rect.X = rect.X + (GetPadding().GetLeft() + 1);
		rect.Y = rect.Y + GetPadding().GetTop();
		rect.Width = rect.Width - (GetPadding().GetLeft() + GetPadding().GetRight() + 1);
		rect.Height = rect.Height - (GetPadding().GetTop() + GetPadding().GetBottom());
		return rect;
	}

	protected string GetText()
	{
		return text;
	}

	protected void SetText(string value)
	{
		text = value;
	}

	protected IFormatProvider GetFormatProvider()
	{
		return formatProvider;
	}

	protected void SetFormatProvider(IFormatProvider value)
	{
		formatProvider = value;
	}

	protected Brush GetTextBrush()
	{
		return grayTextBrush;
	}

	protected CellPadding GetPadding()
	{
		return padding;
	}

	protected void SetPadding(CellPadding value)
	{
		padding = value;
	}

	public virtual void __na4c1416baba1ed9b66d26d06(PaneBounds e)
	{
		// Same steps as OnRowRemoved: bounds and padding come from the event, with empty padding
		// when ny() is null, and then that area of the pane is invalidated so it repaints.
		SetBounds(e.GetBounds());
		if (e.ny() == null)
		{
			SetPadding(CellPadding.Empty);
		}
		else
		{
			SetPadding(e.ny().ehx);
		}
		e.GetPane().Invalidate(e.GetBounds());
	}

	public virtual void OnRowRemoved(PaneBounds e)
	{
		SetBounds(e.GetBounds());
		if (e.ny() == null)
		{
			SetPadding(CellPadding.Empty);
		}
		else
		{
			SetPadding(e.ny().ehx);
		}
		e.GetPane().Invalidate(e.GetBounds());
	}

	public virtual void OnColumnAdded(CellKeyEventArgs e)
	{
	}

	public virtual void OnColumnRemoved(CellKeyEventArgs e)
	{
	}

	public virtual void OnRenderCellClick(CellMouseEventArgs e)
	{
		SetBounds(e.Bounds());
		CellPadding cellPadding = e.Cell() == null ? CellPadding.Empty : e.Cell().ehx;
		SetPadding(cellPadding);
		// The tooltip is switched off while ckp() runs and its text is rebuilt, then switched back
		// on only if it was active on entry.
		bool toolTipActive = e.Column().cpy().Active;
		if (toolTipActive)
		{
			e.Column().cpy().Active = false;
		}
		e.Column().ckp();
		if (toolTipActive)
		{
			if (e.Cell() != null)
			{
				// The popup args carry the cell and the mouse point. When eac() is true the cell's
				// ehp text is preloaded, and a handler reached through the column may change that
				// text or cancel, in which case the tooltip text becomes empty.
				ItemPopupEventArgs popupArgs = new ItemPopupEventArgs(e.Cell(), new Point(e.X, e.Y));
				if (e.Cell().eac())
				{
					popupArgs.SetText(e.Cell().ehp);
				}
				e.Column().__nef0305e2be6b276a63c47936(popupArgs);
				if (popupArgs.Cancel)
				{
					e.Column().cpy().SetToolTip(e.Column(), string.Empty);
				}
				else
				{
					e.Column().cpy().SetToolTip(e.Column(), popupArgs.GetText());
				}
			}
			else
			{
				e.Column().cpy().SetToolTip(e.Column(), string.Empty);
			}
			e.Column().cpy().Active = true;
		}
	}

	public virtual void __n5560f2637f2abfa986514391(CellMouseEventArgs e)
	{
		SetBounds(e.Bounds());
		if (e.Cell() == null)
		{
			SetPadding(CellPadding.Empty);
			return;
		}
		SetPadding(e.Cell().ehx);
	}

	public virtual void OnRenderCellEnter(CellMouseEventArgs e)
	{
		SetBounds(e.Bounds());
		if (e.Cell() == null)
		{
			SetPadding(CellPadding.Empty);
			return;
		}
		SetPadding(e.Cell().ehx);
	}

	public virtual void OnRenderCellLeave(CellMouseEventArgs e)
	{
		if (!e.Column().Focused)
		{
			// Focuses the column unless it already has focus, or unless cmj() is true, cmk()
			// equals this cell's position and cml() is an IRowListener; all three must hold for
			// focusing to be skipped.
			if (!e.Column().cmj() || !(e.Column().cmk() == e.CellPosition()) || !(e.Column().cml() is IRowListener))
			{
				e.Column().Focus();
			}
		}
		SetBounds(e.Bounds());
		if (e.Cell() == null)
		{
			SetPadding(CellPadding.Empty);
			return;
		}
		SetPadding(e.Cell().ehx);
	}

	public virtual void OnRenderCellMouseDown(CellMouseEventArgs e)
	{
		SetBounds(e.Bounds());
		if (e.Cell() == null)
		{
			SetPadding(CellPadding.Empty);
			return;
		}
		SetPadding(e.Cell().ehx);
	}

	public virtual void OnRenderCellMouseUp(CellMouseEventArgs e)
	{
		SetBounds(e.Bounds());
		if (e.Cell() == null)
		{
			SetPadding(CellPadding.Empty);
		}
		else
		{
			SetPadding(e.Cell().ehx);
		}
		// Editing starts on mouse-up only when the column's eed flags include SingleClick and ckg
		// accepts the position.
		if ((e.Column().eed & EditStartAction.SingleClick) == EditStartAction.SingleClick && e.Column().ckg(e.CellPosition()))
		{
			e.Column().ckd(e.CellPosition());
		}
	}

	public virtual void OnRenderCellMouseMove(CellMouseEventArgs e)
	{
		SetBounds(e.Bounds());
		if (e.Cell() == null)
		{
			SetPadding(CellPadding.Empty);
		}
		else
		{
			SetPadding(e.Cell().ehx);
		}
		// Here the test is for the DoubleClick flag, with the same ckg check before ckd.
		if ((e.Column().eed & EditStartAction.DoubleClick) == EditStartAction.DoubleClick && e.Column().ckg(e.CellPosition()))
		{
			e.Column().ckd(e.CellPosition());
		}
	}

	public virtual void OnCellEvent(CellPaintEventArgs e)
	{
		SetBounds(e.GetBounds());
		if (e.GetCell() != null)
		{
			SetPadding(e.GetCell().ehx);
			// Alignment from the cell's style wins only where that style marks it as modified;
			// otherwise the column's Alignment sets the horizontal alignment and the row's ecq
			// sets the vertical one.
			bool columnAlignmentSet = false;
			bool rowAlignmentSet = false;
			if (e.GetCell().ehs != null)
			{
				CellStyle style = e.GetCell().ehs;
				if (style.IsColumnAlignmentModified())
				{
					columnAlignmentSet = true;
					SetColumnAlignment(style.HorizontalAlignment);
				}
				if (style.IsRowAlignmentModified())
				{
					rowAlignmentSet = true;
					SetRowAlignment(style.VerticalAlignment);
				}
			}
			if (!columnAlignmentSet)
			{
				SetColumnAlignment(e.GetTable().edy.edm[e.GetColumnIndex()].Alignment);
			}
			if (!rowAlignmentSet)
			{
				SetRowAlignment(e.GetTable().efl.egs[e.GetRowIndex()].ecq);
			}
			// The column's Format string is stored as text, not the cell's value.
			SetText(e.GetTable().edy.edm[e.GetColumnIndex()].Format);
			edg = e.GetCell().ehw;
		}
		else
		{
			// Without a cell, every piece of state is reset so nothing left over from a previous
			// cell carries into this paint: empty padding and text, left and center alignment, and
			// null edg.
			SetPadding(CellPadding.Empty);
			SetColumnAlignment(ColumnAlignment.Left);
			SetRowAlignment(RowAlignment.Center);
			SetText(string.Empty);
			edg = null;
		}
		PaintBackground(e);
		PaintForeground(e);
	}

	protected virtual void PaintBackground(CellPaintEventArgs e)
	{
		// Rows are banded in groups of eer. With eer set to 2, rows 0, 3 and 4 give ceilings of 0,
		// 2 and 2 and count as alternate, while rows 1 and 2 give 1 and do not.
		bool alternateRow = Math.Ceiling((double)e.GetRowIndex() / (double)e.GetTable().eer) % 2d == 0d;
		if (e.GetIsSelected())
		{
			// A selected cell gets the selection colors and nothing else when efd is false, or
			// when the table is focused or cmj() is true. A selected cell with efd true in an
			// unfocused table falls through to normal painting.
			if (!e.GetTable().efd || e.GetTable().efd && (e.GetTable().Focused || e.GetTable().cmj()))
			{
				if (e.GetTable().Focused || e.GetTable().cmj())
				{
					edh = e.GetTable().efg;
					edi = e.GetTable().eff;
				}
				else
				{
					edi = e.GetTable().efh;
					edh = e.GetTable().efi;
				}
				// A fully transparent edi skips the fill but still returns, so the cell background
				// stays unpainted.
				if (edi.A != 0)
				{
					e.Graphics.FillRectangle(ama(), e.GetBounds());
				}
				return;
			}
		}
		// edh falls back to black when there is no cell.
		edh = e.GetCell() != null ? e.GetCell().ehv : Color.Black;
		// Layered painting runs unless the cell is hot and the hot color eec is fully opaque; in
		// that case the else branch paints eec alone, because it would hide every layer beneath
		// it.
		if (!e.GetIsHot() || e.GetIsHot() && e.GetTable().eec.A < 255)
		{
			if (e.GetCell() != null)
			{
				// A translucent cell back color ehu is drawn over the alternate-row color eeq so
				// the banding shows through; an opaque one is drawn alone.
				if (e.GetCell().ehu.A < 255)
				{
					if (alternateRow)
					{
						if (e.GetTable().eeq.A != 0)
						{
							edi = e.GetTable().eeq;
							e.Graphics.FillRectangle(ama(), e.GetBounds());
						}
					}
					edi = e.GetCell().ehu;
					if (e.GetCell().ehu.A != 0)
					{
						e.Graphics.FillRectangle(ama(), e.GetBounds());
					}
				}
				else
				{
					edi = e.GetCell().ehu;
					if (e.GetCell().ehu.A != 0)
					{
						e.Graphics.FillRectangle(ama(), e.GetBounds());
					}
				}
			}
			else if (alternateRow)
			{
				if (e.GetTable().eeq.A != 0)
				{
					edi = e.GetTable().eeq;
					e.Graphics.FillRectangle(ama(), e.GetBounds());
				}
			}
			// The hot color is painted last, over the cell and band colors.
			if (e.GetIsHot())
			{
				edi = e.GetTable().eec;
				if (e.GetTable().eec.A != 0)
				{
					e.Graphics.FillRectangle(ama(), e.GetBounds());
				}
			}
		}
		else
		{
			edi = e.GetTable().eec;
			e.Graphics.FillRectangle(ama(), e.GetBounds());
		}
	}

	protected virtual void PaintForeground(CellPaintEventArgs e)
	{
	}

	protected virtual void __neaf893b5aede4452ef6a9789(CellPaintEventArgs e, Pen pen)
	{
		Graphics graphics = e.Graphics;
		// Draws only the bottom and right edges of the cell bounds.
		graphics.DrawLine(pen, e.GetBounds().Left, e.GetBounds().Bottom, e.GetBounds().Right, e.GetBounds().Bottom);
		e.Graphics.DrawLine(pen, e.GetBounds().Right, e.GetBounds().Top, e.GetBounds().Right, e.GetBounds().Bottom);
	}
}
