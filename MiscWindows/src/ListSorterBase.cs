/*
 * Holds the sort settings for a GridModel's rows and the row comparison that subclasses use in
 * Prepare, moving rows with SwapItems, CopyItem and SetItem. CompareItems handles null rows and
 * rows linked through eck, then CompareByColumns compares the main column and breaks ties through
 * GetColumns and GetComparers.
 */
using System.Collections;
using System.Windows.Forms;

internal abstract class ListSorterBase
{
	private GridModel gridModel;

	private int sortColumn;

	private IComparer comparer;

	private SortOrder sortOrder;

	private ColumnCollection columns;

	private ComparerList comparers;

	public abstract void Prepare();

	public ListSorterBase(GridModel gridModel, int sortColumn, IComparer comparer, SortOrder sortOrder)
	{
		this.gridModel = gridModel;
		this.sortColumn = sortColumn;
		this.comparer = comparer;
		this.sortOrder = sortOrder;
		this.columns = new ColumnCollection();
		this.comparers = new ComparerList();
	}

	protected int CompareItems(ListRow item1, ListRow item2)
	{
		int result = 0;
		// With SortOrder.None every pair compares equal, so no reordering follows from these
		// results.
		if (this.GetSortOrder() == SortOrder.None)
		{
			result = 0;
		}
		else if (item1 == null && item2 == null)
		{
			result = 0;
		}
		else if (item1 == null)
		{
			result = -1;
		}
		else if (item2 == null)
		{
			result = 1;
		}
		else if (item1.eck == null)
		{
			if (item2.eck == null)
			{
				result = this.CompareByColumns(item1, item2);
			}
			else
			{
				result = this.CompareByColumns(item1, item2.eck);
			}
		}
		else if (item2.eck == null)
		{
			result = this.CompareByColumns(item1.eck, item2);
		}
		else if (item1.eck.yx() == item2.eck.yx())
		{
			result = item1.xx().CompareTo(item2.xx());
		}
		else
		{
			result = this.CompareByColumns(item1.eck, item2.eck);
		}
		return result;
	}

	protected virtual int CompareByColumns(ListRow item1, ListRow item2)
	{
		int result = this.CompareSubItems(item1, item2, this.GetSortColumn(), this.GetComparer());
		// The sorter's Descending order flips only the main column's result. A tie falls through
		// to the extra columns, and each of those is flipped only by its own uv(). Example: the
		// main column ties, the first extra column ties, and the second returns 3 with uv()
		// Descending, so the result is -3.
		if (result == 0)
		{
			int index = 0;
			foreach (SortColumn column in this.GetColumns())
			{
				// Columns and comparers are read at the same index, so GetComparers must hold at
				// least as many entries as GetColumns.
				IComparer columnComparer = this.GetComparers()[index];
				result = this.CompareSubItems(item1, item2, column.uu(), columnComparer);
				if (result != 0)
				{
					if (column.uv() != SortOrder.Descending)
					{
						break;
					}
					result = -result;
					break;
				}
				index++;
			}
		}
		else if (this.GetSortOrder() == SortOrder.Descending)
		{
			result = -result;
		}
		return result;
	}

	protected virtual int CompareSubItems(ListRow item1, ListRow item2, int column, IComparer columnComparer)
	{
		Cell2 cell1 = item1.eci[column];
		Cell2 cell2 = item2.eci[column];
		// Null cells sort before non-null ones and two nulls tie, so the comparer only ever sees
		// two non-null cells.
		if (cell1 == null)
		{
			if (cell2 == null)
			{
				return 0;
			}
		}
		if (cell1 == null)
		{
			return -1;
		}
		if (cell2 == null)
		{
			return 1;
		}
		return columnComparer.Compare(cell1, cell2);
	}

	protected void SwapItems(int index1, int index2)
	{
		// The first row is saved before its slot is overwritten, so both rows survive the swap.
		ListRow item = this.GetListView().egs[index1];
		this.GetListView().egs.dbm(index1, this.GetListView().egs[index2]);
		this.GetListView().egs.dbm(index2, item);
	}

	protected void CopyItem(int target, int source)
	{
		this.GetListView().egs.dbm(target, this.GetListView().egs[source]);
	}

	protected void SetItem(int index, ListRow item)
	{
		this.GetListView().egs.dbm(index, item);
	}

	public GridModel GetListView()
	{
		return this.gridModel;
	}

	public int GetSortColumn()
	{
		return this.sortColumn;
	}

	public IComparer GetComparer()
	{
		return this.comparer;
	}

	public SortOrder GetSortOrder()
	{
		return this.sortOrder;
	}

	public ColumnCollection GetColumns()
	{
		return this.columns;
	}

	public void SetColumns(ColumnCollection columns)
	{
		this.columns = columns;
	}

	public ComparerList GetComparers()
	{
		return this.comparers;
	}

	public void SetComparers(ComparerList comparers)
	{
		this.comparers = comparers;
	}
}
