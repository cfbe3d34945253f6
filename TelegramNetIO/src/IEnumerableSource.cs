/// <summary>
/// Non-generic source that hands out an ISequenceCursor for stepping through items.
/// </summary>
internal interface IEnumerableSource
{
    global::ISequenceCursor GetEnumerator2();
}
