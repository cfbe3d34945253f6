/*
 * Keeps the base class's in-memory POCSAG address and function descriptions in step with two SQL
 * tables whose names come from the helper's configuration. LoadRecords and RefreshRecords open a
 * connection and create any missing table. They then read the address table before the function
 * table, either rebuilding each collection or merging rows into it. SaveRecords writes back only
 * each collection's ModifiedItems, using one transaction per table: empty items are deleted and
 * the rest are updated or inserted. A load or refresh that succeeds sets a flag that SaveRecords
 * requires, so nothing is written before data has been read.
 */
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Exceptions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace AddTelegramDescriptions.Prefs
{
    internal class SqlPocsagDescriptionRecords : PocsagDescriptionRecords
    {
        /// <summary>
        /// When null, LoadRecords and RefreshRecords return 0 without touching the database. It can
        /// also be set later through DbConfiguration.
        /// </summary>
        private IBosMonDBConfiguration m_dbConfiguration = null;
        /// <summary>
        /// Set to true only after the last LoadRecords or RefreshRecords finished without an
        /// exception, and reset when one throws. SaveRecords writes nothing while it is false.
        /// </summary>
        private bool m_couldLoadRecords = false;

        /// <summary>
        /// Alternating column name and SQL type pairs, handed to DBManager.VerifyTableStructure so
        /// the function table can be created when it is absent. Using const fields declared further
        /// down is allowed in C#.
        /// </summary>
        string[] FunctionDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS,            "VARCHAR(1) NOT NULL",
            SQL_ROWNAME_SHORTDESCRIPTION,   "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION,    "VARCHAR(255)",
        };

        /// <summary>
        /// Same layout as the function table, with an extra Location column and a wider address
        /// column.
        /// </summary>
        string[] AddressDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS,            "VARCHAR(8) NOT NULL",
            SQL_ROWNAME_LOCATION,           "VARCHAR(255)",
            SQL_ROWNAME_SHORTDESCRIPTION,   "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION,    "VARCHAR(255)",
        };

        private const string SQL_ROWNAME_ADDRESS = "Address";
        private const string SQL_ROWNAME_SHORTDESCRIPTION = "ShortDescription";
        private const string SQL_ROWNAME_LONGDESCRIPTION = "LongDescription";
        private const string SQL_ROWNAME_LOCATION = "Location";

        /// <summary>
        /// Slots in the array built by CreateParameters. UpdateParameters uses them to put each
        /// description field into the parameter whose name matches the placeholder in the address
        /// queries.
        /// </summary>
        private const int SQL_DBPARAM_ADDRESS = 0;
        private const int SQL_DBPARAM_SHORTDESCRIPTION = 1;
        private const int SQL_DBPARAM_LONGDESCRIPTION = 2;
        private const int SQL_DBPARAM_LOCATION = 3;

        /// <summary>
        /// Creates the records with the given database configuration.
        /// </summary>
        public SqlPocsagDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper, IBosMonDBConfiguration dbConfiguration)
            : base(addTelegramDescriptionsHelper)
        {
            // A configuration passed explicitly must not be null. Only the one-argument
            // constructor or the DbConfiguration setter leaves the field empty.
            if (dbConfiguration == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_dbConfiguration = dbConfiguration;
        }

        /// <summary>
        /// Creates the records without a database configuration.
        /// </summary>
        public SqlPocsagDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
            : base(addTelegramDescriptionsHelper)
        {
        }

        /// <summary>
        /// Gets or sets the database configuration.
        /// </summary>
        public IBosMonDBConfiguration DbConfiguration
        {
            get { return m_dbConfiguration; }
            set { m_dbConfiguration = value; }
        }

        /// <summary>
        /// When incremental is false, the collection is cleared and every row with a valid address
        /// is added. When incremental is true, rows are merged into the existing collection, and
        /// records whose address no longer appears in the table are removed afterwards.
        /// </summary>
        private void LoadFunctionRecords(IBosMonDbConnection dbConnection, bool incremental)
        {
            string tableName = AddTelegramDescriptionsHelper.Configuration.PocsagFunctionRecordsTbName;

            var sqlQry = @"SELECT `" + SQL_ROWNAME_ADDRESS + @"`, `" + SQL_ROWNAME_SHORTDESCRIPTION + @"`, `" + SQL_ROWNAME_LONGDESCRIPTION + @"` FROM `" + tableName + @"`;";

            if (incremental)
            {
                AddressRecords.DisableInternalTrackModifications();
            }

            try
            {
                PocsagFunctionDescription[] oldAddressRecords;

                if (incremental)
                {
                    // This snapshot is taken before reading. Entries matched by a row get nulled,
                    // so whatever remains non-null afterwards has vanished from the table.
                    oldAddressRecords = FunctionRecords.ToArray();
                }
                else
                {
                    FunctionRecords.Clear();
                    oldAddressRecords = null;
                }

                using (var cmd = dbConnection.CreateCommand())
                {
                    cmd.CommandText = sqlQry;
                    cmd.CommandType = CommandType.Text;
                    using (var dbReader = cmd.ExecuteReader())
                    {
                        int ordAddress = dbReader.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int ordSDescr = dbReader.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int ordLDescr = dbReader.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dbReader.Read())
                        {
                            // The `as string` cast turns DBNull or any non-string value into null,
                            // so a NULL column reaches the description constructor as null, and
                            // the address is then judged by IsAddressValid.
                            string address = dbReader.GetValue(ordAddress) as string;
                            string sDescr = dbReader.GetValue(ordSDescr) as string;
                            string lDescr = dbReader.GetValue(ordLDescr) as string;

                            if (BosMon.Data.Descriptions.PocsagFunctionDescription.IsAddressValid(address))
                            {
                                var newAddressRecord = new PocsagFunctionDescription(address, sDescr, lDescr);
                                FunctionRecords.Add(newAddressRecord);

                                if (oldAddressRecords != null)
                                {
                                    // Example: the collection holds addresses A, B and C, and the
                                    // table holds A, C and D. The snapshot starts as [A,B,C];
                                    // reading A and C turns it into [null,B,null], and D matches
                                    // nothing.
                                    NullRecordInArray(oldAddressRecords, newAddressRecord);
                                }
                            }
                        }
                    }
                }

                // Continuing the example, only B is left in the snapshot and is removed, so the
                // collection ends up as A, C and D.
                if (oldAddressRecords != null)
                {
                    foreach (PocsagFunctionDescription record in oldAddressRecords)
                    {
                        if (record != null)
                        {
                            FunctionRecords.Remove(record);
                        }
                    }
                }

                // Clearing Modified keeps the rows just read from being treated as unsaved edits
                // by the next SaveRecords.
                FunctionRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    AddressRecords.EnableInternalTrackModifications();
                }
            }
        }

        private void RefreshAddressRecords(DbConnection dbConnection)
        {
        }

        /// <summary>
        /// Matches by Address string and nulls every matching slot, not just the first one. A null
        /// array is ignored, which is what happens on a full load where no snapshot exists.
        /// </summary>
        private static void NullRecordInArray(PocsagAddressDescription[] records, PocsagAddressDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if ((records[i] != null) && (records[i].Address == record.Address))
                {
                    records[i] = null;
                }
            }
        }

        private static void NullRecordInArray(PocsagFunctionDescription[] records, PocsagFunctionDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if ((records[i] != null) && (records[i].Address == record.Address))
                {
                    records[i] = null;
                }
            }
        }

        /// <summary>
        /// Works like LoadFunctionRecords but on the address table and AddressRecords, and also
        /// reads Location. It is called before LoadFunctionRecords by both load paths.
        /// </summary>
        private void LoadAddressRecords(IBosMonDbConnection dbConnection, bool incremental)
        {
            string tableName = AddTelegramDescriptionsHelper.Configuration.PocsagAddressRecordsTbName;

            if (incremental)
            {
                // Change tracking is switched off during an incremental merge and switched back on
                // in the finally block, even if reading throws.
                AddressRecords.DisableInternalTrackModifications();
            }

            try
            {
                PocsagAddressDescription[] oldAddressRecords;

                if (incremental)
                {
                    oldAddressRecords = AddressRecords.ToArray();
                }
                else
                {
                    AddressRecords.Clear();
                    oldAddressRecords = null;
                }

                var sqlQry = @"SELECT `" + SQL_ROWNAME_ADDRESS + @"`, `" + SQL_ROWNAME_SHORTDESCRIPTION + @"`, `" + SQL_ROWNAME_LONGDESCRIPTION + @"`, `" + SQL_ROWNAME_LOCATION + @"` FROM `" + tableName + @"`;";

                using (var cmd = dbConnection.CreateCommand())
                {
                    cmd.CommandText = sqlQry;
                    cmd.CommandType = CommandType.Text;
                    using (var dbReader = cmd.ExecuteReader())
                    {

                        int ordAddress = dbReader.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int ordSDescr = dbReader.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int ordLDescr = dbReader.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);
                        int ordLocation = dbReader.GetOrdinal(SQL_ROWNAME_LOCATION);

                        while (dbReader.Read())
                        {
                            string address = dbReader.GetValue(ordAddress) as string;
                            string location = dbReader.GetValue(ordLocation) as string;
                            string sDescr = dbReader.GetValue(ordSDescr) as string;
                            string lDescr = dbReader.GetValue(ordLDescr) as string;

                            if (BosMon.Data.Descriptions.PocsagAddressDescription.IsAddressValid(address))
                            {
                                var newAddressRecord = new PocsagAddressDescription(address, location, sDescr, lDescr);
                                AddressRecords.Add(newAddressRecord);

                                if (oldAddressRecords != null)
                                {
                                    NullRecordInArray(oldAddressRecords, newAddressRecord);
                                }
                            }
                        }
                    }
                }

                if (oldAddressRecords != null)
                {
                    foreach (PocsagAddressDescription record in oldAddressRecords)
                    {
                        if (record != null)
                        {
                            AddressRecords.Remove(record);
                        }
                    }
                }

                // Reset for the same reason as in the function load: loaded rows are not pending
                // changes.
                AddressRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    AddressRecords.EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Creates all four parameters from the one command passed in and stores them in the
        /// SQL_DBPARAM_ slot order. Their names match the placeholders used in the address DELETE,
        /// UPDATE and INSERT strings.
        /// </summary>
        private IDbDataParameter[] CreateParameters(IDbCommand dbCommand)
        {
            var parameters = new IDbDataParameter[]
            {
                dbCommand.CreateParameter(),
                null,
                null,
                null
            };

            parameters[SQL_DBPARAM_ADDRESS].ParameterName = "@address";
            parameters[SQL_DBPARAM_LONGDESCRIPTION] = dbCommand.CreateParameter();
            parameters[SQL_DBPARAM_LONGDESCRIPTION].ParameterName = "@longDescription";
            parameters[SQL_DBPARAM_SHORTDESCRIPTION] = dbCommand.CreateParameter();
            parameters[SQL_DBPARAM_SHORTDESCRIPTION].ParameterName = "@shortDescription";
            parameters[SQL_DBPARAM_LOCATION] = dbCommand.CreateParameter();
            parameters[SQL_DBPARAM_LOCATION].ParameterName = "@location";

            return parameters;
        }

        /// <summary>
        /// Only changes the values of the existing parameter objects. Because those objects are
        /// shared, one call prepares every command that holds them.
        /// </summary>
        private void UpdateParameters(IDbDataParameter[] dbParams, IDescription description)
        {
            dbParams[SQL_DBPARAM_ADDRESS].Value = description.Address;
            dbParams[SQL_DBPARAM_LOCATION].Value = description.Location;
            dbParams[SQL_DBPARAM_SHORTDESCRIPTION].Value = description.ShortDescription;
            dbParams[SQL_DBPARAM_LONGDESCRIPTION].Value = description.LongDescription;
        }

        /// <summary>
        /// A null value is stored as an empty string, so a function record without a description is
        /// saved as empty text rather than NULL.
        /// </summary>
        private static void AddParameter(IDbCommand cmd, string name, string value)
        {
            var parameter = cmd.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? string.Empty;
            cmd.Parameters.Add(parameter);
        }

        /// <summary>
        /// Replaces any existing parameters with the shared array and binds the command to the
        /// inner connection and to the given transaction. DELETE therefore also carries the
        /// description parameters its SQL does not use.
        /// </summary>
        private void UpdateDbCommand(IDbCommand cmd, IBosMonDbConnection connection, IDbTransaction transaction, string qry, IDbDataParameter[] dbParams)
        {
            cmd.CommandText = qry;
            cmd.Connection = connection.InnerConnection;
            cmd.Transaction = transaction;

            cmd.Parameters.Clear();
            foreach (var p in dbParams)
            {
                cmd.Parameters.Add(p);
            }
        }

        /// <summary>
        /// One set of parameter objects is attached to all three commands, so each modified item
        /// needs only one UpdateParameters call before it is executed.
        /// </summary>
        private void SaveAddressRecords(IBosMonDbConnection dbConnection)
        {
            string tableName = AddTelegramDescriptionsHelper.Configuration.PocsagAddressRecordsTbName;
            string deleteQry = "DELETE FROM `" + tableName + "` WHERE `" + SQL_ROWNAME_ADDRESS + "` = @address;";
            string updateQry = "UPDATE `" + tableName + "` SET `" + SQL_ROWNAME_SHORTDESCRIPTION + "`=@shortDescription, `" + SQL_ROWNAME_LONGDESCRIPTION + "`=@longDescription, `" +
                SQL_ROWNAME_LOCATION + "`=@location WHERE `" + SQL_ROWNAME_ADDRESS + "` = @address;";
            string insertQry = "INSERT INTO `" + tableName + "` (`" + SQL_ROWNAME_ADDRESS + "`,`" + SQL_ROWNAME_SHORTDESCRIPTION +
                "`,`" + SQL_ROWNAME_LONGDESCRIPTION + "`, `" + SQL_ROWNAME_LOCATION + "`) VALUES(@address,@shortDescription,@longDescription,@location);";

            using (var transaction = dbConnection.BeginTransaction())
            {
                using (var deleteCmd = dbConnection.CreateCommand())
                {
                    using (var updateCmd = dbConnection.CreateCommand())
                    {
                        using (var insertCmd = dbConnection.CreateCommand())
                        {
                            var dbParams = CreateParameters(updateCmd);
                            UpdateDbCommand(deleteCmd, dbConnection, transaction, deleteQry, dbParams);
                            UpdateDbCommand(updateCmd, dbConnection, transaction, updateQry, dbParams);
                            UpdateDbCommand(insertCmd, dbConnection, transaction, insertQry, dbParams);

                            // An empty item is deleted by address. Otherwise UPDATE runs first,
                            // and INSERT follows only when it affected 0 rows. Example: a new
                            // address not yet in the table gives UPDATE 0 rows, so it is inserted.
                            foreach (PocsagAddressDescription i in AddressRecords.ModifiedItems)
                            {
                                UpdateParameters(dbParams, i);
                                SqlDbHelper.InsertOrUpdateOrDelete(insertCmd, updateCmd, deleteCmd, i.IsEmpty());
                            }
                        }
                    }
                }

                // Commit is reached only if every item succeeded. On an exception the transaction
                // is disposed without a commit and Modified stays true.
                transaction.Commit();
            }

            // Cleared only after the commit, so a save that failed still counts as pending.
            AddressRecords.Modified = false;
        }

        /// <summary>
        /// Unlike the address save, this builds a new command with its own parameters for each
        /// modified item, and uses SqlDbHelper's Delete and InsertOrUpdate with the same
        /// UPDATE-then-INSERT rule.
        /// </summary>
        private void SaveFunctionRecords(IBosMonDbConnection dbConnection)
        {
            string tableName = AddTelegramDescriptionsHelper.Configuration.PocsagFunctionRecordsTbName;

            using (var transaction = dbConnection.BeginTransaction())
            {
                foreach (PocsagFunctionDescription i in FunctionRecords.ModifiedItems)
                {
                    if (i.IsEmpty())
                    {
                        string qry = "DELETE FROM `" + tableName + "` WHERE `" + SQL_ROWNAME_ADDRESS + "` = @address;";
                        using (var cmd = dbConnection.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            AddParameter(cmd, "@address", i.Address);
                            SqlDbHelper.Delete(cmd, qry);
                        }
                    }
                    else
                    {
                        string updateQry = "UPDATE `" + tableName + "` SET `" + SQL_ROWNAME_SHORTDESCRIPTION + "`=@shortDescription, `" + SQL_ROWNAME_LONGDESCRIPTION +
                                "`=@longDescription WHERE `" + SQL_ROWNAME_ADDRESS + "` = @address;";
                        string insertQry = "INSERT INTO `" + tableName + "` (`" + SQL_ROWNAME_ADDRESS + "`,`" + SQL_ROWNAME_SHORTDESCRIPTION + "`,`" + SQL_ROWNAME_LONGDESCRIPTION +
                            "`) VALUES(@address,@shortDescription,@longDescription);";
                        using (var cmd = dbConnection.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            AddParameter(cmd, "@address", i.Address);
                            AddParameter(cmd, "@shortDescription", i.ShortDescription);
                            AddParameter(cmd, "@longDescription", i.LongDescription);
                            SqlDbHelper.InsertOrUpdate(cmd, insertQry, updateQry);
                        }
                    }
                }

                transaction.Commit();
            }

            FunctionRecords.Modified = false;
        }

        /// <summary>
        /// With CreateIfNotExisting, each table is created from its column list when it is missing.
        /// Both load paths call this before reading.
        /// </summary>
        private void VerifyDatabaseStructures(IBosMonDbConnection dbConnection)
        {
            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.PocsagFunctionRecordsTbName, FunctionDatabaseStructure, DBManager.VerifyTableMode.CreateIfNotExisting);
            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.PocsagAddressRecordsTbName, AddressDatabaseStructure, DBManager.VerifyTableMode.CreateIfNotExisting);
        }

        /// <summary>
        /// Refreshs the records incrementally from the database.
        /// </summary>
        /// <returns></returns>
        public override int RefreshRecords()
        {
            // Without a configuration nothing is read and m_couldLoadRecords keeps its previous
            // value.
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            try
            {
                using (var dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                {
                    VerifyDatabaseStructures(dbConnection);
                    // Incremental merge: both collections are updated in place instead of being
                    // cleared.
                    LoadAddressRecords(dbConnection, true);
                    LoadFunctionRecords(dbConnection, true);
                }
            }
            catch (Exception)
            {
                // The flag is cleared before the exception is rethrown, which blocks SaveRecords
                // until a later load succeeds.
                m_couldLoadRecords = false;
                throw;
            }

            m_couldLoadRecords = true;
            return 0;
        }

        /// <summary>
        /// Loads the records from the database.
        /// </summary>
        /// <returns></returns>
        public override int LoadRecords()
        {
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            try
            {
                using (var dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                {
                    VerifyDatabaseStructures(dbConnection);
                    // Full reload: both collections are cleared and rebuilt from the tables.
                    LoadAddressRecords(dbConnection, false);
                    LoadFunctionRecords(dbConnection, false);
                }
            }
            catch (Exception)
            {
                m_couldLoadRecords = false;
                throw;
            }

            m_couldLoadRecords = true;
            return 0;
        }

        /// <summary>
        /// Saves all records to the database.
        /// </summary>
        /// <returns></returns>
        public override int SaveRecords()
        {
            // Saves only after a load or refresh that succeeded and only when at least one
            // collection has changes. The two tables use separate transactions, so if the function
            // save fails, address changes already committed stay in the database.
            if (m_couldLoadRecords)
            {
                if (AddressRecords.Modified || FunctionRecords.Modified)
                {
                    using (var dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                    {
                        SaveAddressRecords(dbConnection);
                        SaveFunctionRecords(dbConnection);
                    }
                }
            }

            return 0;
        }
    }
}
