/// <summary>
/// Immutable wrapper that carries a single integer index.
/// </summary>
internal sealed class IndexHolder
{
    public readonly int Index;
    public IndexHolder(int index)
    {
        Index = index;
    }
}
