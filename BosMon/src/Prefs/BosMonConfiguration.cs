using System.Linq;

namespace BosMon.Prefs
{
    /// <summary>
    /// Base of all settings objects: keeps the values in fields and mirrors them to an optional
    /// <see cref="IBosMonConfigurationStorage"/>. Derived classes read and write their keys in
    /// <see cref="ReadConfiguration"/>/<see cref="WriteConfiguration"/> and name their keys with defaults in the
    /// template properties.
    /// </summary>
    public abstract class BosMonConfiguration : IBosMonConfigurationTemplate
    {
        private IBosMonConfigurationStorage m_storage;

        protected BosMonConfiguration() { }

        /// <summary>
        /// Binds the storage and reads the values from it.
        /// </summary>
        protected BosMonConfiguration(IBosMonConfigurationStorage storage)
        {
            LoadStorage(storage);
        }

        /// <summary>
        /// The storage backend, or <c>null</c>. Assigning a storage writes the current values into it.
        /// </summary>
        public virtual IBosMonConfigurationStorage Storage
        {
            get { return m_storage; }
            set
            {
                m_storage = value;
                if (value == null)
                    return;
                value.SuspendSave();
                try
                {
                    WriteConfiguration();
                }
                finally
                {
                    value.ResumeSave();
                }
            }
        }

        /// <summary>
        /// Binds the storage, fills missing keys with the template defaults and reads the values from it.
        /// </summary>
        protected void LoadStorage(IBosMonConfigurationStorage storage)
        {
            m_storage = storage;
            if (storage == null)
                return;
            storage.ApplyTemplate(this);
            PrepareConfiguration();
            ReadConfiguration();
        }

        /// <summary>
        /// Runs once the storage is bound, before the values are read (e.g. to move keys of an older layout).
        /// </summary>
        protected virtual void PrepareConfiguration() { }

        public virtual void ReadConfiguration() { }

        public virtual void WriteConfiguration() { }

        public virtual TKeyVal<bool>[] BoolVariables => new TKeyVal<bool>[0];
        public virtual TKeyVal<int>[] IntVariables => new TKeyVal<int>[0];
        public virtual TKeyVal<long>[] LongVariables => new TKeyVal<long>[0];
        public virtual TKeyVal<string>[] StringVariables => new TKeyVal<string>[0];
        public virtual TKeyVal<bool>[] Sections => new TKeyVal<bool>[0];

        /// <summary>
        /// Joins template arrays in the given order; <c>null</c> arrays are skipped.
        /// </summary>
        protected TKeyVal<T>[] Merge<T>(params TKeyVal<T>[][] arrays)
        {
            return arrays.Where(a => a != null).SelectMany(a => a).ToArray();
        }

        /// <summary>
        /// Appends single entries to a template array.
        /// </summary>
        protected TKeyVal<T>[] Merge<T>(TKeyVal<T>[] first, params TKeyVal<T>[] items)
        {
            return Merge(new[] { first, items });
        }

        /// <summary>
        /// Numbered sections prefix + 0 .. count-1, the count read from the storage key (as BosMonConfigurationList does).
        /// </summary>
        protected TKeyVal<bool>[] CreateSectionNames(string countKey, string prefix)
        {
            return Enumerable.Range(0, System.Math.Max(0, Storage.ReadInteger(countKey, 0))).Select(i => new TKeyVal<bool>(prefix + i, false)).ToArray();
        }

        #region storage helpers
        protected void SuspendSave() { m_storage.SuspendSave(); }
        protected void ResumeSave() { m_storage.ResumeSave(); }
        protected void SuspendSaveIfNotNull() { m_storage?.SuspendSave(); }
        protected void ResumeSaveIfNotNull() { m_storage?.ResumeSave(); }

        protected void WriteIfNotNull(string key, string value) { m_storage?.Write(key, value); }
        protected void WriteIfNotNull(string key, bool value) { m_storage?.Write(key, value); }
        protected void WriteIfNotNull(string key, bool[] values) { m_storage?.Write(key, values); }
        protected void WriteIfNotNull(string key, int value) { m_storage?.Write(key, value); }
        protected void WriteIfNotNull(string key, int? value) { m_storage?.Write(key, value); }
        protected void WriteIfNotNull(string key, int[] values) { m_storage?.Write(key, values); }
        protected void WriteIfNotNull(string key, long value) { m_storage?.Write(key, value); }
        protected void WriteIfNotNull(string key, long? value) { m_storage?.Write(key, value); }
        protected void WriteIfNotNull(string key, long[] values) { m_storage?.Write(key, values); }

        protected void Write(string key, string value) { m_storage.Write(key, value); }
        protected void Write(string key, bool value) { m_storage.Write(key, value); }
        protected void Write(string key, bool[] values) { m_storage.Write(key, values); }
        protected void Write(string key, int value) { m_storage.Write(key, value); }
        protected void Write(string key, int? value) { m_storage.Write(key, value); }
        protected void Write(string key, int[] values) { m_storage.Write(key, values); }
        protected void Write(string key, long value) { m_storage.Write(key, value); }
        protected void Write(string key, long? value) { m_storage.Write(key, value); }
        protected void Write(string key, long[] values) { m_storage.Write(key, values); }

        protected string ReadString(string key) { return m_storage.ReadString(key); }
        protected string ReadString(string key, string defaultVal) { return m_storage.ReadString(key, defaultVal); }
        protected int ReadInteger(string key) { return m_storage.ReadInteger(key); }
        protected int ReadInteger(string key, int defaultVal) { return m_storage.ReadInteger(key, defaultVal); }
        protected int? ReadNullableInteger(string key) { return m_storage.ReadNullableInteger(key); }
        protected int[] ReadIntegerArray(string key) { return m_storage.ReadIntegerArray(key); }
        protected long ReadLong(string key) { return m_storage.ReadLong(key); }
        protected long ReadLong(string key, long defaultVal) { return m_storage.ReadLong(key, defaultVal); }
        protected bool ReadBoolean(string key) { return m_storage.ReadBoolean(key); }
        protected bool ReadBoolean(string key, bool defaultVal) { return m_storage.ReadBoolean(key, defaultVal); }
        protected bool[] ReadBooleanArray(string key) { return m_storage.ReadBooleanArray(key); }

        protected IBosMonConfigurationStorage GetSection(string name) { return m_storage.GetSection(name); }
        protected IBosMonConfigurationStorage AddSection(string name) { return m_storage.AddSection(name); }
        protected bool SectionExists(string name) { return m_storage.SectionExists(name); }
        protected void RemoveSection(string name) { m_storage.RemoveSection(name); }
        protected void RemoveSection(IBosMonConfigurationStorage section) { m_storage.RemoveSection(section); }
        #endregion
    }
}
