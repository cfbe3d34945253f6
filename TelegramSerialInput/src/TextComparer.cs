/*
 * Sorts table cells by their Text, placing null text before any string and comparing non-null
 * texts with string.CompareTo.
 */
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

public sealed class TextComparer : ComparerBase {
    public TextComparer(TableModel tableModel, int column, SortOrder sortOrder)
        : base(tableModel, column, sortOrder) { }

    protected override int CompareItems(Cell x, Cell y) {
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

        // E.g. null against "a" gives -1, and "a" against null gives 1.
        if (second == null) {
            return 1;
        }

        return first.CompareTo(second);
    }
}
