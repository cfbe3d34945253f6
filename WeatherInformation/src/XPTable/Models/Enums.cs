/*
 * Table model enumerations for column layout and state, grid lines, image sizing, row alignment
 * and selection style.
 */
namespace XPTable.Models
{
	public enum CheckBoxColumnStyle
	{
		CheckBox = 1,
		RadioButton = 2,
	}

	public enum ColumnAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}

	public enum ColumnAutoResizeMode
	{
		Any = 0,
		Shrink = 1,
		Grow = 2,
	}

	public enum ColumnState
	{
		Normal = 1,
		Hot = 2,
		Pressed = 3,
	}

	public enum GridLineStyle
	{
		Solid = 0,
		Dash = 1,
		Dot = 2,
		DashDot = 3,
		DashDotDot = 4,
	}

	/// <summary>
	/// Both equals Columns | Rows numerically (3), though the enum has no Flags attribute.
	/// </summary>
	public enum GridLines
	{
		None = 0,
		Columns = 1,
		Rows = 2,
		Both = 3,
		RowsOnlyParent = 4,
		RowsColumnsOnlyParent = 5,
	}

	public enum ImageSizeMode
	{
		Normal = 0,
		/// <summary>
		/// Using SizedToFit gives a build warning, not an error, because the second argument is
		/// false.
		/// </summary>
		[System.Obsolete("This is not implemented.", false)]
		SizedToFit = 1,
		ScaledToFit = 2,
		NoClip = 3,
	}

	public enum RowAlignment
	{
		Top = 0,
		Center = 1,
		Bottom = 2,
	}

	public enum SelectionStyle
	{
		ListView = 0,
		Grid = 1,
	}
}
