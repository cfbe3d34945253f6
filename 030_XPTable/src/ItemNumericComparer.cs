/// <summary>
/// Orders items by Value with null first. When values tie, the column can ask for a text comparison
/// as a tie-breaker.
/// </summary>
internal sealed class ItemNumericComparer : ItemComparerBase {
    protected override int CompareItems(CellItem x, CellItem y) {
        int result = 0;
        if (x.Value == null) {
            if (y.Value == null) {
                result = 0;
            }
        }

        // Non-null values are not compared with each other here, so two non-null values always tie
        // at this step.
        if (x.Value == null) {
            if (y.Value != null) {
                result = -1;
            }
        } else if (y.Value == null) {
            result = 1;
        }

        if (result == 0 && ((ColumnInfo)GetOwner().GetListView().Header.Columns[GetColumnIndex()]).CompareTextOnTie) {
            if (x.Text == null && y.Text == null) {
                return 0;
            }

            // A null x text sorts first; when only y text is null, CompareTo returns 1 for a null
            // argument.
            if (x.Text == null) {
                return -1;
            }

            result = x.Text.CompareTo(y.Text);
        }

        return result;
    }
}
