/// <summary>
/// Opens a record cursor; ITypedEnumerable adds a typed enumerator on top.
/// </summary>
internal interface IEnumerableSource
{
    IRecordEnumerator OpenCursor();
}
