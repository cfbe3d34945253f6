using System;
using System.Collections;
using System.Windows.Forms;

internal abstract class ItemComparer : IComparer
  {
  private StatusProvider column;
  private int columnIndex;

  protected abstract int CompareItems(GridCell left, GridCell right);

  public ItemComparer(StatusProvider refObject, int refColumn, SortOrder refSortOrder)
  {
    this.column = refObject;
    this.columnIndex = refColumn;
  }

  public virtual int Compare(object invar1, object invar2)
  {
    // A non-GridCell argument throws, so a null argument also lands here, in GetType, before the
    // null checks below.
    if (!(invar1 is GridCell))
      throw new ArgumentException("Недопустимый тип объекта (" + invar1.GetType().FullName + ")", "invar1");
    if (!(invar2 is GridCell))
      throw new ArgumentException("Недопустимый тип объекта (" + invar2.GetType().FullName + ")", "invar2");
    GridCell objL = (GridCell) invar1;
    GridCell objR = (GridCell) invar2;
    // Nulls sort before non-null cells, and two nulls compare equal.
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

  public StatusProvider GetColumn() => this.column;

  public int GetColumnIndex() => this.columnIndex;
}
