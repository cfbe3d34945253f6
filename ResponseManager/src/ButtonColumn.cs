/*
 * Table column whose cells are drawn as buttons. Every constructor ends in Init, which centres the
 * content and makes cells neither editable nor selectable. Several base properties are overridden
 * only to restate the matching DefaultValue attributes for the designer. ImageAlignment validates
 * its value and announces real changes, while FlatStyle just stores a flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using XPTable.Models;

[ToolboxItem(false), DesignTimeVisible(false)]
internal sealed class ButtonColumn : Column
{
	private ContentAlignment imageAlignment;
	private bool flatStyle;
	public ButtonColumn()
	{
		Init();
	}
	public ButtonColumn(string text) : base(text)
	{
		Init();
	}
	public ButtonColumn(string text, int width) : base(text, width)
	{
		Init();
	}
	public ButtonColumn(string text, int width, bool visible) : base(text, width, visible)
	{
		Init();
	}
	public ButtonColumn(string text, Image image) : base(text, image)
	{
		Init();
	}
	public ButtonColumn(string text, Image image, int width) : base(text, image, width)
	{
		Init();
	}
	public ButtonColumn(string text, Image image, int width, bool visible) : base(text, image, width, visible)
	{
		Init();
	}
	/// <summary>
	/// Runs after the base constructor in every overload, so these defaults replace whatever the
	/// base set.
	/// </summary>
	private void Init()
	{
		base.Alignment = ColumnAlignment.Center;
		imageAlignment = ContentAlignment.MiddleCenter;
		// Cells are not editable or selectable, and CreateEditor returns null.
		base.CellEditable = false;
		base.CellSelectable = false;
	}
	public override string GetTypeName()
	{
		return StringTable.GetString(1770929876);
	}
	public override ITableView CreateRenderer()
	{
		// A new renderer instance is created on each call.
		return new ButtonRenderer();
	}
	public override string GetFormatString()
	{
		return null;
	}
	public override ICellRenderer CreateEditor()
	{
		return null;
	}
	/// <summary>
	/// The override only re-declares the designer default; Center matches what Init sets.
	/// </summary>
	[Category("Appearance"), DefaultValue(ColumnAlignment.Center), Description("The horizontal alignment of the column's cell contents.")]
	public override ColumnAlignment Alignment
	{
		get
		{
			return base.Alignment;
		}
		set
		{
			base.Alignment = value;
		}
	}
	[Category("Appearance"), DefaultValue(false), Description("The display style for the buttons.")]
	public bool FlatStyle
	{
		get
		{
			return flatStyle;
		}
		// Setting FlatStyle raises no change event, unlike ImageAlignment.
		set
		{
			flatStyle = value;
		}
	}
	[Category("Appearance"), DefaultValue(ContentAlignment.MiddleCenter), Description("The alignment of the Image displayed on the buttons")]
	public ContentAlignment ImageAlignment
	{
		get
		{
			return imageAlignment;
		}
		set
		{
			// Values outside the ContentAlignment enum, such as combined flags or casted integers,
			// are rejected with InvalidEnumArgumentException.
			if (!Enum.IsDefined(typeof(ContentAlignment), (object)value))
			{
				throw new InvalidEnumArgumentException(StringTable.GetString(1770924408), (int)value, typeof(ContentAlignment));
			}
			else if (imageAlignment != value)
			{
				imageAlignment = value;
				OnPropertyChanged(new CellEntry(this, ChangeType.RendererPropertyChanged, null));
			}
		}
	}
	/// <summary>
	/// These overrides exist so the designer attributes report false, the value Init sets.
	/// </summary>
	[Category("Appearance"), DefaultValue(false), Description("Controls whether the column's cell contents are able to be changed by the user")]
	public override bool CellEditable
	{
		get
		{
			return base.CellEditable;
		}
		set
		{
			base.CellEditable = value;
		}
	}
	[Category("Appearance"), DefaultValue(false), Description("Indicates whether the column's cells can be selected")]
	public override bool CellSelectable
	{
		get
		{
			return base.CellSelectable;
		}
		set
		{
			base.CellSelectable = value;
		}
	}
	public override Type GetModelType()
	{
		// The model type is ButtonEditor, even though CreateEditor returns null.
		return typeof(ButtonEditor);
	}
}
