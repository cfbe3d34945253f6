#pragma warning disable 0067

namespace BosMon.Collections
{
    /// <summary>
    /// Provides a mean for modification notification of a single item.
    /// </summary>
    public interface IObservableItem
    {
        /// <summary>
        /// This event fires when some interesting property of the item has changed
        /// and interested parties may be interested in reloading items from their respective
        /// collections.
        /// </summary>
        event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;
    }

    /// <summary>
    /// Provides a mean for modification notification of a single item.
    /// </summary>
    public interface IObservableItem<T> where T : IObservableItem<T>
    {
        /// <summary>
        /// This event fires when some interesting property of the item has changed
        /// and interested parties may be interested in reloading items from their respective
        /// collections.
        /// </summary>
        event ItemModifiedEventHandler<T> ObservableItemModifiedEvent;
    }

    /// <summary>
    /// The args type is generic, so subscribers receive the modified item already typed as T.
    /// </summary>
    public delegate void ItemModifiedEventHandler<T>(object sender, ItemModifiedEventArgs<T> e);
}
