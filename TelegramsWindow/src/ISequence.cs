/// <summary>
/// Extends ISourceProvider with GetEnumerator, which returns a typed IValueSource for walking
/// values.
/// </summary>
internal interface ISequence<T> : ISourceProvider
{
    IValueSource<T> GetEnumerator();
}
