/*
 * Keeps a list of bookmark settings in step with numbered storage sections, so that the entry at
 * position i lives in the section named by the bookmark prefix and i, and the stored count equals
 * the list length. CreateEntry, InsertEntry, Remove, RemoveAt and Clear change both the list and
 * the sections, wrapping multi-step changes in SuspendSave and ResumeSave. Add and Insert change
 * only the in-memory list, and setting an entry through the indexer is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BosMon.Log;
using BosMon.Collections;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon.Utils;

using System.Windows.Forms;

sealed partial class MdiFormSettings
{
    public sealed class EntryList : IList<VersionedSettings>
    {
        List<VersionedSettings> m_BookmarkList;
        IBosMonConfigurationStorage m_Storage;

        public EntryList(IBosMonConfigurationStorage s)
        {
            m_Storage = s;
            m_BookmarkList = new List<VersionedSettings>();
        }

        public EntryList(IBosMonConfigurationStorage s, IEnumerable<VersionedSettings> collection)
        {
            m_Storage = s;
            m_BookmarkList = new List<VersionedSettings>(collection);
        }

        public EntryList(IBosMonConfigurationStorage s, int capacity)
        {
            m_Storage = s;
            m_BookmarkList = new List<VersionedSettings>(capacity);
        }

        #region IList

        public int IndexOf(VersionedSettings item) { return m_BookmarkList.IndexOf(item); }

        public void Insert(int index, VersionedSettings item) { m_BookmarkList.Insert(index, item); }

        /// <summary>
        /// The entry is taken out of the list first; then its section is deleted and every
        /// remaining entry's section is renamed to its new position. For entries in sections 0, 1
        /// and 2, removing index 1 deletes section 1, renames section 2 to 1 and stores a count of
        /// 2.
        /// </summary>
        public void RemoveAt(int index)
        {
            VersionedSettings bm = m_BookmarkList[index];

            m_BookmarkList.RemoveAt(index);

            try
            {
                m_Storage.SuspendSave();

                m_Storage.RemoveSection(bm.GetStorage().Name);

                for (int i = 0; i < m_BookmarkList.Count; i++)
                {
                    m_BookmarkList[i].GetStorage().Name = BOOKMARK_SECTION_PREFIX + i.ToString();
                }

                m_Storage.Write(BOOKMARK_COUNT_KEY, m_BookmarkList.Count);
            }
            finally
            {
                m_Storage.ResumeSave();
            }
        }

        public VersionedSettings this[int index]
        {
            get { return m_BookmarkList[index]; }
            // Setting an entry by index always throws InvalidOperationException.
            set { throw new InvalidOperationException(); }
        }

        public VersionedSettings CreateEntry()
        {
            int index = m_BookmarkList.Count;
            string name = BOOKMARK_SECTION_PREFIX + index.ToString();

            // A leftover section with the next free number is removed first, so the new entry
            // starts from a fresh section.
            if (m_Storage.SectionExists(name))
            {
                m_Storage.RemoveSection(name);
            }

            VersionedSettings b = new VersionedSettings(m_Storage.AddSection(name));

            // Add only appends to the list, so the count is written here.
            Add(b);
            
            m_Storage.Write(BOOKMARK_COUNT_KEY, m_BookmarkList.Count);

            return b;
        }

        public VersionedSettings InsertEntry(int index)
        {
            // The index must name an existing entry, so an empty list always throws; appending
            // goes through CreateEntry.
            if (index > m_BookmarkList.Count - 1) throw new ArgumentOutOfRangeException();

            m_Storage.SuspendSave();

            try
            {
                // Sections are renamed from the last one down, so each target name is already
                // free; with three entries and index 1, section 2 becomes 3, then 1 becomes 2, and
                // a new section 1 is added.
                for (int i = m_BookmarkList.Count - 1; i >= index; i--)
                {
                    IBosMonConfigurationStorage s = m_Storage.GetSection(BOOKMARK_SECTION_PREFIX + i.ToString());
                    s.Name = BOOKMARK_SECTION_PREFIX + (i + 1).ToString();
                }

                VersionedSettings b = new VersionedSettings(m_Storage.AddSection(BOOKMARK_SECTION_PREFIX + index.ToString()));

                Insert(index, b);
                m_Storage.Write(BOOKMARK_COUNT_KEY, m_BookmarkList.Count);
                return b;
            }
            finally
            {
                m_Storage.ResumeSave();
            }
        }

        public void Add(VersionedSettings item) { m_BookmarkList.Add(item);  }

        public void Clear()
        {
            m_Storage.SuspendSave();

            try
            {
                for (int i = 0; i < m_BookmarkList.Count; i++)
                {
                    m_Storage.RemoveSection(BOOKMARK_SECTION_PREFIX + i.ToString());
                }

                m_Storage.Write(BOOKMARK_COUNT_KEY, 0);
            }
            finally
            {
                m_Storage.ResumeSave();
            }
            // The list is cleared only after the sections are removed, because the removal loop
            // relies on its Count.
            m_BookmarkList.Clear();
        }

        public bool Contains(VersionedSettings item) { return m_BookmarkList.Contains(item); }

        public void CopyTo(VersionedSettings[] array, int arrayIndex) { m_BookmarkList.CopyTo(array, arrayIndex); }

        public int Count { get { return m_BookmarkList.Count; } }

        public bool IsReadOnly { get { return false; } }

        public bool Remove(VersionedSettings item)
        {
            m_Storage.SuspendSave();

            try
            {
                // The section named by the item's storage is removed before the list is searched;
                // the remaining entries are then renumbered from 0 and the new count is stored.
                m_Storage.RemoveSection(item.GetStorage().Name);

                bool b = m_BookmarkList.Remove(item);

                for (int i = 0; i < m_BookmarkList.Count; i++)
                {
                    m_BookmarkList[i].GetStorage().Name = BOOKMARK_SECTION_PREFIX + i.ToString();
                }

                m_Storage.Write(BOOKMARK_COUNT_KEY, m_BookmarkList.Count);

                return b;
            }
            finally
            {
                m_Storage.ResumeSave();
            }
        }

        public IEnumerator<VersionedSettings> GetEnumerator() { return m_BookmarkList.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return m_BookmarkList.GetEnumerator(); }

        #endregion

    }
}
