// XPTable stand-in (see README, "XPTable"): no copy holds the sort columns; written from SorterBase, its one caller.
using System.Collections;
using System.Windows.Forms;

namespace XPTable.Sorting
{
	/// <summary>A column that breaks ties in a sort, with its own order.</summary>
	public sealed class SortColumn
	{
		private readonly int column;
		private readonly SortOrder sortOrder;

		public SortColumn(int column, SortOrder sortOrder)
		{
			this.column = column;
			this.sortOrder = sortOrder;
		}

		public int GetColumn() => column;
		public SortOrder GetSortOrder() => sortOrder;
	}

	/// <summary>The tie-breaking columns of a sort, in order; the comparer at the same index of the sorter's comparers sorts each.</summary>
	public sealed class SortColumnCollection : CollectionBase
	{
		public int Add(SortColumn sortColumn) => List.Add(sortColumn);
		public SortColumn this[int index] => (SortColumn)List[index];
	}
}
