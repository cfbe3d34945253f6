/// <summary>
/// Declares a single parameterless Reload operation that implementers carry out on request.
/// </summary>
internal interface IReloadable
{
	void Reload();
}
