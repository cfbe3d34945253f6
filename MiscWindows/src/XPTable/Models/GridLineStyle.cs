namespace XPTable.Models
{
    /// <summary>
    /// Gets or sets a value specifying the line style of the grid lines displayed 
    /// between individual cells.
    /// </summary>
    internal enum GridLineStyle 
    {
        /// <summary>
        /// A solid line.
        /// </summary>
        Solid = 0,

        /// <summary>
        /// A line consisting of dashes.
        /// </summary>
        Dash = 1,

        /// <summary>
        /// A line consisting of dots.
        /// </summary>
        Dot = 2,

        /// <summary>
        /// A line consisting of a repeating pattern of dash-dot.
        /// </summary>
        DashDot = 3,

        /// <summary>
        /// A line consisting of a repeating pattern of dash-dot-dot.
        /// </summary>
        DashDotDot = 4,
    }
}
