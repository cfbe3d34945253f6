/// <summary>
/// Single-method contract for letting go of whatever an object holds.
/// </summary>
internal interface IReleasable
{
    void Release();
}
