/*
 * Options for drop-down editors and for the user action that starts editing.
 */
namespace XPTable.Editors
{
	public enum DropDownStyle
	{
		DropDown = 1,
		DropDownList = 2,
	}

	public enum EditStartAction
	{
		DoubleClick = 1,
		SingleClick = 2,
		CustomKey = 3,
		KeyPress = 4,
		KeyPressDoubleClick = 5,
	}
}
