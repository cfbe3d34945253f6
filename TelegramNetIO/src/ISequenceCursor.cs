/// <summary>
/// Non-generic cursor over a sequence, stepped by MoveNext and read through Current.
/// </summary>
internal interface ISequenceCursor
{
    bool MoveNext();
    object Current();
    void Reset();
}
