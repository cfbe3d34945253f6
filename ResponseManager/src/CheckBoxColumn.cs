/*
 * Defines a table column whose cells show check boxes, and holds three display settings for them:
 * check size, whether cell text is drawn, and the check-box style. Every constructor passes its
 * arguments to the base column and then calls Init, so each instance starts at 13x13, with text
 * drawn and the CheckBox style. Each setter raises a RendererChanged property-changed event only
 * when the stored value actually changes, so redraws are not triggered for no-op assignments.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using BosMon;
using BosMon.Log;
using BosMon.Exceptions;
using XPTable.Models;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
sealed class CheckBoxColumn : Column
{
	Size checkSize;
	bool drawText;
	CheckBoxColumnStyle checkBoxStyle;

	public CheckBoxColumn() : base()
	{
		Init();
	}

	public CheckBoxColumn(string value) : base(value)
	{
		Init();
	}

	public CheckBoxColumn(string value, int width) : base(value, width)
	{
		Init();
	}

	public CheckBoxColumn(string value, int width, bool visible) : base(value, width, visible)
	{
		Init();
	}

	public CheckBoxColumn(string value, Image image) : base(value, image)
	{
		Init();
	}

	public CheckBoxColumn(string value, Image image, int width) : base(value, image, width)
	{
		Init();
	}

	public CheckBoxColumn(string value, Image image, int width, bool visible) : base(value, image, width, visible)
	{
		Init();
	}

	/// <summary>
	/// Sets the defaults that ShouldSerializeCheckSize and the DefaultValue attributes below
	/// assume, so the three must be kept in step.
	/// </summary>
	void Init()
	{
		checkSize = new Size(13, 13);
		drawText = true;
		checkBoxStyle = CheckBoxColumnStyle.CheckBox;
	}

	public override string GetTypeName()
	{
		return StringTable.Get(1770930067);
	}

	public override ICellRenderer CreateEditor()
	{
		return new CheckBoxCellRenderer();
	}

	public override string GetDefaultEditor()
	{
		return null;
	}

	public override ICellEditor GetDefaultRenderer()
	{
		return null;
	}

	[Category("Appearance"), Description("Specifies the size of the checkboxes")]
	public Size CheckSize
	{
		get
		{
			return checkSize;
		}
		set
		{
			// A negative width or height resets the whole size to the 13x13 default instead of
			// throwing, e.g. (-1, 20) becomes (13, 13); zero is accepted as is.
			if(value.Width < 0 || value.Height < 0)
				value = new Size(13, 13);

			if(checkSize != value)
			{
				checkSize = value;
				OnPropertyChanged(new ColumnEventArgs(this, ColumnEventType.RendererChanged, null));
			}
		}
	}

	/// <summary>
	/// Follows the ComponentModel ShouldSerialize convention, so the designer writes CheckSize out
	/// only when it differs from 13x13.
	/// </summary>
	bool ShouldSerializeCheckSize()
	{
		return !(checkSize.Width == 13 && checkSize.Height == 13);
	}

	[
	Category("Appearance"),
	DefaultValue(true),
	Description("Specifies whether any text contained in the Cell should be drawn")
	]
	public bool DrawText
	{
		get
		{
			return drawText;
		}
		set
		{
			if(drawText != value)
			{
				drawText = value;
				OnPropertyChanged(new ColumnEventArgs(this, ColumnEventType.RendererChanged, null));
			}
		}
	}

	[
	Category("Appearance"),
	DefaultValue(CheckBoxColumnStyle.CheckBox),
	Description("Specifies the style of the checkboxes")
	]
	public CheckBoxColumnStyle CheckBoxStyle
	{
		get
		{
			return checkBoxStyle;
		}
		set
		{
			// Enum.IsDefined rejects integer casts that match no member, e.g.
			// (CheckBoxColumnStyle)99, before the field is touched, so checkBoxStyle always holds
			// a defined style.
			if(!Enum.IsDefined(typeof(CheckBoxColumnStyle), value))
				throw new InvalidEnumArgumentException(StringTable.Get(1770924408), (int)value, typeof(CheckBoxColumnStyle));

			if(checkBoxStyle != value)
			{
				checkBoxStyle = value;
				OnPropertyChanged(new ColumnEventArgs(this, ColumnEventType.RendererChanged, null));
			}
		}
	}

	public override Type GetColumnRendererType()
	{
		return typeof(CheckBoxComparer);
	}
}
