/// <summary>
/// Untyped collection that hands out an object enumerator for iteration.
/// </summary>
internal interface IObjectCollection
{
    IObjectEnumerator GetObjectEnumerator();
}
