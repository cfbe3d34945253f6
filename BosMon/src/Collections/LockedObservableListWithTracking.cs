using System;
using System.Collections.Generic;
using System.Threading;

namespace BosMon.Collections
{
    /// <summary>
    /// Records which items were added, removed or changed since Modified was last set to false, so
    /// only those changes need saving. The three lists are only changed while the list lock is
    /// held.
    /// </summary>
    public class LockedObservableListWithTracking<T>:
        LockedObservableList<T> where T: IObservableItem<T>
    {
        public LockedObservableListWithTracking()
            {
            // Every list change passes through OnListModifiedEvent, which also attaches the
            // per-item handlers.
            OnModified += OnListModifiedEvent;
            }
        public event ItemModifiedEventHandler<T> ObservableItemModifiedEvent;

        private bool m_modified = false;

        /// <summary>
        /// Nesting count of Suspend calls; tracking is active only while it is zero.
        /// </summary>
        private int m_trackModifications = 0;

        public void ResumeTrackModifications()
        {
            // Compare-and-swap loop, so concurrent Resume calls can never push the count below
            // zero.
            while (true)
                {
                int old = Volatile.Read(ref m_trackModifications);
                if (old <= 0)
                    throw new InvalidOperationException("ResumeTrackModifications called without matching SuspendTrackModifications.");
                if (Interlocked.CompareExchange(ref m_trackModifications, old - 1, old) == old)
                    break;
                };
            }

        public void SuspendTrackModifications()
        {
            // Calls nest: two Suspends need two Resumes before tracking restarts.
            Interlocked.Increment(ref m_trackModifications);
            }

        public bool TrackModifications
        {
            get
            {
                return m_trackModifications == 0;
                }
            }

        public bool Modified
        {
            get
            {
                // Read without the lock, so it may briefly lag a concurrent change.
                return m_modified;
                }
            set
            {
                Lock();
                try
                {
                    if (value)
                        InternalSetModified();
                    else
                    {
                        // Setting false means the pending changes have been saved, so all three
                        // lists start over empty.
                        m_modifiedItems.Clear();
                        m_addedItems.Clear();
                        m_removedItems.Clear();
                        m_modified = false;
                        };
                    }
                finally
                    {
                    Unlock();
                    };
                }
            }

        public T[] AddedItems
        {
            get
            {
                Lock();
                try
                {
                    return m_addedItems.ToArray();
                    }
                finally
                    {
                    Unlock();
                    };
                }
            }

        public T[] RemovedItems
        {
            get
            {
                Lock();
                try
                {
                    return m_removedItems.ToArray();
                    }
                finally
                    {
                    Unlock();
                    };
                }
            }

        public T[] ModifiedItems
        {
            get
            {
                Lock();
                try
                {
                    return m_modifiedItems.ToArray();
                    }
                finally
                    {
                    Unlock();
                    };
                }
            }

        protected readonly List<T> m_modifiedItems = new List<T>();
        protected readonly List<T> m_addedItems = new List<T>();
        protected readonly List<T> m_removedItems = new List<T>();

        private void InternalSetModified()
        {
            m_modified = true;
            }

        protected void OnItemModified(Object sender, ItemModifiedEventArgs<T> e)
            {
            if (TrackModifications)
                {
                Lock();
                try
                {
                    // do not save that this is modified if it has
                    // been added since then the item will be added
                    // so adding the modification does not have any
                    // effect that we need to use and will only
                    // result in duplicated effects since saving an
                    // item that has been added will also save the
                    // modified state at the same time
                    if (!m_addedItems.Contains(e.Item))
                        if (!m_modifiedItems.Contains(e.Item))
                            m_modifiedItems.Add(e.Item);
                    InternalSetModified();
                    }
                finally
                    {
                    Unlock();
                    };
                };
            // Raised after the lock is released, and even while tracking is suspended.
            if (ObservableItemModifiedEvent != null)
                ObservableItemModifiedEvent(this, e);
            }

        /// <summary>
        /// Caller must hold the lock. A removed item that is added again ends up in the modified
        /// list, not in the added list.
        /// </summary>
        private void TrackAddedItem(T item)
            {
            if (m_removedItems.Remove(item))
                {
                // add back as modified since it was removed
                // and then added which resulted in modifications
                if (!m_modifiedItems.Contains(item))
                    m_modifiedItems.Add(item);
                }
            else
                {
                // add to list of added since this item do not
                // exist currently locally and the server
                if (!m_addedItems.Contains(item))
                    m_addedItems.Add(item);

                // its impossible to modified an item that hasnt been added
                // so remove it from the modified list in case it has been added
                // by some faulty modification into the list or due to other
                // costum operations
                m_modifiedItems.Remove(item);
                };
            }

        protected void OnListModifiedEvent(Object sender, NotifyListChangedEventArgs<T> e)
            {
            if (TrackModifications)
                {
                Lock();
                try
                {
                    // A Replace with the same instance on both sides is an in-place edit.
                    if ( 
                        ( e.Action == NotifyListChangedAction.Replace ) &&
                        (e.OldItems != null) && 
                        (e.NewItems != null) &&
                        (e.OldItems.Count == 1) &&
                        (e.NewItems.Count == 1) &&
                        ReferenceEquals(e.OldItems[0], e.NewItems[0])
                    )
                        {
                        // "replace" the element which was mereley an in-place modification
                        // do not report this as an removal or addition
                        // but instead as a modification

                        T i = e.NewItems[0];

                        // do not add to modified list if the item is new
                        if (!m_addedItems.Contains(i))
                            if (!m_modifiedItems.Contains(i))
                                m_modifiedItems.Add(i);
                        InternalSetModified();
                        // The finally block still unlocks. Returning here also leaves the item's
                        // handler attached once, with no detach and reattach.
                        return;
                        };

                    // Old items are handled before new ones, so a Replace with different instances
                    // records one removal and one addition.
                    if (e.OldItems != null)
                        foreach (T i in e.OldItems)
                        {
                        // An item added and then removed before a save leaves no trace. For
                        // example, after Add(X) and Remove(X), X is in none of the three lists.
                        if (!m_removedItems.Contains (i))
                            if (!m_addedItems.Contains(i))
                                m_removedItems.Add(i);
                        m_modifiedItems.Remove(i);
                        m_addedItems.Remove(i);
                        i.ObservableItemModifiedEvent -= OnItemModified;
                        InternalSetModified();
                        };

                    if (e.NewItems != null)
                        {
                        foreach (T i in e.NewItems)
                            {
                            TrackAddedItem(i);
                            // Detaching in the removal loop above keeps an item that is removed
                            // and added again from getting two handlers.
                            i.ObservableItemModifiedEvent += OnItemModified;
                            InternalSetModified();
                            };
                        };
                    }
                finally
                    {
                    Unlock();
                    };
                }
            else
                {
                // still track "observable" stuff, but only the modification,
                // not the added/removed
                if (e.OldItems != null)
                    foreach (T i in e.OldItems)
                        i.ObservableItemModifiedEvent -= OnItemModified;
                if (e.NewItems != null)
                    foreach (T i in e.NewItems)
                        i.ObservableItemModifiedEvent += OnItemModified;
                };
                
            }
        }
    }
