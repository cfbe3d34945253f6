/*
 * Defines a table column whose cells are drawn as checkboxes, with three appearance settings: box
 * size, whether cell text is drawn, and box style. Each setter raises a RendererChanged property
 * event only when the value actually changes, so listeners redraw. Every constructor passes its
 * arguments to the base column and then calls Init to set the defaults. The column supplies a
 * checkbox renderer and a checkbox comparer type, but no editor or format string.
 */
using System;
using System.ComponentModel;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Renderers;
using XPTable.Sorting;

namespace XPTable.Models;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
public sealed class CheckBoxColumn : Column
{
	private System.Drawing.Size checkSize;

	private bool drawText;

	private CheckBoxColumnStyle checkStyle;

	[Category("Appearance")]
	[Description("Specifies the size of the checkboxes")]
	public System.Drawing.Size CheckSize
	{
		get
		{
			return checkSize;
		}
		set
		{
			// A negative width or height resets both to the 13×13 default, so (-1, 20) becomes
			// (13, 13); zero is accepted as is.
			if (value.Width < 0 || value.Height < 0)
			{
				value = new System.Drawing.Size(13, 13);
			}
			if (checkSize != value)
			{
				checkSize = value;
				OnPropertyChanged(new ColumnEventArgs(this, -1, ColumnEventType.RendererChanged, null));
			}
		}
	}

	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Specifies whether any text contained in the Cell should be drawn")]
	public bool DrawText
	{
		get
		{
			return drawText;
		}
		set
		{
			if (drawText != value)
			{
				drawText = value;
				OnPropertyChanged(new ColumnEventArgs(this, -1, ColumnEventType.RendererChanged, null));
			}
		}
	}

	[Category("Appearance")]
	[DefaultValue(CheckBoxColumnStyle.CheckBox)]
	[Description("Specifies the style of the checkboxes")]
	public CheckBoxColumnStyle CheckStyle
	{
		get
		{
			return checkStyle;
		}
		set
		{
			// Undefined values, such as an integer cast outside the enum, are rejected before the
			// comparison.
			if (!Enum.IsDefined(typeof(CheckBoxColumnStyle), value))
			{
				throw new InvalidEnumArgumentException("value", (int)value, typeof(CheckBoxColumnStyle));
			}
			if (checkStyle != value)
			{
				checkStyle = value;
				OnPropertyChanged(new ColumnEventArgs(this, -1, ColumnEventType.RendererChanged, null));
			}
		}
	}

	public CheckBoxColumn()
	{
		Init();
	}

	public CheckBoxColumn(string text)
		: base(text)
	{
		Init();
	}

	public CheckBoxColumn(string text, int width)
		: base(text, width)
	{
		Init();
	}

	public CheckBoxColumn(string text, int width, bool visible)
		: base(text, width, visible)
	{
		Init();
	}

	public CheckBoxColumn(string text, System.Drawing.Image image)
		: base(text, image)
	{
		Init();
	}

	public CheckBoxColumn(string text, System.Drawing.Image image, int width)
		: base(text, image, width)
	{
		Init();
	}

	public CheckBoxColumn(string text, System.Drawing.Image image, int width, bool visible)
		: base(text, image, width, visible)
	{
		Init();
	}

	/// <summary>
	/// Writes the fields directly, so construction raises no property events.
	/// </summary>
	private void Init()
	{
		checkSize = new System.Drawing.Size(13, 13);
		drawText = true;
		checkStyle = CheckBoxColumnStyle.CheckBox;
	}

	public override string GetTypeName()
	{
		return "CHECKBOX";
	}

	public override ICellRenderer CreateRenderer()
	{
		return new CheckBoxCellRenderer();
	}

	public override string GetFormatString()
	{
		return null;
	}

	public override ICellEditor CreateEditor()
	{
		return null;
	}

	/// <summary>
	/// Designer serialization hook that writes the size only when it differs from 13×13: (13, 16)
	/// is written and (13, 13) is not.
	/// </summary>
	private bool ShouldSerializeCheckSize()
	{
		if (checkSize.Width == 13)
		{
			return checkSize.Height != 13;
		}
		return true;
	}

	public override Type GetModelType()
	{
		return typeof(CheckBoxComparer);
	}
}
