/*
 * States for drawing an up-down control, from normal to disabled.
 */
namespace XPTable.Themes
{
	public enum UpDownState
	{
		Normal = 1,
		Hot = 2,
		Pressed = 3,
		Disabled = 4,
	}
}
