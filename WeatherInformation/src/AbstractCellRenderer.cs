/*
 * Base for table-cell renderers that owns the drawing state a cell needs: one StringFormat plus a
 * background and a foreground SolidBrush, created in the constructor and released in Dispose. The
 * color, font, trimming and alignment members read and write that state in place. A subclass sets
 * these members before drawing, then uses GetTextFormat and the brushes in its own paint code.
 * Subclasses supply GetBounds, which TextOverflows measures against.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Models;

internal abstract class AbstractCellRenderer : ICellGeometry, IDisposable
{
	private StringFormat format;

	private SolidBrush backBrush;

	private SolidBrush foreBrush;

	/// <summary>
	/// Only stored and returned by GetInnerBounds and SetInnerBounds; starts empty.
	/// </summary>
	private Rectangle innerBounds;

	private Font font;

	public abstract Rectangle GetBounds();

	protected AbstractCellRenderer()
	{
		this.innerBounds = Rectangle.Empty;
		this.font = null;
		// Defaults: text is centered vertically, left aligned, and cut with an ellipsis when it
		// does not fit; the background is transparent and the foreground black.
		this.format = new StringFormat();
		this.format.LineAlignment = StringAlignment.Center;
		this.format.Alignment = StringAlignment.Near;
		this.format.Trimming = StringTrimming.EllipsisCharacter;
		this.backBrush = new SolidBrush(Color.Transparent);
		this.foreBrush = new SolidBrush(Color.Black);
	}

	protected static int sharedCounter = 1;

	/// <summary>
	/// Each resource is disposed once and its field nulled, so a second call does nothing.
	/// Afterwards the color properties, trimming and alignment members dereference null and must
	/// not be used.
	/// </summary>
	public virtual void Dispose()
	{
		bool flag = this.backBrush != null;
		if (flag) {
			this.backBrush.Dispose();
			this.backBrush = null;
		}
		bool flag2 = this.foreBrush != null;
		if (flag2) {
			this.foreBrush.Dispose();
			this.foreBrush = null;
		}
		bool flag3 = this.format != null;
		if (flag3) {
			this.format.Dispose();
			this.format = null;
		}
	}

	protected void SetBackColor(Color color)
	{
		// Assigns only when the color differs, so setting the current color leaves the brush
		// untouched.
		bool flag = this.GetBackBrush().Color != color;
		if (flag) {
			this.GetBackBrush().Color = color;
		}
	}

	protected void SetForeColor(Color color)
	{
		bool flag = this.GetForeBrush().Color != color;
		if (flag) {
			this.GetForeBrush().Color = color;
		}
	}

	/// <summary>
	/// Measures in this renderer's font and format within the size of GetBounds. It reports
	/// overflow when fewer characters fit than the string holds, or when more than one line is
	/// filled. Example: a 20-character string of which 12 fit gives true.
	/// </summary>
	protected bool TextOverflows(Graphics graphics, string text)
	{
		int charactersFitted;
		int linesFilled;
		graphics.MeasureString(text, this.Font, this.GetBounds().Size, this.GetTextFormat(), out charactersFitted, out linesFilled);
		return charactersFitted < text.Length || linesFilled > 1;
	}

	public Rectangle GetInnerBounds()
	{
		return this.innerBounds;
	}

	public void SetInnerBounds(Rectangle bounds)
	{
		this.innerBounds = bounds;
	}

	[Category("Appearance")]
	[Description("The font used to draw the text")]
	public Font Font {
		// A null font falls back to Control.DefaultFont, so assigning null restores the default.
		get {
			bool flag = this.font == null;
			if (flag) {
				return Control.DefaultFont;
			}
			return this.font;
		}
		set {
			this.font = value;
		}
	}

	protected SolidBrush GetBackBrush()
	{
		return this.backBrush;
	}

	protected SolidBrush GetForeBrush()
	{
		return this.foreBrush;
	}

	[Category("Appearance")]
	[Description("The foreground color used to display text and graphics")]
	public Color ForeColor {
		get {
			return this.GetForeBrush().Color;
		}
		set {
			this.SetForeColor(value);
		}
	}

	[Category("Appearance")]
	[Description("The background color used to display text and graphics")]
	public Color BackColor {
		get {
			return this.GetBackBrush().Color;
		}
		set {
			this.SetBackColor(value);
		}
	}

	protected StringFormat GetTextFormat()
	{
		return this.format;
	}

	protected void SetTextFormat(StringFormat format)
	{
		this.format = format;
	}

	public StringTrimming GetTrimming()
	{
		return this.format.Trimming;
	}

	public void SetTrimming(StringTrimming trimming)
	{
		this.format.Trimming = trimming;
	}

	/// <summary>
	/// Maps Near to Left, Center to Center and Far to Right; any other value yields Left.
	/// </summary>
	public ColumnAlignment GetColumnAlignment()
	{
		StringAlignment stringAlignment = this.format.Alignment;
		if (stringAlignment != StringAlignment.Near) {
			if (stringAlignment != StringAlignment.Center) {
				if (stringAlignment == StringAlignment.Far) {
					return ColumnAlignment.Right;
				}
			} else {
				return ColumnAlignment.Center;
			}
		} else {
			return ColumnAlignment.Left;
		}
		return ColumnAlignment.Left;
	}

	public void SetColumnAlignment(ColumnAlignment alignment)
	{
		// A value other than Left, Center or Right leaves the format's alignment unchanged;
		// SetRowAlignment behaves the same way.
		if (alignment != ColumnAlignment.Left) {
			if (alignment != ColumnAlignment.Center) {
				if (alignment == ColumnAlignment.Right) {
					this.format.Alignment = StringAlignment.Far;
				}
			} else {
				this.format.Alignment = StringAlignment.Center;
			}
		} else {
			this.format.Alignment = StringAlignment.Near;
		}
	}

	public RowAlignment GetRowAlignment()
	{
		// Maps Near to Top, Center to Center and Far to Bottom; any other value yields Center.
		StringAlignment stringAlignment = this.format.LineAlignment;
		if (stringAlignment != StringAlignment.Near) {
			if (stringAlignment != StringAlignment.Center) {
				if (stringAlignment == StringAlignment.Far) {
					return RowAlignment.Bottom;
				}
			} else {
				return RowAlignment.Center;
			}
		} else {
			return RowAlignment.Top;
		}
		return RowAlignment.Center;
	}

	public void SetRowAlignment(RowAlignment alignment)
	{
		if (alignment != RowAlignment.Top) {
			if (alignment != RowAlignment.Center) {
				if (alignment == RowAlignment.Bottom) {
					this.format.LineAlignment = StringAlignment.Far;
				}
			} else {
				this.format.LineAlignment = StringAlignment.Center;
			}
		} else {
			this.format.LineAlignment = StringAlignment.Near;
		}
	}

	protected bool CanEdit()
	{
		return VisualStyleHelper.axh();
	}
}
