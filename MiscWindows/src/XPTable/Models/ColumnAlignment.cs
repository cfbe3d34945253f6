namespace XPTable.Models
{
    /// <summary>
    /// Gets or sets a value specifying the horizontal text alignment of a column's 
    /// header text.
    /// </summary>
    internal enum ColumnAlignment 
    {
        /// <summary>
        /// The text is aligned to the left of the cell.
        /// </summary>
        Left = 0,
        
        /// <summary>
        /// The text is aligned in the center of the cell.
        /// </summary>
        Center = 1,

        /// <summary>
        /// The text is aligned to the right of the cell.
        /// </summary>
        Right = 2,
    }
}
