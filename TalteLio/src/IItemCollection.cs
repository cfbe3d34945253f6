/// <summary>
/// Typed collection that adds a T-returning enumerator to untyped object enumeration.
/// </summary>
internal interface IItemCollection<T> : IObjectCollection
{
    IItemEnumerator<T> GetEnumerator();
}
