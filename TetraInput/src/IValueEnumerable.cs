/// <summary>
/// Provider whose GetEnumerator returns a typed, resettable, advanceable value enumerator.
/// </summary>
internal interface IValueEnumerable<T0> : IValueProvider
{
	IValueEnumerator<T0> GetEnumerator();
}
