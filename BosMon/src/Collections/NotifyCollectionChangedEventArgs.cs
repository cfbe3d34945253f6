using System;
using System.Collections.Generic;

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

    /// <summary>
    /// Untyped base of the change arguments; only the action is known here.
    /// </summary>
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
        {
            Action = action;
        }

        public NotifyCollectionChangedAction Action { get; }
    }

    /// <summary>
    /// Added items are in NewItems, removed ones (also those dropped by a Reset) in OldItems; a
    /// Replace carries one of each.
    /// </summary>
    public class NotifyCollectionChangedEventArgs<T> : NotifyCollectionChangedEventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, T item)
            : this(action, new T[] { item })
        {
        }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList<T> items)
            : base(action)
        {
            if (action == NotifyCollectionChangedAction.Add)
                NewItems = items;
            else
                OldItems = items;
        }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, T oldItem, T newItem)
            : base(action)
        {
            OldItems = new T[] { oldItem };
            NewItems = new T[] { newItem };
        }

        public IList<T> NewItems { get; }

        public IList<T> OldItems { get; }
    }
}
