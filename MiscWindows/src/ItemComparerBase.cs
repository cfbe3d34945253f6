using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Base IComparer for sort cells. Subclasses compare two non-null Cell2 values in CompareCells.
/// </summary>
internal abstract class ItemComparerBase : IComparer
{
	protected abstract int CompareCells(Cell2 p0, Cell2 p1);

	public ItemComparerBase(GridModel gridModel, int sortColumn, SortOrder sortOrder)
	{
		this.gridModel = gridModel;
		this.sortColumn = sortColumn;
	}

	public virtual int Compare(object x, object y)
	{
		// Both arguments must be Cell2 or null. Anything else is rejected with an ArgumentException
		// naming its runtime type and the argument; null passes on to the null checks below.
		if (x != null && !(x is Cell2))
		{
			throw new ArgumentException(StringResources.Resolve(835318126) + x.GetType().FullName + StringResources.Resolve(835318131), StringResources.Resolve(835318107));
		}
		if (y != null && !(y is Cell2))
		{
			throw new ArgumentException(StringResources.Resolve(835318126) + y.GetType().FullName + StringResources.Resolve(835318131), StringResources.Resolve(835318102));
		}
		Cell2 cell1 = (Cell2)x;
		Cell2 cell2 = (Cell2)y;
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
		return this.CompareCells(cell1, cell2);
	}

	public GridModel GetListView()
	{
		return this.gridModel;
	}

	public int GetSortColumn()
	{
		return this.sortColumn;
	}

	private GridModel gridModel;

	private int sortColumn;
}
