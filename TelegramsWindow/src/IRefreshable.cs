/// <summary>
/// Lets a caller ask an implementer to refresh itself through one parameterless call.
/// </summary>
internal interface IRefreshable
{
    void Refresh();
}
