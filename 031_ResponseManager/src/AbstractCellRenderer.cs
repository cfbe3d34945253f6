using System;
using System.Drawing;
using System.Globalization;
using XPTable.Editors;
using XPTable.Models;

/// <summary>
/// Base renderer for grid cells. Each handler overwrites the bounds, padding, text and font, so
/// these fields only ever describe the most recent cell.
/// </summary>
internal abstract class AbstractCellRenderer : TextCellRenderer2, ITableView, IAlignedLayout, IDisposable
{
	private string text;

	private IFormatProvider formatProvider;

	private SolidBrush grayTextBrush;

	private CellPadding padding;

	protected AbstractCellRenderer()
	{
		this.text = string.Empty;
		this.formatProvider = CultureInfo.CurrentCulture;
		this.grayTextBrush = new SolidBrush(SystemColors.GrayText);
		this.padding = CellPadding.Empty;
	}

	/// <summary>
	/// The base is disposed first. The brush is nulled afterwards, so a second Dispose call skips
	/// it.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		if (this.grayTextBrush != null)
		{
			this.grayTextBrush.Dispose();
			this.grayTextBrush = null;
		}
	}

	protected object GetValue(GridCell cell)
	{
		return cell.GetData();
	}

	protected void SetValue(GridCell cell, object value)
	{
		cell.SetData(value);
	}

	/// <summary>
	/// Only loads the cell's padding and font into the renderer. The returned height is always 0.
	/// </summary>
	public virtual int MeasureRow(Graphics graphics, GridCell cell)
	{
		this.SetPadding(cell.Padding);
		this.TextFont = cell.Font;
		return 0;
	}

	protected void DrawText(Graphics graphics, string text, Font font, Brush brush, RectangleF bounds, bool wordWrap)
	{
		// The original flags are saved so that NoWrap affects this one draw call only.
		StringFormatFlags stringFormatFlags = this.GetStringFormat().FormatFlags;
		if (!wordWrap)
		{
			this.GetStringFormat().FormatFlags = (this.GetStringFormat().FormatFlags | StringFormatFlags.NoWrap);
		}
		try
		{
			graphics.DrawString(text, font, brush, bounds, this.GetStringFormat());
		}
		catch (Exception exception)
		{
			// The draw arguments are attached to the exception for diagnosis. The bare throw keeps
			// the original stack trace.
			exception.Data.Add(StringTable.Get(1770915674), text);
			exception.Data.Add(StringTable.Get(1770915682), font.ToString());
			exception.Data.Add(StringTable.Get(1770915703), brush.ToString());
			exception.Data.Add(StringTable.Get(1770915707), bounds.ToString());
			exception.Data.Add(StringTable.Get(1770915723), wordWrap);
			throw;
		}
		if (!wordWrap)
		{
			this.GetStringFormat().FormatFlags = stringFormatFlags;
		}
	}

	public override Rectangle PaddedBounds
	{
		get
		{
			// Example: a 100x20 client area, padding left 2, top 1, right 3, bottom 1, and a
			// defaultLevel of D. The result starts at x+3, y+1 and is (94-D) wide and (18-D) high.
			Rectangle clientBounds = this.ClientBounds();
			Point point = clientBounds.Location;
			Rectangle rectangle = new Rectangle(point, clientBounds.Size);
			rectangle.Width -= TextCellRenderer2.defaultLevel;
			rectangle.Height -= TextCellRenderer2.defaultLevel;
			Rectangle result = rectangle;
			result.X += this.GetPadding().Left + 1;
			result.Y += this.GetPadding().Top;
			result.Width -= this.GetPadding().Left + this.GetPadding().Right + 1;
			result.Height -= this.GetPadding().Top + this.GetPadding().Bottom;
			return result;
		}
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

	public virtual void AddRowHandler(CellEditInfo e)
	{
		this.Bounds(e.GetBounds());
		// With no row, padding falls back to empty rather than keeping the previous cell's value.
		if (e.Row() == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Row().Padding);
		}
		e.GetOwner().Invalidate(e.GetBounds());
	}

	public virtual void RemoveRowHandler(CellEditInfo e)
	{
		this.Bounds(e.GetBounds());
		if (e.Row() == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Row().Padding);
		}
		e.GetOwner().Invalidate(e.GetBounds());
	}

	public virtual void AddCellHandler(CellKeyEventArgs e)
	{
	}

	public virtual void RemoveCellHandler(CellKeyEventArgs e)
	{
	}

	public virtual void AddCellEditHandler(ActivationEventArgs e)
	{
		this.Bounds(e.Bounds());
		CellPadding cellPadding = (e.Table() == null) ? CellPadding.Empty : e.Table().Padding;
		this.SetPadding(cellPadding);
		// The tooltip is switched off while the mouse state resets. It is reactivated only if it
		// was active before. Its text is then recomputed through the popup event, and a cancelled
		// popup leaves the text empty.
		bool tooltipActive = e.Cell().GetToolTip().Active;
		if (tooltipActive)
		{
			e.Cell().GetToolTip().Active = false;
		}
		e.Cell().ResetMouseEventArgs();
		if (tooltipActive)
		{
			if (e.Table() != null)
			{
				CellToolTipEventArgs args = new CellToolTipEventArgs(e.Table(), new Point(e.X, e.Y));
				if (e.Table().HasToolTipText())
				{
					args.SetToolTipText(e.Table().ToolTipText);
				}
				e.Cell().OnCellToolTipPopup(args);
				if (args.Cancel)
				{
					e.Cell().GetToolTip().SetToolTip(e.Cell(), string.Empty);
				}
				else
				{
					e.Cell().GetToolTip().SetToolTip(e.Cell(), args.GetToolTipText());
				}
			}
			else
			{
				e.Cell().GetToolTip().SetToolTip(e.Cell(), string.Empty);
			}
			e.Cell().GetToolTip().Active = true;
		}
	}

	public virtual void RemoveCellEditHandler(ActivationEventArgs e)
	{
		this.Bounds(e.Bounds());
		if (e.Table() == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Table().Padding);
	}

	public virtual void AddCellClickHandler(ActivationEventArgs e)
	{
		this.Bounds(e.Bounds());
		if (e.Table() == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Table().Padding);
	}

	public virtual void RemoveCellClickHandler(ActivationEventArgs e)
	{
		if (!e.Cell().Focused)
		{
			// Focus is taken unless this same cell is already being edited by an IItemEventSink
			// editor. Clicking inside such an editor therefore keeps focus with it.
			if (!e.Cell().IsEditing() || !(e.Cell().EditingCell() == e.Position()) || !(e.Cell().EditingCellEditor() is IItemEventSink))
			{
				e.Cell().Focus();
			}
		}
		this.Bounds(e.Bounds());
		if (e.Table() == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Table().Padding);
	}

	public virtual void AddCellDoubleClickHandler(ActivationEventArgs e)
	{
		this.Bounds(e.Bounds());
		if (e.Table() == null)
		{
			this.SetPadding(CellPadding.Empty);
			return;
		}
		this.SetPadding(e.Table().Padding);
	}

	public virtual void RemoveCellDoubleClickHandler(ActivationEventArgs e)
	{
		this.Bounds(e.Bounds());
		if (e.Table() == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Table().Padding);
		}
		// Editing starts here only when EditStartAction includes SingleClick and the cell is
		// editable.
		if ((e.Cell().EditStartAction & EditStartAction.SingleClick) == EditStartAction.SingleClick && e.Cell().IsCellEditable(e.Position()))
		{
			e.Cell().EditCell(e.Position());
		}
	}

	public virtual void AddCellKeyHandler(ActivationEventArgs e)
	{
		this.Bounds(e.Bounds());
		if (e.Table() == null)
		{
			this.SetPadding(CellPadding.Empty);
		}
		else
		{
			this.SetPadding(e.Table().Padding);
		}
		// Editing starts here only when EditStartAction includes DoubleClick and the cell is
		// editable.
		if ((e.Cell().EditStartAction & EditStartAction.DoubleClick) == EditStartAction.DoubleClick && e.Cell().IsCellEditable(e.Position()))
		{
			e.Cell().EditCell(e.Position());
		}
	}

	/// <summary>
	/// Loads one cell's state and then paints it. Alignments set on the cell style override the
	/// column's horizontal and the row's vertical alignment. A null cell resets everything to
	/// defaults.
	/// </summary>
	public virtual void SortColumn(CellPaintEventArgs e)
	{
		this.Bounds(e.CellRect());
		if (e.GetCell() != null)
		{
			this.SetPadding(e.GetCell().Padding);
			bool alignmentSet = false;
			bool lineAlignmentSet = false;
			if (e.GetCell().Style != null)
			{
				CellStyle style = e.GetCell().Style;
				if (style.IsAlignmentSet())
				{
					alignmentSet = true;
					this.HorizontalAlignment(style.Alignment);
				}
				if (style.IsLineAlignmentSet())
				{
					lineAlignmentSet = true;
					this.VerticalAlignment(style.LineAlignment);
				}
			}
			if (!alignmentSet)
			{
				this.HorizontalAlignment(e.GetTable().ColumnModel.Columns[e.GetColumn()].Alignment);
			}
			if (!lineAlignmentSet)
			{
				this.VerticalAlignment(e.GetTable().TableModel.Rows[e.GetRow()].Alignment);
			}
			this.SetText(e.GetTable().ColumnModel.Columns[e.GetColumn()].Format);
			this.TextFont = e.GetCell().Font;
		}
		else
		{
			this.SetPadding(CellPadding.Empty);
			this.HorizontalAlignment(ColumnAlignment.Left);
			this.VerticalAlignment(RowAlignment.Center);
			this.SetText(string.Empty);
			this.TextFont = null;
		}
		this.PaintBackground(e);
		this.PaintForeground(e);
	}

	protected virtual void PaintBackground(CellPaintEventArgs e)
	{
		// Alternating rows are those where ceil(row / span) is even. With span 2, row 0 counts,
		// rows 1-2 do not, and rows 3-4 do. With a span of 0 the result is NaN or infinity, so no
		// row qualifies.
		bool flag = Math.Ceiling((double)e.GetRow() / (double)e.GetTable().AlternatingRowSpan) % 2.0 == 0.0;
		if (e.IsSelected())
		{
			// Selection colors apply unless HideSelection is on and the table is neither focused
			// nor editing. After a selection fill, the method returns, so no other layers are
			// painted.
			if (!e.GetTable().HideSelection || (e.GetTable().HideSelection && (e.GetTable().Focused || e.GetTable().IsEditing())))
			{
				if (e.GetTable().Focused || e.GetTable().IsEditing())
				{
					this.ForeColor = e.GetTable().SelectionForeColor;
					this.BackColor = e.GetTable().SelectionBackColor;
				}
				else
				{
					this.BackColor = e.GetTable().UnfocusedSelectionBackColor;
					this.ForeColor = e.GetTable().UnfocusedSelectionForeColor;
				}
				// A fully transparent color skips the fill.
				if (this.BackColor.A != 0)
				{
					e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
				}
				return;
			}
		}
		this.ForeColor = ((e.GetCell() != null) ? e.GetCell().ForeColor : Color.Black);
		// An opaque sorted-column color replaces all other layers. A translucent one is painted
		// last, over the alternating and cell colors.
		if (!e.IsSorted() || (e.IsSorted() && e.GetTable().SortedColumnBackColor.A < byte.MaxValue))
		{
			if (e.GetCell() != null)
			{
				// An opaque cell color would hide the alternating color, so that layer is skipped.
				if (e.GetCell().BackColor.A < byte.MaxValue)
				{
					if (flag)
					{
						if (e.GetTable().AlternatingRowColor.A != 0)
						{
							this.BackColor = e.GetTable().AlternatingRowColor;
							e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
						}
					}
					this.BackColor = e.GetCell().BackColor;
					if (e.GetCell().BackColor.A != 0)
					{
						e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
					}
				}
				else
				{
					this.BackColor = e.GetCell().BackColor;
					if (e.GetCell().BackColor.A != 0)
					{
						e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
					}
				}
			}
			else if (flag && e.GetTable().AlternatingRowColor.A != 0)
			{
				this.BackColor = e.GetTable().AlternatingRowColor;
				e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
			}
			if (e.IsSorted())
			{
				this.BackColor = e.GetTable().SortedColumnBackColor;
				if (e.GetTable().SortedColumnBackColor.A != 0)
				{
					e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
				}
			}
		}
		else
		{
			this.BackColor = e.GetTable().SortedColumnBackColor;
			e.Graphics.FillRectangle(this.GetBackBrush(), e.CellRect());
		}
	}

	protected virtual void PaintForeground(CellPaintEventArgs e)
	{
	}

	/// <summary>
	/// Only the bottom and right edges are drawn.
	/// </summary>
	protected virtual void PaintBorders(CellPaintEventArgs e, Pen pen)
	{
		e.Graphics.DrawLine(pen, e.CellRect().Left, e.CellRect().Bottom, e.CellRect().Right, e.CellRect().Bottom);
		e.Graphics.DrawLine(pen, e.CellRect().Right, e.CellRect().Top, e.CellRect().Right, e.CellRect().Bottom);
	}
}
