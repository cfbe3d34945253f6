namespace XPTable.Editors
{
	/// <summary>
	/// Specifies the action that will begin editing a cell.
	/// </summary>
	internal enum EditStartAction
	{
		/// <summary>
		/// Specifies that the cell will go into edit mode when it is double clicked.
		/// </summary>
		DoubleClick = 1,

		/// <summary>
		/// Specifies that the cell will go into edit mode when it is single clicked.
		/// </summary>
		SingleClick = 2,

		/// <summary>
		/// Specifies that the cell will go into edit mode when a custom key is pressed.
		/// </summary>
		CustomKey = 3,

		/// <summary>
		/// Specifies that the cell will go into edit mode when a key is pressed.
		/// </summary>
		KeyPress = 4,

		/// <summary>
		/// Specifies that the cell will go into edit mode when it is single clicked and a key is pressed.
		/// </summary>
		KeyPressDoubleClick = 5
	}
}
