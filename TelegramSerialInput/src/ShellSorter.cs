/*
 * Sorts a table model's rows in place with a shell sort, comparing and moving rows through the
 * base class's CompareRows, CopyRow and SetRow.
 */
using System.Collections;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

/// <summary>
/// Sorts the rows with a shell sort.
/// </summary>
public sealed class ShellSorter : SorterBase
{
	public ShellSorter(TableModel tableModel, int column, IComparer comparer, SortOrder sortOrder)
		: base(tableModel, column, comparer, sortOrder) { }

	public override void Sort()
	{
		if (GetTableModel() == null)
		{
			return;
		}

		// Picks the largest gap in 1, 4, 13, 40 whose next step would exceed the row count; with
		// 20 rows the gaps are 13, 4, then 1.
		int gap = 1;
		while (gap * 3 + 1 <= GetTableModel().Rows.Count)
		{
			gap = 3 * gap + 1;
		}

		for (; gap > 0; gap /= 3)
		{
			for (int i = gap - 1; i < GetTableModel().Rows.Count; i++)
			{
				Row current = GetTableModel().Rows[i];
				int j = i;

				// Shifts rows larger than current up by one gap, then stores current in the freed
				// slot.
				while (j >= gap && CompareRows(GetTableModel().Rows[j - gap], current) > 0)
				{
					CopyRow(j, j - gap);
					j -= gap;
				}

				SetRow(j, current);
			}
		}
	}
}
