namespace BosMon.Collections
{
    public delegate void NotifyListChangedEventHandler<T>(object sender, NotifyListChangedEventArgs<T> e);

    /// <summary>
    /// Range actions carry item lists, Reset carries the items removed by Clear, and Sort is also
    /// used for Reverse without items.
    /// </summary>
    public enum NotifyListChangedAction
    {
        Add,
        AddRange,
        Remove,
        RemoveRange,
        Replace,
        Reset,
        Sort
    }
}
