/// <summary>
/// Untyped cursor contract with advance, current-item and reset operations.
/// </summary>
internal interface IObjectEnumerator
{
    bool MoveNext();
    object GetCurrent();
    void Reset();
}
