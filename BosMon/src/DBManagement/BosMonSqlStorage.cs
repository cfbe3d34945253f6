using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BosMon.Log;
using BosMon.Exceptions;

namespace BosMon.DBManagement
{
    /// <summary>
    /// Wrapper around a database to provide generic methods to communicate with it based on the <see cref="BosMonSqlQuery"/>
    /// that describes the table.
    /// </summary>
    public abstract class BosMonSqlStorage
    {
        /// <summary>
        /// A <see cref="object"/> to allow threads that call <see cref="VerifyDatabaseStructure()"/> to keep waiting instead
        /// of verifying the table structure at the same time.
        /// </summary>
        private readonly object m_verifyLock = new object();

        /// <summary>
        /// Indicates, whether the database structure has already been verified for the <see cref="BosMonSqlQuery"/>
        /// assigned to this instance, so that <see cref="OpenConnection"/> does not verify it again.
        /// </summary>
        private bool m_databaseStructureVerified;

        /// <summary>
        /// a reference to the common database configuration
        /// </summary>
        public readonly IBosMonDBConfiguration DbConfiguration;

        /// <summary>
        /// the SQL query that identifies the functionality of this instance
        /// </summary>
        protected readonly BosMonSqlQuery SqlQuery;

        /// <summary>
        /// Creates a new <see cref="BosMonSqlStorage"/>.
        /// </summary>
        /// <param name="dbConfiguration">the database configuration for the connection</param>
        /// <param name="sqlQuery">the query with table name, column names and parameter names</param>
        /// <exception cref="BosMonArgumentNullException">when either <paramref name="dbConfiguration"/> or
        /// <paramref name="sqlQuery"/> is <c>null</c></exception>
        public BosMonSqlStorage(IBosMonDBConfiguration dbConfiguration, BosMonSqlQuery sqlQuery)
        {
            DbConfiguration = dbConfiguration ?? throw new BosMonArgumentNullException(nameof(dbConfiguration));
            SqlQuery = sqlQuery ?? throw new BosMonArgumentNullException(nameof(sqlQuery));
		}

        /// <summary>
        /// The wrapper for the database connection and the structure verification.
        /// </summary>
        public sealed class StorageConnection : IDisposable
        {
            /// <summary>
            /// the storage instance it belongs to
            /// </summary>
            public BosMonSqlStorage Storage { get; }
            /// <summary>
            /// the database connection
            /// </summary>
            public IBosMonDbConnection Connection { get; }

            // constructor is only for the storage class
            internal StorageConnection(BosMonSqlStorage storage)
            {
                Storage = storage;
                Connection = storage.OpenDatabaseConnection(storage.DbConfiguration);
            }

            /// <summary>
            /// Closes the database connection.
            /// </summary>
            public void Dispose()
            {
                Connection.Close();
                Connection.Dispose();
            }
        }

        /// <summary>
        /// Opens a connection and verifies the database structure, regardless of whether it has been verified before.
        /// </summary>
        /// <returns><c>true</c> if the table was created</returns>
        public bool VerifyDatabaseStructure()
        {
            using (var connection = new StorageConnection(this))
            {
                // The connection is opened before the lock, so several threads may hold
                // connections while only one of them verifies.
                lock (m_verifyLock)
                {
                    bool result = VerifyDatabaseStructure(connection.Connection);
                    // The flag is set only after success, so a throwing verification leaves it
                    // false and the next OpenConnection tries again.
                    m_databaseStructureVerified = true;
                    return result;
                }
            }
        }

        /// <summary>
        /// Opens a connection and verifies the database. Note that only the first call will actually
        /// verify the database, subsequent calls will not have any effect, as long as the class instance stays alive.
        /// </summary>
        /// <param name="verifyStructure"><c>true</c> if the database structure should be verified, <c>false</c> otherwise</param>
        /// <returns>a wrapper around the databse connection</returns>
        public StorageConnection OpenConnection(bool verifyStructure = true)
        {
            var wrapper = new StorageConnection(this);
            try
            {
                // The flag is read outside the lock as a fast path; the same check is repeated
                // inside the lock.
                if (verifyStructure && !m_databaseStructureVerified)
                {
                    lock (m_verifyLock)
                    {
                        // if other threads have been waiting for this lock, the verification is not done a second time
                        if (!m_databaseStructureVerified)
                        {
                            VerifyDatabaseStructure(wrapper.Connection);
                            m_databaseStructureVerified = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The wrapper is disposed on failure because the caller never receives it and so
                // cannot close the connection.
                wrapper.Dispose();
                throw;
            }
            return wrapper;
        }

        /// <summary>
        /// Provides a custom implementation for verifying the database table structure.
        /// </summary>
        /// <param name="dbConnection">the database connection to verify</param>
        /// <returns><c>true</c> if the table was created, <c>false</c> otherwise</returns>
        /// <remarks>
        /// The standard implementation uses <see cref="DBManager.VerifyTableStructure"/> to create missing tables and
        /// repair invalid schemas.
        /// </remarks>
        protected virtual bool VerifyDatabaseStructure(IBosMonDbConnection dbConnection)
        {
            var result = DBManager.VerifyTableStructure(dbConnection, SqlQuery.TableName, SqlQuery.TableStructure,
                DBManager.VerifyTableMode.CreateNonExistant | DBManager.VerifyTableMode.RepairInvalidSchema);
            // Only creation counts as true; a repaired schema yields false.
            return result.HasFlag(DBManager.VERIFY_TABLE_STRUCTURE_RESULT.DatabaseCreated);
        }

        /// <summary>
        /// Opens a connection to the database.
        /// </summary>
        /// <param name="dbConfiguration">the database configuration</param>
        /// <returns>the opened database connection</returns>
        private IBosMonDbConnection OpenDatabaseConnection(IBosMonDBConfiguration dbConfiguration)
        {
            // open connection
            IBosMonDbConnection connection = dbConfiguration.GetConnection();
            try
            {
                connection.Open();
                return connection;
            }
            catch (Exception)
            {
                // A connection that failed to open is disposed here because no wrapper exists yet
                // to own it.
                connection.Dispose();
                throw;
            }
        }
    }

    /// <summary>
    /// Wrapper around a database to provide generic methods to read and write items of type <typeparamref name="T"/>
    /// based on the <see cref="BosMonSqlQuery"/> that describes the table.
    /// </summary>
    public abstract class BosMonSqlStorage<T> : BosMonSqlStorage
    {
        /// <summary>
        /// Creates a new <see cref="BosMonSqlStorage{T}"/>.
        /// </summary>
        /// <param name="dbConfiguration">the database configuration for the connection</param>
        /// <param name="sqlQuery">the query with table name, column names and parameter names</param>
        /// <exception cref="BosMonArgumentNullException">when either <paramref name="dbConfiguration"/> or
        /// <paramref name="sqlQuery"/> is <c>null</c></exception>
        public BosMonSqlStorage(IBosMonDBConfiguration dbConfiguration, BosMonSqlQuery sqlQuery)
            : base(dbConfiguration, sqlQuery) { }

        /// <summary>
        /// Parses an item of <typeparamref name="T"/> using the given <see cref="MappedDataReader"/>.
        /// </summary>
        /// <param name="reader">the source of the item fields</param>
        /// <returns>the parsed item</returns>
        protected abstract T GetItem(MappedDataReader reader);

        /// <summary>
        /// Updates the <see cref="IDbCommand"/> parameters with the data of a <typeparamref name="T"/>-type item. Must handle
        /// all parameters of all queries, since this method is used for insert, update and delete queries.
        /// </summary>
        /// <param name="item">the item to get the data from</param>
        /// <param name="command">the command to update</param>
        protected abstract void UpdateFromItem(T item, IDbCommand command);

        /// <summary>
        /// Gets a <see cref="IEnumerable{T}"/> of items processed <see cref="MappedDataReader"/> until its end. Items
        /// that cannot be parsed are logged and skipped.
        /// </summary>
        /// <param name="mappedReader">the mapped reader the process</param>
        /// <returns>the <see cref="IEnumerable{T}"/> of values</returns>
        protected virtual IEnumerable<T> GetItems(MappedDataReader mappedReader)
        {
            // Rows are read lazily; the reader must stay open until enumeration ends.
            while (mappedReader.Read())
            {
                T item;
                try
                {
                    item = GetItem(mappedReader);
                }
                catch (Exception ex)
                {
                    // A row that fails to parse is logged and skipped, so the result may hold
                    // fewer items than the table has rows.
                    BosMonLog.WriteException(LogSeverity.Error, nameof(BosMonSqlStorage), nameof(GetItems), ex);
                    continue;
                }
                yield return item;
            }
        }

        /// <summary>
        /// Gets the maximum id using a SELECT MAX(id) query.
        /// </summary>
        /// <returns>the maximum id, or 0 if there is none</returns>
        public int GetMaxId()
        {
            using (var connection = OpenConnection())
                return GetMaxId(connection);
        }
        /// <summary>
        /// Gets the maximum id using a SELECT MAX(id) query.
        /// </summary>
        /// <param name="connection">the connection to use</param>
        /// <returns>the maximum id, or 0 if there is none</returns>
        public int GetMaxId(StorageConnection connection)
        {
            // prepare the SQL code
            using (IDbCommand dbCommand = connection.Connection.CreateCommand())
            {
                dbCommand.CommandText = $"SELECT MAX(id) FROM `{SqlQuery.TableName}`";
                dbCommand.CommandType = CommandType.Text;
                object id = dbCommand.ExecuteScalar();
                // MAX over an empty table returns DBNull, which maps to 0 here.
                return (id == null || id == DBNull.Value) ? 0 : Convert.ToInt32(id);
            }
        }

        /// <summary>
        /// Gets all items from the table.
        /// </summary>
        /// <returns>the all items from the table</returns>
        public IEnumerable<T> GetAllItems()
        {
            using (var connection = OpenConnection())
                return GetAllItems(connection).ToList();
        }

        /// <summary>
        /// Gets all items from the table.
        /// </summary>
        /// <returns>the all items from the table</returns>
        public IEnumerable<T> GetAllItems(StorageConnection connection)
        {
            using (IDbCommand cmd = connection.Connection.CreateCommand())
            {
                cmd.CommandText = SqlQuery.SelectAllQuery;
                cmd.CommandType = CommandType.Text;
                // The command and reader are disposed only when enumeration finishes or the
                // enumerator is disposed.
                using (MappedDataReader reader = new MappedDataReader(cmd.ExecuteReader()))
                {
                    foreach (T item in GetItems(reader))
                        yield return item;
                }
            }
        }

        /// <summary>
        /// Gets all items from the table filtered by the given query.
        /// </summary>
        /// <param name="qry">the query to use</param>
        /// <param name="parameters">the parameters of the query</param>
        /// <returns>all items from the table filtered by the given query</returns>
        public IEnumerable<T> GetItems(string qry, params (string ParameterName, object Value)[] parameters)
        {
            using (var connection = OpenConnection())
                return GetItems(connection, qry, parameters).ToList();
        }

        /// <summary>
        /// Gets all items from the table filtered by the given query.
        /// </summary>
        /// <param name="qry">the query to use</param>
        /// <param name="parameters">the parameters of the query</param>
        /// <returns>all items from the table filtered by the given query</returns>
        public IEnumerable<T> GetItems(StorageConnection connection, string qry, params (string ParameterName, object Value)[] parameters)
        {
            using (IDbCommand cmd = connection.Connection.CreateCommand())
            {
                cmd.CommandText = qry;
                cmd.CommandType = CommandType.Text;
                foreach (var (name, value) in parameters)
                    cmd.AddParameter(name, value);
                using (MappedDataReader reader = new MappedDataReader(cmd.ExecuteReader()))
                {
                    foreach (T item in GetItems(reader))
                        yield return item;
                }
            }
        }


        /// <summary>
        /// Deletes the specified items from the database. Note that no verification is done, as long as the primary key is set.
        /// The id has to be set properly, that is the caller must have read it from the database before.
        /// </summary>
        /// <param name="items">the items to delete</param>
        public void Remove(params T[] items)
		{
            using (var connection = OpenConnection())
                Remove(connection, items: items);
        }

        /// <summary>
        /// Deletes the specified items from the database. Note that no verification is done, as long as the primary key is set.
        /// The id has to be set properly, i.e. the caller must have read it from the database before.
        /// </summary>
        /// <param name="items">the items to delete</param>

        public void Remove(StorageConnection connection, params T[] items)
        {
            // All deletes run in one transaction; an exception before Commit leaves it
            // uncommitted, so disposal rolls it back.
            using (IDbTransaction trans = connection.Connection.BeginTransaction())
            using (IDbCommand cmd = connection.Connection.CreateCommand().WithTransaction(trans))
            {
                // assign parameters
                SqlQuery.SetParameters(cmd);

                foreach (T item in items)
                {
                    // The item values must be set before each run because the command and its
                    // parameters are shared by all items.
                    UpdateFromItem(item, cmd);
                    cmd.CommandText = SqlQuery.DeleteQuery;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Inserts or updates the specified items in the database. Note that no verification is done, as long as the primary
        /// key is set.
        /// </summary>
        /// <param name="items">the items to insert or update</param>
        public void InsertOrUpdate(params T[] items)
		{
            using (var connection = OpenConnection())
                InsertOrUpdate(connection, items);
		}

        /// <summary>
        /// Inserts or updates the specified items in the database. Note that no verification is done, as long as the primary
        /// key is set.
        /// </summary>
        /// <param name="items">the items to insert or update</param>
        public void InsertOrUpdate(StorageConnection connection, params T[] items)
        {
            using (IDbTransaction trans = connection.Connection.BeginTransaction())
			using (IDbCommand cmd = connection.Connection.CreateCommand().WithTransaction(trans))
            {
                // assign parameters
                SqlQuery.SetParameters(cmd);

                foreach (T item in items)
                {
                    UpdateFromItem(item, cmd);
                    // update
                    cmd.CommandText = SqlQuery.UpdateQuery;
                    // Zero rows affected by the update is taken to mean the row does not exist
                    // yet, so it is inserted instead.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        // insert
                        cmd.CommandText = SqlQuery.InsertQuery;
                        cmd.ExecuteNonQuery();
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Saves items by removing, inserting/updating items in one transaction.
        /// </summary>
        /// <param name="removedItems">the items that have to be removed, or <c>null</c></param>
        /// <param name="addedItems">the items that have to be inserted, or <c>null</c></param>
        /// <param name="modifiedItems">the items that have to be updated, or <c>null</c></param>
        public void SaveItems(IEnumerable<T> removedItems = null, IEnumerable<T> addedItems = null, IEnumerable<T> modifiedItems = null)
        {
            using (var connection = OpenConnection())
                SaveItems(connection, removedItems, addedItems, modifiedItems);
        }

        /// <summary>
        /// Saves items by removing, inserting/updating items in one transaction.
        /// </summary>
        /// <param name="removedItems">the items that have to be removed, or <c>null</c></param>
        /// <param name="addedItems">the items that have to be inserted, or <c>null</c></param>
        /// <param name="modifiedItems">the items that have to be updated, or <c>null</c></param>
        public void SaveItems(StorageConnection connection, IEnumerable<T> removedItems = null, IEnumerable<T> addedItems = null, IEnumerable<T> modifiedItems = null)
		{
            // A null batch is skipped, so any of the three lists may be omitted.
            void ExecuteItemBatch(IDbCommand dbCommand, IEnumerable<T> items, string query)
			{
                if (items == null)
                    return;

                foreach (T item in items)
				{
                    UpdateFromItem(item, dbCommand);
                    dbCommand.CommandText = query;
                    dbCommand.ExecuteNonQuery();
				}
			}

            using (IDbTransaction trans = connection.Connection.BeginTransaction())
            {
                using (IDbCommand cmd = connection.Connection.CreateCommand().WithTransaction(trans))
                {
                    // assign parameters
                    SqlQuery.SetParameters(cmd);

                    // Removals run before inserts, then updates, all in one transaction, so a
                    // failure in any batch commits nothing.
                    ExecuteItemBatch(cmd, removedItems, SqlQuery.DeleteQuery);
                    ExecuteItemBatch(cmd, addedItems, SqlQuery.InsertQuery);
                    ExecuteItemBatch(cmd, modifiedItems, SqlQuery.UpdateQuery);
                }
                trans.Commit();
            }
        }
    }
}
