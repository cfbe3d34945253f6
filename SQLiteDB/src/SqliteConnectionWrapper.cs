using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using BosMon.DBManagement;
using BosMon.Exceptions;
using System.Data.SQLite;

internal sealed class SqliteConnectionWrapper : DbConnection, IBosMonDbConnection
{
    /// <summary>
    /// Owned by this wrapper and disposed with it in Dispose(bool).
    /// </summary>
    private SQLiteConnection connection;
    private readonly IBosMonDBDriver driver;
    public SqliteConnectionWrapper(
                            IBosMonDBDriver driver,
                            string connectionString,
                            int busyTimeout = 0
                        )
    {
        this.driver = driver ?? throw new BosMonArgumentNullException("driver");
        this.connection = new SQLiteConnection(connectionString);
        // Zero is the default, so a locked database fails at once instead of waiting.
        this.connection.BusyTimeout = busyTimeout;
    }
    public System.Data.Common.DbConnection InnerConnection => connection; public IBosMonDBDriver Driver => driver;
    public override string ConnectionString { get => connection.ConnectionString; set => connection.ConnectionString = value; }
    public override int ConnectionTimeout => connection.ConnectionTimeout;
    public override string Database => connection.Database;
    public override string DataSource => connection.DataSource;
    public override string ServerVersion => connection.ServerVersion; public override System.Data.ConnectionState State => connection.State;
    #region Overrides: DbConnection
    public override void ChangeDatabase(string databaseName) => connection.ChangeDatabase(databaseName);
    public override void Close() => connection.Close();
    protected override System.Data.Common.DbCommand CreateDbCommand() => connection.CreateCommand();
    public override void Open() => connection.Open();
    #endregion 
    #region IConnection Members

    /// <summary>
    /// last_insert_rowid is tracked per connection, so this returns the rowid of the latest insert
    /// made through this same connection. Convert.ToInt32 throws OverflowException once the rowid
    /// exceeds int.MaxValue.
    /// </summary>
    public int GetLastInsertedId(IDbTransaction transaction)
    {
        using (IDbCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT last_insert_rowid();";
            cmd.Transaction = transaction;
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
    }

    /// <summary>
    /// Counts every schema object with this exact name, since the query does not filter on type, so
    /// a view or index with the name also yields true.
    /// </summary>
    public bool TableExists(string tableName)
    {
        using (IDbCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE name = @tableName;";
            cmd.AddParameter("@tableName", tableName);
            return Convert.ToInt64(cmd.ExecuteScalar()) != 0;
        }
    }

    public IReadOnlyList<DbColumnInfo> GetColumns(string tableName)
    {
        if (tableName is null)
        {
            throw new BosMonArgumentNullException(nameof(tableName));
        }

        string tableCreationScript;
        using (IDbCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [sql] FROM sqlite_master WHERE type = 'table' AND [name] = @tableName;";
            cmd.AddParameter("@tableName", tableName);
            tableCreationScript = cmd.ExecuteScalar() as string;
        }

        // The check covers the whole CREATE statement, so if AUTOINCREMENT appears anywhere, each
        // primary key column is reported as autoincrement.
        bool useGeneric =
            tableCreationScript != null
            && Regex.IsMatch(tableCreationScript, @"\bAUTOINCREMENT\b", RegexOptions.IgnoreCase);

        List<DbColumnInfo> columns = new List<DbColumnInfo>();

        using (IDbCommand columnListCmd = connection.CreateCommand())
        {
            columnListCmd.CommandText = $"PRAGMA table_info({SqlIdentifier(tableName)});";

            using (IDataReader reader = columnListCmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The pk column holds the column's 1-based position in the primary key, or 0
                    // when it is not part of it.
                    bool isPrimaryKey = Convert.ToInt64(reader["pk"]) != 0;

                    columns.Add(new DbColumnInfo(
                        Convert.ToString(reader["name"]),
                        Convert.ToString(reader["type"]),
                        isPrimaryKey,
                        isPrimaryKey && useGeneric,
                        Convert.ToInt64(reader["notnull"]) != 0,
                        reader["dflt_value"] as string));
                }
            }
        }

        return columns;
    }
    /// <summary>
    /// tableStructure alternates column names and full column definitions, and the listed columns
    /// get their new definition from it. All inputs are checked before any statement changes the
    /// database.
    /// </summary>
    public void AlterColumns(string tableName, string[] tableStructure, IReadOnlyCollection<string> columnsToAlterableNames)
    {
        if (tableName is null || tableStructure is null || columnsToAlterableNames is null)
        {
            throw new BosMonArgumentNullException();
        }

        // No columns to alter
        if (columnsToAlterableNames.Count == 0)
        {
            return;
        }

        // Parse table structure, to build a map from column-name to its type 
        string[] resolvedFormat = driver.ResolvePlaceholdersInTableStructure(tableStructure);
        Dictionary<string, string> columnNameToType = new Dictionary<string, string>();
        // Pairs are read two at a time. For example ["Id", "INTEGER", "Name", "TEXT NOT NULL",
        // "X"] maps Id and Name, and the unpaired trailing "X" is ignored. A repeated name keeps
        // its last definition.
        for (int i = 0; i + 1 < resolvedFormat.Length; i += 2)
        {
            columnNameToType[resolvedFormat[i]] = resolvedFormat[i + 1];
        }

        // Get current table columns
        IReadOnlyList<DbColumnInfo> currentColumns = GetColumns(tableName);

        if (currentColumns.Count == 0)
        {
            throw new BosMonNotFoundException($"Table '{tableName}' or any other column metadata was not found in target database.");
        }

        // Every requested column must exist both in the supplied structure and in the live table,
        // otherwise nothing is altered.
        foreach (string updatableColName in columnsToAlterableNames)
        {
            if (!columnNameToType.ContainsKey(updatableColName))
            {
                throw new BosMonArgumentException($"Column '{updatableColName}' was not found in table description/structure.");
            }

            if (!currentColumns.Any(cc => cc.Name == updatableColName))
            {
                throw new BosMonArgumentException($"Column '{updatableColName}' was not found in the table '{tableName}'.");
            }
        }

        // Let's alter the columns
        string temporalTableName;
        using (IDbCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = @tableName;";
            cmd.AddParameter("@tableName", tableName);
            temporalTableName = (string)cmd.ExecuteScalar();
        }

        // For a table named Alarms the rebuild works in Alarms_old, which is dropped first in case
        // an earlier run left it behind.
        string temporalTableOldName = temporalTableName + "_old";

        // The columns do not need to be listed here in this specific order,
        // it just makes it easier to follow the operations if they are listed this way
        bool hasManyPrimaryKeyColumns = currentColumns.Count(c => c.IsPrimaryKey) > 1;
        List<string> currentColumnQueryParts = new List<string>();
        foreach (var col in currentColumns)
        {
            // A replaced column takes its definition verbatim from the structure, so that text
            // must carry its own PRIMARY KEY, NOT NULL or DEFAULT clauses. Other columns are
            // rebuilt from their current metadata.
            string newDefinition = columnsToAlterableNames.Contains(col.Name) ? columnNameToType[col.Name] : GetSqlType(col, hasManyPrimaryKeyColumns);
            // TrimEnd removes the trailing space left when a column has no declared type and no
            // constraints.
            currentColumnQueryParts.Add((SqlIdentifier(col.Name) + " " + newDefinition).TrimEnd());
        }

        // If more than a single primary key column is used, then create
        // a table constraint. Otherwise it is going to be set in field
        // description (see GetSqlType function below)
        if (hasManyPrimaryKeyColumns)
        {
            // With a composite key the constraint is appended after the columns, for example
            // PRIMARY KEY ("A", "B"), and no AUTOINCREMENT clause is emitted.
            currentColumnQueryParts.Add("PRIMARY KEY (" + string.Join(", ", currentColumns.Where(cc => cc.IsPrimaryKey).Select(pkcol => SqlIdentifier(pkcol.Name))) + ")");
        }

        string columnsNames = string.Join(", ", currentColumns.Select(cc => SqlIdentifier(cc.Name)));

        // If any statement throws, the transaction is disposed without Commit and the whole
        // rebuild is rolled back.
        using (IDbTransaction transaction = connection.BeginTransaction())
        {
            ExecuteNonQuery(transaction, $"DROP TABLE IF EXISTS {SqlIdentifier(temporalTableOldName)};");
            ExecuteNonQuery(transaction, $"CREATE TABLE {SqlIdentifier(temporalTableOldName)} ( {string.Join(", ",  currentColumnQueryParts)} );");
            ExecuteNonQuery(transaction, $"INSERT INTO {SqlIdentifier(temporalTableOldName)} ( {columnsNames} ) SELECT {columnsNames} FROM {SqlIdentifier(tableName)};");

            // Read before the original is dropped, because dropping it also drops its
            // sqlite_sequence entry.
            long? lastInsertedId = GetNextAutoIncrementValueForTable(transaction, tableName);

            ExecuteNonQuery(transaction, $"DROP TABLE {SqlIdentifier(tableName)};");
            ExecuteNonQuery(transaction, $"ALTER TABLE {SqlIdentifier(temporalTableOldName)} RENAME TO {SqlIdentifier(tableName)};");

            if (lastInsertedId != null)
            {
                // Update incremental value for table, since the table needs to be 
                // dropped and renamed. By renaming a table, SQLite cannot infer
                // the current autoincrement id by itself, since it treats the
                // table as new.
                EnsureAutoIncrementValueIsValidForTable(transaction, tableName, lastInsertedId.Value);
            }
            transaction.Commit();
        }
    }
    /// <summary>
    /// Returns the seq value SQLite stored for the table, or null when the database has no
    /// sqlite_sequence table or no row for this name.
    /// </summary>
    private long? GetNextAutoIncrementValueForTable(
                                                        IDbTransaction transaction,
                                                        string tableName
                                                   )
    {
        using (IDbCommand getLastInsertedAutoIncrementIdCmd = connection.CreateCommand())
        {
            getLastInsertedAutoIncrementIdCmd.Transaction = transaction;
            // sqlite_sequence only exists once some AUTOINCREMENT table has been created. If it is
            // absent, null is returned early, before the lookup by name.
            getLastInsertedAutoIncrementIdCmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = 'sqlite_sequence';";
            if (Convert.ToInt64(getLastInsertedAutoIncrementIdCmd.ExecuteScalar()) == 0)
            {
                // No autoincrement values recorded
                return null;
            }
        }

        using (IDbCommand getLastInsertedAutoIncrementIdCmd = connection.CreateCommand())
        {
            getLastInsertedAutoIncrementIdCmd.Transaction = transaction;
            getLastInsertedAutoIncrementIdCmd.CommandText = "SELECT [seq] FROM sqlite_sequence WHERE [name] = @tableName;";
            getLastInsertedAutoIncrementIdCmd.AddParameter("@tableName", tableName);
            object oldValue = getLastInsertedAutoIncrementIdCmd.ExecuteScalar();
            // ExecuteScalar returns null when no row matches, and DBNull when the row's seq is
            // NULL, so both cases map to null.
            return (oldValue != null && oldValue != DBNull.Value) ? Convert.ToInt64(oldValue) : (long?)null;
        }
    }
    /// <summary>
    /// Restores the counter so ids keep rising past values already used. For example, if rows up to
    /// id 50 were once inserted but the highest remaining row is 40, seq is set back to 50 and the
    /// next insert gets 51 instead of 41.
    /// </summary>
    private void EnsureAutoIncrementValueIsValidForTable(
                                                            IDbTransaction transaction,
                                                            string tableName,
                                                            long ensuredValue
                                                        )
    {
        // Re-reads the rebuilt table, so the counter is written only if its new CREATE statement
        // still contains AUTOINCREMENT.
        IReadOnlyList<DbColumnInfo> columns = GetColumns(tableName);
        if (!columns.Any(cc => cc.IsAutoIncrement))
        {
            // Does not have any columns with autoincrement
            return;
        }

        // Both statements share one command and its two bound parameters. The delete comes first
        // so the table ends with a single sequence row.
        using (IDbCommand updateAutoIncrementValueCmd = connection.CreateCommand())
        {
            updateAutoIncrementValueCmd.Transaction = transaction;
            updateAutoIncrementValueCmd.AddParameter("@tableName", tableName);
            updateAutoIncrementValueCmd.AddParameter("@lastInsertId", ensuredValue);

            updateAutoIncrementValueCmd.CommandText = "DELETE FROM sqlite_sequence WHERE name = @tableName";
            updateAutoIncrementValueCmd.ExecuteNonQuery();

            updateAutoIncrementValueCmd.CommandText = "INSERT INTO sqlite_sequence (NAME, SEQ) VALUES (@tableName, @lastInsertId);";
            updateAutoIncrementValueCmd.ExecuteNonQuery();

        }
    }
    /// <summary>
    /// Rebuilds a column definition from metadata. For example, type INTEGER with a single primary
    /// key, autoincrement, not-null and default 0 gives "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL
    /// DEFAULT (0)".
    /// </summary>
    private static string GetSqlType(DbColumnInfo column, bool useOutsideConstraintForPrimaryKey)
    {
        var stb = new System.Text.StringBuilder(column.Type);
        if (column.IsPrimaryKey)
        {
            // Skipped if a table has multiple primary key columns
            if (!useOutsideConstraintForPrimaryKey)
            {
                stb.Append(" PRIMARY KEY");
                if (column.IsAutoIncrement)
                {
                    stb.Append(" AUTOINCREMENT");
                }
            }
        }
        if (column.NotNull)
        {
            stb.Append(" NOT NULL");
        }
        if (column.DefaultValue != null)
        {
            // The default is wrapped in parentheses because dflt_value holds the expression text
            // as written in the schema.
            stb.Append(" DEFAULT (").Append(column.DefaultValue).Append(')');
        }
        return stb.ToString();
    }
    /// <summary>
    /// Double-quotes the name and doubles embedded quotes, so my"tab becomes "my""tab".
    /// </summary>
    private static string SqlIdentifier(string target) => $"\"{target.Replace("\"", "\"\"")}\"";
    private void ExecuteNonQuery(IDbTransaction transaction, string commandText)
    {
        using (IDbCommand command = connection.CreateCommand())
        {
            command.Transaction = transaction;
            command.CommandText = commandText;
            command.ExecuteNonQuery();
        }
    }

    #endregion

    /// <summary>
    /// Unspecified uses the provider's default overload. Any other level is passed through as
    /// given.
    /// </summary>
    protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
        if (isolationLevel == IsolationLevel.Unspecified)
        {
            return connection.BeginTransaction();
        }
        return connection.BeginTransaction(isolationLevel);
    }

    protected override void Dispose(bool disposing)
    {
        // The inner connection is released only on explicit disposal, not from a finalizer path.
        if (disposing) connection.Dispose();
        base.Dispose(disposing);
    }
}
