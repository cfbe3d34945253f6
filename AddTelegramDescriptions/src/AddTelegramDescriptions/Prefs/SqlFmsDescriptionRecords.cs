/*
 * Keeps six in-memory collections of FMS description records in step with six SQL tables whose
 * names come from the helper's configuration. LoadRecords and RefreshRecords open one connection,
 * check every table's columns, then read the Status, Direction, Bos, Lkz, Okz and Fzg rows in that
 * order. A full load clears the Status, Bos, Lkz, Okz and Fzg collections first, while a refresh
 * reconciles each collection against a snapshot of itself. SaveRecords writes only changed items
 * of the Bos, Fzg, Lkz, Okz and Status collections, with one transaction per table, through
 * delete, update and insert commands that share one parameter array. The m_couldLoadRecords flag
 * links the two sides: saving happens only after a load or refresh has finished without an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using BosMon.Data.Descriptions;
using BosMon.DBManagement;
using BosMon.Exceptions;

namespace AddTelegramDescriptions.Prefs
{
    /// <summary>
    /// The record collections (BosRecords, StatusRecords and the rest) are inherited, not declared
    /// here; this class adds the SQL reading, writing and schema checks around them.
    /// </summary>
    internal class SqlFmsDescriptionRecords : FmsDescriptionRecords
    {
        #region Database structure
        /// <summary>
        /// Expected layout of the Bos table as a flat list of pairs: each even index holds a column
        /// name and the next odd index its SQL type, so this array describes three columns.
        /// VerifyDatabaseStructures passes it unchanged to DBManager.
        /// </summary>
        private string[] BosDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS, "VARCHAR(1) NOT NULL",
            SQL_ROWNAME_SHORTDESCRIPTION, "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION, "VARCHAR(255)"
        };

        /// <summary>
        /// Same three-column name/type layout as the Bos table, checked against the configured Lkz
        /// table name.
        /// </summary>
        private string[] LkzDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS, "VARCHAR(1) NOT NULL",
            SQL_ROWNAME_SHORTDESCRIPTION, "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION, "VARCHAR(255)"
        };

        /// <summary>
        /// Okz layout; unlike Bos and Lkz, its Address column has room for four characters and is
        /// declared without NOT NULL.
        /// </summary>
        private string[] OkzDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS, "VARCHAR(4)",
            SQL_ROWNAME_SHORTDESCRIPTION, "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION, "VARCHAR(255)"
        };

        /// <summary>
        /// The only layout with a Location column, matching the extra column that LoadFzgRecords
        /// reads and SaveFzgRecords writes; four name/type pairs, eight entries.
        /// </summary>
        private string[] FzgDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS, "VARCHAR(8) NOT NULL",
            SQL_ROWNAME_LOCATION, "VARCHAR(255)",
            SQL_ROWNAME_SHORTDESCRIPTION, "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION, "VARCHAR(255)"
        };


        /// <summary>
        /// Three columns, matching the SELECT in LoadDirectionRecords.
        /// </summary>
        private string[] DirectionDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS, "VARCHAR(1)",
            SQL_ROWNAME_SHORTDESCRIPTION, "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION, "VARCHAR(255)"
        };

        /// <summary>
        /// The Direction column here is read as a string and compared with "1" when loading, and it
        /// is part of the key in the status delete and update statements.
        /// </summary>
        private string[] StatusDatabaseStructure = new string[]
        {
            SQL_ROWNAME_ADDRESS, "VARCHAR(3)",
            SQL_ROWNAME_DIRECTION, "VARCHAR(1)",
            SQL_ROWNAME_SHORTDESCRIPTION, "VARCHAR(255)",
            SQL_ROWNAME_LONGDESCRIPTION, "VARCHAR(255)"
        };

        #endregion

        #region Constants
        /// <summary>
        /// These names serve both the structure arrays and the GetOrdinal lookups, but the SELECT,
        /// UPDATE and INSERT texts spell the same names inline, so a renamed column means changing
        /// those strings too.
        /// </summary>
        private const string SQL_ROWNAME_ADDRESS = "Address";
        private const string SQL_ROWNAME_SHORTDESCRIPTION = "ShortDescription";
        private const string SQL_ROWNAME_LONGDESCRIPTION = "LongDescription";
        private const string SQL_ROWNAME_LOCATION = "Location";
        private const string SQL_ROWNAME_DIRECTION = "Direction";

        private const int SQL_DBPARAM_ADDRESS = 0;
        private const int SQL_DBPARAM_SHORTDESCRIPTION = 1;
        private const int SQL_DBPARAM_LONGDESCRIPTION = 2;
        private const int SQL_DBPARAM_LOCATION = 3;
        private const int SQL_DBPARAM_DIRECTION = 4;
        #endregion

        /// <summary>
        /// Null when the second constructor was used; in that case every public method returns 0
        /// without touching the database until DbConfiguration is set.
        /// </summary>
        private IBosMonDBConfiguration m_dbConfiguration;

        /// <summary>
        /// Set true only after LoadRecords or RefreshRecords got through every table without an
        /// exception, and false when either threw. SaveRecords writes nothing while it is false.
        /// </summary>
        private bool m_couldLoadRecords = false;

        #region Constructors
        /// <summary>
        /// Rejects a null configuration up front with BosMonArgumentNullException.
        /// </summary>
        public SqlFmsDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper, IBosMonDBConfiguration dbConfiguration)
            : base(addTelegramDescriptionsHelper)
        {
            if (dbConfiguration == null)
            {
                throw new BosMonArgumentNullException();
            }

            m_dbConfiguration = dbConfiguration;
        }

        /// <summary>
        /// Leaves the configuration null; assign DbConfiguration before loading, or every public
        /// method does nothing and returns 0.
        /// </summary>
        public SqlFmsDescriptionRecords(AddTelegramDescriptionsHelper addTelegramDescriptionsHelper)
            : base(addTelegramDescriptionsHelper)
        {
        }
        #endregion

        #region Data
        /// <summary>
        /// Setting this leaves m_couldLoadRecords as it is; assigning null makes the public methods
        /// return 0 again.
        /// </summary>
        public IBosMonDBConfiguration DbConfiguration
        {
            get { return m_dbConfiguration; }
            set { m_dbConfiguration = value; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Doubles every backtick in a configured table name so the name cannot close the
        /// backtick-quoted identifier early; for example a`b becomes a``b. Null passes through as
        /// null.
        /// </summary>
        private static string EscapeIdentifier(string identifier)
        {
            return identifier == null ? null : identifier.Replace("`", "``");
        }

        /// <summary>
        /// Marks snapshot entries as seen: every slot whose Address equals the loaded record's
        /// Address (compared with ==) is set to null. A null array means a full load with no
        /// snapshot, and slots already nulled are skipped. The five overloads differ only in
        /// element type.
        /// </summary>
        private void NullRecordInArray(FmsBosDescription[] records, FmsBosDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != null && records[i].Address == record.Address)
                {
                    records[i] = null;
                }
            }
        }

        /// <summary>
        /// Compares Address only, not Direction, so one loaded status row clears every snapshot
        /// entry that shares its address, whatever their directions.
        /// </summary>
        private void NullRecordInArray(FmsStatusDescription[] records, FmsStatusDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != null && records[i].Address == record.Address)
                {
                    records[i] = null;
                }
            }
        }

        /// <summary>
        /// Same address match as the Bos overload, for Lkz records.
        /// </summary>
        private void NullRecordInArray(FmsLkzDescription[] records, FmsLkzDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != null && records[i].Address == record.Address)
                {
                    records[i] = null;
                }
            }
        }

        /// <summary>
        /// Same address match, for Okz records.
        /// </summary>
        private void NullRecordInArray(FmsOkzDescription[] records, FmsOkzDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != null && records[i].Address == record.Address)
                {
                    records[i] = null;
                }
            }
        }

        /// <summary>
        /// Same address match, for Fzg records.
        /// </summary>
        private void NullRecordInArray(FmsFzgDescription[] records, FmsFzgDescription record)
        {
            if (records == null)
            {
                return;
            }

            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != null && records[i].Address == record.Address)
                {
                    records[i] = null;
                }
            }
        }

        /// <summary>
        /// Reads the Bos table into BosRecords. A full load clears the collection first. A refresh
        /// adds a new record for every valid row and then removes only those entries whose address
        /// matched no valid row. Example: memory holds A and B and the table holds A and C; the
        /// snapshot [A, B] becomes [null, B], new A and C records are added, and B is removed. How
        /// Add handles an address already present is up to the collection.
        /// </summary>
        private void LoadBosRecords(IBosMonDbConnection dbConnection,
                                    bool incremental)
        {
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsBosRecordsTbName);
            // Columns are later found by name through GetOrdinal, so their order in this SELECT
            // does not matter, but each name must be present or GetOrdinal throws.
            string qry = "SELECT `Address`, `ShortDescription`, `LongDescription` FROM `" + tableName + "`;";

            // Modification tracking is switched off only for refreshes, and the finally block
            // turns it back on even when the query throws.
            if (incremental)
            {
                BosRecords.DisableInternalTrackModifications();
            }
            try
            {
                FmsBosDescription[] recordsToClearIfNotExist;

                if (incremental)
                {
                    // The snapshot is taken before any row is read, so records added during the
                    // loop are never candidates for removal.
                    recordsToClearIfNotExist = BosRecords.ToArray();
                }
                else
                {
                    // Full load: start empty and use a null snapshot, which skips both the marking
                    // and the removal pass.
                    BosRecords.Clear();
                    recordsToClearIfNotExist = null;
                }

                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = qry;
                    dbCommand.CommandType = CommandType.Text;
                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int adr = dr.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int shd = dr.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int lnd = dr.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dr.Read())
                        {
                            // The as string cast turns DBNull and non-string values into null,
                            // which IsAddressValid then judges. A row with an invalid address is
                            // skipped, so during a refresh an in-memory entry with that address is
                            // removed unless another valid row matches it.
                            var address = dr.GetValue(adr) as string;
                            var shortdescription = dr.GetValue(shd) as string;
                            var longdescription = dr.GetValue(lnd) as string;

                            if (FmsBosDescription.IsAddressValid(address))
                            {
                                var rec = new FmsBosDescription(address, shortdescription, longdescription);
                                this.BosRecords.Add(rec);

                                if (recordsToClearIfNotExist != null)
                                {
                                    // Marks the old entry with this address as still present, so
                                    // the removal pass below keeps it.
                                    NullRecordInArray(recordsToClearIfNotExist, rec);
                                }
                            }
                        }
                    }
                }

                // Anything still non-null in the snapshot had no matching valid row in the table
                // and is dropped from the collection.
                if (recordsToClearIfNotExist != null)
                {
                    foreach (var recordToClear in recordsToClearIfNotExist)
                    {
                        if (recordToClear != null)
                        {
                            this.BosRecords.Remove(recordToClear);
                        }
                    }
                }

                // Reset after loading so the additions and removals above do not count as user
                // changes when SaveRecords next checks Modified.
                this.BosRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    BosRecords.EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Same load-and-reconcile scheme as LoadBosRecords, for status rows that also carry a
        /// Direction column.
        /// </summary>
        private void LoadStatusRecords(IBosMonDbConnection dbConnection,
                                       bool incremental)
        {
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsStatusRecordsTbName);
            string qry = "SELECT `Address`, `ShortDescription`, `LongDescription`, `Direction` FROM `" + tableName + "`;";

            if (incremental)
            {
                this.StatusRecords.DisableInternalTrackModifications();
            }
            try
            {
                FmsStatusDescription[] recordsToClearIfNotExist;

                if (incremental)
                {
                    recordsToClearIfNotExist = this.StatusRecords.ToArray();
                }
                else
                {
                    this.StatusRecords.Clear();
                    recordsToClearIfNotExist = null;
                }

                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = qry;
                    dbCommand.CommandType = CommandType.Text;
                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int adr = dr.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int dir = dr.GetOrdinal(SQL_ROWNAME_DIRECTION);
                        int shd = dr.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int lnd = dr.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dr.Read())
                        {
                            var address = dr.GetValue(adr) as string;
                            var direction = dr.GetValue(dir) as string;
                            var shortdescription = dr.GetValue(shd) as string;
                            var longdescription = dr.GetValue(lnd) as string;

                            // Only the exact string "1" maps to FMS_TO_RIC; null, "0" or any other
                            // value gives RIC_TO_FMS. SaveStatusRecords writes 1 for FMS_TO_RIC
                            // and 0 otherwise, so a row read with Direction "1" is saved back as
                            // 1.
                            var directionEnum = (direction!=null && direction == "1") ? FmsStatusDescription.DIRECTION.FMS_TO_RIC 
                                                : FmsStatusDescription.DIRECTION.RIC_TO_FMS;

                            if (FmsStatusDescription.IsAddressValid(address))
                            {
                                var rec = new FmsStatusDescription(address, directionEnum, shortdescription, longdescription);
                                this.StatusRecords.Add(rec);

                                if (recordsToClearIfNotExist != null)
                                {
                                    NullRecordInArray(recordsToClearIfNotExist, rec);
                                }
                            }
                        }
                    }
                }

                if (recordsToClearIfNotExist != null)
                {
                    foreach (var recordToClear in recordsToClearIfNotExist)
                    {
                        if (recordToClear != null)
                        {
                            this.StatusRecords.Remove(recordToClear);
                        }
                    }
                }

                this.StatusRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    this.StatusRecords.EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Same scheme for Lkz rows. Here the snapshot is set to null before Clear is called, which
        /// changes nothing because neither step depends on the other.
        /// </summary>
        private void LoadLkzRecords(IBosMonDbConnection dbConnection,
                                    bool incremental)
        {
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsLkzRecordsTbName);
            string qry = "SELECT `Address`, `ShortDescription`, `LongDescription` FROM `" + tableName + "`;";

            if (incremental)
            {
                this.LkzRecords.DisableInternalTrackModifications();
            }
            try
            {
                FmsLkzDescription[] recordsToClearIfNotExist;

                if (incremental)
                {
                    recordsToClearIfNotExist = this.LkzRecords.ToArray();
                }
                else
                {
                    recordsToClearIfNotExist = null;
                    this.LkzRecords.Clear();
                }

                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = qry;
                    dbCommand.CommandType = CommandType.Text;
                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int adr = dr.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int shd = dr.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int lnd = dr.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dr.Read())
                        {
                            var address = dr.GetValue(adr) as string;
                            var shortdescription = dr.GetValue(shd) as string;
                            var longdescription = dr.GetValue(lnd) as string;

                            if (FmsLkzDescription.IsAddressValid(address))
                            {
                                var rec = new FmsLkzDescription(address, shortdescription, longdescription);
                                this.LkzRecords.Add(rec);

                                if (recordsToClearIfNotExist != null)
                                {
                                    NullRecordInArray(recordsToClearIfNotExist, rec);
                                }
                            }
                        }
                    }
                }

                if (recordsToClearIfNotExist != null)
                {
                    foreach (var recordToClear in recordsToClearIfNotExist)
                    {
                        if (recordToClear != null)
                        {
                            this.LkzRecords.Remove(recordToClear);
                        }
                    }
                }

                this.LkzRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    this.LkzRecords.EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Same load-and-reconcile scheme for Okz rows.
        /// </summary>
        private void LoadOkzRecords(IBosMonDbConnection dbConnection,
                                    bool incremental)
        {
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsOkzRecordsTbName);
            string qry = "SELECT `Address`, `ShortDescription`, `LongDescription` FROM `" + tableName + "`;";

            if (incremental)
            {
                this.OkzRecords.DisableInternalTrackModifications();
            }
            try
            {
                FmsOkzDescription[] recordsToClearIfNotExist;

                if (incremental)
                {
                    recordsToClearIfNotExist = this.OkzRecords.ToArray();
                }
                else
                {
                    recordsToClearIfNotExist = null;
                    this.OkzRecords.Clear();
                }

                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = qry;
                    dbCommand.CommandType = CommandType.Text;
                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int adr = dr.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int shd = dr.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int lnd = dr.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dr.Read())
                        {
                            var address = dr.GetValue(adr) as string;
                            var shortdescription = dr.GetValue(shd) as string;
                            var longdescription = dr.GetValue(lnd) as string;

                            if (FmsOkzDescription.IsAddressValid(address))
                            {
                                var rec = new FmsOkzDescription(address, shortdescription, longdescription);
                                this.OkzRecords.Add(rec);
                                if (recordsToClearIfNotExist != null)
                                {
                                    NullRecordInArray(recordsToClearIfNotExist, rec);
                                }
                            }
                        }
                    }
                }

                if (recordsToClearIfNotExist != null)
                {
                    foreach (var recordToClear in recordsToClearIfNotExist)
                    {
                        if (recordToClear != null)
                        {
                            this.OkzRecords.Remove(recordToClear);
                        }
                    }
                }

                this.OkzRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    this.OkzRecords.EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Same scheme for Fzg rows, which add a Location column.
        /// </summary>
        private void LoadFzgRecords(IBosMonDbConnection dbConnection,
                                    bool incremental)
        {
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsFzgRecordsTbName);
            string qry = "SELECT `Address`, `ShortDescription`, `LongDescription`, `Location` FROM `" + tableName + "`;";

            if (incremental)
            {
                this.FzgRecords.DisableInternalTrackModifications();
            }
            try
            {
                FmsFzgDescription[] recordsToClearIfNotExist;

                if (incremental)
                {
                    recordsToClearIfNotExist = this.FzgRecords.ToArray();
                }
                else
                {
                    recordsToClearIfNotExist = null;
                    this.FzgRecords.Clear();
                }

                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = qry;
                    dbCommand.CommandType = CommandType.Text;
                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int adr = dr.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int loc = dr.GetOrdinal(SQL_ROWNAME_LOCATION);
                        int shd = dr.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int lnd = dr.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dr.Read())
                        {
                            var address = dr.GetValue(adr) as string;
                            var location = dr.GetValue(loc) as string;
                            var shortDescription = dr.GetValue(shd) as string;
                            var longDescription = dr.GetValue(lnd) as string;

                            if (FmsFzgDescription.IsAddressValid(address))
                            {
                                // Location goes to the constructor before the two descriptions,
                                // unlike the column order in the SELECT.
                                var rec = new FmsFzgDescription(address, location, shortDescription, longDescription);
                                this.FzgRecords.Add(rec);

                                if (recordsToClearIfNotExist != null)
                                {
                                    NullRecordInArray(recordsToClearIfNotExist, rec);
                                }
                            }
                        }
                    }
                }

                if (recordsToClearIfNotExist != null)
                {
                    foreach (var recordToClear in recordsToClearIfNotExist)
                    {
                        if (recordToClear != null)
                        {
                            this.FzgRecords.Remove(recordToClear);
                        }
                    }
                }

                this.FzgRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    this.FzgRecords.EnableInternalTrackModifications();
                }
            }
        }

        /// <summary>
        /// Reads direction rows with no snapshot and no Clear, so both full loads and refreshes
        /// only call Add for each valid row; what happens to an address already in DirectionRecords
        /// depends on its Add.
        /// </summary>
        private void LoadDirectionRecords(IBosMonDbConnection dbConnection,
                                          bool incremental)
        {
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsDirectionRecordsTbName);
            string qry = "SELECT `Address`, `ShortDescription`, `LongDescription` FROM `" + tableName + "`;";

            if (incremental)
            {
                this.DirectionRecords.DisableInternalTrackModifications();
            }
            try
            {
                using (IDbCommand dbCommand = dbConnection.CreateCommand())
                {
                    dbCommand.CommandText = qry;
                    dbCommand.CommandType = CommandType.Text;
                    using (IDataReader dr = dbCommand.ExecuteReader())
                    {
                        int adr = dr.GetOrdinal(SQL_ROWNAME_ADDRESS);
                        int shd = dr.GetOrdinal(SQL_ROWNAME_SHORTDESCRIPTION);
                        int lnd = dr.GetOrdinal(SQL_ROWNAME_LONGDESCRIPTION);

                        while (dr.Read())
                        {
                            var address = dr.GetValue(adr) as string;
                            var shortdescription = dr.GetValue(shd) as string;
                            var longdescription = dr.GetValue(lnd) as string;

                            if (FmsDirectionDescription.IsAddressValid(address))
                            {
                                var rec = new FmsDirectionDescription(address, shortdescription, longdescription);
                                this.DirectionRecords.Add(rec);
                            }
                        }
                    }
                }

                // Reset so the rows just added do not count as modifications.
                this.DirectionRecords.Modified = false;
            }
            finally
            {
                if (incremental)
                {
                    this.DirectionRecords.EnableInternalTrackModifications();
                }
            }
        }

        private IDbDataParameter[] CreateParameters(IDbCommand dbCommand)
        {
            IDbDataParameter[] dbProms = new IDbDataParameter[]{
                                            dbCommand.CreateParameter(),
                                            null,
                                            null,
                                            null};

            // Slot 0 is created in the initializer and the other three are filled afterwards in
            // reverse order, which has no effect because only the final slots matter.
            dbProms[0].ParameterName = "@address";
            dbProms[3] = dbCommand.CreateParameter();
            dbProms[3].ParameterName = "@location";
            dbProms[2] = dbCommand.CreateParameter();
            dbProms[2].ParameterName = "@longDescription";
            dbProms[1] = dbCommand.CreateParameter();
            dbProms[1].ParameterName = "@shortDescription";

            return dbProms;
        }

        private void UpdateParameters(IDbDataParameter[] dbParams, IDescription description)
        {
            dbParams[SQL_DBPARAM_ADDRESS].Value = description.Address;
            dbParams[SQL_DBPARAM_LOCATION].Value = description.Location;
            dbParams[SQL_DBPARAM_SHORTDESCRIPTION].Value = description.ShortDescription;
            dbParams[SQL_DBPARAM_LONGDESCRIPTION].Value = description.LongDescription;
        }

        /// <summary>
        /// Prepares one command for a table save. It sets the command text, binds the command to
        /// the wrapped connection and to the open transaction, and replaces its parameters with the
        /// shared array. Because all three commands hold the same parameter objects, one
        /// UpdateParameters call sets the values for whichever command then runs.
        /// </summary>
        private void UpdateDbCommand(IDbCommand cmd, IBosMonDbConnection connection, IDbTransaction transaction,
                                     string qry, IDbDataParameter[] dbParams)
        {
            cmd.CommandText = qry;
            // The cast requires InnerConnection to be an IDbConnection at runtime; otherwise it
            // throws InvalidCastException before any statement runs.
            cmd.Connection = (IDbConnection)connection.InnerConnection;
            cmd.Transaction = transaction;

            // Cleared first so a command that already has parameters does not end up with
            // duplicates.
            cmd.Parameters.Clear();
            foreach (IDbDataParameter dbParam in dbParams)
            {
                cmd.Parameters.Add(dbParam);
            }
        }

        /// <summary>
        /// Writes every item in BosRecords.ModifiedItems inside one transaction. Modified is reset
        /// only after Commit, so if any statement throws, the flag stays set and the next
        /// SaveRecords tries again.
        /// </summary>
        private void SaveBosRecords(IBosMonDbConnection dbConnection)
        {
            //delete statement
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsBosRecordsTbName);
            string qryDelete = "DELETE FROM `" + tableName + "` WHERE `Address` = @address;";

            //update statement
            string qryUpdate = "UPDATE `" + tableName + "` SET `ShortDescription`=@shortDescription, `LongDescription`=@longDescription WHERE `Address` = @address;";

            //insert statement
            string qryInsert = "INSERT INTO `" + tableName + "` (`Address`,`ShortDescription`,`LongDescription`) VALUES(@address,@shortDescription,@longDescription);";


            using (IDbTransaction transaction = dbConnection.BeginTransaction())
            {
                using (IDbCommand insertCommand = dbConnection.CreateCommand())
                using (IDbCommand updateCommand = dbConnection.CreateCommand())
                using (IDbCommand deleteCommand = dbConnection.CreateCommand())
                {

                    // Created from the update command, but shared by all three commands below.
                    IDbDataParameter[] dbParams = CreateParameters(updateCommand);

                    UpdateDbCommand(deleteCommand, dbConnection, transaction, qryDelete, dbParams);
                    UpdateDbCommand(updateCommand, dbConnection, transaction, qryUpdate, dbParams);
                    UpdateDbCommand(insertCommand, dbConnection, transaction, qryInsert, dbParams);

                    // For each changed record, its values are loaded into the shared parameters,
                    // and then the three commands and the record's IsEmpty() result go to
                    // SqlDbHelper.InsertOrUpdateOrDelete.
                    foreach (var modifiedRecord in this.BosRecords.ModifiedItems)
                    {
                        UpdateParameters(dbParams, modifiedRecord);
                        SqlDbHelper.InsertOrUpdateOrDelete(insertCommand, updateCommand, deleteCommand, modifiedRecord.IsEmpty());
                    }
                }

                // Each table commits on its own, so when a later save fails, the earlier tables
                // are already committed.
                transaction.Commit();
            }

            this.BosRecords.Modified = false;
        }

        /// <summary>
        /// Same transaction and shared-parameter scheme as SaveBosRecords, for the Okz table.
        /// </summary>
        private void SaveOkzRecords(IBosMonDbConnection dbConnection)
        {
            //delete statement
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsOkzRecordsTbName);
            string qryDelete = "DELETE FROM `" + tableName + "` WHERE `Address` = @address;";

            //update statement
            string qryUpdate = "UPDATE `" + tableName + "` SET `ShortDescription`=@shortDescription, `LongDescription`=@longDescription WHERE `Address` = @address;";

            //insert statement
            string qryInsert = "INSERT INTO `" + tableName + "` (`Address`,`ShortDescription`,`LongDescription`) VALUES(@address,@shortDescription,@longDescription);";

            using (IDbTransaction transaction = dbConnection.BeginTransaction())
            {
                using (IDbCommand insertCommand = dbConnection.CreateCommand())
                using (IDbCommand updateCommand = dbConnection.CreateCommand())
                using (IDbCommand deleteCommand = dbConnection.CreateCommand())
                {

                    IDbDataParameter[] dbParams = CreateParameters(updateCommand);

                    UpdateDbCommand(deleteCommand, dbConnection, transaction, qryDelete, dbParams);
                    UpdateDbCommand(updateCommand, dbConnection, transaction, qryUpdate, dbParams);
                    UpdateDbCommand(insertCommand, dbConnection, transaction, qryInsert, dbParams);

                    foreach (var modifiedRecord in this.OkzRecords.ModifiedItems)
                    {
                        UpdateParameters(dbParams, modifiedRecord);
                        SqlDbHelper.InsertOrUpdateOrDelete(insertCommand, updateCommand, deleteCommand, modifiedRecord.IsEmpty());
                    }
                }

                transaction.Commit();
            }

            this.OkzRecords.Modified = false;
        }

        /// <summary>
        /// Same scheme again, for the Lkz table.
        /// </summary>
        private void SaveLkzRecords(IBosMonDbConnection dbConnection)
        {
            //delete statement
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsLkzRecordsTbName);
            string qryDelete = "DELETE FROM `" + tableName + "` WHERE `Address` = @address;";

            //update statement
            string qryUpdate = "UPDATE `" + tableName + "` SET `ShortDescription`=@shortDescription, `LongDescription`=@longDescription WHERE `Address` = @address;";

            //insert statement
            string qryInsert = "INSERT INTO `" + tableName + "` (`Address`,`ShortDescription`,`LongDescription`) VALUES(@address,@shortDescription,@longDescription);";

            using (IDbTransaction transaction = dbConnection.BeginTransaction())
            {
                using (IDbCommand insertCommand = dbConnection.CreateCommand())
                using (IDbCommand updateCommand = dbConnection.CreateCommand())
                using (IDbCommand deleteCommand = dbConnection.CreateCommand())
                {

                    IDbDataParameter[] dbParams = CreateParameters(updateCommand);

                    UpdateDbCommand(deleteCommand, dbConnection, transaction, qryDelete, dbParams);
                    UpdateDbCommand(updateCommand, dbConnection, transaction, qryUpdate, dbParams);
                    UpdateDbCommand(insertCommand, dbConnection, transaction, qryInsert, dbParams);

                    foreach (var modifiedRecord in this.LkzRecords.ModifiedItems)
                    {
                        UpdateParameters(dbParams, modifiedRecord);
                        SqlDbHelper.InsertOrUpdateOrDelete(insertCommand, updateCommand, deleteCommand, modifiedRecord.IsEmpty());
                    }
                }

                transaction.Commit();
            }

            this.LkzRecords.Modified = false;
        }

        private void SaveFzgRecords(IBosMonDbConnection dbConnection)
        {
            //delete statement
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsFzgRecordsTbName);
            string qryDelete = "DELETE FROM `" + tableName + "` WHERE `Address` = @address;";

            //update statement
            string qryUpdate = "UPDATE `" + tableName + "` SET `ShortDescription`=@shortDescription, `LongDescription`=@longDescription, `Location`=@location WHERE `Address` = @address;";

            //insert statement
            string qryInsert = "INSERT INTO `" + tableName + "` (`Address`,`ShortDescription`,`LongDescription`, `Location`) VALUES(@address,@shortDescription,@longDescription,@location);";

            using (IDbTransaction transaction = dbConnection.BeginTransaction())
            {
                using (IDbCommand insertCommand = dbConnection.CreateCommand())
                using (IDbCommand updateCommand = dbConnection.CreateCommand())
                using (IDbCommand deleteCommand = dbConnection.CreateCommand())
                {

                    IDbDataParameter[] dbParams = CreateParameters(updateCommand);

                    UpdateDbCommand(deleteCommand, dbConnection, transaction, qryDelete, dbParams);
                    UpdateDbCommand(updateCommand, dbConnection, transaction, qryUpdate, dbParams);
                    UpdateDbCommand(insertCommand, dbConnection, transaction, qryInsert, dbParams);

                    foreach (var modifiedRecord in this.FzgRecords.ModifiedItems)
                    {
                        UpdateParameters(dbParams, modifiedRecord);
                        SqlDbHelper.InsertOrUpdateOrDelete(insertCommand, updateCommand, deleteCommand, modifiedRecord.IsEmpty());
                    }
                }

                transaction.Commit();
            }

            this.FzgRecords.Modified = false;
        }

        private void SaveStatusRecords(IBosMonDbConnection dbConnection)
        {
            //delete statement
            string tableName = EscapeIdentifier(AddTelegramDescriptionsHelper.Configuration.FmsStatusRecordsTbName);
            string qryDelete = "DELETE FROM `" + tableName + "` WHERE `Address` = @address AND `Direction` = @direction;";

            //update statement
            string qryUpdate = "UPDATE `" + tableName + "` SET `ShortDescription`=@shortDescription, `LongDescription`=@longDescription WHERE `Address` = @address AND `Direction`=@direction;";

            //insert statement
            string qryInsert = "INSERT INTO `" + tableName + "` (`Address`,`ShortDescription`,`LongDescription`, `Direction`) VALUES(@address,@shortDescription,@longDescription,@direction);";

            using (IDbTransaction transaction = dbConnection.BeginTransaction())
            {
                using (IDbCommand insertCommand = dbConnection.CreateCommand())
                using (IDbCommand updateCommand = dbConnection.CreateCommand())
                using (IDbCommand deleteCommand = dbConnection.CreateCommand())
                {

                    // The destination is typed DbParameter[], so Array.Copy works only when the
                    // provider's parameters derive from DbParameter. The first four keep their
                    // CreateParameters slots.
                    IDbDataParameter[] dbParams = new DbParameter[5];

                    Array.Copy(CreateParameters(updateCommand), 0, dbParams, 0, 4);

                    dbParams[SQL_DBPARAM_DIRECTION] = updateCommand.CreateParameter();
                    dbParams[SQL_DBPARAM_DIRECTION].ParameterName = "@direction";

                    UpdateDbCommand(deleteCommand, dbConnection, transaction, qryDelete, dbParams);
                    UpdateDbCommand(updateCommand, dbConnection, transaction, qryUpdate, dbParams);
                    UpdateDbCommand(insertCommand, dbConnection, transaction, qryInsert, dbParams);

                    foreach (var modifiedRecord in this.StatusRecords.ModifiedItems)
                    {
                        UpdateParameters(dbParams, modifiedRecord);
                        // Set after UpdateParameters because that method ignores direction:
                        // RIC_TO_FMS is written as 0 and every other direction as 1.
                        dbParams[SQL_DBPARAM_DIRECTION].Value = (modifiedRecord.Direction == FmsStatusDescription.DIRECTION.RIC_TO_FMS) ? 0 : 1;
                        SqlDbHelper.InsertOrUpdateOrDelete(insertCommand, updateCommand, deleteCommand, modifiedRecord.IsEmpty());
                    }
                }

                transaction.Commit();
            }

            this.StatusRecords.Modified = false;
        }

        /// <summary>
        /// Checks all six tables against the structure arrays before any load, passing
        /// ErrorIfDifferent each time. If a check throws, LoadRecords and RefreshRecords stop
        /// before any collection is changed.
        /// </summary>
        private void VerifyDatabaseStructures(IBosMonDbConnection dbConnection)
        {
            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.FmsBosRecordsTbName,
                                           this.BosDatabaseStructure, DBManager.VerifyTableMode.ErrorIfDifferent);

            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.FmsLkzRecordsTbName,
                                           this.LkzDatabaseStructure, DBManager.VerifyTableMode.ErrorIfDifferent);

            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.FmsOkzRecordsTbName,
                                           this.OkzDatabaseStructure, DBManager.VerifyTableMode.ErrorIfDifferent);

            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.FmsFzgRecordsTbName,
                                           this.FzgDatabaseStructure, DBManager.VerifyTableMode.ErrorIfDifferent);

            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.FmsStatusRecordsTbName,
                                           this.StatusDatabaseStructure, DBManager.VerifyTableMode.ErrorIfDifferent);

            DBManager.VerifyTableStructure(dbConnection, AddTelegramDescriptionsHelper.Configuration.FmsDirectionRecordsTbName,
                                           this.DirectionDatabaseStructure, DBManager.VerifyTableMode.ErrorIfDifferent);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Incremental reload: for every valid row a new record is added, entries whose address
        /// appears in a valid row are not removed, and entries with no matching row are removed.
        /// Returns 0 on every path; with no configuration it reads nothing and leaves
        /// m_couldLoadRecords unchanged.
        /// </summary>
        public override int RefreshRecords()
        {
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            try
            {
                using (IBosMonDbConnection dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                {
                    VerifyDatabaseStructures(dbConnection);

                    // Tables are loaded one after another on the same connection. If one throws,
                    // the earlier collections are already updated and the later ones keep their
                    // old contents.
                    LoadStatusRecords(dbConnection, true);
                    LoadDirectionRecords(dbConnection, true);

                    LoadBosRecords(dbConnection, true);
                    LoadLkzRecords(dbConnection, true);
                    LoadOkzRecords(dbConnection, true);
                    LoadFzgRecords(dbConnection, true);
                }
            }
            catch (Exception)
            {
                // An exception marks the records as not loaded, which blocks SaveRecords, and is
                // then rethrown to the caller.
                m_couldLoadRecords = false;
                throw;
            }

            m_couldLoadRecords = true;
            return 0;
        }

        /// <summary>
        /// Full reload: clears the Status, Bos, Lkz, Okz and Fzg collections and refills them from
        /// the tables. The table order, flag handling and return value are the same as in
        /// RefreshRecords.
        /// </summary>
        public override int LoadRecords()
        {
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            try
            {
                using (IBosMonDbConnection dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                {
                    VerifyDatabaseStructures(dbConnection);

                    LoadStatusRecords(dbConnection, false);
                    LoadDirectionRecords(dbConnection, false);

                    LoadBosRecords(dbConnection, false);
                    LoadLkzRecords(dbConnection, false);
                    LoadOkzRecords(dbConnection, false);
                    LoadFzgRecords(dbConnection, false);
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
        /// Writes changed records back only when a configuration is set and the last load or
        /// refresh succeeded; otherwise it returns 0 without opening a connection.
        /// </summary>
        public override int SaveRecords()
        {
            // IF we couldnt load the records from DB then we cannot dare to save them!
            if (m_dbConfiguration == null)
            {
                return 0;
            }

            if (m_couldLoadRecords)
            {
                // One changed collection is enough to open the connection. All five save methods
                // then run, and each one opens and commits its own transaction even when it has no
                // modified items.
                bool somethingShouldBeSaved =
                    this.BosRecords.Modified ||
                    this.FzgRecords.Modified ||
                    this.LkzRecords.Modified ||
                    this.OkzRecords.Modified ||
                    this.StatusRecords.Modified;

                if (somethingShouldBeSaved)
                {
                    using (IBosMonDbConnection dbConnection = SqlDbHelper.Open(m_dbConfiguration))
                    {
                        // Saves run in this order. If one throws, the earlier tables stay
                        // committed with their Modified flags cleared, and the later collections
                        // keep theirs.
                        SaveBosRecords(dbConnection);
                        SaveFzgRecords(dbConnection);
                        SaveLkzRecords(dbConnection);
                        SaveOkzRecords(dbConnection);
                        SaveStatusRecords(dbConnection);
                    }
                }
            }

            // Returns 0 on every path; failures reach the caller as exceptions from the save
            // methods.
            return 0;

        }
        #endregion
    }
}
