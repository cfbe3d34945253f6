/*
 * Keeps the ZVEI description collection in step with one SQL table whose name comes from the
 * helper's configuration, acting on itself because it derives from ZveiDescriptionRecords.
 * LoadRecords and RefreshRecords open a connection and create the table if needed. They then
 * either rebuild the collection from the rows or merge the rows into it and drop records that are
 * no longer stored. SaveRecords writes only ModifiedItems in one transaction, deleting empty items
 * and updating or inserting the others. It runs only after a load or refresh that succeeded.
 */
using BosMon;
using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Exceptions;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace AddTelegramDescriptions.Prefs
{
    internal class SqlZveiDescriptionRecords : ZveiDescriptionRecords
    {
        /// <summary>
        /// When null, all three public operations return 0 without opening a connection.
        /// </summary>
        private IBosMonDBConfiguration m_dbConfiguration = null;
        /// <summary>
        /// Set to true after a LoadRecords or RefreshRecords that succeeded and reset when one
        /// throws. SaveRecords requires it.
        /// </summary>
        private bool m_couldLoadRecords = false;

        /// <summary>
        /// Alternating column name and SQL type pairs that VerifyDatabaseStructures uses to create
        /// the table when it does not exist.
        /// </summary>
        string[] ZveiDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS,            "VARCHAR(5) NOT NULL",
            SQL_ROWNAME_LOCATION,           "VARCHAR(255)",
            SQL_ROWNAME_SHORTDESCRIPTION,   "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION,    "VARCHAR(255)",
        };

        private const string SQL_ROWNAME_ADDRESS = "Address";
        private const string SQL_ROWNAME_SHORTDESCRIPTION = "ShortDescription";
        private const string SQL_ROWNAME_LONGDESCRIPTION = "LongDescription";
        private const string SQL_ROWNAME_LOCATION = "Location";

        /// <summary>
        /// Slots in the parameter array. CreateParameters and UpdateParameters must both use them
        /// so each value lands under its matching placeholder name.
        /// </summary>
        private const int SQL_DBPARAM_ADDRESS = 0;
        private const int SQL_DBPARAM_SHORTDESCRIPTION = 1;
        private const int SQL_DBPARAM_LONGDESCRIPTION = 2;
        private const int SQL_DBPARAM_LOCATION = 3;

        /// <summary>
        /// Creates the records with the given database configuration.
        /// </summary>
        public SqlZveiDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper, IBosMonDBConfiguration dbConfiguration)
            : base(addTelegramDescriptionsHelper)
        {
            if (dbConfiguration == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_dbConfiguration = dbConfiguration;
        }

        /// <summary>
        /// Creates the records without a database configuration.
        /// </summary>
        public SqlZveiDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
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
        /// Nulls every slot whose Address equals the record's address. A null array is ignored,
        /// which is the case on a full load.
        /// </summary>
        private static void NullRecordInArray(ZveiDescription[] records, ZveiDescription record)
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
        /// When incremental is false, the collection is cleared and refilled from the valid rows.
        /// When incremental is true, rows are merged in, and records whose address no longer
        /// appears in the table are removed at the end.
        /// </summary>
        private void LoadZveiRecords(IBosMonDbConnection dbConnection, bool incremental)
        {
            string tableName = AddTelegramDescriptionsHelper.Configuration.ZveiRecordsTbName;

            if (incremental)
            {
                // Tracking is suspended only for the merge and is always restored in the finally
                // block.
                DisableInternalTrackModifications();
            }

            try
            {
                ZveiDescription[] oldZveiRecords;

                if (incremental)
                {
                    // Snapshot of the records before reading. It is used only to find records
                    // whose address is missing from the table.
                    oldZveiRecords = ToArray();
                }
                else
                {
                    oldZveiRecords = null;
                    Clear();
                }

                var sqlQry = @"SELECT `" + SQL_ROWNAME_ADDRESS + @"`, `" + SQL_ROWNAME_SHORTDESCRIPTION + @"`, `" + SQL_ROWNAME_LONGDESCRIPTION + @"`, `" + SQL_ROWNAME_LOCATION + @"` FROM `" + tableName + @"`;";

                using (var cmd = dbConnection.CreateCommand())
                {
                    cmd.CommandText = sqlQry;
                    cmd.CommandType = CommandType.Text;
                    using (var dbReader = cmd.ExecuteReader())
                    {

                        int ordAddress = dbReader.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int ordLocation = dbReader.GetOrdinal(SQL_ROWNAME_LOCATION);
                        int ordSDescr = dbReader.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int ordLDescr = dbReader.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dbReader.Read())
                        {
                            // A NULL or non-string column value becomes null through the `as
                            // string` cast. Rows whose address fails IsAddressValid are skipped.
                            string address = dbReader.GetValue(ordAddress) as string;
                            string location = dbReader.GetValue(ordLocation) as string;
                            string sDescr = dbReader.GetValue(ordSDescr) as string;
                            string lDescr = dbReader.GetValue(ordLDescr) as string;

                            if (BosMon.Data.Descriptions.ZveiDescription.IsAddressValid(address))
                            {
                                var newZveiRecord = new ZveiDescription(address, location, sDescr, lDescr);
                                // Add in ZveiDescriptionRecords copies the row into an existing
                                // record with the same key via ReplaceBy, or adds it as a new
                                // entry.
                                Add(newZveiRecord);

                                if (oldZveiRecords != null)
                                {
                                    // Example: the collection holds addresses A and B and the
                                    // table holds B and C. The snapshot [A,B] becomes [A,null], so
                                    // only A is removed below.
                                    NullRecordInArray(oldZveiRecords, newZveiRecord);
                                }
                            }
                        }
                    }
                }

                if (oldZveiRecords != null)
                {
                    foreach (ZveiDescription record in oldZveiRecords)
                    {
                        if (record != null)
                        {
                            Remove(record);
                        }
                    }
                }

                // Loaded rows are not pending edits, so SaveRecords does not write them back.
                Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Creates the four named parameters from one command, in the SQL_DBPARAM_ slot order. The
        /// names match the placeholders in SaveZveiRecords' queries.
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
        /// Overwrites only the values, so every command holding these parameter objects sees the
        /// new values.
        /// </summary>
        private void UpdateParameters(IDbDataParameter[] dbParams, IDescription description)
        {
            dbParams[SQL_DBPARAM_ADDRESS].Value = description.Address;
            dbParams[SQL_DBPARAM_LOCATION].Value = description.Location;
            dbParams[SQL_DBPARAM_SHORTDESCRIPTION].Value = description.ShortDescription;
            dbParams[SQL_DBPARAM_LONGDESCRIPTION].Value = description.LongDescription;
        }

        /// <summary>
        /// Clears the command's parameters, adds the shared ones, and binds the command to the
        /// inner connection and to the given transaction.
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

        private void SaveZveiRecords(IBosMonDbConnection dbConnection)
        {
            string tableName = AddTelegramDescriptionsHelper.Configuration.ZveiRecordsTbName;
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
                            // The same parameter objects are attached to the delete, update and
                            // insert commands, so one UpdateParameters call per item prepares all
                            // three.
                            var dbParams = CreateParameters(updateCmd);
                            UpdateDbCommand(deleteCmd, dbConnection, transaction, deleteQry, dbParams);
                            UpdateDbCommand(updateCmd, dbConnection, transaction, updateQry, dbParams);
                            UpdateDbCommand(insertCmd, dbConnection, transaction, insertQry, dbParams);

                            // Each item is either deleted (when empty) or updated, with an insert
                            // when the update affected 0 rows. Example: an address not yet in the
                            // table gives UPDATE 0 rows and is inserted.
                            foreach (ZveiDescription i in ModifiedItems)
                            {
                                UpdateParameters(dbParams, i);
                                SqlDbHelper.InsertOrUpdateOrDelete(insertCmd, updateCmd, deleteCmd, i.IsEmpty());
                            }
                        }
                    }
                }

                // Reached only if every item succeeded. Otherwise the transaction is disposed
                // without a commit.
                transaction.Commit();
            }

            // Cleared only after the commit, so a failed save stays pending.
            Modified = false;
        }

        /// <summary>
        /// CreateIfNotExisting creates the table from ZveiDatabaseStructure when it is missing.
        /// </summary>
        private void VerifyDatabaseStructures(IBosMonDbConnection dbConnection)
        {
            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.ZveiRecordsTbName, ZveiDatabaseStructure, DBManager.VerifyTableMode.CreateIfNotExisting);
        }

        /// <summary>
        /// Refreshes the records incrementally from the database.
        /// </summary>
        /// <returns></returns>
        public override int RefreshRecords()
        {
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            try
            {
                // The connection is opened per call and disposed when the block ends, even when an
                // exception is thrown.
                using (var dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                {
                    VerifyDatabaseStructures(dbConnection);
                    LoadZveiRecords(dbConnection, true);
                }
            }
            catch (Exception)
            {
                // The flag is reset before rethrowing, so SaveRecords stays blocked until a later
                // load succeeds.
                m_couldLoadRecords = false;
                throw;
            }

            // Always returns 0 on success. Failures are reported by exception, not by the return
            // value.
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
                    // Full reload: the collection is cleared and rebuilt from the table.
                    LoadZveiRecords(dbConnection, false);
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
            // Unlike the POCSAG class, this also returns early when no configuration is set.
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            if (m_couldLoadRecords)
            {
                // A connection is opened only when there are changes to write.
                if (Modified)
                {
                    using (var dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                    {
                        SaveZveiRecords(dbConnection);
                    }
                }
            }

            return 0;
        }
    }
}
