/// <summary>
/// Untyped cursor: MoveNext advances, Current returns the record as object, plus Reset.
/// </summary>
internal interface IRecordEnumerator
{
    bool MoveNext();
    object Current();
    void Reset();
}
