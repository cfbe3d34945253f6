/*
 * Provides an abstract keyed store of description records, where subclasses map addresses to uint
 * keys and supply Get, Add and Replace. Entries are not removed from Items. Remove and Clear empty
 * the description in place, and Exists and ToArray treat empty records as absent. Change
 * notifications from items go through OnItemModified to ItemModified, which raises OnModified and,
 * while tracking is on, records the item in a modified set that Modified = false empties. Reads
 * and updates are guarded by an RWLock, and T values are cast to IDescription throughout, so T
 * must implement it.
 */
using AddTelegramDescriptions.Extensions;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;
using BosMon.Loggers;
using BosMon.Utils;
using System;
using System.Collections.Generic;

namespace AddTelegramDescriptions.Prefs {
    abstract class DescriptionRecords<T> {
        public abstract uint GetKey(string address);
        [System.Reflection.Obfuscation(Feature = "renaming")]
        public abstract T Get(uint key);
        public abstract void Add(T t);
        public abstract void Replace(T t);

        /// <summary>
        /// Tracking only controls whether changes are collected for ModifiedItems. OnModified
        /// subscribers are notified either way.
        /// </summary>
        public void EnableInternalTrackModifications() { m_trackModifications = true; }
        public void DisableInternalTrackModifications() { m_trackModifications = false; }
        public bool InternalTrackModifications { get { return m_trackModifications; } }

        public event EventHandler<DescriptionsModifiedEventArgs> OnModified {
            add { m_onModifiedEventHandler += value; }
            remove { m_onModifiedEventHandler -= value; }
        }
        /// <summary>
        /// The empty delegate initializer means the event can be invoked without a null check even
        /// when nobody has subscribed.
        /// </summary>
        private event EventHandler<DescriptionsModifiedEventArgs> m_onModifiedEventHandler = delegate { };

        private bool m_trackModifications = true;

        private Dictionary<uint, T> m_items = new Dictionary<uint, T>();
        /// <summary>
        /// Holds changed items under the same keys as m_items. An item changed several times
        /// appears once.
        /// </summary>
        private Dictionary<uint, T> m_modifiedItems = new Dictionary<uint, T>();
        private Utils.RWLock m_rwLock = new Utils.RWLock();

        protected Utils.RWLock RWLock { get { return m_rwLock; } }


        public bool Modified {
            get {
                return m_modifiedItems.Count > 0;
            }
            // Only false has an effect and clears the collected changes under the writer lock.
            // Assigning true is ignored, because Modified becomes true only through item changes.
            set {
                if(value == false) {
                    m_rwLock.AcquireWriterLock();
                    try { m_modifiedItems.Clear(); } finally { m_rwLock.ReleaseWriterLock(); }
                }
            }
        }

        /// <summary>
        /// This returns the live dictionary, not a copy, and access through it bypasses the RWLock.
        /// </summary>
        public Dictionary<uint, T> Items {
            get { return m_items; }
        }

        public T[] ModifiedItems {
            get {
                m_rwLock.AcquireReaderLock();
                // Returns a snapshot copy, so later changes to the modified set do not affect an
                // array already returned.
                try { lock(m_modifiedItems) { T[] result = new T[m_modifiedItems.Values.Count]; m_modifiedItems.Values.CopyTo(result, 0); return result; } } finally { m_rwLock.ReleaseReaderLock(); } 
            }
        }

        protected virtual void OnItemModified(object sender, EventArgs e) {
            this.ItemModified((T)sender, new DescriptionsModifiedEventArgs(DescriptionsModifiedEventArgs.ACTIONS.Modify));
        }

        /// <summary>
        /// Subscribers are notified first and unconditionally, with the item as sender. Recording
        /// in the modified set happens afterwards and only when tracking is enabled.
        /// </summary>
        protected virtual void ItemModified(T item, DescriptionsModifiedEventArgs args) {
            m_onModifiedEventHandler(item, args);

            if(m_trackModifications) {
                // The reader lock lets several writers here run together while the Modified
                // setter's writer lock excludes them. The inner lock on m_modifiedItems serializes
                // those concurrent additions.
                m_rwLock.AcquireReaderLock();
                try {
                    lock(m_modifiedItems) {
                        // The first item recorded for a key stays, and repeated changes to the
                        // same key add nothing.
                        if(m_modifiedItems.ContainsKey(GetKey(item)) == false) {
                            m_modifiedItems.Add(GetKey(item), item);
                        }
                    }
                } finally { m_rwLock.ReleaseReaderLock(); }
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public virtual uint GetKey(IDescription description) {
            return this.GetKey(description.Address);
        }

        public virtual uint GetKey(T item) {
            return this.GetKey(((IDescription)item).Address);
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public virtual void Remove(uint key) {
            m_rwLock.AcquireReaderLock();
            bool success = false;
            IDescription description = null;
            try {
                success = m_items.TryGetValue(key, out T r);
                description = (IDescription)r;
            } finally { RWLock.ReleaseReaderLock(); }

            if(success) {
                description.Clear();
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public virtual void Remove(IDescription d) {
            if(d == null) {
                throw new BosMonArgumentNullException();
            }
            this.Remove(this.GetKey(d));
        }

        public virtual void Remove(string address) {
            if(string.IsNullOrEmpty(address)) {
                throw new BosMonArgumentNullException();
            }
            this.Remove(this.GetKey(address));
        }

        /// <summary>
        /// Returns false both for a missing key and for a key whose record is empty.
        /// </summary>
        public virtual bool Exists(uint key) {
            T TValue = default(T);
            m_rwLock.AcquireReaderLock();
            try {
                if(m_items.TryGetValue(key, out TValue)) {
                    return (TValue as IDescription).IsEmpty() == false;
                }
            } finally { m_rwLock.ReleaseReaderLock(); }
            return false;
        }

        public virtual bool Exists(string address) {
            if(string.IsNullOrEmpty(address)) {
                throw new BosMonArgumentNullException();
            }
            return this.Exists(this.GetKey(address));
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public bool Exists(IDescription d) {
            if(d == null) {
                throw new BosMonArgumentNullException();
            }
            return this.Exists(this.GetKey(d));
        }

        public virtual T Get(string address) {
            if(string.IsNullOrEmpty(address)) {
                throw new BosMonArgumentNullException();
            }
            return this.Get(this.GetKey(address));
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public void Add(IDescription d) {
            this.Add((T)d);
        }

        /// <summary>
        /// Every record is emptied, but all keys remain in Items. Only the reader lock is taken,
        /// since the dictionary itself is not changed.
        /// </summary>
        public virtual void Clear() {
            m_rwLock.AcquireReaderLock();
            try {
                foreach(T record in m_items.Values) {
                    ((IDescription)record).Clear();
                }
            } finally {
                m_rwLock.ReleaseReaderLock();
            }
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public virtual T[] ToArray() {
            return this.ToArray(false);
        }

        [System.Reflection.Obfuscation(Feature = "renaming")]
        public virtual T[] ToArray(bool withEmpty) {
            m_rwLock.AcquireReaderLock();
            try {
                List<T> results = new List<T>(m_items.Count);
                foreach(T record in m_items.Values) {
                    if(withEmpty || ((IDescription)record).IsEmpty() == false)
                        results.Add(record);
                }
                return results.ToArray();
            } finally {
                m_rwLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        /// are not doubled again. For example, a"b\ becomes a\"b\\.
        /// </summary>
        protected virtual string EscapeSpecialChars(string s) {
            if(s == null)
                return s;
            s = s.Replace("\\", "\\\\");
            return s.Replace("\"", "\\\"");
        }
    }
}
