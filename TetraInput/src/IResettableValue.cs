/// <summary>
/// Holds an optional untyped value that callers can test, read and clear.
/// </summary>
internal interface IResettableValue
{
	bool HasValue();

	object GetValue();

	void ClearValue();
}
