/// <summary>
/// Exposes a single method that hands callers a resettable value object.
/// </summary>
internal interface ISourceProvider
{
    IResettableValue GetSource();
}
