/// <summary>
/// Describes a change to a column. The column and index can be reassigned internally; the kind and
/// value are fixed at construction.
/// </summary>
internal sealed class ColumnChangedArgs
{
    private ColumnBase m_Column;
    private int m_Index;
    private object m_Value;
    private ChangeKind m_Kind;

    public ColumnChangedArgs(ColumnBase column, int index, ChangeKind kind, object value)
    {
        m_Column = column;
        m_Index = index;
        m_Kind = kind;
        m_Value = value;
    }

    public ColumnBase GetCell()
    {
        return m_Column;
    }

    internal void SetCell(ColumnBase column)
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

    public ChangeKind GetKind()
    {
        return m_Kind;
    }

    public object GetValue()
    {
        return m_Value;
    }
}
