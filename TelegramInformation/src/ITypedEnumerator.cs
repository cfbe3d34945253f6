/// <summary>
/// Typed cursor with Close; its Current shadows the object-returning one with T.
/// </summary>
internal interface ITypedEnumerator<T> : IRecordEnumerator, ICursorCloser
{
    new T Current();
}
