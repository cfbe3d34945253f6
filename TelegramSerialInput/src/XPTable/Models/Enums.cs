namespace XPTable.Models
{
	/// <summary>
	/// Specifies a column's style.
	/// </summary>
	internal enum ColumnAlignment
	{
		/// <summary>
		/// Specifies that text should be aligned with the left margin of the column.
		/// </summary>
		Left = 0,

		/// <summary>
		/// Specifies that text should be aligned in the center of the column.
		/// </summary>
		Center = 1,

		/// <summary>
		/// Specifies that text should be aligned with the right margin of the column.
		/// </summary>
		Right = 2
	}

	/// <summary>
	/// Specifies the auto resize mode for a column.
	/// </summary>
	internal enum ColumnAutoResizeMode
	{
		/// <summary>
		/// Specifies that the column can grow or shrink to accommodate its cells.
		/// </summary>
		/// <remarks>
		/// When the dimensions of the TableModel are changed, the column resizes
		/// to accommodate its cells. Also, when the column is resized manually
		/// it will only shrink to the minimum width of the cells, and cannot
		/// be increased.
		/// </remarks>
		Any = 0,

		/// <summary>
		/// Specifies that the column can only shrink to accommodate its cells.
		/// </summary>
		/// <remarks>
		/// When the column is resized manually it will only shrink to the
		/// minimum width of the cells, and cannot be increased.
		/// </remarks>
		Shrink = 1,

		/// <summary>
		/// Specifies that the column can only grow to accommodate its cells.
		/// </summary>
		/// <remarks>
		/// When the dimensions of the TableModel are changed, the column resizes
		/// to accommodate its cells.
		/// </remarks>
		Grow = 2
	}


	/// <summary>
	/// Specifies the state of a column header.
	/// </summary>
	internal enum ColumnState
	{
		/// <summary>
		/// Specifies the normal state of the column.
		/// </summary>
		Normal = 1,

		/// <summary>
		/// Specifies the hot state of the column, that is the mouse is over the column.
		/// </summary>
		Hot = 2,

		/// <summary>
		/// Specifies the pressed state of the column, that is the mouse is down.
		/// </summary>
		Pressed = 3
	}

	/// <summary>
	/// Specifies the grid line style for the table's borders.
	/// </summary>
	internal enum GridLines
	{
		/// <summary>
		/// Specifies no grid lines, including border lines.
		/// </summary>
		None = 0,

		/// <summary>
		/// Specifies grid lines for columns only.
		/// </summary>
		Columns = 1,

		/// <summary>
		/// Specifies grid lines for rows only.
		/// </summary>
		Rows = 2,

		/// <summary>
		/// Specifies grid lines for both rows and columns.
		/// </summary>
		Both = 3,

		/// <summary>
		/// Specifies grid lines for parent rows only.
		/// </summary>
		RowsOnlyParent = 4,

		/// <summary>
		/// Specifies grid lines for parent rows and columns.
		/// </summary>
		RowsColumnsOnlyParent = 5
	}

	/// <summary>
	/// Specifies the grid line style for the grid's lines.
	/// </summary>
	internal enum GridLineStyle
	{
		/// <summary>
		/// Specifies a solid grid line.
		/// </summary>
		Solid = 0,

		/// <summary>
		/// Specifies a dashed grid line.
		/// </summary>
		Dash = 1,

		/// <summary>
		/// Specifies a dotted grid line.
		/// </summary>
		Dot = 2,

		/// <summary>
		/// Specifies a dash-dot line.
		/// </summary>
		DashDot = 3,

		/// <summary>
		/// Specifies a dash-dot-dot line.
		/// </summary>
		DashDotDot = 4
	}

	/// <summary>
	/// Specifies the size mode of an image in a cell.
	/// </summary>
	internal enum ImageSizeMode
	{
		/// <summary>
		/// Specifies the normal size mode. The image size is not changed.
		/// </summary>
		Normal = 0,

		/// <summary>
		/// [This member is not yet implemented.] Specifies that the image should
		/// be sized to fit within the cell. The image's aspect ratio is not maintained.
		/// </summary>
		[System.Obsolete("This is not implemented.")]
		SizedToFit = 1,

		/// <summary>
		/// Specifies that the image should be sized to fit within the cell. The image's 
		/// aspect ratio is maintained.
		/// </summary>
		ScaledToFit = 2,

		/// <summary>
		/// Specifies no clipping. The image is shown at its normal size,
		/// even if it extends outside the bound of the cell.
		/// </summary>
		NoClip = 3
	}

	/// <summary>
	/// Specifies how a row's cells should be aligned vertically inside a row.
	/// </summary>
	internal enum RowAlignment
	{
		/// <summary>
		/// Specifies that cells should be aligned at the top of the row.
		/// </summary>
		Top = 0,

		/// <summary>
		/// Specifies that cells should be aligned in the center of the row.
		/// </summary>
		Center = 1,

		/// <summary>
		/// Specifies that cells should be aligned at the bottom of the row.
		/// </summary>
		Bottom = 2
	}

	/// <summary>
	/// Specifies the style of the selection in a table.
	/// </summary>
	internal enum SelectionStyle
	{
		/// <summary>
		/// Specifies a style similar to the Windows Forms ListView control.
		/// </summary>
		ListView = 0,

		/// <summary>
		/// Specifies a grid style selection.
		/// </summary>
		Grid = 1
	}
}
