/*
 * Base renderer for XPTable cells that keeps per-call state: bounds, padding, alignment, text and
 * font. Each mouse, focus and click handler first copies the event's cell rectangle and that
 * cell's padding into this state, using empty padding when there is no cell, and then does its own
 * work. Painting resolves alignment, text and font, then fills the background and calls
 * PaintForeground, which subclasses override to draw content. Click handlers can start editing,
 * and mouse-enter refreshes the table tooltip. The renderer owns a gray-text brush that is
 * released on Dispose.
 */
using System;
using System.Drawing;
using System.Globalization;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;

namespace XPTable.Renderers;

public abstract class CellRenderer : Renderer, ICellRenderer, IDisposable
{
	private string text;

	private IFormatProvider formatProvider;

	/// <summary>
	/// Created in the constructor and returned by GetBrush. Dispose frees it and sets it to null,
	/// so GetBrush returns null after disposal.
	/// </summary>
	private SolidBrush grayTextBrush;

	private CellPadding padding;

	protected CellRenderer()
	{
		this.text = string.Empty;
		this.formatProvider = CultureInfo.CurrentCulture;
		this.grayTextBrush = new SolidBrush(SystemColors.GrayText);
		this.padding = CellPadding.Empty;
	}

	public override void Dispose()
	{
		base.Dispose();
		if (this.grayTextBrush != null)
		{
			this.grayTextBrush.Dispose();
			this.grayTextBrush = null;
		}
	}

	protected object GetValue(Cell cell)
	{
		return cell.Data;
	}

	protected void SetValue(Cell cell, object value)
	{
		cell.Data = value;
	}

	/// <summary>
	/// The base height is 0. It only loads the cell's padding and font so that overrides can
	/// measure with them.
	/// </summary>
	public virtual int GetCellHeight(Graphics graphics, Cell cell)
	{
		this.SetPadding(cell.Padding);
		this.Font = cell.Font;
		return 0;
	}

	protected void DrawText(Graphics graphics, string text, Font font, Brush brush, RectangleF bounds, bool wordWrap)
	{
		// The current flags are saved so that the NoWrap bit added for a single non-wrapping draw
		// can be put back afterwards.
		StringFormatFlags stringFormatFlags = this.GetFormat().FormatFlags;
		if (!wordWrap)
		{
			this.GetFormat().FormatFlags = (this.GetFormat().FormatFlags | StringFormatFlags.NoWrap);
		}
		try
		{
			graphics.DrawString(text, font, brush, bounds, this.GetFormat());
		}
		catch (Exception exception)
		{
			// Attaches the draw arguments to the exception's Data under string-table keys. The
			// bare throw then rethrows it with its original stack trace.
			exception.Data.Add(StringTable.Get(1770915674), text);
			exception.Data.Add(StringTable.Get(1770915682), font.ToString());
			exception.Data.Add(StringTable.Get(1770915703), brush.ToString());
			exception.Data.Add(StringTable.Get(1770915707), bounds.ToString());
			exception.Data.Add(StringTable.Get(1770915723), wordWrap);
			throw;
		}
		if (!wordWrap)
		{
			this.GetFormat().FormatFlags = stringFormatFlags;
		}
	}

	public override Rectangle GetContentBounds()
	{
			// Example: a 100x20 client area, padding left 2, top 1, right 3, bottom 1, and a
			// ActiveCount of D. The result starts at x+3, y+1 and is (94-D) wide and (18-D) high.
			Rectangle clientBounds = this.GetBounds();
			Point point = clientBounds.Location;
			Rectangle rectangle = new Rectangle(point, clientBounds.Size);
			rectangle.Width -= Renderer.ActiveCount;
			rectangle.Height -= Renderer.ActiveCount;
			Rectangle result = rectangle;
			result.X += this.GetPadding().GetLeft() + 1;
			result.Y += this.GetPadding().GetTop();
			result.Width -= this.GetPadding().GetLeft() + this.GetPadding().GetRight() + 1;
			result.Height -= this.GetPadding().GetTop() + this.GetPadding().GetBottom();
			return result;
	}

	protected string GetText()
	{
		return this.text;
	}

	protected void SetText(string value)
	{
		this.text = value;
	}

	protected IFormatProvider GetFormatProvider()
	{
		return this.formatProvider;
	}

	protected void SetFormatProvider(IFormatProvider provider)
	{
		this.formatProvider = provider;
	}

	protected Brush GetBrush()
	{
		return this.grayTextBrush;
	}

	protected CellPadding GetPadding()
	{
		return this.padding;
	}

	protected void SetPadding(CellPadding value)
	{
		this.padding = value;
	}

	public virtual void OnFocus(CellFocusEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Cell.Padding);
		}
		// Repaints the cell's rectangle so the change of focus becomes visible.
		e.Table.Invalidate(e.CellRect);
	}

	public virtual void OnLostFocus(CellFocusEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Cell.Padding);
		}
		e.Table.Invalidate(e.CellRect);
	}

	public virtual void OnKeyDown(CellKeyEventArgs e)
	{
	}

	public virtual void OnKeyUp(CellKeyEventArgs e)
	{
	}

	public virtual void OnMouseEnter(CellMouseEventArgs e)
	{
		this.SetBounds(e.CellRect);
		CellPadding cellPadding = (e.Cell == null) ? CellPadding.Empty : e.Cell.Padding;
		this.SetPadding(cellPadding);
		// An inactive tooltip is left alone. An active one is switched off around
		// ResetMouseEventArgs, given this cell's text, or empty text when there is no cell or a
		// handler cancels, and then switched on again.
		bool tooltipActive = e.Table.ToolTip.Active;
		if (tooltipActive)
		{
			e.Table.ToolTip.Active = false;
		}
		e.Table.ResetMouseEventArgs();
		if (tooltipActive)
		{
			if (e.Cell != null)
			{
				CellToolTipEventArgs args = new CellToolTipEventArgs(e.Cell, new Point(e.X, e.Y));
				// An empty ToolTipText leaves the args' text as constructed. OnCellToolTipPopup
				// handlers may still change the text or cancel.
				if (!string.IsNullOrEmpty(e.Cell.ToolTipText))
				{
					args.SetText(e.Cell.ToolTipText);
				}
				e.Table.OnCellToolTipPopup(args);
				if (args.Cancel)
				{
					e.Table.ToolTip.SetToolTip(e.Table, string.Empty);
				}
				else
				{
					e.Table.ToolTip.SetToolTip(e.Table, args.GetText());
				}
			}
			else
			{
				e.Table.ToolTip.SetToolTip(e.Table, string.Empty);
			}
			e.Table.ToolTip.Active = true;
		}
	}

	public virtual void OnMouseLeave(CellMouseEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Cell.Padding);
	}

	public virtual void OnMouseUp(CellMouseEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Cell.Padding);
	}

	public virtual void OnMouseDown(CellMouseEventArgs e)
	{
		if (!e.Table.Focused)
		{
			// Focus is taken unless this same cell is already being edited by an IEditorUsesRendererButtons
			// editor. Clicking inside such an editor therefore keeps focus with it.
			if (!e.Table.IsEditing || !(e.Table.EditingCell == e.CellPos) || !(e.Table.EditingCellEditor is IEditorUsesRendererButtons))
			{
				e.Table.Focus();
			}
		}
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Cell.Padding);
	}

	public virtual void OnMouseMove(CellMouseEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Cell.Padding);
	}

	public virtual void OnClick(CellMouseEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Cell.Padding);
		}
		// SingleClick is tested as a flag bit, so editing starts here only if the table's
		// EditStartAction includes it and the cell is editable. OnDoubleClick does the same with
		// DoubleClick.
		if ((e.Table.EditStartAction & EditStartAction.SingleClick) == EditStartAction.SingleClick && e.Table.IsCellEditable(e.CellPos))
		{
			e.Table.EditCell(e.CellPos);
		}
	}

	public virtual void OnDoubleClick(CellMouseEventArgs e)
	{
		this.SetBounds(e.CellRect);
		if (e.Cell == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Cell.Padding);
		}
		if ((e.Table.EditStartAction & EditStartAction.DoubleClick) == EditStartAction.DoubleClick && e.Table.IsCellEditable(e.CellPos))
		{
			e.Table.EditCell(e.CellPos);
		}
	}

	public virtual void OnPaintCell(PaintCellEventArgs e)
	{
		this.SetBounds(e.GetCellBounds());
		if (e.GetCell() != null)
		{
			this.SetPadding(e.GetCell().Padding);
			bool alignmentSet = false;
			bool lineAlignmentSet = false;
			// Horizontal alignment comes from the cell style when the style has modified it,
			// otherwise from the column. Vertical alignment comes from the style, otherwise from
			// the row.
			if (e.GetCell().Style != null)
			{
				CellStyle style = e.GetCell().Style;
				if (style.IsColumnAlignmentModified())
				{
					alignmentSet = true;
					this.SetColumnAlignment(style.HorizontalAlignment);
				}
				if (style.IsRowAlignmentModified())
				{
					lineAlignmentSet = true;
					this.SetRowAlignment(style.VerticalAlignment);
				}
			}
			if (!alignmentSet)
			{
				this.SetColumnAlignment(e.GetTable().ColumnModel.Columns[e.GetColumn()].Alignment);
			}
			if (!lineAlignmentSet)
			{
				this.SetRowAlignment(e.GetTable().TableModel.Rows[e.GetRow()].Alignment);
			}
			// The text field receives the column's Format string, which subclasses read back
			// through GetText.
			this.SetText(e.GetTable().ColumnModel.Columns[e.GetColumn()].Format);
			this.Font = e.GetCell().Font;
		}
		else
		{
			// Without a cell the state is reset to empty padding, Left/Center alignment, empty
			// text and no font, so values from the previous cell do not carry over.
			this.SetPadding(CellPadding.Empty);
			this.SetColumnAlignment(ColumnAlignment.Left);
			this.SetRowAlignment(RowAlignment.Center);
			this.SetText(string.Empty);
			this.Font = null;
		}
		// The background goes first so that foreground content is drawn over the fills.
		this.PaintBackground(e);
		this.PaintForeground(e);
	}

	protected virtual void PaintBackground(PaintCellEventArgs e)
	{
		// True on alternate groups of AlternatingRowSpan rows. With a span of 2: row 0 gives
		// ceil(0)=0, which is even, so true; rows 1 and 2 give 1, so false; rows 3 and 4 give 2,
		// so true.
		bool flag = Math.Ceiling((double)e.GetRow() / (double)e.GetTable().AlternatingRowSpan) % 2.0 == 0.0;
		if (e.GetIsSelected())
		{
			// A selected cell gets the selection colors if HideSelection is off, or if the table
			// is focused or editing. It uses the focused colors in those last two cases and the
			// unfocused colors otherwise. After the selection fill it returns, which skips the
			// other layers. With HideSelection on and no focus, it is painted like an unselected
			// cell.
			if (!e.GetTable().HideSelection || (e.GetTable().HideSelection && (e.GetTable().Focused || e.GetTable().IsEditing)))
			{
				if (e.GetTable().Focused || e.GetTable().IsEditing)
				{
					this.ForeColor = e.GetTable().SelectionForeColor;
					this.BackColor = e.GetTable().SelectionBackColor;
				}
				else
				{
					this.BackColor = e.GetTable().UnfocusedSelectionBackColor;
					this.ForeColor = e.GetTable().UnfocusedSelectionForeColor;
				}
				// An alpha of 0 is fully transparent, so the fill is skipped.
				if (this.BackColor.A != 0)
				{
					e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
				}
				return;
			}
		}
		this.ForeColor = ((e.GetCell() != null) ? e.GetCell().ForeColor : Color.Black);
		// A sorted column whose SortedColumnBackColor is fully opaque (alpha 255) takes the else
		// branch and gets only that fill. Otherwise the layers are the alternating-row color, then
		// the cell color, then a translucent sorted-column color on top.
		if (!e.GetIsSorted() || (e.GetIsSorted() && e.GetTable().SortedColumnBackColor.A < byte.MaxValue))
		{
			if (e.GetCell() != null)
			{
				// The alternating-row fill is drawn only under a cell color that is not fully
				// opaque, because an opaque cell fill would cover it completely.
				if (e.GetCell().BackColor.A < byte.MaxValue)
				{
					if (flag)
					{
						if (e.GetTable().AlternatingRowColor.A != 0)
						{
							this.BackColor = e.GetTable().AlternatingRowColor;
							e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
						}
					}
					this.BackColor = e.GetCell().BackColor;
					if (e.GetCell().BackColor.A != 0)
					{
						e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
					}
				}
				else
				{
					this.BackColor = e.GetCell().BackColor;
					if (e.GetCell().BackColor.A != 0)
					{
						e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
					}
				}
			}
			else if (flag && e.GetTable().AlternatingRowColor.A != 0)
			{
				this.BackColor = e.GetTable().AlternatingRowColor;
				e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
			}
			if (e.GetIsSorted())
			{
				this.BackColor = e.GetTable().SortedColumnBackColor;
				if (e.GetTable().SortedColumnBackColor.A != 0)
				{
					e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
				}
			}
		}
		else
		{
			this.BackColor = e.GetTable().SortedColumnBackColor;
			e.Graphics.FillRectangle(this.GetBackBrush(), e.GetCellBounds());
		}
	}

	protected virtual void PaintForeground(PaintCellEventArgs e)
	{
	}

	/// <summary>
	/// Only the bottom edge (Left to Right at Bottom) and the right edge (Top to Bottom at Right)
	/// are drawn.
	/// </summary>
	protected virtual void PaintBorders(PaintCellEventArgs e, Pen pen)
	{
		e.Graphics.DrawLine(pen, e.GetCellBounds().Left, e.GetCellBounds().Bottom, e.GetCellBounds().Right, e.GetCellBounds().Bottom);
		e.Graphics.DrawLine(pen, e.GetCellBounds().Right, e.GetCellBounds().Top, e.GetCellBounds().Right, e.GetCellBounds().Bottom);
	}
}
