/*
 * Wraps a serializable item and caches its serialized text per writer context key and additional
 * info. GetSerializedData asks the writer for an ISerializationCacheKeyProvider key and, without
 * one, simply delegates to the item. On a miss the item writes through the writer, and the text is
 * read back with GetWritten and stored; on a hit the stored text is replayed with
 * WritePreSerialized, which needs the writer still at the start of its current object.
 */
using System;
using System.Collections.Concurrent;

namespace BosMon.Data.Serialization
{
    /// <summary>
    /// Fixes the item type to IBosMonSerializable.
    /// </summary>
    public class BosMonSerializationCacheableItem : BosMonSerializationCacheableItem<IBosMonSerializable>
    {
        public BosMonSerializationCacheableItem(IBosMonSerializable item)
            : base(item)
        {
        }
    }

    public class BosMonSerializationCacheableItem<T> : IBosMonSerializable
        where T : IBosMonSerializable
    {
        protected class ItemHolder
        {
            public string Key;

            public IBosMonSerializationAdditionalInfo AdditionalInfo;

            public string Serialized;
        }

        public readonly T Item;

        /// <summary>
        /// Copy-on-write array: readers scan whichever array they see without locking, while
        /// AddToCache builds a longer copy and swaps the reference, so entries are only ever added.
        /// </summary>
        private ItemHolder[] m_cache = new ItemHolder[0];

        private object m_lock = new object();

        public BosMonSerializationCacheableItem(T item)
        {
            Item = item;
        }

        protected string GetSerializedFromCache(ItemHolder[] serialized, string key, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            if (serialized == null || key == null)
            {
                return null;
            }
            foreach (ItemHolder itemHolder in serialized)
            {
                // Matches on the exact key string and on Equals of the additional info, so a null
                // info matches only a null info.
                if (itemHolder.Key == key && object.Equals(itemHolder.AdditionalInfo, additionalInfo))
                {
                    return itemHolder.Serialized;
                }
            }
            return null;
        }

        private void AddToCache(string key, IBosMonSerializationAdditionalInfo additionalInfo, string data)
        {
            ItemHolder[] array = new ItemHolder[m_cache.Length + 1];
            Array.Copy(m_cache, array, m_cache.Length);
            array[array.Length - 1] = new ItemHolder
            {
                Key = key,
                AdditionalInfo = additionalInfo,
                Serialized = data
            };
            m_cache = array;
        }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
        {
            string contextKey = (writer as ISerializationCacheKeyProvider)?.ContextKey;
            if (contextKey == null)
            {
                Item.GetSerializedData(writer, additionalInfo);
                return;
            }
            string serialized = GetSerializedFromCache(m_cache, contextKey, additionalInfo);
            if (serialized == null)
            {
                // The second lookup under the lock covers another thread having filled the entry
                // meanwhile; the item is serialized while the lock is held, so misses for this
                // wrapper are handled one at a time.
                lock (m_lock)
                {
                    serialized = GetSerializedFromCache(m_cache, contextKey, additionalInfo);
                    if (serialized == null)
                    {
                        Item.GetSerializedData(writer, additionalInfo);
                        AddToCache(contextKey, additionalInfo, writer.GetWritten());
                        return;
                    }
                }
            }
            writer.WritePreSerialized(serialized);
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
        {
            return Item.GetSerializedObjectName(additionalInfo);
        }
    }
}
