using System;
using System.Drawing;
using System.ComponentModel;

/// <summary>
/// Represents a column that shows percentage values.
/// </summary>
[DesignTimeVisible(false)]
[ToolboxItem(false)]
internal sealed class PercentageColumn : Column
{
	private bool drawPercentAsString;

	/// <summary>
	/// Initializes a new instance of the Column class that is empty.
	/// </summary>
	public PercentageColumn() : base()
	{
		// Every constructor ends here, so each instance starts with DrawPercentAsString true and
		// Editable false, matching the DefaultValue attributes.
		InitPercentageColumn();
	}

	/// <summary>
	/// Initializes a new instance of the Column class with the specified text.
	/// </summary>
	/// <param name="text">The text of this column.</param>
	public PercentageColumn(string text) : base(text)
	{
		InitPercentageColumn();
	}

	/// <summary>
	/// Initializes a new instance of the Column class with the specified text and width.
	/// </summary>
	/// <param name="text">The text of this column.</param>
	/// <param name="width">The width of the column.</param>
	public PercentageColumn(string text, int width) : base(text, width)
	{
		InitPercentageColumn();
	}

	/// <summary>
	/// Initializes a new instance of the Column class with the specified text, width 
	/// and moveable setting.
	/// </summary>
	/// <param name="text">The text of this column.</param>
	/// <param name="width">The width of the column.</param>
	/// <param name="moveable">The moveable setting of this column.</param>
	public PercentageColumn(string text, int width, bool moveable) : base(text, width, moveable)
	{
		InitPercentageColumn();
	}

	/// <summary>
	/// Initializes a new instance of the Column class with the specified text and image.
	/// </summary>
	/// <param name="text">The text of this column.</param>
	/// <param name="image">The image that appears within the columns header.</param>
	public PercentageColumn(string text, Image image) : base(text, image)
	{
		InitPercentageColumn();
	}

	/// <summary>
	/// Initializes a new instance of the Column class with the specified text, image
	/// and width.
	/// </summary>
	/// <param name="text">The text of this column.</param>
	/// <param name="image">The image that appears within the columns header.</param>
	/// <param name="width">The width of the column.</param>
	public PercentageColumn(string text, Image image, int width) : base(text, image, width)
	{
		InitPercentageColumn();
	}

	/// <summary>
	/// Initializes a new instance of the Column class with the specified text, image,
	/// width and moveable setting.
	/// </summary>
	/// <param name="text">The text of this column.</param>
	/// <param name="image">The image that appears within the columns header.</param>
	/// <param name="width">The width of the column.</param>
	/// <param name="moveable">The moveable setting of this column.</param>
	public PercentageColumn(string text, Image image, int width, bool moveable) : base(text, image, width, moveable)
	{
		InitPercentageColumn();
	}

	/// <summary>
	/// Initialize the column
	/// </summary>
	void InitPercentageColumn()
	{
		drawPercentAsString = true;
		// This assigns the hiding Editable below, so it sets the editable field directly and
		// raises no change notification.
		Editable = false;
	}

	/// <summary>
	/// Gets the name of this column type
	/// </summary>
	public override string GetTypeName()
	{
		return "PercentageColumn";
	}

	/// <summary>
	/// Creates the view used for the column's cells
	/// </summary>
	/// <returns>A new ProgressBarCellRenderer</returns>
	public override ITableView CreateEditor()
	{
		// Cells of this column are shown through a ProgressBarCellRenderer from here, because
		// CreateRenderer returns null.
		return new ProgressBarCellRenderer();
	}

	/// <summary>
	/// Gets the format string of the column
	/// </summary>
	/// <returns>Always null</returns>
	public override string GetFormatString()
	{
		return null;
	}

	/// <summary>
	/// Get the renderer which is reposnsible for drawing the column
	/// </summary>
	/// <returns>Always null</returns>
	public override ICellRenderer CreateRenderer()
	{
		return null;
	}

	#region Properties

	[Category("Appearance")]
	[DefaultValue(true)]
	[Description("Indicates whether a Cell's percantage value is drawn as a string")]
	public bool DrawPercentAsString
	{
		get {return drawPercentAsString;}
		set 
		{
			// Listeners are notified only on a real change. The notification is reported as a
			// StringFormat change with no extra data.
			if (drawPercentAsString != value)
			{
				drawPercentAsString = value;
				OnPropertyChanged(new CellEntry(this, ChangeType.StringFormat, null));
			}
		}
	}

	[Browsable(false), 
	EditorBrowsable(EditorBrowsableState.Never)]
	public override Type CellType
	{
		// Hidden from the property grid and from editor completion, because the cell type is fixed
		// for this column.
		get {return typeof(ValueComparer);}
	}

	/// <summary>
	/// Gets or sets the cell's editable state
	/// </summary>
	[Category("Appearance")]
	[DefaultValue(false)]
	[Description("Controls whether the column's cell contents are able to be changed by the user")]
	public new bool Editable
	{
		// Because this member is declared with new, it hides the inherited one. Code holding a
		// plain Column reference reaches the base member, not this one.
		get {return editable;}
		set {editable = value;}
	}
	#endregion
}
