namespace XPTable.Models 
{
    /// <summary>
    /// Gets or sets a value specifying the column header state.
    /// </summary>
    internal enum ColumnState
    {
        /// <summary>
        /// The column is in its normal state.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// The mouse is currently hovering over the column with the left 
        /// mouse button not pressed.
        /// </summary>
        Hot = 2,

        /// <summary>
        /// The left mouse button is currently pressed while hovering 
        /// over the column header.
        /// </summary>
        Pressed = 3,
    }

}
