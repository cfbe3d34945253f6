/// <summary>
/// Contract to ask whether a connection is active and to reset it.
/// </summary>
internal interface IConnectionState
{
	bool IsActive();

	void Reset();
}
