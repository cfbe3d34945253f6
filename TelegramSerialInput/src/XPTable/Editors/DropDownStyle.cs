namespace XPTable.Editors
{
	/// <summary>
	/// Specifies the style of a drop-down combo box.
	/// </summary>
	internal enum DropDownStyle
	{
		/// <summary>
		/// Specifies a drop-down list that displays a text box. The user can select a value from the 
		/// drop-down list or enter a new value.
		/// </summary>
		DropDown = 1,

		/// <summary>
		/// Specifies a drop-down list.
		/// </summary>
		DropDownList = 2
	}
}
