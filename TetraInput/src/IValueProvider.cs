/// <summary>
/// Contract that hands out an IResettableValue holder through GetValueHolder.
/// </summary>
internal interface IValueProvider
{
	IResettableValue GetValueHolder();
}
