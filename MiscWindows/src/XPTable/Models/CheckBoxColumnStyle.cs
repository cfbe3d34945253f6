namespace XPTable.Models
{
    /// <summary>
    /// Gets or sets a value specifying the style of the CheckBoxColumn.
    /// </summary>
    internal enum CheckBoxColumnStyle
    {
        /// <summary>
        /// The CheckBoxColumn displays a rectangular box the user can toggle
        /// by clicking the mouse.
        /// </summary>
        CheckBox = 1,

        /// <summary>
        /// The CheckBoxColumn displays a circle the user can toggle by clicking 
        /// the mouse.
        /// </summary>
        RadioButton = 2,
    }
}
