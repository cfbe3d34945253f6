/*
 * Orders table cells by their Data values. Two nulls are equal and null sorts first; otherwise
 * CompareTo decides for matching IComparable types.
 */
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

/// <summary>
/// Compares cells by their data values.
/// </summary>
public sealed class NumberComparer : ComparerBase
{
	public NumberComparer(TableModel tableModel, int column, SortOrder sortOrder)
		: base(tableModel, column, sortOrder) { }

	protected override int CompareItems(Cell c1, Cell c2)
	{
		object o1 = c1.Data;
		object o2 = c2.Data;

		if (o1 == null && o2 == null)
			return 0;
		if(o1 == null)
			return -1;
		if(o2 == null) 
			return 1;

		// Values of different runtime types return 1 in either order, so an Int32 5 and an Int64 5
		// never compare equal.
		if (o1.GetType() != o2.GetType())
		{
			return 1;
		}

		System.IComparable ic1 = o1 as System.IComparable;
		System.IComparable ic2 = o2 as System.IComparable;

		if (ic1 != null && ic2 != null)
		{
			return ic1.CompareTo(ic2);
		}
		return 1;
	}

}
