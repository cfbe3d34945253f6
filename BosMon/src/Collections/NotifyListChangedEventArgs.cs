/*
 * Event data for list change notices: the handler delegate, the action enum and the arguments. The
 * arguments carry an action plus an old item list, a new item list, or both.
 */
using System;
using System.Collections.Generic;

namespace BosMon.Collections
{
    public delegate void NotifyListChangedEventHandler<T>(object sender, NotifyListChangedEventArgs<T> e);

    public enum NotifyListChangedAction
    {
        Add,
        AddRange,
        Remove,
        RemoveRange,
        Replace,
        Reset,
        Sort,
        Clear,
        Move,
        Set,
        EndBatch,
        Update,
        ItemInserted,
        ItemRemoved,
        ItemReplaced,
        ItemChanged
    }

    /// <summary>
    /// Added items are in NewItems, removed or cleared ones in OldItems; a Replace carries one of
    /// each; Sort carries none.
    /// </summary>
    public class NotifyListChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Both item lists stay null; the list classes use this for Sort.
        /// </summary>
        public NotifyListChangedEventArgs(NotifyListChangedAction action)
        {
            Action = action;
        }

        /// <summary>
        /// The single item is wrapped in a one-element array and then goes through the list
        /// constructor's rule.
        /// </summary>
        public NotifyListChangedEventArgs(NotifyListChangedAction action, T item)
            : this(action, new T[] { item })
        {
        }

        public NotifyListChangedEventArgs(NotifyListChangedAction action, IList<T> items)
        {
            Action = action;
            // Only Add and AddRange fill NewItems. Every other action, ItemInserted included,
            // fills OldItems. The list not filled stays null rather than empty.
            if (action == NotifyListChangedAction.Add || action == NotifyListChangedAction.AddRange)
                NewItems = items;
            else
                OldItems = items;
        }

        public NotifyListChangedEventArgs(NotifyListChangedAction action, T oldItem, T newItem)
        {
            Action = action;
            OldItems = new T[] { oldItem };
            NewItems = new T[] { newItem };
        }

        public NotifyListChangedAction Action { get; }

        public IList<T> NewItems { get; }

        public IList<T> OldItems { get; }
    }
}
