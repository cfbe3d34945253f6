using System;
using System.Collections;
using System.Collections.Generic;

using BosMon.Exceptions;
using BosMon.Log;

namespace BosMon.Prefs
{
    /// <summary>
    /// Configuration object to encapsulate collections of configurable objects.
    /// <seealso cref="BosMonConfigurationCollection"/>
    /// </summary>
    /// <typeparam name="T">The configuration object contained in this list. The number of instances is variable.</typeparam>
    public class BosMonConfigurationList<T> : BosMonConfiguration, IEnumerable<T> where T : BosMonConfiguration, new()
    {
        /// <summary>
        /// Section name's prefix in the config file.
        /// </summary>
        public readonly string SectionName;

        /// <summary>
        /// Number of sections name.
        /// </summary>
        public readonly string NumSectionsName;

        /// <summary>
        /// Action to take when the new <see cref="BosMonConfiguration"/> instance is constructed.
        /// </summary>
        protected readonly Func<IBosMonConfigurationStorage, T> CreateElementAction;

        /// <summary>
        /// Container for the items.
        /// </summary>
        private List<T> m_list = new List<T>();

        /// <summary>
        /// Only create the list without storage backend.
        /// </summary>
        /// <param name="prefix">Used to construct <see cref="SectionName"/> and <see cref="NumSectionsName"/></param>
        /// <param name="createElementAction">The method used to return an instance of an element.</param>
        public BosMonConfigurationList(string prefix, Func<IBosMonConfigurationStorage, T> createElementAction)
        {
            if (prefix == null)
                throw new BosMonArgumentNullException(nameof(prefix));
            this.CreateElementAction = createElementAction ?? throw new BosMonArgumentNullException(nameof(createElementAction));

            // Items are stored as sections named prefix plus "Item" plus a zero-based index, for
            // example prefix "Alarm" gives "AlarmItem0", "AlarmItem1", with the count under
            // "AlarmNum".
            SectionName = prefix + "Item";
            NumSectionsName = prefix + "Num";
        }

        /// <summary>
        /// For lists that create their items by overriding <see cref="CreateNewConfiguation"/>.
        /// </summary>
        protected BosMonConfigurationList() { SectionName = "Item"; NumSectionsName = "Num"; }

        /// <summary>
        /// Creates one item bound to the given section.
        /// </summary>
        protected virtual T CreateNewConfiguation(IBosMonConfigurationStorage cs) { return CreateElementAction(cs); }

        /// <summary>
        /// Create the list and read items form the given storage backend.
        /// </summary>
        /// <param name="storage">The storage backend.</param>
        /// <param name="prefix">Used to construct <see cref="SectionName"/> and <see cref="NumSectionsName"/></param>
        /// <param name="createElementAction">The method used to return an instance of an element.</param>
        public BosMonConfigurationList(IBosMonConfigurationStorage storage,
            string prefix,
            Func<IBosMonConfigurationStorage, T> createElementAction)
        {
            if (prefix == null) {
                throw new BosMonArgumentNullException(nameof(prefix));
            }
            this.CreateElementAction = createElementAction ?? throw new BosMonArgumentNullException(nameof(createElementAction));

            SectionName = prefix + "Item";
            NumSectionsName = prefix + "Num";
            // Loading storage here reads the existing items, so this constructor must set the
            // names above first.
            LoadStorage(storage);
        }

        /// <summary>
        /// Create new instance, add it to the list amd write the configuration if available.
        /// </summary>
        /// <returns>The new item instance.</returns>
        public T Create()
        {
            T item;
            // The new item's index equals the current count, so with three items it goes to
            // section Item3.
            var itemName = SectionName + m_list.Count;
            if (this.Storage != null)
            {
                // A stale section with the same name, left beyond the stored count, is dropped so
                // the new item starts empty.
                if (SectionExists(itemName))
                    RemoveSection(itemName);
                item = CreateNewConfiguation(AddSection(itemName));
                m_list.Add(item);
                // The count is written after every addition, keeping the stored number equal to
                // the list length.
                Storage.Write(NumSectionsName, m_list.Count);
            }
            else
            {
                // Without storage the element factory is bypassed and a parameterless instance is
                // created instead.
                item = new T();
                m_list.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Add all given items to the list and write the configuration if available.
        /// </summary>
        /// <param name="collection"></param>
        public void AddRange(IEnumerable<T> collection)
        {
            SuspendSaveIfNotNull();
            try
            {
                foreach (var item in collection)
                {
                    // Each item is written one at a time; saving is suspended around the loop so
                    // the store is flushed once at the end.
                    Add(item);
                }
            }
            finally
            {
                ResumeSaveIfNotNull();
            }
        }

        /// <summary>
        /// Clear the existing list and write new content to the configuration.
        /// <seealso cref="AddRange(IEnumerable{T})"/>
        /// <seealso cref="Clear"/>
        /// </summary>
        /// <param name="collection">The configuration items.</param>
        public void Set(IEnumerable<T> collection)
        {
            SuspendSaveIfNotNull();
            try
            {
                // Clearing first makes the new items take sections from index zero, overwriting
                // the old layout.
                Clear();
                AddRange(collection);
            }
            finally
            {
                ResumeSaveIfNotNull();
            }
        }

        /// <summary>
        /// Add new item to the list and write it to the configuration if available. Does not create new item as opposed to <see cref="Create"/>
        /// <seealso cref="Create"/>
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            var itemName = SectionName + m_list.Count;
            if (this.Storage != null)
            {
                if (SectionExists(itemName))
                    RemoveSection(itemName);
                // The item is rebound to a fresh section; any storage it had before is replaced.
                item.Storage = AddSection(itemName);
                m_list.Add(item);
                Storage.Write(NumSectionsName, m_list.Count);
            }
            else
                m_list.Add(item);
        }

        /// <summary>
        /// Remove item frm the list and configuration (if available).
        /// </summary>
        /// <param name="item">The item.</param>
        /// <remarks>The actual item instance must be exactly the same.</remarks>
        public void Remove(T item)
        {
            if (item == null)
                throw new BosMonArgumentNullException();

            if (this.Storage != null)
            {
                // The section is removed by the item's own storage name before the list shifts, so
                // names must still match indexes here.
                RemoveSection(item.Storage.Name);
                m_list.Remove(item);
                // Items after the removed one are renamed down by one so section names stay
                // contiguous, for example Item3 becomes Item2 after removing Item1.
                for (int i = 0; i < m_list.Count; i++)
                    m_list[i].Storage.Name = SectionName + i;
                Storage.Write(NumSectionsName, m_list.Count);
            }
            else
                m_list.Remove(item);
        }

        /// <summary>
        /// Clear the list and write it to the configuration.
        /// </summary>
        public void Clear()
        {
            if (this.Storage != null)
            {
                // Only sections up to the in-memory count are removed; sections beyond it are left
                // in storage.
                for (int i = 0; i < m_list.Count; i++)
                    RemoveSection(SectionName + i);
                Write(NumSectionsName, 0);
            }
            m_list.Clear();
        }

        /// <summary>
        /// Get the item on the given index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The item on the given index.</returns>
        public T this[int index]
        {
            get
            {
                return m_list[index];
            }
        }

        /// <summary>
        /// Return all items as an array.
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            return m_list.ToArray();
        }

        /// <summary>
        /// <inheritdoc/>
        /// <br/>
        /// This method calls <see cref="CreateElementAction"/> to load and create the new objects.
        /// </summary>
        /// <seealso cref="IntVariables"/>
        /// <seealso cref="Sections"/>
        public override void ReadConfiguration()
        {
            m_list.Clear();
            // The stored count decides how many sections are read; a missing count reads as
            // whatever the storage returns by default.
            var numSections = ReadInteger(NumSectionsName);
            for (int i = 0; i < numSections; ++i)
            {
                IBosMonConfigurationStorage section = null;
                try
                {
                    section = GetSection(SectionName + i);
                    var item = CreateNewConfiguation(section);
                    m_list.Add(item);
                }
                catch (Exception ex)
                {
                    // A section whose item failed to load is deleted and logged, and loading
                    // continues with the next index.
                    if (section != null)
                    {
                        RemoveSection(section);
                    }
                    BosMonLog.WriteException(LogSeverity.Error, "Core", "ReadConfiguration", ex);
                }
            }
            // After skipped sections, remaining items are renamed so their indexes close the gaps,
            // for example items from Item0 and Item2 become Item0 and Item1.
            for (int i = 0; i < m_list.Count; ++i)
            {
                string name = SectionName + i;
                if (m_list[i].Storage.Name != name)
                {
                    m_list[i].Storage.Name = name;
                }
            }
            // The count is rewritten only when some sections failed, so a clean load leaves
            // storage untouched.
            if (m_list.Count != numSections)
            {
                Write(NumSectionsName, m_list.Count);
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// <br/>
        /// This method stores each item using the <see cref="BosMonConfiguration.WriteConfiguration"/> method.
        /// </summary>
        public override void WriteConfiguration()
        {
            for (int i = 0; i < m_list.Count; ++i)
            {
                string name = SectionName + i;
                if (SectionExists(name)) {
                    RemoveSection(name);
                }
                // Each item gets a newly created empty section at its current index, discarding
                // what was stored there.
                m_list[i].Storage = AddSection(name);
            }
            Write(NumSectionsName, m_list.Count);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        /// <summary>
        /// Returns an array of a single element: number of configured items.
        /// </summary>
        public override TKeyVal<int>[] IntVariables
        {
            get
            {
                // The count defaults to zero when absent.
                return new TKeyVal<int>[] { new TKeyVal<int>(NumSectionsName, 0) };
            }
        }

        public override TKeyVal<bool>[] Sections
        {
            get
            {
                // Section names are derived from the stored count, not from the in-memory list.
                int size = this.Storage.ReadInteger(NumSectionsName, 0);
                List<TKeyVal<bool>> sections = new List<TKeyVal<bool>>(size);
                for (int i = 0; i < size; ++i)
                {
                    sections.Add(new TKeyVal<bool>(SectionName + i, false));
                }

                return sections.ToArray();
            }
        }
    }
}
