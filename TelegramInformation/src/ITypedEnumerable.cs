/// <summary>
/// Typed source whose GetEnumerator yields an ITypedEnumerator besides the untyped OpenCursor.
/// </summary>
internal interface ITypedEnumerable<T> : IEnumerableSource
{
    ITypedEnumerator<T> GetEnumerator();
}
