/// <summary>
/// Single-method contract for closing a cursor, combined into ITypedEnumerator.
/// </summary>
internal interface ICursorCloser
{
    void Close();
}
