/// <summary>
/// Orders items by Value through the default non-generic comparer, with a null value placed before
/// any non-null one. When values tie and the column has CompareTextOnTie set, Text decides, again
/// with null first.
/// </summary>
internal sealed class ItemNumericComparer : ItemComparerBase {
    protected override int CompareItems(CellItem x, CellItem y) {
        int result = 0;
        if (x.Value == null) {
            if (y.Value == null) {
                result = 0;
            }
        }

        // Non-null values are compared with each other here, so two non-null values tie only when equal
        // at this step.
        if (x.Value == null) {
            if (y.Value != null) {
                result = -1;
            }
        } else if (y.Value == null) {
            result = 1;
        } else {
            result = System.Collections.Comparer.Default.Compare(x.Value, y.Value);
        }

        // E.g. values 5 and 5 with texts "b" and "a" give a positive result when the column breaks
        // ties by text.
        if (result == 0 && ((ColumnInfo)GetOwner().GetListView().Header.Columns[GetColumnIndex()]).CompareTextOnTie) {
            if (x.Text == null && y.Text == null) {
                return 0;
            }

            if (x.Text == null) {
                return -1;
            }

            result = x.Text.CompareTo(y.Text);
        }

        return result;
    }
}
