namespace XPTable.Themes
{
	/// <summary>
	/// Specifies the state of an up-down button.
	/// </summary>
	internal enum UpDownState
	{
		/// <summary>
		/// Specifies the normal state.
		/// </summary>
		Normal = 1,

		/// <summary>
		/// Specifies the state of the button when the scrollbar is in the "hot" state.
		/// </summary>
		Hot = 2,

		/// <summary>
		/// Specifies the state of the button when the scrollbar is state "pressed".
		/// </summary>
		Pressed = 3,

		/// <summary>
		/// Specifies the state of the button when the scrollbar is state "inactive".
		/// </summary>
		Disabled = 4
	}
}
