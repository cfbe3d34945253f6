/*
 * Abstract IComparer for table cells that accepts only Cell or null arguments. It sorts nulls
 * before any cell and hands two non-null cells to the subclass's CompareItems. The constructor
 * stores the table model and column index, which subclasses read through the getters; the sort
 * order argument is not kept.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Sorting;

public abstract class ComparerBase : IComparer
  {
  private TableModel tableModel;
  private int columnIndex;

  protected abstract int CompareItems(Cell left, Cell right);

  public ComparerBase(TableModel refObject, int refColumn, SortOrder refSortOrder)
  {
    this.tableModel = refObject;
    this.columnIndex = refColumn;
  }

  public virtual int Compare(object invar1, object invar2)
  {
    // A non-Cell argument throws; a null argument passes on to the null checks below.
    if (invar1 != null && !(invar1 is Cell))
      throw new ArgumentException("Недопустимый тип объекта (" + invar1.GetType().FullName + ")", "invar1");
    if (invar2 != null && !(invar2 is Cell))
      throw new ArgumentException("Недопустимый тип объекта (" + invar2.GetType().FullName + ")", "invar2");
    Cell objL = (Cell) invar1;
    Cell objR = (Cell) invar2;
    // Two nulls compare equal, and a single null sorts before any cell, so CompareItems never
    // receives null.
    if (objL == null)
    {
      if (objR == null)
        return 0;
    }
    if (objL == null)
      return -1;
    if (objR == null)
      return 1;
    return this.CompareItems(objL, objR);
  }

  public TableModel GetTableModel() => this.tableModel;

  public int GetColumnIndex() => this.columnIndex;
}
