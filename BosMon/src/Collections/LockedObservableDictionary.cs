using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BosMon.Collections
{
    /// <summary>
    /// Thread-safe dictionary: every access takes m_lock, CollectionChanged and PropertyChanged are
    /// raised after the lock is released. Keys, Values and enumerators hold the lock while they
    /// enumerate.
    /// </summary>
    public class LockedObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> m_dictionary = new Dictionary<TKey, TValue>();
        private readonly object m_lock = new object();

        public event NotifyCollectionChangedEventHandler<KeyValuePair<TKey, TValue>> CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public void Lock()
        {
            System.Threading.Monitor.Enter(m_lock);
        }

        public void Unlock()
        {
            System.Threading.Monitor.Exit(m_lock);
        }

        /// <summary>
        /// Called by Clear with the removed entries, before CollectionChanged is raised.
        /// </summary>
        protected virtual void OnCleared(IReadOnlyList<KeyValuePair<TKey, TValue>> clearedItems)
        {
        }

        private void RaiseChanged(NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>> e)
        {
            CollectionChanged?.Invoke(this, e);
            // Replace leaves the count as it is.
            if (e.Action != NotifyCollectionChangedAction.Replace)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (m_lock) return m_dictionary[key];
            }
            set
            {
                TValue oldValue;
                bool replaced;
                lock (m_lock)
                {
                    replaced = m_dictionary.TryGetValue(key, out oldValue);
                    m_dictionary[key] = value;
                }
                if (replaced)
                    RaiseChanged(new NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>>(NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, oldValue), new KeyValuePair<TKey, TValue>(key, value)));
                else
                    RaiseChanged(new NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>>(NotifyCollectionChangedAction.Add,
                        new KeyValuePair<TKey, TValue>(key, value)));
            }
        }

        public ICollection<TKey> Keys
        {
            get { return new LockedCollection<TKey>(m_lock, m_dictionary.Keys); }
        }

        public ICollection<TValue> Values
        {
            get { return new LockedCollection<TValue>(m_lock, m_dictionary.Values); }
        }

        public int Count
        {
            get { lock (m_lock) return m_dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            lock (m_lock)
            {
                m_dictionary.Add(key, value);
            }
            RaiseChanged(new NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>>(NotifyCollectionChangedAction.Add,
                new KeyValuePair<TKey, TValue>(key, value)));
        }

        public bool Remove(TKey key)
        {
            TValue value;
            lock (m_lock)
            {
                if (!m_dictionary.TryGetValue(key, out value))
                    return false;
                m_dictionary.Remove(key);
            }
            RaiseChanged(new NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>>(NotifyCollectionChangedAction.Remove,
                new KeyValuePair<TKey, TValue>(key, value)));
            return true;
        }

        /// <summary>
        /// Raises Reset with the removed entries as OldItems.
        /// </summary>
        public void Clear()
        {
            List<KeyValuePair<TKey, TValue>> items;
            lock (m_lock)
            {
                items = new List<KeyValuePair<TKey, TValue>>(m_dictionary);
                m_dictionary.Clear();
            }
            OnCleared(items);
            RaiseChanged(new NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>>(NotifyCollectionChangedAction.Reset, items));
        }

        public bool ContainsKey(TKey key)
        {
            lock (m_lock) return m_dictionary.ContainsKey(key);
        }

        public bool ContainsValue(TValue value)
        {
            lock (m_lock) return m_dictionary.ContainsValue(value);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (m_lock) return m_dictionary.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return new SafeEnumerator<KeyValuePair<TKey, TValue>>(m_lock, () => m_dictionary.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (m_lock) return ((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (m_lock) ((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (m_lock)
            {
                if (!((ICollection<KeyValuePair<TKey, TValue>>)m_dictionary).Remove(item))
                    return false;
            }
            RaiseChanged(new NotifyCollectionChangedEventArgs<KeyValuePair<TKey, TValue>>(NotifyCollectionChangedAction.Remove, item));
            return true;
        }
    }
}
