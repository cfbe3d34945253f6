/// <summary>
/// Typed cursor whose new GetValue hides the untyped IResettableValue.GetValue.
/// </summary>
internal interface IValueEnumerator<T0> : IResettableValue, IAdvanceable
{
	[System.Runtime.CompilerServices.SpecialName]
	new T0 GetValue();
}
