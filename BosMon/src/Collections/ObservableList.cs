/*
 * A list that raises OnModified with the affected items after each change, without locking. It
 * also guards against listeners changing the list while an event is being delivered. GenEvent
 * raises a counter-based monitor around the handler call. Most mutating members first call
 * CheckReentrancy, which throws while that counter is above zero and more than one handler is
 * subscribed. With a single handler, a nested change goes through and raises its own nested event.
 */
using System;
using System.Collections.Generic;

using BosMon.Exceptions;

namespace BosMon.Collections
{
    public class ObservableList<T> : IList<T>, IReadOnlyList<T>, INotifyListChanged<T>
    {
        public virtual event NotifyListChangedEventHandler<T> OnModified;

        public ObservableList()
        {
            m_innerList = new List<T>();
            m_monitor = new SimpleMonitor();
        }

        public ObservableList(IEnumerable<T> collection)
        {
            m_innerList = new List<T>(collection);
            m_monitor = new SimpleMonitor();
        }

        public ObservableList(int capacity)
        {
            m_innerList = new List<T>(capacity);
            m_monitor = new SimpleMonitor();
        }

        protected virtual void GenEvent(NotifyListChangedEventArgs<T> args)
        {
            // With no handlers, this returns before the monitor is entered, so Busy stays false
            // and any change is allowed.
            if (OnModified == null) { return; }

            // The using block disposes the monitor even when a handler throws, so the count drops
            // back. Without it, Busy would stay true and, once two handlers are attached, every
            // later checked change would fail.
            using (BlockReentrancy())
            {
                OnModified.Invoke(this, args);
            }
        }

        /// <summary>
        /// Returns the one shared monitor. Each call adds one to its count and each Dispose takes
        /// one away, so a nested event raises the count to 2 and back to 0. Every call must be
        /// disposed exactly once.
        /// </summary>
        protected IDisposable BlockReentrancy()
        {
            m_monitor.Enter();
            return m_monitor;
        }

        protected virtual void CheckReentrancy()
        {
            // Example: with handlers A and B subscribed, A calls Add during an event. Busy is true
            // and the invocation list has length 2, so InvalidOperationException is thrown and the
            // list stays unchanged.
            if (m_monitor.Busy)
            {
                // We can allow changes if there's only one listener - the problem
                // only arises if reentrant changes make the original event args
                // invalid for later listeners.
                if ((OnModified != null) && (OnModified.GetInvocationList().Length > 1))
                {
                    throw new InvalidOperationException("ObservableCollectionReentrancyNotAllowed");
                }
            }
        }

        #region IList<T> Members

        public virtual T this[int index]
        {
            get { return m_innerList[index]; }
            set
            {
                // The check comes before the read and the write, so a rejected change leaves the
                // list as it was.
                CheckReentrancy();
                T newValue = value;
                T oldValue = m_innerList[index];
                m_innerList[index] = newValue;

                GenEvent(
                    new NotifyListChangedEventArgs<T>(
                        NotifyListChangedAction.Replace,
                        oldValue,
                        newValue));
            }
        }

        public virtual void Add(T item)
        {
            CheckReentrancy();
            m_innerList.Add(item);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Add, item));
        }

        /// <summary>
        /// The collection is enumerated once into a copy, and that copy is both inserted and sent
        /// with the event.
        /// </summary>
        public virtual void AddRange(IEnumerable<T> collection)
        {
            CheckReentrancy();
            List<T> items = new List<T>(collection);
            m_innerList.AddRange(items);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.AddRange, items));
        }

        public virtual void Clear()
        {
            CheckReentrancy();
            // Current items are copied before clearing and sent as Reset in OldItems; an empty
            // list still raises Reset.
            List<T> items = new List<T>(m_innerList);
            m_innerList.Clear();
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Reset, items));
        }

        public virtual void Insert(int index, T item)
        {
            CheckReentrancy();
            m_innerList.Insert(index, item);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Add, item));
        }

        /// <summary>
        /// The event reports AddRange with the items but not the index; the collection is
        /// enumerated once.
        /// </summary>
        public virtual void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            List<T> items = new List<T>(collection);
            m_innerList.InsertRange(index, items);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.AddRange, items));
        }

        public virtual bool Remove(T item)
        {
            CheckReentrancy();
            // Only the first equal item is removed; when none is found, no event is raised and
            // false is returned.
            if (m_innerList.Remove(item))
            {
                GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Remove, item));

                return true;
            }
            return false;
        }

        public virtual int RemoveAll(Predicate<T> match)
        {
            if (match == null)
                throw new BosMonArgumentNullException();

            List<T> removedItems = new List<T>();
            // After a removal, i-- rechecks the index the next item shifted into: for [a, b, c]
            // with b and c matching, both are removed and one Remove event carries [b, c].
            for (int i = 0; i < m_innerList.Count; i++)
            {
                if (match(m_innerList[i]))
                {
                    removedItems.Add(m_innerList[i]);
                    m_innerList.RemoveAt(i);
                    i--;
                }
            }
            if (removedItems.Count > 0)
                GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Remove, removedItems));

            return removedItems.Count;
        }

        public virtual void RemoveAt(int index)
        {
            CheckReentrancy();
            T item = m_innerList[index];
            m_innerList.RemoveAt(index);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Remove, item));
        }

        public virtual void RemoveRange(int index, int count)
        {
            CheckReentrancy();
            // GetRange copies the range first; a bad index or count throws before anything is
            // removed.
            List<T> items = m_innerList.GetRange(index, count);
            m_innerList.RemoveRange(index, count);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.RemoveRange, items));
        }

        public virtual void Reverse()
        {
            CheckReentrancy();
            m_innerList.Reverse();
            // A reversal is reported as Sort with no items; handlers must re-read the list.
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Reverse(int index, int count)
        {
            CheckReentrancy();
            m_innerList.Reverse(index, count);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort()
        {
            CheckReentrancy();
            m_innerList.Sort();
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort(Comparison<T> comparison)
        {
            CheckReentrancy();
            m_innerList.Sort(comparison);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort(IComparer<T> comparer)
        {
            CheckReentrancy();
            m_innerList.Sort(comparer);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort(int index, int count, IComparer<T> comparer)
        {
            CheckReentrancy();
            m_innerList.Sort(index, count, comparer);
            GenEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual int IndexOf(T item)
        {
            return m_innerList.IndexOf(item);
        }

        public virtual bool Contains(T item)
        {
            return m_innerList.Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            m_innerList.CopyTo(array, arrayIndex);
        }

        public virtual int Count
        {
            get { return m_innerList.Count; }
        }

        #region IEnumerable Members

        public virtual IEnumerator<T> GetEnumerator()
        {
            // This is the inner List<T> enumerator, so changing the list during enumeration, even
            // from an event handler, makes the next MoveNext throw InvalidOperationException.
            return m_innerList.GetEnumerator();
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public virtual T[] ToArray()
        {
            return m_innerList.ToArray();
        }

        #region SimpleMonitor

        /// <summary>
        /// Counts nested entries; Busy holds while the count is above zero.
        /// </summary>
        [Serializable]
        private class SimpleMonitor : IDisposable
        {
            public void Dispose()
            {
                --_busyCount;
            }

            public void Enter()
            {
                ++_busyCount;
            }

            public bool Busy { get { return _busyCount > 0; } }

            private int _busyCount;
        }

        #endregion
        /// <summary>
        /// Every constructor creates one monitor per list, shared by all events of that list.
        /// </summary>
        private SimpleMonitor m_monitor;
        private List<T> m_innerList;
    }
}
