/// <summary>
/// Ordinal-free culture string order with null texts sorted before all others.
/// </summary>
internal sealed class ItemTextComparer : ItemComparerBase {
    protected override int CompareItems(CellItem x, CellItem y) {
        string first = x.Text;
        string second = y.Text;
        if (first == null) {
            if (second == null) {
                return 0;
            }
        }

        if (first == null) {
            return -1;
        }

        if (second == null) {
            return 1;
        }

        return first.CompareTo(second);
    }
}
