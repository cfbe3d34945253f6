namespace XPTable.Models
{
	/// <summary>
	/// Specifies the style of a CheckBoxColumn.
	/// </summary>
	internal enum CheckBoxColumnStyle
	{
		/// <summary>
		/// Specifies a CheckBox style column.
		/// </summary>
		CheckBox = 1,

		/// <summary>
		/// Specifies a RadioButton style column.
		/// </summary>
		RadioButton = 2
	}
}
