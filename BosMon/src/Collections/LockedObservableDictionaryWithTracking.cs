using System;
using System.Collections.Generic;
using System.Threading;

namespace BosMon.Collections
{
    /// <summary>
    /// Realizes a locked <see cref="LockedObservableDictionary{TKey,TValue}"/> with track
    /// capabilities of additions, changes (of an item) and removals. 
    /// </summary>
    /// <typeparam name="TKey">Key type.</typeparam>
    /// <typeparam name="TValue">Observable item type.</typeparam>
    public class LockedObservableDictionaryWithTracking<TKey, TValue> : LockedObservableDictionary<TKey, TValue>
        where TValue : IObservableItem<TValue>
    {
        private bool m_modified;
        private int m_trackModifications;

        /// <summary>
        /// Raised when one of the IObservableItem in the collection is modified.
        /// </summary>
        public event ItemModifiedEventHandler<TValue> ObservableItemModifiedEvent;

        /// <summary>
        /// Initializes an instance of the <see cref="LockedObservableDictionaryWithTracking{TKey,TValue}"/> class.
        /// </summary>
        public LockedObservableDictionaryWithTracking()
        {
            // Subscribes to its own event so every add and remove passes through the tracking
            // logic.
            CollectionChanged += new NotifyCollectionChangedEventHandler<KeyValuePair<TKey, TValue>>(OnCollectionChanged);
        }

        /// <summary>
        /// Stores modifications or subscribes for item modification changed events.
        /// </summary>
        /// <param name="sender">Garbage.</param>
        /// <param name="e">Event arguments.</param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>> e)
        {
            // Tracking state is read once before locking; a concurrent Suspend can change it
            // before the lock is taken.
            if (TrackModifications)
            {
                // Entfernte / hinzugefügte Elemente merken.
                Lock();
                // Removals are processed before additions so an item removed and re-added in one
                // event ends up as modified.
                try
                {
                    if (e.OldItems != null)
                        TrackRemovedItems(e.OldItems);
                    if (e.NewItems != null)
                    {
                        foreach (var newItem in e.NewItems)
                        {
                            TrackAddedItem(newItem.Value);

                            // Every new item is subscribed so its later changes reach
                            // OnItemModified.
                            newItem.Value.ObservableItemModifiedEvent += OnItemModified;

                            // Hinzufügen/ Entfernen eines Items resultiert in einem modifizierten Dictionary
                            InternalSetModified();
                        }
                    }
                }
                finally
                {
                    Unlock();
                }
            }
            else
            {
                // Without tracking, items are still subscribed and unsubscribed so item events
                // keep being forwarded.
                if (e.OldItems != null)
                    UnsubscribeItems(e.OldItems);
                if (e.NewItems != null)
                {
                    foreach (var newItem in e.NewItems)
                    {
                        // Added items are subscribed even while tracking is suspended, so resuming
                        // later still sees their changes.
                        newItem.Value.ObservableItemModifiedEvent += OnItemModified;
                    }
                }
            
            }
        }

        /// <summary>
        /// See LockedObservableDictionary.OnCleared.
        /// </summary>
        protected override void OnCleared(IReadOnlyList<KeyValuePair<TKey, TValue>> clearedItems)
        {
            // Cleared items must also be unsubscribed, which both branches do.
            if (TrackModifications)
            {
                Lock();
                try
                {
                    TrackRemovedItems(clearedItems);
                }
                finally
                {
                    Unlock();
                }
            }
            else
            {
                UnsubscribeItems(clearedItems);
            }
        }

        /// <summary>
        /// Merkt sich die im Parameter <paramref name="items"/> übergebenen Elemente in <see cref="m_removedItems"/>
        /// bzw entfernt die Elemente aus m_addedItems bzw m_modifiedItems, falls diese zuvor dort gespeichert wurden.
        /// </summary>
        /// <param name="items"></param>
        private void TrackRemovedItems(IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            // An item that was added and then removed vanishes from all lists, as if it had never
            // existed.
            foreach (var newItem in items)
            {
                // Falls das Element nicht zuvor hinzugefügt wurde, wird es als entfernt vermerkt
                if (!m_removedItems.Contains(newItem.Value) && !m_addedItems.Contains(newItem.Value))
                    m_removedItems.Add(newItem.Value);

                // ggf Änderungen bzw Hinzufügen im Backup löschen
                m_addedItems.Remove(newItem.Value);
                m_modifiedItems.Remove(newItem.Value);

                // Hinzufügen/ Entfernen eines Items resultiert in einem modifizierten Dictionary
                InternalSetModified();

                // Unsubscribing stops a removed item from reporting further changes into this
                // dictionary.
                newItem.Value.ObservableItemModifiedEvent -= OnItemModified;
            }
        }

        /// <summary>
        /// Merkt sich den im Parameter <paramref name="value"/> übergebenen Eintrag als hinzugefügt, falls er zuvor
        /// gelöscht wurde wird er als modifiziert gespeichert.
        /// </summary>
        /// <param name="value"></param>
        private void TrackAddedItem(TValue value)
        {
            // Re-adding a removed item restores it as modified rather than added, since it existed
            // before tracking started.
            if (m_removedItems.Remove(value))
            {
                // Element wurde wiederhergestellt

                // verlorenen Modifikationsstatus wiederherstellen
                if (!m_modifiedItems.Contains(value))
                    m_modifiedItems.Add(value);
            }
            else
            {
                // Contains check avoids duplicates when the same item is added twice.
                if (!m_addedItems.Contains(value))
                    m_addedItems.Add(value);

                // ggf Änderungen im Backup löschen
                m_modifiedItems.Remove(value);
            }
        }

        /// <summary>
        /// Meldet für alle IObservableItem in <paramref name="items"/> das Abonnement der Änderungen des IObservableItem ab.
        /// </summary>
        /// <param name="items">Ein Enumerable der abzumeldenden IObservableItems.</param>
        private void UnsubscribeItems(IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (KeyValuePair<TKey, TValue> kvp in items)
            {
                kvp.Value.ObservableItemModifiedEvent -= OnItemModified;
            }
        }

        /// <summary>
        /// Event handler of IObservableItem modification change, triggers the ObservableItemModifiedEvent of the whole 
        /// LockedObservableDictionaryWithTracking class.
        /// </summary>
        /// <param name="sender">Sender of the event (unused).</param>
        /// <param name="e"><see cref="ItemModifiedEventArgs{TValue}"/>.</param>
        protected void OnItemModified(object sender, ItemModifiedEventArgs<TValue> e)
        {
            if (TrackModifications)
            {
                Lock();
                try
                {
                    // Element wurde geändert und ist nicht neu oder bereits als geändert vermerkt

                    if (!m_addedItems.Contains(e.Item) && !m_modifiedItems.Contains(e.Item))
                        m_modifiedItems.Add(e.Item);

                    // Ändern eines Items resultiert in einem modifizierten Dictionary
                    InternalSetModified();
                }
                finally
                {
                    Unlock();
                }
            }

            // Forwarded to subscribers whether or not tracking is active.
            if (ObservableItemModifiedEvent != null)
            {
                ObservableItemModifiedEvent(this, e);
            }
        }


        /// <summary>
        /// Hebt <see cref="SuspendTrackModifications"/> auf.
        /// </summary>
        public void ResumeTrackModifications()
        {
            int oldValue;
            do
            {
                // Compare-and-swap loop so concurrent callers cannot drive the counter below zero.
                oldValue = Volatile.Read(ref m_trackModifications);
                // A Resume without a matching Suspend throws instead of enabling tracking early.
                if (oldValue <= 0)
                    throw new InvalidOperationException(
                        "ResumeTrackModifications called without matching SuspendTrackModifications.");
            }
            while (Interlocked.CompareExchange(ref m_trackModifications, oldValue - 1, oldValue) != oldValue);
        }

        /// <summary>
        /// Innerhalb der Aufrufmethode, kann mit <see cref="ResumeTrackModifications"/> wieder das Tracking
        /// aktiviert werden. Alle Änderungen bis zu dem <see cref="ResumeTrackModifications"/> Aufruf werden
        /// nicht getrackt. D.h., dass insbesondere in der Änderungsliste, die in <see cref="ModifiedItems"/>
        /// enthalten sind, diese nicht mehr auftreten. Aber auch nicht in <see cref="AddedItems"/> bzw. 
        /// <see cref="RemovedItems"/>.
        /// </summary>
        public void SuspendTrackModifications()
        {
            // Calls nest: two Suspends need two Resumes before tracking is active again.
            Interlocked.Increment(ref m_trackModifications);
        }

        /// <summary>
        /// True hooks into IObservableItem.ObservableItemModifiedEvent and monitors further changes, false if not.
        /// </summary>
        public bool TrackModifications
        {
            // Tracking is active only when the suspend counter is exactly zero.
            get { return m_trackModifications == 0; }
        }

        /// <summary>
        /// True if changed, false if not.
        /// </summary>
        public bool Modified
        {
            set
            {
                Lock();
                try
                {
                    if (value)
                        InternalSetModified();
                    else
                    {
                        // Setting false drops all tracked lists, treating the current contents as
                        // the new baseline.
                        m_modifiedItems.Clear();
                        m_addedItems.Clear();
                        m_removedItems.Clear();

                        m_modified = false;
                    }
                }
                finally
                {
                    Unlock();
                }
            }
            // Read without the lock; a concurrent writer may not be visible yet.
            get { return m_modified; }
        }

        /// <summary>
        /// Added items.
        /// </summary>
        public TValue[] AddedItems
        {
            get
            {
                Lock();
                try
                {
                    // Returns a copy so callers can enumerate without holding the lock.
                    return m_addedItems.ToArray();
                }
                finally
                {
                    Unlock();
                }
            }
        }

        /// <summary>
        /// Removed items.
        /// </summary>
        public TValue[] RemovedItems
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
                }
            }
        }

        /// <summary>
        /// Modified items.
        /// </summary>
        public TValue[] ModifiedItems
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
                }
            }
        }

        /// <summary>
        /// Sets the <see cref="Modified"/> property. A Lock must be held when calling this method!!
        /// </summary>
        private void InternalSetModified()
        {
            // Callers must hold the lock, since the lists and flag are changed together.
            m_modified = true;
        }

        /// <summary>
        /// Tracking list of modified items.
        /// </summary>
        protected readonly List<TValue> m_modifiedItems = new List<TValue>();

        /// <summary>
        /// Tracking list of added items.
        /// </summary>
        protected readonly List<TValue> m_addedItems = new List<TValue>();
        /// <summary>
        /// Tracking list of removed items.
        /// </summary>
        protected readonly List<TValue> m_removedItems = new List<TValue>();
    }
}
