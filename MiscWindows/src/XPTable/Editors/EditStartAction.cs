namespace XPTable.Editors 
{
    /// <summary>
    /// Gets or sets a value specifying what action is needed to invoke a 
    /// cell editor.
    /// </summary>
    internal enum EditStartAction 
    {
        /// <summary>
        /// Cell editing is started by double clicking on a cell.
        /// </summary>
        DoubleClick = 1,

        /// <summary>
        /// Cell editing is started by clicking once on a cell.
        /// </summary>
        SingleClick = 2,

        /// <summary>
        /// Cell editing is started by pressing custom keys. 
        /// These keys should be registered via Table.ParentEditKeys.
        /// Disabled for CheckBox cells.
        /// </summary>
        CustomKey = 3,

        /// <summary>
        /// Cell editing is started by pressing any key. This applies to
        /// all alphanumeric keys and any others.
        /// Disabled for CheckBox cells.
        /// </summary>
        KeyPress = 4,

        /// <summary>
        /// Cell editing is started either by double clicking on a cell or
        /// by typing any key. This applies to all alphanumeric keys and any others. 
        /// Disabled for CheckBox cells.
        /// </summary>
        KeyPressDoubleClick = 5,
    }
}
