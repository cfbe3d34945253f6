using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BosMon.Exceptions;

namespace BosMon.DBManagement
{
    /// <summary>
    /// Wrapper class to <see cref="IDataReader"/> with which one can read field using a column name. This class
    /// caches the mapping from column name to ordinal, so that the <see cref="GetInt32(string)"/> method
    /// and others do not have to call <see cref="IDataRecord.GetOrdinal(string)"/>. If columns are added or removed from the result
    /// of the <see cref="IDataReader"/>, one has to create a new <see cref="MappedDataReader"/>.
    /// </summary>
    public class MappedDataReader : IDisposable
    {
        /// <summary>
        /// the wrapped <see cref="IDataReader"/>
        /// </summary>
        private IDataReader m_reader;

        /// <summary>
        /// The mapping from column name to index.
        /// </summary>
        private readonly OrdinalMapping m_mapping;

        /// <summary>
        /// Indicates whether the wrapped <see cref="IDataReader"/> is disposed together with this instance. If the
        /// <see cref="IDataReader"/> instance is owned by the calling instance, i.e. closing this instance is up to them, then
        /// constructor must be passed <c>false</c>.
        /// </summary>
        private readonly bool m_closeReader;

        /// <summary>
        /// Indictes, whether this instance is already disposed.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// Creates a new <see cref="MappedDataReader"/>.
        /// </summary>
        /// <param name="reader">the reader for which the columns should be mapped</param>
        /// <param name="columns">the columns to map</param>
        /// <param name="closeReader"><c>true</c> if closing the reader is the responsibiliy of the <see cref="MappedDataReader"/>,
        /// <c>false</c> if closing the reader is owned by the caller.</param>
        /// <remarks>
        /// If the mapping cannot be created, the reader is closed when <paramref name="closeReader"/> is <c>true</c>.
        /// </remarks>
        /// <exception cref="BosMonArgumentNullException">when <paramref name="reader"/> is <c>null</c></exception>
        /// <exception cref="IndexOutOfRangeException">when one column was not found in the <paramref name="reader"/></exception>
        public MappedDataReader(IDataReader reader, IEnumerable<string> columns, bool closeReader = true)
		{
            // The null check must run before CreateMapping, which would otherwise fail on a null
            // reader without closing anything.
            m_reader = reader ?? throw new BosMonArgumentNullException(nameof(reader));
            m_mapping = CreateMapping(reader, columns, closeReader);
            // This is assigned after the mapping succeeds; if mapping throws, CreateMapping has
            // already disposed the reader when it was owned.
            m_closeReader = closeReader;
		}

        /// <summary>
        /// Creates a new <see cref="MappedDataReader"/> using the columns reported by the reader itself.
        /// </summary>
        /// <param name="reader">the reader for which the columns should be mapped</param>
        /// <param name="closeReader"><c>true</c> if closing the reader is the responsibiliy of the <see cref="MappedDataReader"/>,
        /// <c>false</c> if closing the reader is owned by the caller.</param>
        /// <remarks>
        /// If the mapping cannot be created, the reader is closed when <paramref name="closeReader"/> is <c>true</c>.
        /// </remarks>
        /// <exception cref="BosMonArgumentNullException">when <paramref name="reader"/> is <c>null</c></exception>
        public MappedDataReader(IDataReader reader, bool closeReader = true)
		{
            m_reader = reader ?? throw new BosMonArgumentNullException(nameof(reader));
            // The query is lazy, so GetName is called only while OrdinalMapping enumerates it.
            var columns = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetName(i));
            m_mapping = CreateMapping(reader, columns, closeReader);
            m_closeReader = closeReader;
		}

        /// <summary>
        /// Creates the mapping from column names to ordinals for the given reader.
        /// </summary>
        /// <param name="reader">the reader</param>
        /// <param name="columns">the columns to map</param>
        /// <param name="closeReader"><c>true</c> if the reader is to be disposed when the mapping cannot be created</param>
        /// <returns>the created <see cref="OrdinalMapping"/></returns>
        /// <exception cref="IndexOutOfRangeException">when one column was not found in the <paramref name="reader"/></exception>
        private static OrdinalMapping CreateMapping(IDataReader reader, IEnumerable<string> columns, bool closeReader)
        {
            try
            {
                // A failure here would otherwise leak an owned reader, because the constructor
                // never finishes and Dispose is never called.
                return new OrdinalMapping(reader, columns);
            }
            catch
            {
                if (closeReader)
                    reader.Dispose();
                // The original exception is rethrown after disposal, for example
                // IndexOutOfRangeException from GetOrdinal.
                throw;
            }
        }

        /// <summary>
        /// Advances the <see cref="IDataReader"/> to the next record.
        /// </summary>
        /// <returns><c>true</c> if there are more rows; otherwise <c>false</c>.</returns>
        public bool Read()
        {
            return m_reader.Read();
        }

        /// <summary>
        /// Gets a value indicating whether the column contains nonexistent or missing values.
        ///</summary>
        /// <param name="column">the mapped column name</param>
        /// <returns><c>true</c> if the value is <see cref="DBNull"/>, otherwise <c>false</c></returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        public bool IsDBNull(string column)
        {
            return m_reader.IsDBNull(m_mapping[column]);
        }

        /// <summary>
        /// Reads field of type <see cref="Int32"/> from the specified column.
        /// </summary>
        /// <param name="column">the mapped column name</param>
        /// <returns>the value</returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        public int GetInt32(string column)
        {
            int ordinal = m_mapping[column];
            return m_reader.GetInt32(ordinal);
        }

        /// <summary>
        /// Reads field of type <see cref="Int64"/> from the specified column.
        /// </summary>
        /// <param name="column">the mapped column name</param>
        /// <returns>the value</returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        public long GetInt64(string column)
        {
            int ordinal = m_mapping[column];
            return m_reader.GetInt64(ordinal);
        }

        /// <summary>
        /// Gets an <see cref="Int32"/> value or <c>null</c> if the field is <see cref="DBNull"/>.
        /// </summary>
        /// <param name="column">the mapped column name</param>
        /// <returns>the value or <c>null</c></returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        public int? GetValueAsInt32(string column)
        {
            int ordinal = m_mapping[column];
            // IsDBNull is checked first because GetInt32 on a DBNull field throws rather than
            // returning a default.
            return m_reader.IsDBNull(ordinal) ? (int?)null : m_reader.GetInt32(ordinal);
        }

        /// <summary>
        /// Reads field of type <see cref="Double"/> from the specified column.
        /// </summary>
        /// <param name="column">the mapped column name</param>
        /// <returns>the value</returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        public double GetDouble(string column)
        {
            return m_reader.GetDouble(m_mapping[column]);
        }

        /// <summary>
        /// Gets value of type <see cref="String"/> from the specified column.
        /// </summary>
        /// <param name="column">the mapped column name</param>
        /// <returns>the value</returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        /// <exception cref="InvalidCastException">If the specified column cannot be read as a <see cref="String"/>.</exception>
        public string GetString(string column)
        {
            return m_reader.GetString(m_mapping[column]);
        }

        /// <summary>
        /// Gets a value as a <see cref="string"/>.
        /// </summary>
        /// <param name="column">the mapped column name</param>
        /// <returns>the value if it is a <see cref="string"/>, otherwise <c>null</c></returns>
        /// <exception cref="KeyNotFoundException">if the column is not present in this <see cref="MappedDataReader"/></exception>
        public string GetValueAsString(string column)
        {
            int ordinal = m_mapping[column];
            // A DBNull or a value of any other type gives null here instead of throwing, unlike
            // GetString.
            return m_reader.GetValue(ordinal) as string;
        }

        /// <summary>
        /// Gets a value indicating whether the column is part of the mapping.
        ///</summary>
        /// <param name="column">the column name</param>
        /// <returns><c>true</c> if the column is mapped, otherwise <c>false</c></returns>
        public bool ExistsColumn(string column)
		{
            return m_mapping.Exists(column);
		}

        /// <summary>
        /// Implementation of <see cref="IDisposable"/>. Calls <see cref="Dispose(bool)"/>.
        /// </summary>
        public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
		}

        /// <summary>
        /// Inner implementation of <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="disposing">true if <see cref="Dispose()"/> called, false if called by the system</param>
        protected virtual void Dispose(bool disposing)
		{
            // A second Dispose call does nothing, so the owned reader is disposed at most once.
            if (m_isDisposed)
                return;
            
            // A reader owned by the caller is never disposed here; only this instance is marked as
            // disposed.
            if (disposing && m_closeReader)
			{
                m_reader?.Dispose();
                m_reader = null;
			}
            m_isDisposed = true;
		}
    }

    /// <summary>
    /// Mapping from column name to an ordinal that can be passed to the <see cref="IDataRecord"/> implementation, e.g. to
    /// <see cref="IDataRecord.GetInt32"/>.
    /// </summary>
    internal class OrdinalMapping
	{
        /// <summary>
        /// Mapping from column name to index
        /// </summary>
        private Dictionary<string, int> m_mapping = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes a new <see cref="OrdinalMapping"/>.
        /// </summary>
        /// <param name="reader">the <see cref="IDataReader"/> from which a mapping is to extracted</param>
        /// <param name="columns">the columns expected to be returned in the <see cref="IDataReader"/></param>
        /// <exception cref="IndexOutOfRangeException"><paramref name="reader"/> does not contain one of <paramref name="columns"/></exception>
        public OrdinalMapping(IDataReader reader, IEnumerable<string> columns)
		{
            foreach (string column in columns)
			{
                int ordinal = reader.GetOrdinal(column);
                // Add throws if the same name appears twice ignoring case, which also stops the
                // reader-column constructor on result sets with repeated names.
                m_mapping.Add(column, ordinal);
            }
        }

        /// <summary>
        /// Gets the ordinal for the specified column
        /// </summary>
        /// <param name="column">the column name</param>
        /// <returns>the respective ordinal</returns>
        /// <exception cref="KeyNotFoundException">if the column is not part of this mapping</exception>
        public int this[string column]
		{
            get => m_mapping[column];
		}

        /// <summary>
        /// Gets a value indicating whether the column is part of the mapping.
        ///</summary>
        /// <param name="column">the column name</param>
        /// <returns><c>true</c> if the column is mapped, otherwise <c>false</c></returns>
        public bool Exists(string column)
		{
            return m_mapping.ContainsKey(column);
		}
	}

}
