/*
 * Carries the details of a column event: the column, its index, an event kind and an optional
 * value.
 */
namespace XPTable.Events;

using XPTable.Models;

public sealed class ColumnEventArgs
{
    private Column m_Column;
    private int m_Index;
    private object m_Value;
    private ColumnEventType m_Kind;

    public ColumnEventArgs(Column column, int index, ColumnEventType kind, object value)
    {
        m_Column = column;
        m_Index = index;
        m_Kind = kind;
        m_Value = value;
    }

    public Column GetColumn()
    {
        return m_Column;
    }

    /// <summary>
    /// Internal setters let code in the same assembly retarget the column and index; kind and value
    /// stay fixed after construction.
    /// </summary>
    internal void SetColumn(Column column)
    {
        m_Column = column;
    }

    public int GetIndex()
    {
        return m_Index;
    }

    internal void SetIndex(int index)
    {
        m_Index = index;
    }

    public ColumnEventType GetKind()
    {
        return m_Kind;
    }

    public object GetValue()
    {
        return m_Value;
    }
}
