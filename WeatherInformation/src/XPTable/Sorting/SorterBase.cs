using System;
using System.Collections;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

/// <summary>
/// This is the base for row sorters over a TableModel. Subclasses supply Sort and use CompareRows
/// together with the row-moving helpers. The sort comes from a primary column with its own order,
/// and tie-breakers come from the sort-column list.
/// </summary>
public abstract class SorterBase
{
	private TableModel m_oTable = null;
	private int m_nSortColumn;
	private IComparer m_oCurrentComparer;
	private SortOrder m_eSortOrder = SortOrder.None;
	private SortColumnCollection m_oSortColumns = new SortColumnCollection();
	private ComparerCollection m_oColumnComparers = new ComparerCollection();

	public abstract void Sort();
	
	public SorterBase(TableModel oTable, int nSortColumn, IComparer oSortComparer, SortOrder eSortOrder)
	{
		m_oTable = oTable;
		m_nSortColumn = nSortColumn;
		m_oCurrentComparer = oSortComparer;
		m_eSortOrder = eSortOrder;
	}

	/// <summary>
	/// With no sort order set, every pair compares equal. Null rows sort before non-null ones. A
	/// child row is compared through its parent, so children stay with their parent row.
	/// </summary>
	protected int CompareRows(Row oRowA, Row oRowB)
	{
		int iCompareResult = 0;
		if (GetSortOrder() != SortOrder.None)
		{
			if (oRowA == null && oRowB == null)
			{
				iCompareResult = 0;
			}
			else if (oRowA == null)
			{
				iCompareResult = -1;
			}
			else if (oRowB == null)
			{
				iCompareResult = 1;
			}
			else if (oRowA.Parent == null)
			{
				if (oRowB.Parent == null)
				{
					// Parent A == null && Parent B == null => Compare rows
					iCompareResult = CompareItems(oRowA, oRowB);
				}
				else
				{
					// Parent A == null && Parent B != null => Compare row A to parent B
					iCompareResult = CompareItems(oRowA, oRowB.Parent);
				}
			}
			else if (oRowB.Parent == null)
			{
				// Parent A != null && Parent B == null => Compare parent A to row B
				iCompareResult = CompareItems(oRowA.Parent, oRowB);
			}
			else if (oRowA.Parent.Tag == oRowB.Parent.Tag)
			{
				// Rows whose parents share a tag are ordered by their own text in the sorted column,
				// in ascending order, whatever the sort order.
				iCompareResult = string.Compare(oRowA.Cells[GetColumn()]?.Text, oRowB.Cells[GetColumn()]?.Text);
			}
			else
			{
				// Parent A != null && Parent B != null => Compare parent A to parent B
				iCompareResult = CompareItems(oRowA.Parent, oRowB.Parent);
			}
		}
		
		return iCompareResult;
	}

	/// <summary>
	/// Only the primary column's result is flipped by the sorter-wide order. Each tie-breaker
	/// column is flipped by its own order instead.
	/// </summary>
	protected virtual int CompareItems(Row oRowA, Row oRowB)
	{
	    int iCompareResult = CompareColumn(oRowA, oRowB, GetColumn(), GetComparer());
		if (iCompareResult == 0)
		{
			int i = 0;
			foreach (SortColumn iColumn in GetSortColumns())
			{
				// The comparer at index i belongs to the i-th sort column. The two lists must be
				// the same length and kept in the same order.
				IComparer oColumnComparer = GetComparers()[i];

				iCompareResult = CompareColumn(oRowA, oRowB, iColumn.GetColumn(), oColumnComparer);
				if (iCompareResult != 0)
				{
					if (iColumn.GetSortOrder() != SortOrder.Descending)
					{
						break;
					}

					iCompareResult = -iCompareResult;
					break;
				}
				
				i++;
			}
		}
		else if (GetSortOrder() == SortOrder.Descending)
		{
			iCompareResult = -iCompareResult;
		}
		
		return iCompareResult;
	}

	/// <summary>
	/// Null cells sort before non-null ones. The column comparer only ever sees two non-null cells.
	/// </summary>
	protected virtual int CompareColumn(Row oRowA, Row oRowB, int nColumn, IComparer oColumnComparer)
	{
		Cell oItemA = oRowA.Cells[nColumn];
		Cell oItemB = oRowB.Cells[nColumn];

		if (oItemA == null && oItemB == null)
		{
			return 0;
		}

		if (oItemA == null)
		{
			return -1;
		}

		if (oItemB == null)
		{
			return 1;
		}

		return oColumnComparer.Compare(oItemA, oItemB);
	}

	/// <summary>
	/// The row is held in a local first, because the first SetItem overwrites slot A before it is
	/// copied to B.
	/// </summary>
	protected void SwapRows(int nListItemIndexA, int nListItemIndexB)
	{
		Row oRow = GetTableModel().Rows[nListItemIndexA];
		GetTableModel().Rows.SetRow(nListItemIndexA, GetTableModel().Rows[nListItemIndexB]);
		GetTableModel().Rows.SetRow(nListItemIndexB, oRow);
	}

	/// <summary>
	/// This copies B into slot A, so that row appears twice until it is overwritten.
	/// </summary>
	protected void CopyRow(int nListItemIndexA, int nListItemIndexB)
	{
		GetTableModel().Rows.SetRow(nListItemIndexA, GetTableModel().Rows[nListItemIndexB]);
	}

	protected void SetRow(int nListItemIndexA, Row oRowB)
	{
		GetTableModel().Rows.SetRow(nListItemIndexA, oRowB);
	}

	public TableModel GetTableModel()
	{
		return m_oTable;
	}

	public int GetColumn()
	{
		return m_nSortColumn;
	}

	public IComparer GetComparer()
	{
		return m_oCurrentComparer;
	}

	public SortOrder GetSortOrder()
	{
		return m_eSortOrder;
	}

	public SortColumnCollection GetSortColumns()
	{
		return m_oSortColumns;
	}

	public void SetSortColumns(SortColumnCollection oSortColumns)
	{
		m_oSortColumns = oSortColumns;
	}

	public ComparerCollection GetComparers()
	{
		return m_oColumnComparers;
	}

	public void SetComparers(ComparerCollection oColumnComparers)
	{
		m_oColumnComparers = oColumnComparers;
	}
}
