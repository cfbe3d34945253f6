/// <summary>
/// Typed source whose GetEnumerator gives an ITypedCursor, next to the inherited GetEnumerator2.
/// </summary>
internal interface ITypedSource<T0> : global::IEnumerableSource
{
    global::ITypedCursor<T0> GetEnumerator();
}
