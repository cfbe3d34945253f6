/*
 * A list where each read and write runs inside a lock on one monitor object, and OnModified is
 * raised after each change, once that lock is released. Range removals and Clear copy the affected
 * items while still locked and send that copy with the event, so handlers get a fixed set of
 * items. Lock and Unlock let a caller hold the same monitor across several calls. Because the
 * monitor is reentrant, that caller's own calls into the list still go through, and its handlers
 * then run with the lock held.
 */
using System;
using System.Collections.Generic;

using BosMon.Exceptions;

namespace BosMon.Collections
{
    public class LockedObservableList<T> : IList<T>, IReadOnlyList<T>
    {
        public LockedObservableList()
        {
            m_innerList = new List<T>();
        }

        public LockedObservableList(IEnumerable<T> collection)
        {
            m_innerList = new List<T>(collection);
        }

        public LockedObservableList(int capacity)
        {
            m_innerList = new List<T>(capacity);
        }

        /// <summary>
        /// Passing a lock lets this list and other code synchronize on one object. The assignment
        /// here replaces the private object from the field initializer. A null lock makes every
        /// later lock statement throw ArgumentNullException.
        /// </summary>
        public LockedObservableList(object @lock)
        {
            m_innerList = new List<T>();
            m_lock = @lock;
        }

        /// <summary>
        /// Each Lock must be matched by an Unlock on the same thread; entering twice needs two
        /// exits, and Monitor.Exit from a thread not holding the lock throws
        /// SynchronizationLockException.
        /// </summary>
        public void Lock()
        {
            System.Threading.Monitor.Enter(m_lock);
        }

        public void Unlock()
        {
            System.Threading.Monitor.Exit(m_lock);
        }

        #region Events

        public virtual event NotifyListChangedEventHandler<T> OnModified;

        protected virtual void EmitEvent(NotifyListChangedEventArgs<T> args)
        {
            // The null-conditional call reads the delegate once, so a handler removed by another
            // thread between the check and the call cannot cause a NullReferenceException.
            OnModified?.Invoke(this, args);
        }

        #endregion

        #region IList<T> Members

        public virtual T this[int index]
        {
            get
            {
                lock (m_lock) return m_innerList[index];
            }
            set
            {
                T oldValue;

                lock (m_lock)
                {
                    // The old value is read under the same lock as the write, so the Replace event
                    // reports the value actually overwritten even with concurrent writers; an
                    // index out of range throws here and no event is raised.
                    oldValue = m_innerList[index];
                    m_innerList[index] = value;
                }
                EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Replace, oldValue, value));
            }
        }

        public virtual void Add(T item)
        {
            lock (m_lock)
            {
                m_innerList.Add(item);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Add, item));
        }

        public virtual void AddRange(IEnumerable<T> collection)
        {
            List<T> items;

            lock (m_lock)
            {
                // The collection is enumerated once into a copy, and that copy is both inserted
                // and sent with the event.
                items = new List<T>(collection);
                m_innerList.AddRange(items);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.AddRange, items));
        }

        public virtual void Clear()
        {
            List<T> items;

            lock (m_lock)
            {
                // The copy is taken before clearing and sent as Reset with the items in OldItems;
                // clearing an empty list still raises Reset, with an empty list.
                items = new List<T>(m_innerList);
                m_innerList.Clear();
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Reset, items));
        }

        public virtual void Insert(int index, T item)
        {
            lock (m_lock)
            {
                m_innerList.Insert(index, item);
            }
            // Insert reports Add with just the item; the index does not reach the event.
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Add, item));
        }

        public virtual void InsertRange(int index, IEnumerable<T> collection)
        {
            List<T> items;

            lock (m_lock)
            {
                // The collection is enumerated once, and the copy is inserted and sent with the
                // event.
                items = new List<T>(collection);
                m_innerList.InsertRange(index, items);
            }

            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.AddRange, items));
        }

        public virtual bool Remove(T item)
        {
            bool ret;

            lock (m_lock)
            {
                ret = m_innerList.Remove(item);
            }
            // When the item was not found, no event is raised; List.Remove drops only the first
            // equal item.
            if (ret)
            {
                EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Remove, item));
            }
            return ret;
        }

        public virtual int RemoveAll(Predicate<T> match)
        {
            // The null check comes before locking, so a null predicate leaves the list untouched.
            if (match == null)
                throw new BosMonArgumentNullException();

            List<T> removedItems = new List<T>();
            lock (m_lock)
            {
                // The predicate runs while the lock is held. After a removal, i-- makes the loop
                // look again at the index the next item moved into: for [a, b, c] with b and c
                // matching, i=1 removes b, i returns to 1 and finds c there, and removes it too.
                for (int i = 0; i < m_innerList.Count; i++)
                {
                    if (match(m_innerList[i]))
                    {
                        removedItems.Add(m_innerList[i]);
                        m_innerList.RemoveAt(i);
                        i--;
                    }
                }
            }
            // All removed items go out in one Remove event; nothing matched means no event.
            if (removedItems.Count > 0)
                EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Remove, removedItems));

            return removedItems.Count;
        }

        public virtual void RemoveAt(int index)
        {
            T item;
            lock (m_lock)
            {
                // The item is read before removal so the event can carry it.
                item = m_innerList[index];
                m_innerList.RemoveAt(index);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Remove, item));
        }

        public virtual void RemoveRange(int index, int count)
        {
            List<T> items;

            lock (m_lock)
            {
                // GetRange copies the range before it is removed; an invalid index or count throws
                // there, before anything is removed or raised.
                items = m_innerList.GetRange(index, count);
                m_innerList.RemoveRange(index, count);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.RemoveRange, items));
        }

        public virtual void Reverse()
        {
            lock (m_lock)
            {
                m_innerList.Reverse();
            }
            // A reversal is reported as Sort with no items, so handlers must re-read the list to
            // see the new order.
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Reverse(int index, int count)
        {
            lock (m_lock)
            {
                m_innerList.Reverse(index, count);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort()
        {
            lock (m_lock)
            {
                m_innerList.Sort();
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort(Comparison<T> comparison)
        {
            lock (m_lock)
            {
                m_innerList.Sort(comparison);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort(IComparer<T> comparer)
        {
            lock (m_lock)
            {
                m_innerList.Sort(comparer);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual void Sort(int index, int count, IComparer<T> comparer)
        {
            lock (m_lock)
            {
                m_innerList.Sort(index, count, comparer);
            }
            EmitEvent(new NotifyListChangedEventArgs<T>(NotifyListChangedAction.Sort));
        }

        public virtual int IndexOf(T item)
        {
            lock (m_lock)
            {
                return m_innerList.IndexOf(item);
            }
        }

        public virtual bool Contains(T item)
        {
            lock (m_lock)
            {
                return m_innerList.Contains(item);
            }
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            lock (m_lock)
            {
                m_innerList.CopyTo(array, arrayIndex);
            }
        }

        public virtual int Count
        {
            // The count is only current while the lock is held; unless the caller holds Lock,
            // another thread may change it before the value is used.
            get { lock (m_lock) return m_innerList.Count; }
        }

        #region IEnumerable Members

        public virtual IEnumerator<T> GetEnumerator()
        {
            // The lock and a delegate that yields the inner list's enumerator are handed to
            // SafeEnumerator; the inner enumerator is not created here.
            return new SafeEnumerator<T>(m_lock, () => m_innerList.GetEnumerator());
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
            lock (m_lock)
            {
                // The array is a snapshot taken under the lock; later changes to the list do not
                // reach it.
                return m_innerList.ToArray();
            }
        }
        private List<T> m_innerList;
        /// <summary>
        /// This private monitor is used unless the lock-taking constructor replaces it.
        /// </summary>
        private object m_lock = new object();
    }
}
