using System;
using System.Collections.Generic;

namespace VehiclesWindow.Utils
{
    /// <summary>
    /// Delegate EventDictionaryEventHandler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void EventDictionaryEventHandler(object sender, EventDictionaryEventArgs e);

    /// <summary>
    /// Dictionary type that triggers an event everytime an element is modified.
    /// </summary>
    /// <typeparam name="TKey">Key</typeparam>
    /// <typeparam name="TValue">Value</typeparam>
    public class EventDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        //Dictionary to maintain
        private Dictionary<TKey, TValue> _dictionary;

        /// <summary>
        /// Event to be triggered every time the dictionary is modified.
        /// </summary>
        public event EventDictionaryEventHandler EventDictionaryModifiedEvent;
        /// <summary>
        /// Handlers run synchronously after the change is already made, so they see the new
        /// contents. An exception from a handler leaves the change in place and reaches the caller.
        /// The arguments carry no detail, so listeners must re-read the dictionary.
        /// </summary>
        private void EventDictionaryModified(EventDictionaryEventArgs e)
        {
            //Check if any listeners
            if(EventDictionaryModifiedEvent != null)
                EventDictionaryModifiedEvent(this, e);
        }


        #region IDictionary<TKey,TValue> Members
        /// <summary>
        /// Ctor for default values.
        /// </summary>
        public EventDictionary()
        {
            _dictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Ctor with a dictionary
        /// </summary>
        /// <param name="dictionary">Input dictionary</param>
        public EventDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // The pairs are copied, so later edits to the source are not seen, and no event is
            // raised for the initial contents. A null source throws.
            _dictionary = new Dictionary<TKey, TValue>(dictionary);
        }

        /// <summary>
        /// Ctor with a comparerer
        /// </summary>
        /// <param name="comparer">Comparerer</param>
        public EventDictionary(IEqualityComparer<TKey> comparer)
        {
            // A null comparer falls back to the default equality comparer for TKey.
            _dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        /// <summary>
        /// Ctor with capacitiy
        /// </summary>
        /// <param name="capacity">capacity</param>
        public EventDictionary(int capacity)
        {
            // A negative capacity throws.
            _dictionary = new Dictionary<TKey, TValue>(capacity);
        }

        /// <summary>
        /// Ctor with a dictionary and a comparerer
        /// </summary>
        /// <param name="dictionary">Input dictionary</param>
        /// <param name="comparer">Comparerer</param>
        public EventDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            // The comparer also applies to the copied keys; two keys equal under it make
            // construction throw.
            _dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        /// <summary>
        /// Ctor with capacitiy and a comparerer
        /// </summary>
        /// <param name="capacity">capacity</param>
        /// <param name="comparer">Comparerer</param>
        public EventDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            _dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
        }

        /// <summary>
        /// Adds an element to the dictionary.
        /// Each time one element is modified an event is raised.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public void Add(TKey key, TValue value)
        {
            //Add the item
            _dictionary.Add(key, value);

            //Modify the data
            EventDictionaryModified(new EventDictionaryEventArgs());
        }

        /// <summary>
        /// Check if a key exist in the dictionary.
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>True if the key exist in the dictionary, else False.</returns>
        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Returns the keys in the dictionary.
        /// </summary>
        public ICollection<TKey> Keys
        {
            // This is a live, read-only view of the inner keys, so callers cannot change them
            // without going through the event.
            get { return _dictionary.Keys; }
        }

        /// <summary>
        /// Removes a key from the dictionary.
        /// If the key is removed, this means that the dictionary was modified and
        /// the event is raised.
        /// </summary>
        /// <param name="key">Key where the value should be removed from</param>
        /// <returns>True if the item was removed, else False.</returns>
        public bool Remove(TKey key)
        {
            //Remove the item
            bool ret = _dictionary.Remove(key);

            //Check if the item was removed
            if (ret)
            {
                //Raise the event
                EventDictionaryModified(new EventDictionaryEventArgs());
            }

            return ret;
        }

        /// <summary>
        /// Tries to get the value of a key. 
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">Output value</param>
        /// <returns>True if the key was found, else False</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            // On a miss, value is set to the default of TValue.
            return _dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns the values in the dictionary.
        /// </summary>
        public ICollection<TValue> Values
        {
            // Likewise a live, read-only view of the values.
            get { return _dictionary.Values; }
        }

        /// <summary>
        /// Accesses the value where the key exists.
        /// Everytime an item is updated an event is raised.
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>The value</returns>
        public TValue this[TKey key]
        {
            // A missing key throws KeyNotFoundException; TryGetValue probes without throwing.
            get { return _dictionary[key]; }
            // The event is raised for every assignment, including a new key or a value equal to
            // the old one.
            set 
            {
                //Set the new data
                _dictionary[key] = value;

                //Raise the event
                EventDictionaryModified(new EventDictionaryEventArgs());
            }
        }

        /// <summary>
        /// Clears the dictionary.
        /// An event is only raised if the dictonary was not empty.
        /// </summary>
        public void Clear()
        {
            //Check if the dictionary is empty.
            if (_dictionary.Count > 0)
            {
                //Clear the items
                _dictionary.Clear();

                //Raise the event
                EventDictionaryModified(new EventDictionaryEventArgs());
            }
        }

        /// <summary>
        /// Returns the number of items in the dictionary
        /// </summary>
        public int Count
        {
            get { return _dictionary.Count; }
        }

        /// <summary>
        /// The dictionary is never read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds a key/value pair to the dictionary and raises the event.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            // A key already present makes the inner Add throw before the event is raised, so a
            // failed add notifies nobody.
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Checks if the key/value pair exists in the dictionary.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches on the key, then compares the value with the default equality comparer for
            // TValue.
            return ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Contains(item);
        }

        /// <summary>
        /// Copies the key/value pairs to an array.
        /// </summary>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes a key/value pair from the dictionary.
        /// The event is raised if the pair was removed.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            //Remove the item
            bool ret = ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Remove(item);

            //Check if the item was removed
            if (ret)
            {
                //Raise the event
                EventDictionaryModified(new EventDictionaryEventArgs());
            }

            return ret;
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Changing the dictionary while enumerating, including from an event handler, makes
            // this enumerator throw on its next step.
            return _dictionary.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        #endregion
    }
}
