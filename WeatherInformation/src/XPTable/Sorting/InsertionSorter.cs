/*
 * Sorts the table model's rows in place with insertion sort. Each row is lifted out, earlier rows
 * that compare greater are shifted one slot right through SetRow, and the row is written into the
 * gap. The loop stops at equal rows, so equal rows keep their order.
 */
using System.Collections;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting {
    public sealed class InsertionSorter : SorterBase
    {
        public InsertionSorter(TableModel tableModel, int column, IComparer comparer, SortOrder sortOrder)
            : base(tableModel, column, comparer, sortOrder) { }

        public override void Sort() {
            if (GetTableModel() == null)
                return;

            RowCollection e = GetTableModel().Rows;
            for (int i = 1; i < e.Count; i++) {
                int j = i;
                Row tmp1 = e[i];
                while (j > 0 && CompareRows(e[j - 1], tmp1) > 0) {
                    SetRow(j, e[j - 1]);
                    j--;
                }
                SetRow(j, tmp1);
            }
        }
    }
}
