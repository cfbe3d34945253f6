using System;

namespace BosMon.Collections
{
    /// <summary>
    /// Event handler that is invoked when the <see cref="Collections.INotifyCollectionChanged{T}.CollectionChanged"/>
    /// event is fired.
    /// </summary>
    /// <typeparam name="T">Type of items in collection</typeparam>
    public delegate void NotifyCollectionChangedEventHandler<T>(object sender, NotifyCollectionChangedEventArgs<T> e);

    /// <summary>
    /// Unlike NotifyListChangedAction, there are no range or sort actions; Move is offered instead.
    /// </summary>
    public enum NotifyCollectionChangedAction
    {
        /// <summary>
        /// One or more items were added to the collection.
        /// </summary>
        Add,

        /// <summary>
        /// One or more items were removed from the collection.
        /// </summary>
        Remove,

        /// <summary>
        /// One or more items were replaced in the collection.
        /// </summary>
        Replace,

        /// <summary>
        /// One or more items moved within the collection.
        /// </summary>
        Move,

        /// <summary>
        /// The content of the collection changed dramatically.
        /// </summary>
        Reset
    }
}
