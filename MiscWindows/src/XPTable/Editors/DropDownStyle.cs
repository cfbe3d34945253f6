namespace XPTable.Editors
{
    /// <summary>
    /// Gets or sets a value specifying the style of the ComboBoxCellEditor.
    /// </summary>
    internal enum DropDownStyle
    {
        /// <summary>
        /// Allows you to choose an item from the drop-down list or 
        /// enter text manually.
        /// </summary>
        DropDown = 1,

        /// <summary>
        /// The ComboBoxCellEditor only allows the user to select 
        /// items from the drop-down.
        /// </summary>
        DropDownList = 2,
    }
}
