/*
 * Holds one cell's appearance settings: font, colors, padding, word wrap and both alignments. Each
 * property setter also records that property as modified in a dictionary. Callers can then tell a
 * value set on purpose from an untouched default, even when the two values are equal. The
 * Is...Modified methods read that record.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
namespace XPTable.Models;

public sealed partial class CellStyle
{
	private Color backColor;

	private Color foreColor;

	private Font font;

	private CellPadding padding;

	private bool wordWrap;

	private RowAlignment verticalAlignment;

	private ColumnAlignment horizontalAlignment;

	/// <summary>
	/// Maps each property that has been set to true. A missing key means the property was never
	/// set.
	/// </summary>
	private Dictionary<StyleProperty, bool> modified;

	public CellStyle()
	{
		modified = new Dictionary<StyleProperty, bool>();
		// The fields are set directly, not through the properties, so a new style reports nothing
		// as modified. Both alignments keep their enum defaults.
		backColor = Color.Empty;
		foreColor = Color.Empty;
		font = null;
		padding = CellPadding.Empty;
		wordWrap = false;
	}

	/// <summary>
	/// Chaining to this() creates the dictionary before the setter calls SetModified, which would
	/// otherwise dereference null.
	/// </summary>
	public CellStyle(RowAlignment alignment)
		: this()
	{
		VerticalAlignment = alignment;
	}

	public CellStyle(ColumnAlignment alignment)
		: this()
	{
		HorizontalAlignment = alignment;
	}

	[Category("Appearance")]
	[Description("The font used to display text in the cell")]
	public Font Font
	{
		get
		{
			return font;
		}
		set
		{
			// Any assignment counts as a change, including null or the current value.
			font = value;
			SetModified(StyleProperty.Font);
		}
	}

	[Category("Appearance")]
	[Description("The background color used to display text and graphics in the cell")]
	public Color BackColor
	{
		get
		{
			return backColor;
		}
		set
		{
			backColor = value;
			SetModified(StyleProperty.BackColor);
		}
	}

	[Category("Appearance")]
	[Description("The foreground color used to display text and graphics in the cell")]
	public Color ForeColor
	{
		get
		{
			return foreColor;
		}
		set
		{
			foreColor = value;
			SetModified(StyleProperty.ForeColor);
		}
	}

	[Category("Appearance")]
	[Description("The amount of space between the cells border and its contents")]
	public CellPadding Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
			SetModified(StyleProperty.Padding);
		}
	}

	[Category("Appearance")]
	[Description("Whether the text can wrap (and force the cell's height to increase)")]
	public bool WordWrap
	{
		get
		{
			return wordWrap;
		}
		set
		{
			wordWrap = value;
			SetModified(StyleProperty.Wrap);
		}
	}

	[Category("Appearance")]
	[Description("Value of the vertical alignment for this cell")]
	public RowAlignment VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
		set
		{
			verticalAlignment = value;
			SetModified(StyleProperty.VerticalAlignment);
		}
	}

	[Category("Appearance")]
	[Description("Value of the horizontal alignment for this cell")]
	public ColumnAlignment HorizontalAlignment
	{
		get
		{
			return horizontalAlignment;
		}
		set
		{
			horizontalAlignment = value;
			SetModified(StyleProperty.Alignment);
		}
	}

	/// <summary>
	/// Column (horizontal) alignment is tracked under StyleProperty.Alignment. Row alignment is
	/// tracked under StyleProperty.VerticalAlignment.
	/// </summary>
	public bool IsColumnAlignmentModified()
	{
		return IsModified(StyleProperty.Alignment);
	}

	public bool IsBackColorModified()
	{
		return IsModified(StyleProperty.BackColor);
	}

	public bool IsFontModified()
	{
		return IsModified(StyleProperty.Font);
	}

	public bool IsForeColorModified()
	{
		return IsModified(StyleProperty.ForeColor);
	}

	public bool IsRowAlignmentModified()
	{
		return IsModified(StyleProperty.VerticalAlignment);
	}

	public bool IsPaddingModified()
	{
		return IsModified(StyleProperty.Padding);
	}

	public bool IsWordWrapModified()
	{
		return IsModified(StyleProperty.Wrap);
	}

	private bool IsModified(StyleProperty property)
	{
		// A property that was never set returns false instead of throwing KeyNotFoundException.
		if (!modified.ContainsKey(property))
		{
			return false;
		}
		return modified[property];
	}

	private void SetModified(StyleProperty property)
	{
		// Entries are only ever set to true, so once a property is modified it stays modified for
		// the life of the style.
		if (modified.ContainsKey(property))
		{
			modified[property] = true;
			return;
		}
		modified.Add(property, true);
	}
}
