/*
 * Stores telegram extensions in a fixed array with one slot per extension known to the manager, so
 * an extension's slot is its manager index. Slots can be reached by index, by name through the
 * manager's index lookup, or by a case-insensitive scan of each stored extension's own
 * ExtensionName. The generic getters return default instead of throwing when the type does not
 * match. Enumeration skips empty slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BosMon.Data.Telegrams
{
    public class TelegramExtensionsCollection : ITelegramExtensionsCollection, IEnumerable<ITelegramExtension>, IEnumerable
    {
        /// <summary>
        /// The length is fixed at construction, and a null entry means that extension is absent.
        /// </summary>
        private ITelegramExtension[] m_extensions;

        /// <summary>
        /// Kopier Konstruktor
        /// </summary>
        /// <param name="collection">Quellcollection</param>
        public TelegramExtensionsCollection(TelegramExtensionsCollection collection)
        {
            // Array.Clone makes a shallow copy: both collections share the same extension objects,
            // but setting a slot in one does not change the other.
            m_extensions = (ITelegramExtension[])collection.m_extensions.Clone();
        }

        public TelegramExtensionsCollection()
        {
            // Reading ExtCount throws if no manager has been set, so a collection cannot be
            // created before SetInstance.
            m_extensions = new ITelegramExtension[TelegramExtensionManager.ExtCount];
        }

        public int Count
        {
            get { return m_extensions.Length; }
        }

        /// <summary>
        /// There is no bounds check here: an index outside 0..Count-1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public ITelegramExtension this[int idx]
        {
            get
            {
                return m_extensions[idx];
            }
            set
            {
                m_extensions[idx] = value;
            }
        }

        public ITelegramExtension this[string key]
        {
            // The string indexer goes through the manager's index lookup, not through the stored
            // extensions' own names as Get<T>(string) does.
            get { return this[TelegramExtensionManager.GetExtIndex(key)]; }
            set { this[TelegramExtensionManager.GetExtIndex(key)] = value; }
        }

        public T Get<T>(int idx) where T : ITelegramExtension
        {
            // An index at or past Count gives default(T) instead of an exception, and so does a
            // null slot, because it fails the is-test.
            if (idx < m_extensions.Length)
            {
                ITelegramExtension ext = m_extensions[idx];
                if (ext is T)
                {
                    return (T)ext;
                }
            }
            return default(T);
        }

        public T Get<T>(string key) where T : ITelegramExtension
        {
            // Scans in slot order and returns the first non-null extension whose name matches
            // regardless of case and which is a T. A name match of the wrong type is skipped and
            // the scan continues.
            foreach (ITelegramExtension ext in m_extensions)
            {
                if (ext != null && ext.ExtensionName.Equals(key, StringComparison.OrdinalIgnoreCase) && ext is T)
                {
                    return (T)ext;
                }
            }
            return default(T);
        }

        public bool TryGetValue<T>(int idx, out T value) where T : ITelegramExtension
        {
            if (idx < m_extensions.Length)
            {
                ITelegramExtension ext = m_extensions[idx];
                if (ext is T)
                {
                    value = (T)ext;
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        public bool TryGetValue<T>(string key, out T value) where T : ITelegramExtension
        {
            foreach (ITelegramExtension ext in m_extensions)
            {
                if (ext != null && ext.ExtensionName.Equals(key, StringComparison.OrdinalIgnoreCase) && ext is T)
                {
                    value = (T)ext;
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        public IEnumerator<ITelegramExtension> GetEnumerator()
        {
            foreach (ITelegramExtension ext in m_extensions)
            {
                if (ext != null)
                {
                    yield return ext;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
