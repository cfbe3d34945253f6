/// <summary>
/// Orders GridRow objects ascending by aku(). A null row sorts before any non-null row, and two
/// nulls compare equal. An argument of any other type makes the cast throw.
/// </summary>
internal sealed class ItemSortComparer : System.Collections.IComparer {

    #region IComparer Members

    public int Compare(object x, object y) {

        GridRow rowX = (GridRow)x;
        GridRow rowY = (GridRow)y;

        if (rowX == null) {
            if (rowY == null) {
                return 0;
            }
        }
        if (rowX == null) {
            return -1;
        }
        if (rowY == null) {
            return 1;
        }
        if (rowX.aku() < rowY.aku()) {
            return -1;
        }
        if (rowX.aku() > rowY.aku()) {
            return 1;
        }

        return 0;
    }

    #endregion
}
