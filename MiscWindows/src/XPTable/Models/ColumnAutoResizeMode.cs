namespace XPTable.Models
{
    /// <summary>
    /// Gets or sets a value specifying the mode of auto resizing of a column.
    /// </summary>
    internal enum ColumnAutoResizeMode
    {
        /// <summary>
        /// The column is resized to fill the remaining display area.
        /// </summary>
        Any = 0,

        /// <summary>
        /// The column is shrunk by half when there is not enough space to 
        /// display the column in its specified width.
        /// </summary>
        Shrink = 1,

        /// <summary>
        /// The column is resized to display as much of its content in its
        /// specified width.
        /// </summary>
        Grow = 2,
    }
}
