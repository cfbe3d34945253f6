/// <summary>
/// Typed enumerator whose GetCurrent hides the object-returning one, and which is releasable.
/// </summary>
internal interface IItemEnumerator<T> : IObjectEnumerator, IReleasable
{
    new T GetCurrent();
}
