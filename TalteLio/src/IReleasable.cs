/// <summary>
/// Disposal contract with a single Dispose method that does not inherit IDisposable.
/// </summary>
internal interface IReleasable
{
    void Dispose();
}
