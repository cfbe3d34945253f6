namespace BosMon.Collections
{
    /// <summary>
    /// Notifies listeners of dynamic changes, such as when items get added and removed
    /// or the whole list is refreshed.
    /// </summary>
    public interface INotifyCollectionChanged<T>
    {
        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        event NotifyCollectionChangedEventHandler<T> CollectionChanged;
    }

    /// <summary>
    /// List-level counterpart of INotifyCollectionChanged, using the richer NotifyListChangedAction
    /// set.
    /// </summary>
    public interface INotifyListChanged<T>
    {
        event NotifyListChangedEventHandler<T> OnModified;
    }
}
