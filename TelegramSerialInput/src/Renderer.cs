/*
 * Holds the shared text-drawing state for cell renderers: a StringFormat, a background brush and a
 * foreground brush, a bounds rectangle and an optional font. Subclasses supply the content
 * rectangle through GetContentBounds, and TextOverflows measures text against that rectangle using
 * the current font and format. The alignment methods translate between the table's ColumnAlignment
 * and RowAlignment and the format's horizontal and vertical StringAlignment. Dispose releases the
 * brushes and the format and sets those fields to null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using XPTable.Models;

namespace XPTable.Renderers;

/// <summary>
/// Base class for cell renderers that draw text.
/// </summary>
public abstract class Renderer : IDisposable
{
	private StringFormat m_oFormat;
	private SolidBrush m_oBackBrush;
	private SolidBrush m_oForeBrush;
	private Rectangle m_rcBounds;
	private Font m_oFont;

	protected static int ActiveCount = 1;

	public abstract Rectangle GetContentBounds();

	protected Renderer()
	{
		m_rcBounds = Rectangle.Empty;
		m_oFont = null;
		// By default text is centred vertically, left-aligned and cut with an ellipsis. The
		// background is transparent and the text is black.
		m_oFormat = new StringFormat();
		m_oFormat.LineAlignment = StringAlignment.Center;
		m_oFormat.Alignment = StringAlignment.Near;
		m_oFormat.Trimming = StringTrimming.EllipsisCharacter;
		m_oBackBrush = new SolidBrush(Color.Transparent);
		m_oForeBrush = new SolidBrush(Color.Black);
	}

	/// <summary>
	/// After Dispose the brush and format getters return null, so the colour setters and alignment
	/// methods expect to run before it.
	/// </summary>
	public virtual void Dispose()
	{
		if (m_oBackBrush != null)
		{
			m_oBackBrush.Dispose();
			m_oBackBrush = null;
		}
		if (m_oForeBrush != null)
		{
			m_oForeBrush.Dispose();
			m_oForeBrush = null;
		}
		if (m_oFormat != null)
		{
			m_oFormat.Dispose();
			m_oFormat = null;
		}
	}

	/// <summary>
	/// The brush is only written when the colour actually changes.
	/// </summary>
	protected void SetBackColor(Color color)
	{
		if (GetBackBrush().Color != color)
		{
			GetBackBrush().Color = color;
		}
	}

	protected void SetForeColor(Color color)
	{
		if (GetForeBrush().Color != color)
		{
			GetForeBrush().Color = color;
		}
	}

	/// <summary>
	/// Returns true if the text does not fully fit on one line of the content area. For example, if
	/// 7 of 10 characters fit, the result is true. If all 10 fit but wrap onto 2 lines, the result
	/// is also true.
	/// </summary>
	protected bool TextOverflows(Graphics g, string text)
	{
		Rectangle rcContent = GetContentBounds();
		int nCharsFitted;
		int nLinesFilled;
		g.MeasureString(text, Font, rcContent.Size, GetFormat(), out nCharsFitted, out nLinesFilled);
		if (nCharsFitted < text.Length)
		{
			return true;
		}
		return nLinesFilled > 1;
	}

	public Rectangle GetBounds()
	{
		return m_rcBounds;
	}

	public void SetBounds(Rectangle rcBounds)
	{
		m_rcBounds = rcBounds;
	}

	[Category("Appearance")]
	[Description("The font used to draw the text")]
	public Font Font
	{
		get
		{
			// An unset font falls back to Control.DefaultFont. Because the field stays null,
			// assigning null restores the default.
			if (m_oFont == null)
			{
				return Control.DefaultFont;
			}
			return m_oFont;
		}
		set
		{
			m_oFont = value;
		}
	}

	protected SolidBrush GetBackBrush()
	{
		return m_oBackBrush;
	}

	protected SolidBrush GetForeBrush()
	{
		return m_oForeBrush;
	}

	[Category("Appearance")]
	[Description("The foreground color used to display text and graphics")]
	public Color ForeColor
	{
		get { return GetForeBrush().Color; }
		set { SetForeColor(value); }
	}

	[Category("Appearance")]
	[Description("The background color used to display text and graphics")]
	public Color BackColor
	{
		get { return GetBackBrush().Color; }
		set { SetBackColor(value); }
	}

	protected StringFormat GetFormat()
	{
		return m_oFormat;
	}

	/// <summary>
	/// The given format becomes the one that the alignment and trimming methods change and that
	/// Dispose disposes.
	/// </summary>
	protected void SetFormat(StringFormat oFormat)
	{
		m_oFormat = oFormat;
	}

	public StringTrimming GetTrimming()
	{
		return m_oFormat.Trimming;
	}

	public void SetTrimming(StringTrimming trimming)
	{
		m_oFormat.Trimming = trimming;
	}

	public ColumnAlignment GetColumnAlignment()
	{
		// Near maps to Left, Center to Center and Far to Right. Any other value reads as Left.
		switch (m_oFormat.Alignment)
		{
			case StringAlignment.Near:
				return ColumnAlignment.Left;
			case StringAlignment.Center:
				return ColumnAlignment.Center;
			case StringAlignment.Far:
				return ColumnAlignment.Right;
		}
		return ColumnAlignment.Left;
	}

	public void SetColumnAlignment(ColumnAlignment alignment)
	{
		// A value not listed here leaves the format's alignment unchanged.
		switch (alignment)
		{
			case ColumnAlignment.Left:
				m_oFormat.Alignment = StringAlignment.Near;
				break;
			case ColumnAlignment.Center:
				m_oFormat.Alignment = StringAlignment.Center;
				break;
			case ColumnAlignment.Right:
				m_oFormat.Alignment = StringAlignment.Far;
				break;
		}
	}

	/// <summary>
	/// Near maps to Top, Center to Center and Far to Bottom. Any other value reads as Center.
	/// </summary>
	public RowAlignment GetRowAlignment()
	{
		switch (m_oFormat.LineAlignment)
		{
			case StringAlignment.Near:
				return RowAlignment.Top;
			case StringAlignment.Center:
				return RowAlignment.Center;
			case StringAlignment.Far:
				return RowAlignment.Bottom;
		}
		return RowAlignment.Center;
	}

	public void SetRowAlignment(RowAlignment alignment)
	{
		switch (alignment)
		{
			case RowAlignment.Top:
				m_oFormat.LineAlignment = StringAlignment.Near;
				break;
			case RowAlignment.Center:
				m_oFormat.LineAlignment = StringAlignment.Center;
				break;
			case RowAlignment.Bottom:
				m_oFormat.LineAlignment = StringAlignment.Far;
				break;
		}
	}

	/// <summary>
	/// The result depends only on whether visual styles are enabled.
	/// </summary>
	protected bool CanDraw()
	{
		return ThemeManager.VisualStylesEnabled;
	}
}
