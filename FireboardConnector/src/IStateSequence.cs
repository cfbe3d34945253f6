/// <summary>
/// Typed provider whose GetEnumerator returns an IValueSource producing T0 values.
/// </summary>
internal interface IStateSequence<T0> : IStateProvider {
    IValueSource<T0> GetEnumerator();
}
