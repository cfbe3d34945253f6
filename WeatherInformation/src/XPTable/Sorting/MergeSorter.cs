/*
 * Sorts the table model's rows in place with a recursive merge sort. Each half is sorted, then
 * merged by shifting rows rather than by copying into a buffer.
 */
using System.Collections;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

public sealed class MergeSorter : SorterBase
{
    public MergeSorter(TableModel tableModel, int column, IComparer comparer, SortOrder sortOrder)
        : base(tableModel, column, comparer, sortOrder) { }

    public override void Sort()
    {
        // With an empty table, high is -1 and the low >= high check ends at once.
        MergeSort(0, GetTableModel().Rows.Count - 1);
    }
    
    private void MergeSort(int low, int high)
    {
        if (GetTableModel() == null)
        {
            return;
        }
        if (low >= high)
        {
            return;
        }
        int right, index;
        // For example, low 0 and high 5 give middle 2, so the halves are 0..2 and 3..5.
        int middle = (low + high) / 2;
        MergeSort(low, middle);
        MergeSort(middle + 1, high);
        int leftEnd = middle;
        right = middle + 1;
        while (low <= leftEnd && right <= high)
        {
            if (CompareRows(GetTableModel().Rows[low], GetTableModel().Rows[right]) < 0)
            {
                low++;
            }
            else
            {
                // Rows low..right-1 move up one slot and the right row drops in at low, so the
                // left run and both cursors advance by one.
                Row row = GetTableModel().Rows[right];
                for (index = right - 1; index >= low; index--)
                {
                    SetRow(index + 1, GetTableModel().Rows[index]);
                }
                SetRow(low, row);
                low++;
                leftEnd = leftEnd + 1;
                right = right + 1;
            }
        }
    }
}
