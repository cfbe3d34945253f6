/*
 * Sorts the table model's rows in place by heap sort: the base class compares and swaps rows, Sort
 * builds a heap, then repeatedly moves the top row behind a shrinking range.
 */
using System.Collections;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

public sealed class HeapSorter : SorterBase
{
	public HeapSorter(TableModel tableModel, int column, IComparer comparer, SortOrder sortOrder)
		: base(tableModel, column, comparer, sortOrder) { }

	public override void Sort()
	{
		
		if (this.GetTableModel() == null)
		{
			return;
		}
		int count = this.GetTableModel().Rows.Count;
		// Heap nodes are numbered from one, with node n holding row n-1 and its children at 2n and
		// 2n+1; for 7 rows, sifting starts at node 3.
		int parent = count / 2;
		while (parent > 0)
		{
			this.SiftDown(parent, count);
			parent--;
		}
		do
		{
			this.SwapRows(0, count - 1);
			count--;
			this.SiftDown(1, count);
		}
		while (count > 1);
	}
	
	private void SiftDown(int node, int size)
	{
		bool sifting = true;
		while (node <= size / 2 & sifting)
		{
			int child = node + node;
			// Picks whichever child compares greater.
			if (child < size && this.CompareRows(this.GetTableModel().Rows[child - 1], this.GetTableModel().Rows[child]) < 0)
			{
				child++;
			}
			if (this.CompareRows(this.GetTableModel().Rows[node - 1], this.GetTableModel().Rows[child - 1]) >= 0)
			{
				sifting = false;
			}
			else
			{
				this.SwapRows(node - 1, child - 1);
				node = child;
			}
		}
	}
}
