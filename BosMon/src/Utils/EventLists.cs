using System;
using System.Collections.Generic;
using BosMon.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace BosMon.Utils
{
    /// <summary>
    /// Generic event-based list
    /// </summary>
    /// <typeparam name="T">type of elements of the list</typeparam>
    public class EventList<T> : IList<T>
    {
        /// <summary>
        /// All reads and writes go through this list, and every change to it is followed by exactly
        /// one EventListModifiedEvent.
        /// </summary>
        List<T> m_innerList;

        /// <summary>
        /// Add event notification
        /// </summary>
        public event EventListModifiedEventHandler<T> EventListModifiedEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        public EventList()
        {
            m_innerList = new List<T>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EventList(IEnumerable<T> collection)
        {
            m_innerList = new List<T>(collection);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EventList(Int32 capacity)
        {
            m_innerList = new List<T>(capacity);
        }

        /// <summary>
        /// Raised synchronously on the calling thread after the inner list has changed, so handlers
        /// already see the new contents. Nothing is raised when no one has subscribed.
        /// </summary>
        private void GenEvent(EventListModifiedEventArgs<T> args)
        {
            if (EventListModifiedEvent != null)
                EventListModifiedEvent(this, args);
        }
        #region IList<T> Members

        /// <summary>
        /// indexer
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>item</returns>
        public virtual T this[int index]
        {
            get
            {
                return m_innerList[index];
            }
            set
            {
                m_innerList[index] = value;
                // The event carries the new value, not the one it replaced. An out-of-range index
                // throws before the event, so nothing is reported.
                GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Modified, value));
            }
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="item">item</param>
        public virtual void Add(T item)
        {
            m_innerList.Add(item);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Add, item));
        }

        /// <summary>
        /// AddRange
        /// </summary>
        /// <param name="collection">collection</param>
        public virtual void AddRange(IEnumerable<T> collection)
        {
            m_innerList.AddRange(collection);
            // Range events carry no items, and Value is default(T). Listeners must re-read the
            // list. The event fires even when the collection is empty.
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.AddRange));
        }

        /// <summary>
        /// Clear
        /// </summary>
        public virtual void Clear()
        {
            m_innerList.Clear();
            // Fires even if the list was already empty.
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Clear));
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="item">item</param>
        public virtual void Insert(int index, T item)
        {
            m_innerList.Insert(index, item);
            // Reported the same way as Add. The index is not passed on, so listeners cannot tell
            // an insert from an append.
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Add, item));
        }

        /// <summary>
        /// InsertRange
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="collection">collection</param>
        public virtual void InsertRange(int index, IEnumerable<T> collection)
        {
            m_innerList.InsertRange(index, collection);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.AddRange));
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="item">item to remove</param>
        /// <returns>true if item was present in the list</returns>
        public virtual Boolean Remove(T item)
        {
            // List.Remove drops only the first equal item. The event is raised only when something
            // was actually removed.
            if (m_innerList.Remove(item))
            {
                GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Remove, item));
                return true;
            }

            return false;
        }

        /// <summary>
        /// RemoveAt
        /// </summary>
        /// <param name="index">index</param>
        public virtual void RemoveAt(int index)
        {
            // The item is read before removal so the event can carry it. A bad index throws here,
            // before the list changes or any event fires.
            T item = m_innerList[index];
            m_innerList.RemoveAt(index);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Remove, item));
        }

        /// <summary>
        /// RemoveRange
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        public virtual void RemoveRange(int index, int count)
        {
            m_innerList.RemoveRange(index, count);
            // Fires even when count is zero. The removed items are not reported.
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.RemoveRange));
        }

        /// <summary>
        /// Reverse
        /// </summary>
        public virtual void Reverse()
        {
            m_innerList.Reverse();
            // A reversal changes only the order, never the contents, so it is reported as a Sort.
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Sort));
        }

        /// <summary>
        /// Reverse
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        public virtual void Reverse(int index, int count)
        {
            m_innerList.Reverse(index, count);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Sort));
        }

        /// <summary>
        /// Sort
        /// </summary>
        public virtual void Sort()
        {
            m_innerList.Sort();
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Sort));
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="comparison">comparison</param>
        public virtual void Sort(Comparison<T> comparison)
        {
            m_innerList.Sort(comparison);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Sort));
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="comparer">comparer</param>
        public virtual void Sort(IComparer<T> comparer)
        {
            m_innerList.Sort(comparer);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Sort));
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        /// <param name="comparer">coparer</param>
        public virtual void Sort(Int32 index, Int32 count, IComparer<T> comparer)
        {
            m_innerList.Sort(index, count, comparer);
            GenEvent(new EventListModifiedEventArgs<T>(EventListModifiedEventArgs<T>.EVENT_TYPE.Sort));
        }

        /// <summary>
        /// IndexOf
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>index</returns>
        public virtual int IndexOf(T item)
        {
            return m_innerList.IndexOf(item);
        }

        /// <summary>
        /// Contains
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>true if exists</returns>
        public virtual bool Contains(T item)
        {
            return m_innerList.Contains(item);
        }

        /// <summary>
        /// CopyTo
        /// </summary>
        /// <param name="array">array</param>
        /// <param name="arrayIndex">array index</param>
        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            m_innerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Count
        /// </summary>
        public virtual int Count
        {
            get { return m_innerList.Count; }
        }

        /// <summary>
        /// GetEnumerator
        /// </summary>
        /// <returns>enumerator</returns>
        public virtual IEnumerator<T> GetEnumerator()
        {
            // This is the inner list's own enumerator. Changing the list while enumerating makes
            // List<T> throw InvalidOperationException.
            return m_innerList.GetEnumerator();
        }

        /// <summary>
        /// IsReadOnly
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_innerList.GetEnumerator();
        }

        /// <summary>
        /// ToArray
        /// </summary>
        /// <returns>array</returns>
        public virtual T[] ToArray()
        {
            // Returns a new array. Later changes to the list are not reflected in it.
            return m_innerList.ToArray();
        }

        #endregion
    }

    /// <summary>
    /// Delegate
    /// </summary>
    /// <typeparam name="T">type</typeparam>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    public delegate void EventListModifiedEventHandler<T>(Object sender, EventListModifiedEventArgs<T> e);

    /// <summary>
    /// Thread-safe event-based list
    /// </summary>
    /// <typeparam name="T">some type</typeparam>
    public class LockedEventList<T> : EventList<T>
    {
        /// <summary>
        /// Each override below holds this lock while the base call changes the list and raises its
        /// event. Handlers therefore run inside the lock. Because Monitor locks are re-entrant, a
        /// handler on the same thread may call back into this list.
        /// </summary>
        object m_lock = new object();

        /// <summary>
        /// this
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>item</returns>
        public override T this[int index]
        {
            get
            {
                // Each call is locked on its own. A Count check followed by an indexer read is not
                // atomic, so another thread may change the list in between.
                lock (m_lock)
                    return base[index];
            }
            set
            {
                lock (m_lock)
                    base[index] = value;
            }
        }

        /// <summary>
        /// IndexOf
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>index</returns>
        public override int IndexOf(T item)
        {
            lock (m_lock)
                return base.IndexOf(item);
        }

        /// <summary>
        /// Contains
        /// </summary>
        /// <param name="item">item</param>
        public override bool Contains(T item)
        {
            lock (m_lock)
                return base.Contains(item);
        }

        /// <summary>
        /// CopyTo
        /// </summary>
        /// <param name="array">array</param>
        /// <param name="arrayIndex">index</param>
        public override void CopyTo(T[] array, int arrayIndex)
        {
            lock (m_lock)
                base.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// ToArray
        /// </summary>
        /// <returns>array</returns>
        public override T[] ToArray()
        {
            lock (m_lock)
                return base.ToArray();
        }

        /// <summary>
        /// Count
        /// </summary>
        public override int Count
        {
            get
            {
                lock (m_lock)
                    return base.Count;
            }
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="item">item</param>
        public override void Add(T item)
        {
            lock (m_lock)
                base.Add(item);
        }

        /// <summary>
        /// AddRange
        /// </summary>
        /// <param name="collection">collection</param>
        public override void AddRange(IEnumerable<T> collection)
        {
            lock (m_lock)
                base.AddRange(collection);
        }

        /// <summary>
        /// Clear
        /// </summary>
        public override void Clear()
        {
            lock (m_lock)
                base.Clear();
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="item">item</param>
        public override void Insert(int index, T item)
        {
            lock (m_lock)
                base.Insert(index, item);
        }

        /// <summary>
        /// InsertRange
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="collection">collection</param>
        public override void InsertRange(int index, IEnumerable<T> collection)
        {
            lock (m_lock)
                base.InsertRange(index, collection);
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>true if exists</returns>
        public override bool Remove(T item)
        {
            lock (m_lock)
                return base.Remove(item);
        }

        /// <summary>
        /// RemoveAt
        /// </summary>
        /// <param name="index">index</param>
        public override void RemoveAt(int index)
        {
            lock (m_lock)
                base.RemoveAt(index);
        }

        /// <summary>
        /// RemoveRange
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        public override void RemoveRange(int index, int count)
        {
            lock (m_lock)
                base.RemoveRange(index, count);
        }

        /// <summary>
        /// Reverse
        /// </summary>
        public override void Reverse()
        {
            lock (m_lock)
                base.Reverse();
        }

        /// <summary>
        /// Reverse
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        public override void Reverse(int index, int count)
        {
            lock (m_lock)
                base.Reverse(index, count);
        }

        /// <summary>
        /// Sort
        /// </summary>
        public override void Sort()
        {
            lock (m_lock)
                base.Sort();
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="comparison">comparison</param>
        public override void Sort(Comparison<T> comparison)
        {
            lock (m_lock)
                base.Sort(comparison);
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="comparer">comparer</param>
        public override void Sort(IComparer<T> comparer)
        {
            lock (m_lock)
                base.Sort(comparer);
        }

        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        /// <param name="comparer">comparer</param>
        public override void Sort(Int32 index, Int32 count, IComparer<T> comparer)
        {
            lock (m_lock)
                base.Sort(index, count, comparer);
        }
    }

    /// <summary>
    /// Describes one change to an EventList. Value is meaningful only for Add, Remove and Modified.
    /// </summary>
    public class EventListModifiedEventArgs<T> : EventArgs
    {
        public readonly T Value;

        public readonly EVENT_TYPE Type;

        /// <summary>
        /// Used for range, Clear and Sort events. Value is default(T), which is null for reference
        /// types and zero for numbers, so it cannot be told apart from a real item.
        /// </summary>
        public EventListModifiedEventArgs(EVENT_TYPE type)
        {
            this.Type = type;
            this.Value = default(T);
        }

        public EventListModifiedEventArgs(EVENT_TYPE type, T item)
        {
            this.Type = type;
            this.Value = item;
        }

        /// <summary>
        /// Add also covers Insert, Sort also covers Reverse, and Modified means an indexer
        /// assignment.
        /// </summary>
        public enum EVENT_TYPE
        {
            Add,

            AddRange,

            Remove,

            RemoveRange,

            Modified,

            Clear,

            Sort
        }
    }
}
