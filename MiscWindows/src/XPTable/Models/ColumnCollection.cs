/*
 * Ordered list of a ColumnModel's columns that keeps cached width totals and forwards add and
 * remove notifications to that model. Add, RemoveAt and Clear first change the list, then call
 * RecalculateLayout so the totals and each visible column's X offset match the new contents. Only
 * then do they raise the event, so handlers see the updated layout. Removing columns also detaches
 * any hosted controls in their cells from the table.
 */
using XPTable.Events;

namespace XPTable.Models;

public sealed class ColumnCollection : System.Collections.CollectionBase
{
    private ColumnModel m_Owner;
    private int m_TotalWidth;
    private int m_VisibleWidth;
    private int m_VisibleCount;
    private int m_SelectedIndex;

    public ColumnCollection(ColumnModel owner)
    {
        if (owner == null)
        {
            throw new System.ArgumentNullException(StringResources.Resolve(835315950));
        }
        m_Owner = owner;
        m_TotalWidth = 0;
        m_VisibleWidth = 0;
        m_VisibleCount = 0;
        m_SelectedIndex = -1;
    }

    public int Add(Column column)
    {
        if (column == null)
        {
            throw new System.ArgumentNullException(StringResources.Resolve(835315941));
        }
        int index = List.Add(column);
        RecalculateLayout();
        OnColumnAdded(new ColumnModelEventArgs(m_Owner, column, index, index));
        return index;
    }

    /// <summary>
    /// Each column goes through Add, so one event fires per column; a null element throws only
    /// after the earlier ones were added.
    /// </summary>
    public void AddRange(Column[] columns)
    {
        if (columns == null)
        {
            throw new System.ArgumentNullException(StringResources.Resolve(835315918));
        }
        for (int i = 0; i < columns.Length; i++)
        {
            Add(columns[i]);
        }
    }

    public void Remove(Column column)
    {
        int index = IndexOf(column);
        if (index != -1)
        {
            RemoveAt(index);
        }
    }

    /// <summary>
    /// Columns not in the collection are skipped, because Remove ignores an index of -1.
    /// </summary>
    public void RemoveRange(Column[] columns)
    {
        if (columns == null)
        {
            throw new System.ArgumentNullException(StringResources.Resolve(835315918));
        }
        for (int i = 0; i < columns.Length; i++)
        {
            Remove(columns[i]);
        }
    }

    /// <summary>
    /// Hides CollectionBase.RemoveAt; an out-of-range index is ignored instead of throwing.
    /// </summary>
    public new void RemoveAt(int index)
    {
        if (index >= 0 && index < Count)
        {
            Column column = this[index];
            // Hosted controls are detached while the column is still in the list, because
            // RemoveHostedControls finds cells by this column's position.
            RemoveHostedControls(index);
            List.RemoveAt(index);
            RecalculateLayout();
            OnColumnRemoved(new ColumnModelEventArgs(m_Owner, column, index, index));
        }
    }

    public new void Clear()
    {
        // An empty collection raises no event.
        if (Count == 0)
        {
            return;
        }
        for (int i = 0; i < Count; i++)
        {
            RemoveHostedControls(i);
            this[i].ColumnModel = null;
        }
        base.Clear();
        InnerList.Capacity = 0;
        RecalculateLayout();
        // A single event with a null column and indexes of -1 stands for the removal of all
        // columns.
        OnColumnRemoved(new ColumnModelEventArgs(m_Owner, null, -1, -1));
    }

    /// <summary>
    /// Walks every row of the owner's table and, where the cell at this column index holds a
    /// ControlHolder with a control, removes that control from the table's Controls.
    /// </summary>
    private void RemoveHostedControls(int columnIndex)
    {
        for (int row = 0; row < m_Owner.Table.RowCount; row++)
        {
            Cell cell = m_Owner.Table.TableModel.Rows[row].Cells[columnIndex];
            if (cell.Data is ControlHolder)
            {
                if ((cell.Data as ControlHolder).GetControl() != null)
                {
                    cell.Row.TableModel.Table.Controls.Remove((cell.Data as ControlHolder).GetControl());
                }
            }
        }
    }

    public int IndexOf(Column column)
    {
        for (int i = 0; i < Count; i++)
        {
            // The object casts force a reference comparison, ignoring any equality operator Column
            // might define.
            if ((object)this[i] == (object)column)
            {
                return i;
            }
        }
        return -1;
    }

    public int IndexOf(string text)
    {
        for (int i = 0; i < Count; i++)
        {
            // Returns the first column whose text matches by ordinal string comparison.
            if (this[i].Text == text)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Example: widths 50 visible, 30 hidden and 20 visible give total 100, visible width 70, count
    /// 2 and X offsets 0 and 50. A hidden column's X is left unchanged.
    /// </summary>
    protected internal void RecalculateLayout()
    {
        int totalWidth = 0;
        int visibleWidth = 0;
        int visibleCount = 0;
        for (int i = 0; i < Count; i++)
        {
            totalWidth += this[i].Width;
            if (this[i].Visible)
            {
                this[i].X = visibleWidth;
                visibleWidth += this[i].Width;
                visibleCount++;
            }
        }
        m_TotalWidth = totalWidth;
        m_VisibleWidth = visibleWidth;
        m_VisibleCount = visibleCount;
    }

    public Column this[int index]
    {
        get
        {
            // Out-of-range indexes, including -1 from a failed lookup, yield null rather than an
            // exception; the string indexer relies on this.
            if (index < 0 || index >= Count)
            {
                return null;
            }
            return List[index] as Column;
        }
    }

    public Column this[string text]
    {
        get
        {
            int index = IndexOf(text);
            return this[index];
        }
    }

    public ColumnModel GetOwner()
    {
        return m_Owner;
    }

    internal int GetTotalWidth()
    {
        return m_TotalWidth;
    }

    internal int GetVisibleWidth()
    {
        return m_VisibleWidth;
    }

    internal int GetVisibleCount()
    {
        return m_VisibleCount;
    }

    internal int GetSelectedIndex()
    {
        return m_SelectedIndex;
    }

    protected void OnColumnAdded(ColumnModelEventArgs e)
    {
        m_Owner.OnColumnAdded(e);
    }

    protected void OnColumnRemoved(ColumnModelEventArgs e)
    {
        m_Owner.OnColumnRemoved(e);
    }
}
